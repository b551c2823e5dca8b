/*
 * Scrolls a row of message labels to the left without stopping, and runs a countdown display.
 * SetValue takes message text either directly or from one of three preset arrays, chosen by index.
 * fcStart builds those arrays and places the second label after the first. Update moves every
 * label left by Speed per second. Once the second label passes Point, the first is moved behind
 * the last and rotated to the end of the list, so the labels cycle. ReSet fills the labels from
 * ListValue, wrapping around when the texts run out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LorvaTo.Ragerun;

namespace UI
{
	public class UIMultiplayerMessageRoll : MonoManager
	{
		public UILabel uilConutDownNumber;
		public GameObject goList;
		private string[][] VALUE;
		private List<string> ListValue = new List<string> ();
		public List<Transform> MessageList;
		public Transform Point;
		public int countDown = 5;
		public float Speed = 1;

		public void SetValue (string[] _s)
		{
			// Null or empty input keeps the current texts.
			if (_s == null)
				return;

			if (_s.Length == 0)
				return;

			ListValue.Clear ();
			ListValue.AddRange (_s);
		}

		public void SetValue (int _count)
		{
			// SetValue can run before fcStart, so the preset arrays are built on demand here.
			if (VALUE == null) {
				fcStart ();
			}

			// Only indexes 0 to 2 have preset arrays; other counts leave the texts unchanged.
			if (_count < 0 || _count >= VALUE.Length) {
				return;
			}

			ListValue.Clear ();
			ListValue.AddRange (VALUE [_count]);
		}

		public void StartCountDown ()
		{
			uilConutDownNumber.transform.parent.gameObject.SetActive (true);
			goList.SetActive (false);

			uilConutDownNumber.text = countDown.ToString ();

			StartCoroutine (CountDown ());
		}

		protected override void fcStart ()
		{
			base.fcStart ();

			VALUE = new string[3][];
			VALUE [0] = GUIMessages.ArrayOnePlayerInRoom;
			VALUE [1] = GUIMessages.ArrayTwoPlayerInRoom;
			VALUE [2] = GUIMessages.ArrayThreePlayerInRoom;

			Transform one = MessageList [0];
			UIWidget w = one.GetComponent<UIWidget> ();
			// Each label is placed after the previous one, separated by its width plus 200 units.
			MessageList [1].localPosition = one.localPosition + new Vector3 (w.width + 200, 0, 0);
		}

		void Update ()
		{
			for (int i = 0; i < MessageList.Count; i++) {
				if (i == 0) {
					// This check reads the second entry, so MessageList needs at least two labels.
					var next = MessageList [i + 1].position;
					if (next.x < Point.position.x) {
						var one = MessageList [MessageList.Count - 1];
						UIWidget w = one.GetComponent<UIWidget> ();
						MessageList [0].localPosition = one.localPosition + new Vector3 (w.width + 200, 0, 0);

						MessageList.Add (MessageList [0]);
						MessageList.RemoveAt (0);
					}
				}

				MessageList [i].localPosition -= Vector3.right * Time.deltaTime * Speed;
			}
		}

		IEnumerator CountDown ()
		{
			// countDown is lowered in place and never restored, so a later StartCountDown starts
			// from the value left over, such as 0.
			while (countDown > 0) {
				yield return new WaitForSeconds (1);
				countDown -= 1;
				uilConutDownNumber.text = countDown.ToString ();
			}
		}

		void ReSet ()
		{
			int index = 0;
			for (int i = 0; i < MessageList.Count; i++) {
				UILabel uil = MessageList [i].gameObject.GetComponent<UILabel> ();
				if (uil) {
					// Texts repeat when labels outnumber them: 3 texts on 5 labels gives 0, 1, 2,
					// 0, 1.
					if (index == ListValue.Count) {
						index = 0;
					}

					uil.text = ListValue [index];
					index++;

					if (i == 0) {
						uil.transform.localPosition = new Vector3 (100, 0, 0);
					} else {
						uil.transform.localPosition = MessageList [i].localPosition + new Vector3 (uil.width + 200, 0, 0);
					}
				}
			}
		}
	}
}
