/*
 * Single-player setup screen. It binds the difficulty, start and map buttons, shows the current
 * character model with its name and level digits, and keeps the map icon in step with Global.
 * Starting fills a local room with the player and three generated AI opponents, then asks
 * NetworkRoom to prepare the race. The chosen difficulty lives in Global.CurrentGameDifficulty,
 * and the buttons mirror it by toggling two background arrays.
 */
using UnityEngine;
using UI;
using System.Collections;
using System.Collections.Generic;
using LorvaTo.Ragerun;
using LorvaTo.Client;

public class UISingel : UIViewController 
{
	#region editor
	public GameObject SimpleBtn;
	public GameObject CommonBtn;
	public GameObject DifficultBtn;
	public GameObject StartBtn;
	public GameObject MapBtn;
	public Transform mainPlayer;
	public UIMap uiMapBtn;
	public UISprite MapIcon;
	#endregion

	public UISprite uisOneGrade;
	public UISprite uisTwoGrade1;
	public UISprite uisTwoGrade2;
	public UILabel uiName;

	public UITexture[] BtnBackground;
	public UITexture[] ChoiceBtnBackground;
	private GameObject ModePlayer;
	private int index;
	
	protected override void fcStart()
	{
		base.fcStart();
        UIEventListener.Get(SimpleBtn).onClick += OnSimpleBtnClicked;
		UIEventListener.Get(CommonBtn).onClick += OnCommonBtnClicked;
		UIEventListener.Get(DifficultBtn).onClick += OnDifficultBtnClicked;
		UIEventListener.Get(StartBtn).onClick += OnStartGameBtnClick;
		UIEventListener.Get(MapBtn).onClick += OnSelectMapButtonClicked;

        Global.Clear();
		Global.IsNetworkGame = false;
    }
    protected override void StartWhenAllReady()
    {
        UIPTop.SHideOrShowReturnButton(true, new EventDelegate(this, "ReturnLast"));
		// Restores the last choice: Hard and JuSoSo both select the middle button, which stores
		// JuSoSo; any value other than those and Hell falls back to Idot.
		switch(Global.CurrentGameDifficulty)
		{
			case GameDifficulty.Hard:
			case GameDifficulty.JuSoSo:
				OnCommonBtnClicked(null);
				break;
			case GameDifficulty.Hell:
				OnDifficultBtnClicked(null);
				break;
			default:
				OnSimpleBtnClicked(null);
				break;
		}
		fcSetPlayer();
    }
	
	private void fcSetPlayer()
	{
		// The previous model is destroyed first, so repeated calls leave a single model.
		if(ModePlayer)
		{
			Destroy(ModePlayer);
		}
		string _currentCharacter = GameManager.GetCurrentPlayerCharacter();
		OnLoadedBody(ResourceLoader.LoadBody(_currentCharacter));
	}
	
	private void OnLoadedBody(Object obj)
	{
		ModePlayer = Object.Instantiate(obj) as GameObject;
		
		bool NoneOBjct = false;
		
		// When instantiation yields nothing, an empty object is created so parenting still works;
		// only a loaded model gets the 25x scale.
		if(!ModePlayer)
		{
			NoneOBjct = true;
			ModePlayer = new GameObject();
		}
		
		ModePlayer.transform.parent = mainPlayer;
		ModePlayer.transform.localPosition = new Vector3(0, 0, -1);
		ModePlayer.transform.localRotation = new Quaternion();
		if(NoneOBjct)
		{
		}
		else
		{
			ModePlayer.transform.localScale = new Vector3(25, 25, 0);
		}

		uiName.text = GameManager.GetCurrentPlayerName();
		// Throws if the level string is not numeric; level 27 shows the sprites ending in 2 and 7,
		// while level 4 uses the single digit sprite.
		int level = int.Parse(GameManager.GetCurrentPlayerLevel());
		//玩家等级
		if(level<10)
		{
			uisOneGrade.enabled = true;
			uisTwoGrade1.enabled = false;
			uisTwoGrade2.enabled = false;
			uisOneGrade.spriteName = "UIMultiplayer_Number_" + level;
        }
		else
		{
			uisOneGrade.enabled = false;
			uisTwoGrade1.enabled = true;
			uisTwoGrade2.enabled = true;
			uisTwoGrade1.spriteName = "UIMultiplayer_Number_" + (level/10);
			uisTwoGrade2.spriteName = "UIMultiplayer_Number_" + (level%10);
        }
		
		MeshRenderer cc = ModePlayer.GetComponent<MeshRenderer>();
	}

    #region panelupdate
	
	private System.DateTime lastMapCheckedTime = System.DateTime.MinValue;
	
