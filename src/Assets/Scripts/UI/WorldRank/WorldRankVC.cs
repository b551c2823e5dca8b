using UnityEngine;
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

    protected override void StartWhenAllReady(){
        fcStartSetPlane();
    }

    void ReturnLast(){
        UIManager.SPopViewController();
    }


    void fcStartSetPlane(){

        if(rankData!=null){
            selfData.fcSetSelf(rankData.Self);
        }
        fcSetList();
    }

    void fcSetList(){
		
    }

    protected override void DialogButton1(DialogWindow.ButtonType buttonType)
    {
        StartCoroutine(ReadyForReLoad());
    }

    protected override void ExitGame(DialogWindow.ButtonType buttonType)
    {
        ReturnLast();
    }

}
