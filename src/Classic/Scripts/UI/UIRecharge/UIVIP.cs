/*
 * Runs the VIP privileges screen: a row of per-level title tiles with a selector frame, plus a
 * detail area for the selected level. currentVIP indexes both the config list and the tiles. Every
 * move changes it and calls SetCurrentVIP, which places the selector and rebuilds the title,
 * description and privilege list. StartWhenAllReady builds the tiles once the config is loaded,
 * and each later enable refreshes the player's own VIP status and progress.
 */
using UnityEngine;
using System.Collections;
using LorvaTo.Server.Configs;
using LorvaTo.Ragerun;
using LorvaTo.Client;
using System.Collections.Generic;

namespace UI
{
    public class UIVIP : UIViewController
    {
        [SerializeField]
        GameObject moveLeft;
        [SerializeField]
        GameObject moveRight;
        [SerializeField]
        Transform selete;
        [SerializeField]
        UIGrid vipsGrid;
        [SerializeField]
        GameObject vipModes;

        [SerializeField]
        UISprite titleBack;
        [SerializeField]
        UILabel  title;
        [SerializeField]
        UILabel titleOpening;

        [SerializeField]
        UILabel titledes;
        [SerializeField]
        GameObject modeDes;
        [SerializeField]
        UIGrid desGrid;

        [SerializeField]
        UILabel noVIP;
        [SerializeField]
        UISprite curVIP;
        [SerializeField]
        UILabel maxVIP;
        [SerializeField]
        UISprite nexVIP;
        [SerializeField]
        UILabel progress;
        [SerializeField]
        UISprite progressBar;

        [SerializeField]
        Vector3 touchPos;

        int currentVIP;
        List<MomoVIP> vips;
        List<UIVIPTop> vipsTitles = new List<UIVIPTop>();

        bool isDataAllReady;

        const int PROGRESS_WIDTH = 296;
        const string VIPTQ_FORMAT = "VIP{0}特权";

        const string TITLE_BACK_OPENED = "Atlas006_014";
        const string TITLE_BACK_CLOSED = "Atlas006_013";

        /// <summary>
        /// While the selector sits left of x 300 it slides right by 300. Once it is there, all
        /// tiles shift left by 300 instead, and SetCurrentVIP then snaps the selector onto the new
        /// tile.
        /// </summary>
        public void MoveRight()
        {
            if (currentVIP >= vips.Count - 1)
            {
                return;
            }
            if (selete.localPosition.x < 300)
            {
                selete.localPosition += new Vector3(300, 0, 0);
            }
            else
            {
                for (int i = 0; i < vipsTitles.Count; i++)
                {
                    vipsTitles[i].transform.localPosition -= new Vector3(300, 0, 0);
                }
            }
            currentVIP += 1;
            SetCurrentVIP();
        }

        public void MoveLeft()
        {
            if (currentVIP == 0)
            {
                return;
            }

            if (selete.localPosition.x > -300)
            {
                selete.localPosition -= new Vector3(300, 0, 0);
            }
            else
            {
                for (int i = 0; i < vipsTitles.Count; i++)
                {
                    vipsTitles[i].transform.localPosition += new Vector3(300, 0, 0);
                }
            }
            currentVIP -= 1;
            SetCurrentVIP();
        }


        /// <summary>
        /// A tap on the middle tile moves toward it: a selector right of x 100 steps left, and one
        /// left of x -100 steps right. The second check reads the position again after any first
        /// move.
        /// </summary>
        public void OnCenterClicked()
        {
            var pos = selete.localPosition;
            if (pos.x > 100)
            {
                MoveLeft();
            }
            if (selete.localPosition.x < -100)
            {
                MoveRight();
            }
        }

        /// <summary>
        /// With the selector on the right (x above 100), the left-hand tile is two indices back, so
        /// the index jumps by two without scrolling the tiles.
        /// </summary>
        public void OnLeftClicked()
        {
            if (selete.localPosition.x > 100)
            {
                currentVIP -= 2;
                SetCurrentVIP();
            }
            else
            {
                MoveLeft();
            }
        }

        public void OnRightClicked()
        {
            if (selete.localPosition.x < -100)
            {
                currentVIP += 2;
                SetCurrentVIP();
            }
            else
            {
                MoveRight();
            }
        }

        public void OnRechargeClicked()
        {
            UIShop.lastChannel = MomoShopItem.eShopItemType.Diamond;
            UIManager.SPushViewController("UIPShop", true);
        }

        public void OnPlaneButtonPress()
        {
            touchPos = GetCurrentTouch();
        }

        /// <summary>
        /// A horizontal drag of more than 100 pixels between press and release pages the tiles:
        /// dragging right shows lower levels and dragging left shows higher ones.
        /// </summary>
        public void OnPlaneButtonReless()
        {
            Vector3 touc = GetCurrentTouch();
            if (touc.x - touchPos.x > 100)
            {
                MoveLeft();
            }
            if (touc.x - touchPos.x < -100)
            {
                MoveRight();
            }
        }

