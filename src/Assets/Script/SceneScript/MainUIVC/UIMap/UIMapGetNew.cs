/*
 * Pops up a notice listing newly unlocked maps. Once a second it checks MomoMap.unlockMaps. When
 * entries appear it copies them, clears the shared list, stops checking and opens through
 * CommontUI. CommontUI then calls OnOpen to build one item per map, and later OnClose to hide the
 * root.
 */
using UnityEngine;
using LorvaTo.Client;
using LorvaTo.Server.Configs;
using LorvaTo.Ragerun;

namespace UI
{
    public class UIMapGetNew : MonoBehaviour
    {
        public GameObject mode; 
        public GameObject root;
        public GameObject share;
        public UIGrid grid;

        string[] ss;

		void OnOpen()
		{
            // sound
            GlobalAudioPlay.PlayAudio("ui_buysuccess");
            
			root.SetActive(true);
			DestroyChild(grid.transform);
            // create
            for (int i = 0; i < ss.Length; i++)
            {
                GameObject one = Instantiate(mode) as GameObject;
                one.transform.parent = grid.transform;
                one.transform.localScale = Vector3.one;
                one.SetActive(true);

                UIMapGetNewItem mapItem = one.GetComponent<UIMapGetNewItem>();
                MomoMapData map = Config.Maps.GetMap(ss[i]);
                mapItem.Set(map);
            }
            grid.Reposition();
            // Checking resumes only after the popup has been filled, ready for the next batch.
            InvokeRepeating("CheckIfUnlock", 1.0f, 1.0f);
		}
        public void Close()
        {
            CommontUI.OnClose();
        }
        void OnClose()
        {
			root.SetActive(false);
        }
        public void OnShare()
        {
            ScreenShotShare.Instance.LocalToShare(GUIMessages.ShareTitleUnlockMap, GUIMessages.ShareUnlockMap);
        }
        void Awake()
        {
            if (MomoClient.IsHiddenButtonDisabled && share != null)
            {
                share.SetActive(false);
            }
        }
        void Start()
        {
            InvokeRepeating("CheckIfUnlock", 1.0f, 1.0f);
        }
        void CheckIfUnlock()
        {
            if(MomoMap.unlockMaps == null || MomoMap.unlockMaps.Count == 0)
                return;
            // Copied and cleared before opening, so each unlocked map is shown once.
            ss = MomoMap.unlockMaps.ToArray();
            MomoMap.unlockMaps.Clear();
            CancelInvoke();
            CommontUI.OnAddOpen(OnOpen);
            CommontUI.OnAddClose(OnClose);
            CommontUI.OnOpen();
        }
		void DestroyChild(Transform _t)
		{
			// Destroy takes effect only at frame end, so each child is also detached from _t. That
			// lowers childCount, lets the loop end, and makes GetChild(0) return the next child.
			for (;_t.childCount>0;)
			{
				Destroy(_t.GetChild(0).gameObject);
				_t.GetChild(0).parent=null;
			}
		}
    }
}
