/*
 * Collects a three-digit numeric password from a keypad. Digits fill passwords from slot 0, and
 * current tracks the next free slot, from 0 to 3. Back clears the previous slot, and OK pads empty
 * slots with "0" before passing the string to the callback given to Open and closing.
 */
using UnityEngine;

namespace UI
{
	public class UIOnlineGamePasswordInput : MonoManager 
	{
		#region Fields

		/// <summary>
		/// The displaying user inputs.
		/// </summary>
		[SerializeField]
		private UILabel[] shows;

		/// <summary>
		/// The passwords.
		/// </summary>
		private string[] passwords = new string[3];

		/// <summary>
		/// The current edit inputs..
		/// </summary>
		private int current = 0;
		/// <summary>
		/// The end back.
		/// </summary>
		private UICallBack onEnd;

		#endregion

		#region UIOnlineGamePasswordInput Methods

		/// <summary>
		/// Open the input.
		/// </summary>
		/// <param name="_end"></param>
		public void Open(UICallBack _end)
		{
			// Open resets both slots and cursor. fcOnEnable also clears slots and labels but
			// leaves current as it is.
			onEnd = _end;
			fcSetActive(true);
			passwords = new string[3];
			current = 0;
		}

		/// <summary>
		/// Close the input.
		/// </summary>
		public void Close()
		{
			fcSetActive(false);
		}

		#endregion


		#region Unity CallBacks

		public void OnNumber0Clicked()
		{
			OnNumberClicked(0);
		}

		public void OnNumber1Clicked()
		{
			OnNumberClicked(1);
		}
		public void OnNumber2Clicked()
		{
			OnNumberClicked(2);
		}
		public void OnNumber3Clicked()
		{
			OnNumberClicked(3);
		}
		public void OnNumber4Clicked()
		{
			OnNumberClicked(4);
		}
		public void OnNumber5Clicked()
		{
			OnNumberClicked(5);
		}
		public void OnNumber6Clicked()
		{
			OnNumberClicked(6);
		}
		public void OnNumber7Clicked()
		{
			OnNumberClicked(7);
		}
		public void OnNumber8Clicked()
		{
			OnNumberClicked(8);
		}
		public void OnNumber9Clicked()
		{
			OnNumberClicked(9);
		}
		public void OnNumberBackClicked()
		{
			// Back on an empty input closes the panel. The clamp below keeps current at 0, so slot
			// 0 is just cleared again.
			if(current <= 0 && string.IsNullOrEmpty(passwords[0]))
			{
				Close();
			}

			// Example: after digits 4 and 7, current is 2, so back moves it to 1 and clears the 7.
			// From a full entry (current 3), back clears slot 2.
			current --;
			current = Mathf.Clamp(current, 0, passwords.Length - 1);
			passwords[current] = string.Empty;

			UpdateShow();
		}
		/// <summary>
		/// Raises the number ok clicked event.
		/// </summary>
		public void OnNumberOKClicked()
		{
			// Empty slots count as 0, so entering only 4 then 7 yields "470".
			string password = string.Empty;
			for(int i = 0; i < passwords.Length; i ++)
			{
				if(string.IsNullOrEmpty(passwords[i]))
				{
					password += "0";
				}
				else 
				{
					password += passwords[i];
				}
			}
			if(onEnd != null)
				onEnd(password);
			Close();
		}

		public void OnClose()
		{
			fcSetActive(false);
		}

		protected override void fcOnEnable ()
		{
			base.fcOnEnable();
			passwords = new string[3];
			for(int i = 0; i < passwords.Length; i ++)
			{
				shows[i].text = string.Empty;
			}
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// On number clicked.
		/// </summary>
		/// <param name="_num">_num.</param>
		private void OnNumberClicked(int _num)
		{
			// Once all three slots are filled, further digits are ignored.
			if(current == passwords.Length)
			{
				return;
			}
			if(current < 0)
			{
				current = 0;
			}
			passwords[current] = _num.ToString();
			current ++;

			UpdateShow();
		}

		/// <summary>
		/// Updates the input show.
		/// </summary>
		private void UpdateShow()
		{
			// shows must hold at least as many labels as there are password slots.
			for(int i = 0; i < passwords.Length; i ++)
			{
				shows[i].text = passwords[i];
			}
		}
		#endregion
	}
}
