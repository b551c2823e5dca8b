/*
 * Manages the screen stack of the UI scene and provides the base class for every screen. UIManager
 * keeps one live instance, reached through static S-prefixed wrappers that do nothing while no
 * instance exists. It instantiates screen prefabs under vcRoot, gives each a rising panel depth
 * and pushes them on a stack; on pop it destroys the top view and reactivates the one beneath.
 * UIViewController supplies the show sequence that a push starts, plus shared network-retry,
 * channel-preparation and shop-balance helpers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LorvaTo.Ragerun;
using LorvaTo.Client;
using DarkTonic.MasterAudio;
using LorvaTo.SDK;
using LorvaTo.SDK.SDKHelper;
using LorvaTo.Client.Chat;

namespace UI
{
	/// <summary>
	/// UI manager.
	/// </summary>
	public class UIManager : MonoManager {
		/// <summary>
		/// Prefabs preloaded by LoadIntoCache, keyed by view name; LoadFromCacheOrFile reads here
		/// before falling back to ResourceLoader.
		/// </summary>
		public Dictionary<string, Object> cache = new Dictionary<string, Object> ();
		/// <summary>
		/// Per-name reuse flag kept alongside cache; a name flagged false is removed from both
		/// dictionaries the first time it is read.
		/// </summary>
		public Dictionary<string, bool> cacheReusable = new Dictionary<string, bool> ();
		
		public UIViewController currentView {get;private set;}
		
		/// <summary>
		/// View to open on top of the main screens in FirstEnterMain, which then clears it; its
		/// value also decides whether the running game is left there.
		/// </summary>
		public static string directViewName = null;
		
		/// <summary>
		/// Set in fcAwake and cleared in fcOnDestroy; every static wrapper below returns without
		/// effect while it is null.
		/// </summary>
		private static UIManager instance = null;
		
		public GameObject ngCamera;
		
		public Transform vcRoot;
		
		public TweenAlpha alpha;
		
		public MusicSwitch BGM;
		
		/// <summary>
		/// Depth given to the newest view's panel. Each push adds one and each pop of a non-null
		/// view subtracts one, never going below zero, so three pushes from empty give depths 1, 2
		/// and 3.
		/// </summary>
		private int currentUIPanelDepth;
		
		private Stack<UIViewController> vcStack;

		/// <summary>
		/// While true, StartUI shows the loading and title screens instead of the main screens;
		/// entering main sets it false and AccountChanged sets it true again.
		/// </summary>
		public static bool firstEntrance = true;
		
		/// <summary>
		/// Because the field is static, only the first fcStart while it is true shows the splash;
		/// later starts go straight to StartUI.
		/// </summary>
		public static bool gameLaunch = true;
		
		public static UIViewController SCurrentView
		{
			get
			{
				if(instance == null){
					return null;
				}
				return instance.currentView;
			}
		}
		
		public static void SStartUI()
		{
			if(instance == null){
				return;
			}
			instance.StartUI();
		}
		
		public static void SExitToLogin()
		{
			if(instance == null){
				return;
			}
			instance.AccountChanged(null);
		}
		
		public static void SPushViewController(string _vcName, bool _hiddenTop)
		{
			if(instance == null){
				return;
			}
			instance.PushViewController(_vcName, _hiddenTop);
		}
		
		public static void SPopViewController()
		{
			if(instance == null){
				return;
			}
			instance.PopViewController();
		}
		
		/// <summary>
		/// Pops without reactivating the view beneath, so that view does not reappear or get
		/// ViewWillAppear before the new view covers it.
		/// </summary>
		public static void SPopSelfAndPush(string _vcName, bool _hiddenTop)
		{
			if(instance == null){
				return;
			}
			instance.PopViewController(false);
			instance.PushViewController(_vcName, _hiddenTop);
		}
		
		public static void SFirstEnterMain()
		{
			if(instance == null){
				return;
			}
			instance.CheckIfNeedNoviceGuide();
		}
		
		public static void SPreloadBeforeEnterMain()
		{
			if(instance == null){
				return;
			}
			instance.PreloadBeforeEnterMain();
		}
		
		public static void SPlayHide()
		{
			if(instance == null){
				return;
			}
			instance.alpha.PlayForward();
		}
		
		public static void SAccountChanged(string[] _ss)
		{
			if(instance == null){
				return;
			}
			instance.AccountChanged(_ss);
		}
		
		/// <summary>
		/// Awake this instance.
		/// </summary>
		protected override void fcAwake ()
		{
			base.fcAwake ();
			instance = this;
			currentView = null;
			vcStack = new Stack<UIViewController> ();
			Time.timeScale = 1;
		}
		
		/// <summary>
		/// Start this instance.
		/// </summary>
		protected override void fcStart ()
		{
			base.fcStart();
			
			if(gameLaunch)
			{
				StartCoroutine(MomoClientSettingsLoader.LoadSwitcher());
				
				// On that first launch only the splash plane is placed under vcRoot; StartUI is
				// not called on this path.
				Object temp = ResourceLoader.LoadUIPlane("UIPSplash");
				GameObject plane = GameObject.Instantiate(temp) as GameObject;
				plane.transform.parent = vcRoot;
				plane.transform.localScale = Vector3.one;
				gameLaunch = false;
			}
			else
			{
				StartUI();
			}
		}
		
		/// <summary>
		/// Raises the destroy event.
		/// </summary>
		protected override void fcOnDestroy ()
		{
			instance = null;
			base.fcOnDestroy ();
		}
		
		/// <summary>
		/// Raises the enable event.
		/// </summary>
		protected override void fcOnEnable ()
		{
			base.fcOnEnable();
		}
		
		/// <summary>
		/// Raises the disable event.
		/// </summary>
		protected override void fcOnDisable ()
		{
			base.fcOnDisable();
		}
		
		public void StartUI()
		{
			GameObject temp = new GameObject("AndroidSDKTool");
			temp.AddComponent<SDKTool>();
			
			if(BGM != null)
			{
				BGM.Switch();
			}
			
			
			// Kept at 30 here; OnApplicationPause drops it to 1 while the app is paused and
			// restores 30 on resume.
			Application.targetFrameRate = 30;
			
            if(firstEntrance) {
                PushViewController("UIWLoading", false);
				PushViewController("UIPTitleScreen",false);
            }else{
				CheckIfNeedNoviceGuide();
			}
			
			// Registers AccountChanged as the SDK logout callback, so an SDK logout clears the
			// stack and returns to login.
			SDKManager.InvokeSDKOnlySetCallback(eInvoke.OnApplySDKLogout,AccountChanged);
		}
		
		void OnApplicationPause(bool pauseStatus)
		{	
			if(pauseStatus) {
				Application.targetFrameRate = 1;
			}else{
				Application.targetFrameRate = 30;
			}
		}
		
		public void PreloadBeforeEnterMain()
		{	
		}
		
		/// <summary>
		/// Makes no check of its own: it always proceeds into FirstEnterMain as if OK were pressed.
		/// </summary>
		public void CheckIfNeedNoviceGuide()
		{
			FirstEnterMain(DialogWindow.ButtonType.BUTTON_OK);
		}
		
		/// <summary>
		/// Sets global state for an offline newbie race on the newbie map, adds the newbie
		/// character and one random AI, prepares race data and starts it through UIAcrossScene.
		/// </summary>
		private void EnterNGScene(DialogWindow.ButtonType _b)
		{
			
			Global.CurrentMap = LorvaTo.Server.Configs.ConfigSystem.NewbieMap;
			Global.IsNetworkGame = false;
			Global.IsNoobGame = true;		
			Global.CurrentRoom.AddMyPlayer(CharacterManager.NewbieCharacter);
			Global.CurrentRoom.AddRandomAIPlayer();
			Global.CurrentRoom.PrepareDataForRace();
			UIAcrossScene.Instance.fcStartNewbol();
			MomoClient.CurrentPlayer.isNeedNGFirstScene = false;
			
			if(firstEntrance)
			{
				firstEntrance = false;
 			}
		}
		
		private void FirstEnterMain(DialogWindow.ButtonType _b)
		{				
			// Invoke finds the method by its string name, so renaming ConnectToMaster silently
			// breaks this connect, which runs one second later.
			Invoke("ConnectToMaster",1);
			MomoClient.CurrentPlayer.isNeedNGFirstScene = false;
			
			NoviceGuideManager.Init(ngCamera);
			NoviceGuideManager.SetBaseRoot(pTransform);
			NoviceGuideManager.StartOneNode();
			
			// Each pop destroys the top view and reactivates the next one, until the stack is
			// empty.
			while(vcStack.Count > 0)
			{
				PopViewController();
			}
			// The current game is left unless the direct target is the online game screen; a null
			// directViewName also leads to LeaveGame.
			if(!"UIPOnlineGame".Equals(directViewName))
			{
				UINetworkHelper.CurrentInstance.LeaveGame();
			}
			
			// Pushed in this order so each view gets a higher panel depth and UIPMain ends on top
			// as currentView. With _hiddenTop false the lower views stay active, but any prefab
			// that sets desIfNewPlane is popped by the next push.
			PushViewController("UIWLoading", false);
            PushViewController("UIPBackGround", false);
            PushViewController("UIWChat", false);
			PushViewController("UIPTop", false);
            PushViewController("UIPMain", false);
			
			if(!string.IsNullOrEmpty(directViewName))
			{
				// Hides UIPMain and opens the requested view over it, then clears the request so
				// it runs once.
				PushViewController(directViewName,true);
				directViewName = null;
			}
			
			if(firstEntrance)
			{
				firstEntrance = false;
 			}
		}
		
		private void ConnectToMaster()
		{
			UINetworkHelper.Connect();
		}
		
		/// <summary>
		/// Empties the stack, marks logout in progress, starts the logoff coroutine, disconnects
		/// network and chat, resets firstEntrance and reloads the UI scene; the string array is not
		/// read.
		/// </summary>
		public void AccountChanged(string[] _ss)
		{		
			while(vcStack.Count > 0)
			{
				PopViewController();
			}
			
			GameSettings.isLogouting = true;
			StartCoroutine(MomoClient.Instance.Logoff(this));
			
			UINetworkHelper.Disconnect();
			MomoChatService.OnUserLogoff();
			firstEntrance = true;
			
            SceneManager.GotoUI();
        }

        #region Logic Related View API
	
		/// <summary>
		/// Pushs a view to view controller stack.
		/// </summary>
		/// <param name="_vcName">Vc name.</param>
     	/// <param name="_hiddenTop">If set to <c>true</c> hidden top.</param>
		public void PushViewController(string _vcName, bool _hiddenTop) {			
			// Pushing the view already on top does nothing. The compared name equals _vcName
			// unless the prefab sets DontOverwriteGameObjectName.
			if(currentView != null && currentView.name.Equals(_vcName)){
				return;
			}
			// Reading a non-reusable cached prefab consumes it, so the next push of that name
			// loads from file.
			Object temp = LoadFromCacheOrFile (_vcName);
			if(temp == null) {
				
				DialogWindow.ShowLogError("load vc prefab error,name:",_vcName);
				return;
			}
			
			// Pops every top view flagged desIfNewPlane until a view without the flag is on top or
			// the stack is empty; these pops reactivate the views beneath them.
			while(vcStack.Count > 0)
			{
				UIViewController vcUIPlane = vcStack.Peek();
				
				if(vcUIPlane.desIfNewPlane == false)
				{
					break;
				}
				else
				{
					PopViewController();
				}
			}
			
			// _hiddenTop only matters when some view remains below the new one.
			if(vcStack.Count > 0) {
				if(_hiddenTop) {
					if(currentView != null) {
                        currentView.fcSetActive(false);
                    }
                }
            }
			
			GameObject temp2 = GameObject.Instantiate(temp) as GameObject;
			if(temp2 == null) {
				DialogWindow.ShowLogError("VC doesn't have a VC script attached! ",_vcName);
                return;
			}
			UIViewController vc = temp2.GetComponent<UIViewController>();
			if(vc == null) {
				DialogWindow.ShowLogError("VC doesn't have a VC script attached! ",_vcName);
                return;
            }
			vc.transform.parent = vcRoot;
			
			if(vc.UseSpecialScale && UIUtilities.IsSpecialScreen)
			{
				vc.transform.localScale = vc.SpecialScale;
			}
			else
			{
				vc.transform.localScale = Vector3.one;
			}
			
			vc.transform.localPosition = vc.Offset;
			
			if(!vc.DontOverwriteGameObjectName)
			{
				vc.name = _vcName;
			}		
			
			// The coroutine runs until its first yield before this method continues, so the depth,
			// ViewWillAppear and push below can happen before StartWhenAllReady.
			StartCoroutine(vc.ReadyForShow(_vcName, temp2.transform));
			
			// Incremented before assignment, so the new panel sits above every existing one.
			currentUIPanelDepth++;
			
			if(vc.panel)
			{
				vc.panel.depth = currentUIPanelDepth;
			}
			
			vc.ViewWillAppear();
			vcStack.Push(vc);
			currentView = vc;
		}
		
		/// <summary>
		/// Pops a view from view controller stack.
		/// </summary>
		public void PopViewController(bool _isOpen) {
			// The stack must not be empty: Stack.Pop throws InvalidOperationException otherwise,
			// which is why callers loop on Count.
			UIViewController vc = vcStack.Pop();
			if (vc != null) {
				Object.Destroy(vc.gameObject);
				currentUIPanelDepth--;
			}
			// The clamp keeps the next push's depth at 1 or more.
			if (currentUIPanelDepth < 0) {
				currentUIPanelDepth = 0;
			}
			
			// Stays null when the stack is now empty, when _isOpen is false, or when reactivation
			// throws.
			currentView = null;
			
			if (vcStack.Count > 0) {				
				if(_isOpen)
				{
					UIViewController lastVc = vcStack.Peek();
					if (lastVc != null) {
						// A UnityException here is swallowed, leaving currentView null while the
						// view stays on the stack.
						try{
							lastVc.fcSetActive(true);
							lastVc.ViewWillAppear();
							currentView = lastVc;
						}catch(UnityException){
							
						}
						// Returning to the main screen hides the top bar's return button.
						if(lastVc.name.Equals("UIPMain"))
						{
							UIPTop.SHideOrShowReturnButton(false,null);
						}
					}
				}
			}
		}
		
		public void PopViewController()
		{
			PopViewController(true);
		}
        #endregion
		
		/// <summary>
		/// Loads the five main-screen prefabs into the cache as reusable, one per frame, yielding
		/// before each load.
		/// </summary>
		private IEnumerator Preload()
		{	
			yield return null;
			LoadIntoCache("UIWLoading",true);
			yield return null;
			LoadIntoCache("UIPBackGround",true);
			yield return null;
			LoadIntoCache("UIWChat",true);
			yield return null;
			LoadIntoCache("UIPTop",true);
			yield return null;
			LoadIntoCache("UIPMain",true);
        }

        /// <summary>
        /// Load the specified name and cached.
        /// </summary>
        /// <param name='name'>
        /// Name of view prefab.
        /// </param>
        /// <param name='reusable'>
        /// If the view controller is reusable.
        /// </param>
        private void LoadIntoCache(string name, bool reusable)
		{
			// A null load leaves both dictionaries unchanged, so a later push tries the file
			// again.
			Object uiPlane = ResourceLoader.LoadUIPlane(name);
			
			if(uiPlane!=null)
			{
				cache[name] = uiPlane;
				cacheReusable[name] = reusable;
			}
        }

        /// <summary>
        /// Load the specified Name from cached.
        /// </summary>        
        /// <param name='name'>
        /// Name of view prefab.
        /// </param>
        private Object LoadFromCacheOrFile(string name)
		{
			Object t = null;
			if(cache.ContainsKey(name))
			{
				t = cache[name];
				// A name cached with reusable false returns its prefab once and is then dropped; a
				// name cached with true stays for every later push.
				if(!cacheReusable[name])
				{
					cache.Remove(name);
					cacheReusable.Remove(name);
				}
			}
			else
			{
				t = ResourceLoader.LoadUIPlane(name);
			}
			return t;
        }
    }
	
	
	public class UIViewController : MonoManager
	{
		/// <summary>
		/// PushViewController sets this panel's depth; when it is left empty, no depth is set.
		/// </summary>
		public UIPanel panel;
		
		public bool UseSpecialScale;

		public bool DontOverwriteGameObjectName;
		
		/// <summary>
		/// When true, this view is popped automatically before any new view is pushed over it.
		/// </summary>
		public bool desIfNewPlane;
		
		/// <summary>
		/// PushViewController applies Offset as the local position. SpecialScale replaces unit
		/// scale when UseSpecialScale is set and the screen counts as special.
		/// </summary>
		public Vector3 Offset = Vector3.zero;
		public Vector3 SpecialScale = Vector3.one;
		
		[SerializeField]
		protected GameObject[] MainObjects;
		
		[SerializeField]
		protected GameObject[] HiddenFunctions;
				
		/// <summary>
		/// Cleared after the first WaitForUI, so the UIAdjust pass runs once per instance.
		/// </summary>
		private bool firstAdjust = true;
		
		/// <summary>
		/// autoRetryTimes is the number of automatic retries allowed; retryCounter counts those
		/// done since the last startNetworkCommunicationWithRetry.
		/// </summary>
		private int autoRetryTimes;
		private int retryCounter;
		
		protected bool popIfLoadDataError = true;
		
		protected byte CommunicationCode{
			get;
			private set;
		}
		
		protected void startNetworkCommunicationWithRetry(byte communicationCode)
		{
			// Allows zero automatic retries, so the first failure goes straight to the
			// retry/cancel dialog.
			startNetworkCommunicationWithRetry(communicationCode, 0);
		}
		
		protected void startNetworkCommunicationWithRetry(byte communicationCode, int autoRetries){
			CommunicationCode = communicationCode;
			autoRetryTimes = autoRetries;
			retryCounter = 0;
			doCommunication();
		}
		
		/// <summary>
		/// Subclasses that use the retry helpers must override this; the base throws.
		/// </summary>
		protected virtual void doCommunication(){
			throw new System.NotImplementedException("Please override this method!");
		}
		
		/// <summary>
		/// Call this on failure. With autoRetries 2, the request runs once and then twice more, 0.5
		/// s apart, with the waiting text shown; the third failure shows the again/no dialog. The
		/// dialog's retry does not reset the counter, so each later failure shows the dialog again.
		/// </summary>
		protected void PerformNetworkCommunicationRetry(MomoRequestResult result, string waitingMessage){
			if(retryCounter < autoRetryTimes){
				if(!string.IsNullOrEmpty(waitingMessage)){
					DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_WITHOUT_BUTTONS, waitingMessage,null);
				}
				StartCoroutine(NetworkCommunicationRetry());
			}else{
				DialogWindow.Instance.HideDiaologWindow();
				DialogWindow.Instance.SetButtonText(GUIMessages.ButtonAgain, GUIMessages.ButtonDefaultNo);
				DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_CANCEL, GUIMessages.NetworkRetry, OnNetworkCommunicationRetry, OnNetworkCommunicationCancel);
			}
		}
		
		private IEnumerator NetworkCommunicationRetry(){
			yield return new WaitForSeconds(0.5f);
			retryCounter++;
			doCommunication();
		}
		
		protected void OnNetworkCommunicationRetry(DialogWindow.ButtonType buttonType){
			doCommunication();
		}
		
		/// <summary>
		/// Called when the dialog is cancelled; subclasses using PerformNetworkCommunicationRetry
		/// must override it, because the base throws.
		/// </summary>
		protected virtual void OnNetworkCommunicationCancel(DialogWindow.ButtonType buttonType){
			throw new System.NotImplementedException("Please override this method!");
		}
		
		protected override void fcAwake ()
		{
			// When the client disables hidden buttons, HiddenFunctions objects are deactivated on
			// wake; null slots are skipped.
			if(MomoClient.IsHiddenButtonDisabled && HiddenFunctions.Length>0)
			{
				for(int i=0;i<HiddenFunctions.Length;i++)
				{
					if(HiddenFunctions[i]!=null)
					{
						HiddenFunctions[i].SetActive(false);
					}
				}
			}
		}
		
		protected virtual void StartWhenAllReady(){}
		
		protected virtual IEnumerator WaitForData(){yield break;}
		
		protected virtual IEnumerator WaitForAnimation(){yield break;}
		
		/// <summary>
		/// Pass i calls Working on each entry whose Index is at most i, so lower indexes generally
		/// go first. Indexes 2, 0, 1 run as 0, 1, 2 over three passes. RemoveAt shifts the list, so
		/// the entry after a removed one waits for the next pass. The loop ends because i keeps
		/// rising past every Index.
		/// </summary>
		protected virtual void WaitForUI(string vcPrefabName)
		{
			List<UIAdjust> uiAdjustList = new List<UIAdjust>();
			GetAllAdjust(transform,uiAdjustList);
			int i = 0;
			while(uiAdjustList.Count>0)
			{
				for(int j=0;j<uiAdjustList.Count;j++)
				{
					if(i>=uiAdjustList[j].Index)
					{
						uiAdjustList[j].Working();
						uiAdjustList.RemoveAt(j);
					}
				}
				i++;
			}
			
			firstAdjust = false;
		}
		
		protected virtual void DialogButton1(DialogWindow.ButtonType buttonType){}
		
		protected virtual void ExitGame(DialogWindow.ButtonType buttonType)
		{
			Application.Quit();		
		}
		
		public virtual void ViewWillAppear(){}
		public virtual void ViewWillDisappear(){}
		
		/// <summary>
		/// Depth-first: a node's components come before those of its children, inactive children
		/// included.
		/// </summary>
		private void GetAllAdjust(Transform _root,List<UIAdjust> _adjust)
		{
			UIAdjust[] temps = _root.GetComponents<UIAdjust>();
			
			if(temps!=null)
			{
				_adjust.AddRange(temps);
			}
			for(int i=0;i<_root.childCount;i++)
			{
				GetAllAdjust(_root.GetChild(i),_adjust);
			}
		}
		
		private void OpenMainObjectWhenAlready()
		{
			for(int i=0;i<MainObjects.Length;i++)
			{
				if(MainObjects[i] == null)
				{
					continue;
				}
				MainObjects[i].SetActive(true);
			}
		}
		
		/// <summary>
		/// Waits for WaitForData, activates main objects, runs the one-time UIAdjust pass, starts
		/// WaitForAnimation without waiting for it, then calls StartWhenAllReady.
		/// </summary>
		public IEnumerator ReadyForShow(string vcPrefabName,Transform _root)
		{
			yield return StartCoroutine(WaitForData());
			OpenMainObjectWhenAlready();
			
			if(firstAdjust)
			{	
				WaitForUI(vcPrefabName);
			}
			
			// An inactive view skips its animation but still reaches StartWhenAllReady.
			if(pGameObject.activeSelf)
			{
				StartCoroutine(WaitForAnimation());
			}
			StartWhenAllReady();
		}
		
		/// <summary>
		/// Same sequence as ReadyForShow without the UIAdjust pass, for refreshing a view already
		/// built.
		/// </summary>
		public IEnumerator ReadyForReLoad()
		{
			yield return StartCoroutine(WaitForData());
			OpenMainObjectWhenAlready();
			
			if(pGameObject.activeSelf)
			{
				StartCoroutine(WaitForAnimation());
			}
			
			StartWhenAllReady();
		}
		
		#region Common Initial Operations
		/// <summary>
		/// Preloads common audio. If logged in, it shows a waiting dialog and starts PrepareChannel
		/// with this view; otherwise it shows the login-required dialog and replaces the top view
		/// with UIWStart.
		/// </summary>
		protected void StartGamePrepartion()
		{
			DialogWindow.ShowLog("Starting channel preparation");
			StartCoroutine(AudioController.PreloadCommonAudios());
			if(MomoClient.Instance.IsLoggedIn){
				DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_WITHOUT_BUTTONS,GUIMessages.WaitingServerInitialization, null);
				StartCoroutine(MomoClient.Instance.PrepareChannel(this,true));
				UIManager.SPreloadBeforeEnterMain();
			} else {
				DialogWindow.ShowLogError("User not logged in!");
				DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_WITHOUT_BUTTONS,GUIMessages.DialogLoginRequired,null);
				UIManager.SPopSelfAndPush("UIWStart",true);
			}
		}
		
		protected void OnGetDataEnd(MomoRequestResult _result)
		{
			// A null result counts as failure. If popIfLoadDataError is true, the loading overlay
			// closes, this view's coroutines and Invokes stop, and the top view is popped.
			if(_result == null || !_result.IsSuccessful)
			{
				DialogWindow.SShowSimpleRequestResult(_result);
				if(popIfLoadDataError)
				{
					UILoading.Close();
					StopAllCoroutines ();
					CancelInvoke ();
					UIManager.SPopViewController();
				}
			}
		}
		
		private void OnChannelPrepared()
		{
			try {
				// A false Load and any exception both end in the same buttonless parsing-failure
				// dialog; only success continues to achievements, analytics and SFirstEnterMain.
				if(!PropsSetting.Load(MomoClient.Instance.Items)){
					DialogWindow.Instance.HideDiaologWindow();
					DialogWindow.ShowLogError("Error pasring data!");
					DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_WITHOUT_BUTTONS,GUIMessages.FailServerInfoParsing,null);
				}else{
					if(Debug.isDebugBuild){
						DialogWindow.ShowLog("Successfully login!");
					}
					DialogWindow.Instance.HideDiaologWindow();
					MomoAchieve.OnGetAchieveList();
					// Analytics is skipped when there is no current player.
					if(MomoClient.CurrentPlayer!=null)
					{
						GameAnalytics.UpdateAccount(MomoClient.Instance.CurrentUser.Id,MomoClient.CurrentPlayer.Level,MomoClient.CurrentPlayer.Name,MomoClient.Instance.CurrentServer.Name);	
					}
					UIManager.SFirstEnterMain();
				}
			} catch (System.Exception ex) {
				DialogWindow.Instance.HideDiaologWindow();
				DialogWindow.ShowLogError("Error pasring data: ",ex.Message);
				DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_WITHOUT_BUTTONS,GUIMessages.FailServerInfoParsing,null);
			}
		}
		
		private void OnChannelPreparationFailed()
		{
			DialogWindow.Instance.HideDiaologWindow();
			DialogWindow.ShowLogError(GUIMessages.FailServerInitialization);
			// Again restarts PrepareChannel with false; Exit runs ExitGame, which quits the
			// application unless overridden.
			DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_CANCEL,GUIMessages.FailServerInitialization,OnChannelPreparedRestart, ExitGame); 
			DialogWindow.Instance.SetButtonText(GUIMessages.ButtonAgain, GUIMessages.ButtonExit);
		}
		
		private void OnChannelPreparedRestart(DialogWindow.ButtonType _b)
		{
			DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_WITHOUT_BUTTONS,GUIMessages.WaitingServerInitialization, null);
			StartCoroutine(MomoClient.Instance.PrepareChannel(this,false));
		}			

		#endregion
	
		#region Common Shop Preparation Operations
		public static bool CheckPaymentAmount(MomoPlayerItemPaymentType type, int targetAmount)
		{
			// Diamond payments check diamonds; every other payment type checks coins.
			if(type == MomoPlayerItemPaymentType.Diamond)
			{
				return CheckDiamondAmount(targetAmount);
			}
			return CheckCoinAmound(targetAmount);
		}
		
		public static bool CheckDiamondAmount(int targetAmount)
		{
			// An equal balance passes: 50 diamonds against a price of 50 returns true, while 49
			// shows the not-enough dialog and returns false.
			if(MomoClient.CurrentPlayer.Diamonds < targetAmount)
			{
				// OK opens the diamond shop through the ButtonType overload; other buttons do
				// nothing.
				DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_CANCEL, GUIMessages.DialogNoEnoughDiamondBuy,GotoDiamondsShop,null);
				return false;
			}
			return true;
		}
		
		public static bool CheckCoinAmound(int targetAmount)
		{			
			if(MomoClient.CurrentPlayer.Coins < targetAmount)
			{
				DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_CANCEL, GUIMessages.DialogNoEnoughCoinsBuy,GotoCoinsShop);
				return false;
			}
			return true;
		}
		
		public static void GotoDiamondsShop(DialogWindow.ButtonType button)
		{
			if(button == DialogWindow.ButtonType.BUTTON_OK)
			{
				GotoDiamondsShop();
			}
		}
		
		protected static void GotoDiamondsShop()
		{
			GotoShop(MomoShopItem.eShopItemType.Diamond);
		}
		
		protected static void GotoCoinsShop(DialogWindow.ButtonType button)
		{
			if(button == DialogWindow.ButtonType.BUTTON_OK)
			{
				GotoCoinsShop();
			}
		}
		
		protected static void GotoCoinsShop()
		{
			GotoShop(MomoShopItem.eShopItemType.Coin);
		}		
		#endregion
		
		protected static void GotoShop(MomoShopItem.eShopItemType shopType)
		{
			// If the shop is already on top, it only switches channel; otherwise lastChannel is
			// set before the push so the new shop opens on it. Chat is force-closed in both cases.
			if(!UIManager.SCurrentView.name.Equals("UIPShop"))
			{
				UIShop.lastChannel = shopType;
				UIManager.SPushViewController("UIPShop",true);
				UIChat.SForcedClose();
			}
			else
			{
				UIShop.SOnChannelChanged(shopType);
				UIChat.SForcedClose();
			}
		}
	}
}
