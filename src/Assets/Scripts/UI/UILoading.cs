/*
 * A single loading overlay with two roots: rootMain, which carries a message label, and
 * rootSimpel. The static wrappers forward to the registered instance and do nothing when none
 * exists. Each instance registers itself on start, destroying any earlier one. Update scrolls a
 * row of children left and recycles them, keeping each recycled child hidden until it has moved
 * left of RightPoint.
 */
using UnityEngine;
using System.Collections.Generic;

using LorvaTo.Ragerun;

namespace UI
{
	public class UILoading : UIViewController {
        
        private static UILoading Instance;

		public GameObject rootMain;
		public GameObject rootSimpel;

		public UILabel uilMessage;
        public Transform RightPoint;
        public Transform leftPoint;
        public List<Transform> ListRollChild = new List<Transform>();
        public float RollSpeed = 1f;
        private bool SetActive = false;

        /// <summary>
        /// The params arguments are only used by eLoadType.Message.
        /// </summary>
        public static void Open(eLoadType _type, params object[] _os) {
            if (Instance == null)
            {
                return;
            }
			Instance.OpenLoading(_type, _os);
		}

		public static void Open()
        {
            if (Instance == null)
            {
                return;
            }
            Instance.OpenLoading();
		}

        public static void SShowMessage(string _message)
        {
            if (Instance == null)
            {
                return;
            }
            Instance.ShowMessage(_message);
        }

        public static void Close() {
            if (Instance == null)
            {
                return;
            }
			Instance.CloseLoading();
		}

		/// <summary>
		/// Every type shows rootMain. Only Message changes the label, using the first argument's
		/// ToString when one is given. DownLoadRes and LoadUILayout leave the label as it was.
		/// </summary>
		public void OpenLoading(eLoadType _type, params object[] _os) {
			rootMain.SetActive(true);
			switch (_type)
			{
				case eLoadType.DownLoadRes: 
					{
					}
					break;
				case eLoadType.Message : 
					{
						if (_os != null && _os.Length > 0)
						{
							uilMessage.text = _os[0].ToString();
						}
					}
					break;
				default:
					{}
					break;
			}
		}

		/// <summary>
		/// Shows only the simple root. CloseLoading hides both roots, whichever was opened.
		/// </summary>
		public void OpenLoading()
        {
			rootSimpel.SetActive(true);
		}

		public void CloseLoading() {
			rootMain.SetActive(false);
            rootSimpel.SetActive(false);
		}

        protected override void fcStart()
        {
            base.fcStart();

            // The older instance is destroyed before this one takes its place. By the time that
            // instance's fcOnDestroy runs, Instance already points here, so it does not clear the
            // field.
            if (Instance && !Instance.Equals(this))
            {
                Destroy(Instance.pGameObject);
            }
            Instance = this;
        }

        protected override void fcOnDestroy()
        {
            // The field is cleared only when it still refers to this object, so destroying a
            // replaced instance leaves the newer one registered.
            if (Instance.Equals(this))
            {
                Instance = null;
            }
            base.fcOnDestroy();
        }

        private void ShowMessage(string _mes)
        {
            // The given text is appended to a fixed prefix.
            uilMessage.text = string.Format(string.Format("正在努力加载，已完成 {0}", _mes));
        }

        void Update()
        {
            for (int i = 0; i < ListRollChild.Count; i++)
            {
                ListRollChild[i].localPosition -= new Vector3(RollSpeed, 0f, 0f);
            }

            // Recycling works as in LoadingVC: the first child goes 60 units past the last. The
            // recycled child is then shown or hidden by the SetActive flag, which starts false, so
            // it is hidden and the flag flips to true.
            Vector3 left = ListRollChild[0].localPosition;
            if (left.x < leftPoint.localPosition.x)
            {
                ListRollChild[0].localPosition = ListRollChild[ListRollChild.Count - 1].localPosition + new Vector3(60f, 0f, 0f);
                ListRollChild.Add(ListRollChild[0]);
                ListRollChild.RemoveAt(0);
                ListRollChild[ListRollChild.Count - 1].gameObject.SetActive(SetActive);
                SetActive = !SetActive;
            }

            // Once that hidden last child moves left of RightPoint while the flag is true, it is
            // shown and the flag flips back to false. New children therefore appear only after
            // entering past RightPoint.
            Vector3 right = ListRollChild[ListRollChild.Count - 1].localPosition;
            if (right.x < RightPoint.localPosition.x && SetActive)
            {
                ListRollChild[ListRollChild.Count - 1].gameObject.SetActive(SetActive);
                SetActive = !SetActive;
            }
        }
        /// <summary>
        /// LoadUILayout has no case in OpenLoading and takes the default branch.
        /// </summary>
        public enum eLoadType
        {
            DownLoadRes = 0,
            LoadUILayout,
            Message
        }
    }
}
