/*
 * Runs the world ranking screen. WaitForData shows a loading indicator while MomoClient fetches
 * the ranking. The result arrives through OnMomoGotWorldRank and is stored in rankData.
 * StartWhenAllReady then fills the player's own row and the scroll list. While the screen is
 * enabled, the top bar's return button pops this view controller.
 */
using UnityEngine;
using System.Collections.Generic;
using LorvaTo.Client;
using UI;

public class WorldRankVC : UIViewController{

    private MomoWorldRank rankData;
    public GameObject modeObject;
    public UIScrollList scrollList;

    public UIWorldRankSelf selfData;

    protected override void fcAwake()
    {
        base.fcAwake();
    }

    protected override void fcOnEnable()
    {
        base.fcOnEnable();
        UIPTop.SHideOrShowReturnButton(true,new EventDelegate(this,"ReturnLast"));
    }
    protected override void fcOnDisable()
    {
        base.fcOnDisable();
    }

    protected override System.Collections.IEnumerator WaitForData()
    {
        UILoading.Open();
        yield return StartCoroutine(MomoClient.Instance.GetWorldRank(this, 1));
        UILoading.Close();
    }

    /// <summary>
    /// This stores the ranking for fcStartSetPlane. No code in this class calls it.
    /// </summary>
    void OnMomoGotWorldRank(MomoWorldRank _rank)
    {
        rankData = _rank;
    }

    protected override void StartWhenAllReady(){
        fcStartSetPlane();
    }

    void ReturnLast(){
        UIManager.SPopViewController();
    }


    void fcStartSetPlane(){

        // With no ranking data, the own-row widget is left as it was and the list is set to empty.
        if(rankData!=null){
            selfData.fcSetSelf(rankData.Self);
        }
        fcSetList();
    }

    void fcSetList(){
		List<IUIScrollItemData> datas = new List<IUIScrollItemData>();
		if(rankData!=null){
			for(int i = 0; i < rankData.Players.Count; i++){
				datas.Add(new UIRankData(rankData.Players[i]));
			}
		}
		scrollList.fcSetListData(datas);
    }

    protected override void DialogButton1(DialogWindow.ButtonType buttonType)
    {
        // A retry from the dialog runs the loading sequence again.
        StartCoroutine(ReadyForReLoad());
    }

    protected override void ExitGame(DialogWindow.ButtonType buttonType)
    {
        ReturnLast();
    }

}