        /// <summary>
        /// Only the first touch is read. Without touches, such as with mouse input, it returns
        /// zero, so press and release both give zero and nothing moves.
        /// </summary>
        Vector3 GetCurrentTouch()
        {
            if (Input.touches.Length > 0)
            {
                return Input.touches[0].position;
            }
            return Vector3.zero;
        }
        /// <summary>
        /// The config is read at once, so the coroutine finishes on its first step.
        /// </summary>
        protected override System.Collections.IEnumerator WaitForData()
        {
            vips = Config.VIP.GetVIPConfig();
            yield break;
        }

        protected override void StartWhenAllReady()
        {
            // Tiles must exist before SetCurrentVIP indexes them. isDataAllReady is set last so
            // fcOnEnable only refreshes the player once the list is built.
            SetVIPList();
            SetCurrentVIP();
            SetCurrentPlayer();
            UIPTop.SHideOrShowReturnButton(true, new EventDelegate(this, "ReturnLast"));
            isDataAllReady = true;
        }

        protected override void fcOnEnable()
        {
            base.fcOnEnable();
            if (isDataAllReady)
            {
                SetCurrentPlayer();
            }
        }

        void SetCurrentPlayer()
        {
            noVIP.gameObject.SetActive(!MomoClient.CurrentPlayer.isVIP);
            curVIP.gameObject.SetActive(MomoClient.CurrentPlayer.isVIP);
            maxVIP.gameObject.SetActive(MomoClient.CurrentPlayer.vipGrade >= vips.Count);
            nexVIP.gameObject.SetActive(MomoClient.CurrentPlayer.vipGrade < vips.Count);
            // The current icon is at grade-1 and the next at grade, so grade 2 shows vips[1] and
            // vips[2], while grade 0 shows no current icon.
            if (MomoClient.CurrentPlayer.vipGrade - 1 >= 0)
            {
                UIUtilities.LoadIcon(curVIP, vips[MomoClient.CurrentPlayer.vipGrade - 1].icon);
            }
            if (MomoClient.CurrentPlayer.vipGrade < vips.Count)
            {
                UIUtilities.LoadIcon(nexVIP, vips[MomoClient.CurrentPlayer.vipGrade].icon);
            }

            progress.text = MomoClient.CurrentPlayer.vipProgress;
            // Bar width is 296 scaled by the progress value, so 0.5 gives 148.
            progressBar.width = (int)(PROGRESS_WIDTH * MomoClient.CurrentPlayer.vipProgressValue);

            // Steps right until the selection is at grade-1; grade 4 starting from index 0 moves
            // three times to index 3.
            while (MomoClient.CurrentPlayer.vipGrade - currentVIP > 1)
            {
                MoveRight();
            }
        }

        void SetVIPList()
        {
            for (int i = 0; i < vips.Count; i++)
            {
                if (vips[i] == null) continue;

                GameObject newObj = Instantiate(vipModes) as GameObject;
                newObj.SetActive(true);
                newObj.transform.parent = vipsGrid.transform;
                newObj.transform.localScale = Vector3.one;

                UIVIPTop item = newObj.GetComponent<UIVIPTop>();
                item.Init(vips[i]);
                vipsTitles.Add(item);
            }
            vipsGrid.Reposition();
        }

        void SetCurrentVIP()
        {
            for (int i = 0; i < vipsTitles.Count; i++)
            {
                vipsTitles[i].SetSelete(i == currentVIP);
            }
            // The selector takes the tile's world position, then is lowered 6 local units.
            selete.position = vipsTitles[currentVIP].transform.position;
            selete.localPosition += new Vector3(0, -6, 0);

            moveLeft.SetActive(currentVIP > 0);
            moveRight.SetActive(currentVIP < vips.Count - 1);

            bool os = MomoClient.CurrentPlayer.IsOpenVIP(vips[currentVIP].level);
            titleBack.spriteName = os ? TITLE_BACK_OPENED : TITLE_BACK_CLOSED;
            title.text = string.Format(VIPTQ_FORMAT, vips[currentVIP].level);
            if (currentVIP < vips.Count - 1)
            {
                // The level's description is a format string filled with the next level's
                // gradupRech. The last level has no next one and shows nothing.
                titledes.text = string.Format(vips[currentVIP].Description, vips[currentVIP + 1].gradupRech);
            }
            else
            {
                titledes.text = string.Empty;
            }

            // A non-VIP player viewing the first level sees the fixed GUIMessages.DialogVIP0 text
            // instead.
            if (!MomoClient.CurrentPlayer.isVIP && currentVIP == 0)
            {
                titledes.text = GUIMessages.DialogVIP0;
            }

            if (os)
            {
                titleOpening.text = "开启";
            }
            else
            {
                titleOpening.text = "未开启";
            }

            // Privilege rows are rebuilt on each selection; empty strings are skipped, and each
            // row's first UILabel gets the text.
            Global.DestroyChild(desGrid.transform);
            string[] describe = vips[currentVIP].GetPrivileges();
            for (int i = 0; i < describe.Length; i++)
            {
				if( string.IsNullOrEmpty(describe[i]) )
					continue;
                GameObject newObj = Instantiate(modeDes) as GameObject;
                newObj.SetActive(true);
                newObj.transform.parent = desGrid.transform;
                newObj.transform.localScale = Vector3.one;
                UILabel[] labels = newObj.GetComponentsInChildren<UILabel>();

                labels[0].text = describe[i];
            }

            desGrid.Reposition();
        }


        void ReturnLast()
        {
            UIManager.SPopViewController();
        }
    }
}