    void Update()
    {
		// Runs only when Global.LastMapSetTime moves past the last value seen (MinValue at first);
		// an unset map gets a random one before the icon is updated.
		if (lastMapCheckedTime < Global.LastMapSetTime)
		{
			if (string.IsNullOrEmpty(Global.CurrentMap))
			{
				Global.CurrentMap = MapLoader.GetRandomMap();
			}
			MapIcon.spriteName = "UIMap_Icon_" + Global.CurrentMap + "Show";
			lastMapCheckedTime = Global.LastMapSetTime;
		}
    }

	
	#endregion

	#region function
	
	void OnSimpleBtnClicked(GameObject obj)
	{
		Global.CurrentGameDifficulty = GameDifficulty.Idot;
		// Indexes 0, 1 and 2 are simple, common and difficult: the chosen button's BtnBackground
		// goes off and its ChoiceBtnBackground on, and the others get the reverse.
		BtnBackground[0].enabled = false;
		BtnBackground[1].enabled = true;
		BtnBackground[2].enabled = true;
		ChoiceBtnBackground[0].enabled = true;
		ChoiceBtnBackground[1].enabled = false;
		ChoiceBtnBackground[2].enabled = false;
	}
	void OnCommonBtnClicked(GameObject obj)
	{
		Global.CurrentGameDifficulty = GameDifficulty.JuSoSo;
		BtnBackground[0].enabled = true;
		BtnBackground[1].enabled = false;
		BtnBackground[2].enabled = true;
		ChoiceBtnBackground[0].enabled = false;
		ChoiceBtnBackground[1].enabled = true;
		ChoiceBtnBackground[2].enabled = false;
	}
	void OnDifficultBtnClicked(GameObject obj)
	{
		Global.CurrentGameDifficulty = GameDifficulty.Hell;
		BtnBackground[0].enabled = true;
		BtnBackground[1].enabled = true;
		BtnBackground[2].enabled = false;
		ChoiceBtnBackground[0].enabled = false;
		ChoiceBtnBackground[1].enabled = false;
		ChoiceBtnBackground[2].enabled = true;
	}
     private void ReturnLast()
    {
        UIManager.SPopViewController();
    }

    void OnStartGameBtnClick(GameObject obj) 
	{
		UIAcrossScene.Instance.fcStartSingle();
        // The room is reset and the local player added before the three AI, and PrepareDataForRace
        // runs last.
        NetworkRoom.Instance.Reset();
        NetworkRoom.Instance.AddMyPlayer();

		for (int i = 0; i < 3; i++)
		{
			AIInfo player = GetRandomPlayer();
			Dictionary<object, object> deccAi = new Dictionary<object, object>();
			// r and i both carry the bot Id, s takes the local player's ServerId, and l is the
			// level as a string.
			deccAi["r"] = player.Id;
			deccAi["i"] = player.Id;
			deccAi["s"] = MomoClient.CurrentPlayer.ServerId;
			deccAi["n"] = player.Name;
			string ss = player.PlayerLevel.ToString();
			deccAi["l"] = ss;
			deccAi["c"] = player.Character;
			
			NetworkRoom.RoomPlayerInfo info = Global.CurrentRoom.AddAIPlayer(deccAi, player);	
		}
        NetworkRoom.Instance.PrepareDataForRace();
	}
	
	void OnSelectMapButtonClicked(GameObject obj)
	{
		UIManager.SPushViewController("UIWMap", false);
	}
	private AIInfo GetRandomPlayer()
	{
		AIInfo player = new AIInfo();
		// index is per screen instance, giving __bot__0, __bot__1 and so on, unique only within
		// that instance.
		player.Id = string.Format("__bot__{0}", index++);
        player.Name =  GUIMessages.AutoPlayerName();
		 player.Level = GameDifficulty.Idot;
       // The integer Random.Range excludes its maximum, so a player at level 5 meets bots of level
       // 0 to 7.
       player.PlayerLevel =Random.Range(0, MomoClient.CurrentPlayer.Level+3);

       player.Character = CharacterManager.GetRandomCharacter();
       player.Data = AIManager.BuildAIData(player);
       return player;
	}
	

	void OnMomoGotPlayerInfos(IList<MomoPlayerInfo> data)
	{
		foreach (MomoPlayerInfo item in data)
		{
			GameManager.SetCache(item.Id, item);
		}
		// Player infos are cached even when no map is set; loading and the p_start event happen
		// only once a map exists.
		if (!Global.IsCurrentMapSet)
		{
			return ;
		}
	
		GameAnalytics.PublishEvent("p_start");
		UI.LoadingVC.fcLoadLoading("Race","Start",false);
	}
	
	 void OnMomoGetPlayerInfoFailed(MomoRequestResult result)
     {

         // Either dialog button leads to Callback, which pops this view.
         DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_CANCEL, GUIMessages.FailGetPlayerInfo + result.ResultObject, new DialogWindow.DialogWindowButtonCallBack(Callback));
     }

    void Callback(DialogWindow.ButtonType button)
    {
        UIManager.SPopViewController();
    }
	#endregion
}
