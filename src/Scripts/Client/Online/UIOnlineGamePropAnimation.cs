using UnityEngine;

namespace UI
{
	/// <summary>
	/// One-shot prop effect that destroys its own object after playing.
	/// </summary>
	public class UIOnlineGamePropAnimation : MonoManager 
	{
        /// <summary>
        /// 音效名字
        /// </summary>
		[SerializeField]
		private string audioName = string.Empty;

        /// <summary>
        /// if use out side data
        /// </summary>
		[SerializeField]
		private bool useOutsideData;

        /// <summary>
        /// The delay time.
        /// </summary>
		[SerializeField]
		private float delayTime = 0;
		
		/// <summary>
		/// The UIOnlineGameProp prefab root.
		/// </summary>
		[SerializeField]
		private GameObject root;
		
		/// <summary>
		/// the prop tweener
		/// </summary>
		[SerializeField]
		private UITweener tweener;
		
		/// <summary>
		/// the last destroy time
		/// </summary>
		[SerializeField]
		private float destroyTime = 1;
		
		/// <summary>
		/// The name of the player animation.
		/// </summary>
		[SerializeField]
		private string playerAnimationName;

		/// <summary>
		/// The the delay play time for the player animation.
		/// </summary>
		[SerializeField]
		private float playerAnimationDelay;
		
		/// <summary>
		/// The name of the player face.
		/// </summary>
		[SerializeField]
		private string playerFaceName;
		
		/// <summary>
		/// The time for set the player back to default state.
		/// </summary>
		[SerializeField]
		private float playerAnimationResetDelay = 3;
        /// <summary>
        /// 人物
        /// </summary>
		private GameObject playerGo;
		
		/// <summary>
		/// the player animation
		/// </summary>
		private PlayerSpineAnimator animator;
		
		/// <summary>
		/// set target to the player
		/// </summary>
		/// <param name="player">Player.</param>
		public void SetPlayerTarget(GameObject player)
		{
			playerGo = player;
			if(playerGo != null)
			{
				animator = playerGo.GetComponent<PlayerSpineAnimator>();
			}
		}

		/// <summary>
		/// set the tween from and to
		/// </summary>
		/// <param name="_from">_from.</param>
		/// <param name="_to">_to.</param>
		public void SetAnimation(Vector3 _from, Vector3 _to)
		{
			// With useOutsideData the tween runs between the given seat positions. Otherwise the
			// prefab's own endpoints are used.
			if(useOutsideData)
			{
				tweener.SetFrom(_from);
				tweener.SetTo(_to);
			}
			SetAnimation();
		}
		/// <summary>
		/// set the animation
		/// </summary>
		public void SetAnimation()
		{
			// StartPlay runs after delayTime seconds.
			Invoke("StartPlay", delayTime);

		}
		
		/// <summary>
		/// start play 
		/// </summary>
		private void StartPlay()
		{
			if(!string.IsNullOrEmpty(audioName))
			{
				GlobalAudioPlay.PlayAudio(audioName);
			}
			if(root)
			{
				root.SetActive(true);
			}
			if(tweener)
			{
				tweener.PlayForward();
			}
			if(animator)
			{
				SetPlayerAnimation();
			}
			// A Once tween is destroyed when it ends, e.g. delay 0.2 + duration 0.8 = 1.0 second.
			// Otherwise destroyTime is used.
			if(tweener != null && (tweener.style == UITweener.Style.Once))
			{
				Destroy(pGameObject, tweener.delay + tweener.duration);
			}
			else
			{
				Destroy(pGameObject, destroyTime);
			}
			
		}
		/// <summary>
		/// set the player UIAnimation
		/// </summary>
		private void SetPlayerAnimation()
		{
			// Exceptions from the animator are swallowed. Reset is scheduled only if at least one
			// call succeeded.
			bool isValueAnimation = false;
			if(!string.IsNullOrEmpty(playerAnimationName))
			{
				try
				{
					animator.InvokeAnimation(playerAnimationName, playerAnimationDelay);
					isValueAnimation = true;
				}
				catch(System.Exception)
				{
					
				}
			}

			if(!string.IsNullOrEmpty(playerFaceName))
			{
				try
				{
					animator.SetFace(playerFaceName);
					isValueAnimation = true;
				}
				catch(System.Exception)
				{
					
				}
			}
			if(isValueAnimation)
			{
				// Returns the player to the default state after playerAnimationResetDelay seconds.
				animator.Invoke("Reset", playerAnimationResetDelay);
			}
		}
	}
}
