/*
 * Plays a countdown: Play shows the object, sets the sprite number to the count and restarts the
 * tween from its start.
 */
using UnityEngine;

namespace UI
{
	public class UIOnlineGameCountdown : MonoBehaviour 
	{
		#region Fields

		[SerializeField]
		private UISpriteNumber countNum;
		public UITweener anima;

		#endregion

		#region UIOnlineGameCountdown Methods

		public void Play(int _count)
		{
			gameObject.SetActive(true);
			countNum.Init(_count);
			anima.ResetToBeginning();
			anima.PlayForward();
		}

		#endregion
	}
}
