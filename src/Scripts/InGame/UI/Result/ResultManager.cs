/*
 * Shows prop-use results as lines. Building a Message loads a ResultLine object, parents it under
 * the static resultManager transform, and fills in the source player, the prop sprite and the
 * target player if there is one. ShowResult and ShowResult_WholeProps queue the message and start
 * a coroutine. That coroutine takes the oldest entry, plays its tween and hands it to the pool to
 * despawn. resultManager is set in Start and cleared in OnDestroy, so messages need Start to have
 * run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LorvaTo.Server.Shared;

namespace LorvaTo.Ragerun
{
	public class ResultManager : MonoBehaviour
	{
		public class Message
		{
			private Player _sourcePlayer;
			private Player _targetPlayer;
			private PropsType _propsType;
			private string _spritename;
			
			public GameObject lineObj;
			public Vector2 position;
			private GameObject lines;
			private float verticalSpacing = 25f;
			
			public ResultLine resultLine;
			
			public Message(Player sourcePlayer, PropsType propsType, Player targetPlayer)
			{
				this._sourcePlayer = sourcePlayer;
				this._targetPlayer = targetPlayer;
				this._propsType = propsType;
				this._spritename = _propsType.ToString();
				// Rounds the start y down to a multiple of verticalSpacing (25). A start y of 60
				// gives 60 - 10 = 50; the current start position (0, 0) gives 0.
				position = new Vector2(ResultManager.messageStartPosition.x, ResultManager.messageStartPosition.y - ResultManager.messageStartPosition.y % verticalSpacing);
				Draw();
				
				// The newest message replaces the previous one in the static message field.
				ResultManager.message = this;
			}
			
			/// <summary>
			/// Same as the other constructor, but takes a sprite name directly; _propsType keeps
			/// its default value.
			/// </summary>
			public Message(Player sourcePlayer, string spriteName, Player targetPlayer)
			{
				this._sourcePlayer = sourcePlayer;
				this._targetPlayer = targetPlayer;
				this._spritename = spriteName;
				position = new Vector2(ResultManager.messageStartPosition.x, ResultManager.messageStartPosition.y - ResultManager.messageStartPosition.y % verticalSpacing);
				
				Draw();
				
				ResultManager.message = this;
			}
			
			public void Draw()
			{
				// The loaded object is used as the line itself, so lines and lineObj refer to the
				// same object.
				lines = ResourceLoader.LoadSpecialSkill("ResultLine").gameObject;
				
				lineObj = lines;
				
				lineObj.transform.parent = resultManager;
				
				// Every line starts at local (20, 0) under resultManager; the computed position is
				// not applied here.
				lineObj.transform.localPosition = new Vector3(20.0f,0.0f,0.0f);
				
				resultLine = lineObj.GetComponent<ResultLine>();
				resultLine.Player1Name.text = _sourcePlayer.PlayerName;
				resultLine.Player1Head.SetSprite(_sourcePlayer.Character);
				resultLine.PropsIcon.SetSprite(_spritename);
				
				// Without a target player the second head and name are hidden, as
				// ShowResult_WholeProps needs.
				if(_targetPlayer != null)
				{
					resultLine.Player2Name.gameObject.SetActive(true);
					resultLine.Player2Head.gameObject.SetActive(true);
					resultLine.Player2Name.text = _targetPlayer.PlayerName;
					resultLine.Player2Head.SetSprite(_targetPlayer.Character);
				}
				else
				{
					resultLine.Player2Name.gameObject.SetActive(false);
					resultLine.Player2Head.gameObject.SetActive(false);
				}
			}
		}
		
		public List<Message> queue = new List<Message>();
		
		public static Message message;
		public static Transform resultManager;
		
		public float VSpace = 1f;
		private static Vector2 messageStartPosition = new Vector2(0f,0f);
		
		public void ShowResult(Player player1, PropsType propsType, Player player2)
		{
			Message msg = new Message(player1, propsType, player2);
			
			// The list is locked while adding, because the coroutine removes entries from the same
			// list.
			lock(queue)
			{
				queue.Add(msg);
			}
			// Each call starts its own coroutine, which takes whatever entry is first in the queue
			// when it runs.
			StartCoroutine(updateResutLine());
		}
		
		public void ShowResult_WholeProps(Player player, PropsType propsType)
		{
			Message msg = new Message(player, propsType, null);
			
			lock(queue)
			{
				queue.Add(msg);
			}
			StartCoroutine(updateResutLine());
		}
		
		private ResultLine previousResultLine;
		private ResultLine resultLineItem;
		private System.Collections.IEnumerator updatePosition() {
			for (int i = queue.Count - 1, idx = 1; idx < queue.Count; idx++)
			{
				queue[idx-1].position.y = (i--) * VSpace;
				if(queue[idx-1].lineObj)
				{
					queue[idx-1].lineObj.transform.localPosition = new Vector3(queue[idx-1].position.x, queue[idx-1].position.y,0);
				}
			}
			yield return null;
		}
		
		private System.Collections.IEnumerator updateResutLine()
		{
			if(queue.Count != 0)
			{
				ResultLine resultLineItem = queue[0].resultLine;

				queue.RemoveAt(0);
				
				// The first line plays at once. A later line that differs from the previous one
				// waits 2 seconds first, which spaces out lines shown back to back.
				if(previousResultLine == null)
				{
					//Nothing to do
				}
				else if (!ReferenceEquals(previousResultLine, resultLineItem))
				{
					yield return new WaitForSeconds(2f);
				}
				
				resultLineItem.TweenPosition.Play();
				// Despawns one second after the tween ends: a 0.5 s tween is despawned after 1.5
				// s.
				GameManager.Instance.PropsPool.Despawn(resultLineItem.transform,resultLineItem.TweenPosition.Duration + 1.0f);
				
				previousResultLine = resultLineItem;
			}
			yield return null;
		}
		
		private void Start()
		{
			resultManager = transform;
		}
		
		private void OnDestroy()
		{
			// Clears the static fields, which would otherwise keep pointing at this destroyed
			// object.
			resultManager = null;
			message = null;
			queue.Clear();
			queue = null;
		}
	}
}
