/*
 * Holds the client-side state of one player: profile, currencies, VIP status, physical power,
 * mail, tasks, owned and selected items, shop items, skins and skills. Other client code writes
 * values through the internal setters and the Set, Add and Update methods, and UI code reads
 * derived values such as win rate, boost timers and progress fractions. Several per-device flags
 * are stored in PlayerPrefs under keys built from a player Id, so they persist across restarts.
 * Physical power gains one point per elapsed clock hour: assigning PhysicalPower anchors the
 * schedule to the top of the current hour, and each DoHPAutoRecover call adds the points accrued
 * since then, capped at the configured maximum.
 */
namespace LorvaTo.Client
{
	using UnityEngine;
	using System.Collections.Generic;
	using System;
	using System.Linq;

	[System.Serializable]
	public class MomoPlayer
	{
		/// <summary>
		/// Creates every collection up front so that lookups and Add calls never meet a null list;
		/// the chat server starts out as not ready.
		/// </summary>
		public MomoPlayer(string id)
		{
			maps=new Dictionary<string, MomoMap>();
			this.Id = id;
			this.IsChatServerReady = false;
			this.MyItems = new List<MomoPlayerItem>();
			this.MySkins = new List<MomoPlayerCharacterSkin>();
			this.MySkills = new List<MomoPlayerSkillLevel>();
			this.SelectedItems = new List<MomoPlayerItem>();
			this.MyShopItems = new List<MomoShopItem>();
			this.SelectedShopItems = new Dictionary<MomoShopItem.eItemCategory, MomoShopItem>();
		}

		public Dictionary<string, MomoMap> maps;
		public int[] scroeGiftStatue;
		public int taskScore;
		public Dictionary<string, MomoPlayerChip> Chips = new Dictionary<string, MomoPlayerChip>();

		public string UserId { get; internal set; }
		public string Id { get; private set; }
		public string Name { get; internal set; }
		public string ServerId { get; internal set; }
		public string MyChatServer { get; internal set; }
		public bool IsChatServerReady { get; internal set; }
		public bool IsTorrovel{ get; internal set; }
		/// <summary>
		/// Lazily built PlayerPrefs key, cached after first use; it is formed from
		/// MomoClient.CurrentPlayer's Id rather than this instance's Id.
		/// </summary>
		private string _needNGSceneFlag;
		private string NeedNGSceneFlag{
			get{ 
				if (_needNGSceneFlag == null) {
					_needNGSceneFlag = MomoClient.CurrentPlayer.Id+"NeedNGScene";
				}
				return _needNGSceneFlag;
			}
		}
		public bool isNeedNGFirstScene{
			get{ 
				// The default of 1 makes this read true until a 0 has been stored under the key.
				return PlayerPrefs.GetInt (NeedNGSceneFlag,1)==1;
			}
			set{ 
				PlayerPrefs.SetInt (NeedNGSceneFlag,0);
				PlayerPrefs.Save ();
			}
		}
		private string _oneDollarGiftFlag;
		private string OneDollarGiftFlag{
			get{ 
				if (_oneDollarGiftFlag == null) {
					// Prefixing with Id keeps the flag separate for each account that signs in on
					// the same device.
					_oneDollarGiftFlag = Id+"CanGetOneDollarGift";
				}
				return _oneDollarGiftFlag;
			}
		}
		public bool canGetOneDollarGift{
			get{ 
				// Reads true until the key holds a value other than 1; the key is absent by
				// default.
				return PlayerPrefs.GetInt (OneDollarGiftFlag, 1) == 1;
			}
			set{ 
				PlayerPrefs.SetInt (OneDollarGiftFlag, 0);
				PlayerPrefs.Save ();
			}
		}

		private string _currentNGIdFlag;
		private string CurrentNGIdFlag{
			get{ 
				if (_currentNGIdFlag == null) {
					_currentNGIdFlag = Id + "NG_REMIND_CURRENT";
				}
				return _currentNGIdFlag;
			}
		}
		public string CurrentNGId{
			get{ 
				// Returns "start" when nothing has been stored yet for this player.
				return PlayerPrefs.GetString(CurrentNGIdFlag,"start");
			}
			set{ 
				PlayerPrefs.SetString(CurrentNGIdFlag,value);
				PlayerPrefs.Save ();
			}
		}
		private string _currentNGOverFlag;
		private string CurrentNGOverFlag{
			get{ 
				if (_currentNGOverFlag == null) {
					_currentNGOverFlag = Id + "NG_REMIND_CURRENT_IS_OVER";
				}
				return _currentNGOverFlag;
			}
		}
		public bool CurrentNGIsOver{
			get{ 
				// A missing key reads as 0, so this is false until the setter stores 1.
				return PlayerPrefs.GetInt(CurrentNGOverFlag)==1;
			}
			set{ 
				// True is stored as 1 and false as 0, matching the == 1 test in the getter.
				PlayerPrefs.SetInt (CurrentNGOverFlag, !value ? 0 : 1);
				PlayerPrefs.Save ();
			}
		}


		public int Coins { get; internal set; }
		public int Diamonds { get; internal set; }
		public string myInvitor{ get; internal set; }
		public string inviteCode{ get; internal set; }
		public int invitestatu{ get; internal set; }
		public int inviteNum{ get; internal set; }
		/// <summary>
		/// An invitestatu of 1 means the code has been used; assigning true sets it to 1.
		/// </summary>
		public bool hasUsedInviteCode{ 
			get{ 
				return invitestatu == 1;
			}
			set{ 
				if (value) {
					invitestatu=1;
				}
			}
		}
		public float ExpRate { get; internal set; }
		public int ExpRateTime { get; internal set; }
		public float GoldRate { get; internal set; }
		public int GoldRateTime { get; internal set; }
		/// <summary>
		/// ExpRateTime is compared with the current Unix time in seconds, so it is an absolute
		/// expiry timestamp rather than a duration.
		/// </summary>
		public float CurrentExpRate
		{
			get
			{
				// The boost counts only while the rate is positive and the expiry lies in the
				// future; otherwise the effective rate is 0.
				if (ExpRate > 0 && ExpRateTime - MomoUtility.GetCurrentUnixTimestampSeconds() > 0)
				{
					return ExpRate;
				}
				else
				{
					return 0;
				}
			}
		}
		public float CurrentGoldRate
		{
			get
			{
				if (GoldRate > 0 && GoldRateTime - MomoUtility.GetCurrentUnixTimestampSeconds() > 0)
				{
					return GoldRate;
				}
				else
				{
					return 0;
				}
			}
		}
		/// <summary>
		/// Formats the remaining boost time using integer division, e.g. 5400 s left gives "1 h",
		/// 1800 s gives "30 m", 59 s gives "0 m", and an expired boost gives an empty string.
		/// </summary>
		public string ExpRateTimer{
			get{
				int unixTime = MomoUtility.GetCurrentUnixTimestampSeconds ();
				unixTime = ExpRateTime - unixTime;
				if (unixTime <= 0) {
					return string.Empty;
				} else {
					if (unixTime / 3600 > 0) {
						return unixTime / 3600 + " h";
					} else {
						return unixTime / 60 + " m";
					}
				}
			}
		}
		/// <summary>
		/// Same formatting as ExpRateTimer, applied to GoldRateTime.
		/// </summary>
		public string GoldRateTimer{
			get{
				int unixTime = MomoUtility.GetCurrentUnixTimestampSeconds ();
				unixTime = GoldRateTime - unixTime;
				if (unixTime <= 0) {
					return string.Empty;
				} else {
					if (unixTime / 3600 > 0) {
						return unixTime / 3600 + " h";
					} else {
						return unixTime / 60 + " m";
					}
				}
			}
		}
		public int MixedGameNum { get; internal set; }
		public int MixedGameWinNum { get; internal set; }
		public int TeamGameNum { get; internal set; }
		public int TeamGameWinNum { get; internal set; }
		/// <summary>
		/// Percentage of wins over mixed and team games combined, e.g. 3 of 5 mixed plus 2 of 5
		/// team gives 100 * 5 / 10 = 50.
		/// </summary>
		public float WinRate
		{
			get
			{
				// Guards against division by zero when no games have been played.
				if ((MixedGameNum + TeamGameNum) == 0)
				{
					return 0;
				}
				return Mathf.Clamp(100f * (MixedGameWinNum + TeamGameWinNum) / (MixedGameNum + TeamGameNum), 0f, 100f);
			}
		}
		/// <summary>
		/// Packs the VIP grade and the IsTorrovel flag into one int, e.g. grade 7 with the flag set
		/// gives 107; CheckIsTorrovel and CheckVIPGrade unpack it.
		/// </summary>
		public int CompundVIPValue{
			get{ 
				int vip1 = this.vipGrade;
				if (this.IsTorrovel) {
					vip1 += 100;
				}
				return vip1;
			}
		}
		/// <summary>
		/// Unpacks the flag from CompundVIPValue; 107 gives true and 7 gives false.
		/// </summary>
		public static bool CheckIsTorrovel(int compoundVip){
			return compoundVip >= 100;
		}
		/// <summary>
		/// Unpacks the grade, e.g. 107 % 100 = 7; the packing only holds for grades below 100.
		/// </summary>
		public static int CheckVIPGrade(int compundVip){
			return compundVip % 100;
		}

		public bool alreadyGetFirstPay{ get { return firstPay == 2; } }
		public bool canGetFirstPay{ get { return firstPay == 1; } }
		public bool noPay{ get { return firstPay == 0; } }
		/// <summary>
		/// Purchase state read by the three properties above: 0 means no purchase, 1 means the
		/// first-pay reward can be claimed, 2 means it has been claimed.
		/// </summary>
		public int firstPay = 0;
		public MomoClientCallBack OnVIPChanged;
		public int vip { get; internal set; }

		public int vipgrade = 0;


		/// <summary>
		/// The setter raises OnVIPChanged with a null argument after every assignment, including
		/// one that does not change the value.
		/// </summary>
		public int vipGrade{
			get{ 
				return vipgrade;
			}
			internal set{ 
				vipgrade=value;
				if (OnVIPChanged != null) {
					OnVIPChanged (null);
				}
			} 
		}

		public string vipProgress{ get; internal set;}
		/// <summary>
		/// Cache for vipProgressValue; -1 marks it as not yet computed.
		/// </summary>
		float vipprogressvalue=-1;
		/// <summary>
		/// Maps the grade to an icon id, e.g. grade 3 gives 903.
		/// </summary>
		public int vipIcon{ get { return 900 + this.vipGrade; } }

		public bool isVIP{ get { return vip == 1; } }

		/// <summary>
		/// Parses vipProgress as "current/total", e.g. "30/120" gives 0.25, and caches the first
		/// successful result; a null string, a missing slash or an unparsable number returns 0 and
		/// leaves the cache at -1.
		/// </summary>
		public float vipProgressValue{ 
			get{ 
				try{
					if (vipprogressvalue >= 0) { 
						return vipprogressvalue;
					}else{
						string[] data = vipProgress.Split('/');
						vipprogressvalue = float.Parse (data [0]) / float.Parse (data [1]);
						return vipprogressvalue;
					}
				}catch{
					return 0;
				}
			}
		}

		/// <summary>
		/// A feature gated at _level is open only when the player is a VIP (vip == 1) and the grade
		/// is at least _level.
		/// </summary>
		public bool IsOpenVIP(int _level){
			if (isVIP) {
				return vipGrade >= _level;
			} else {
				return false; 
			}
		}


		private List<MomoMail> AllMail = new List<MomoMail>();
		/// <summary>
		/// A null list is ignored, so the previous mail list stays in place.
		/// </summary>
		public void SetMailList(List<MomoMail> _list){
			if (_list == null) {
				return;
			}
			AllMail = _list;
		}
		public List<MomoMail> GetMailList(){
			return AllMail;
		}
		/// <summary>
		/// Highest mail id seen so far; -1 means it has not yet been loaded from PlayerPrefs.
		/// </summary>
		int lastID=-1;
		bool lastNew=false;
		/// <summary>
		/// Persists the highest id found by GetIfNewOrCanGet, so mail already flagged as new is not
		/// flagged again in a later session; it has an effect only after that method has reported
		/// new mail.
		/// </summary>
		public void OnOpenMail(){
			if (lastNew) {
				PlayerPrefs.SetInt (MomoClient.CurrentPlayer.Id+"MomoMail", lastID);
				lastNew = false;
			}
		}
		/// <summary>
		/// Scans for mail with an id above the last stored one, e.g. stored 5 and mail ids 3, 7, 6
		/// set lastID to 7 and return true; the flag stays true until OnOpenMail clears it.
		/// </summary>
		public bool GetIfNewOrCanGet(){
			if (AllMail == null) {
				return false;
			}
			if (lastID < 0) {
				lastID = PlayerPrefs.GetInt (MomoClient.CurrentPlayer.Id+"MomoMail",0);
			}
			for (int i = 0; i < AllMail.Count; i++) {
				if (lastID < AllMail [i].id) {
					lastID=AllMail[i].id;
					lastNew = true;
				}
			}
			return lastNew;
		}
		/// <summary>
		/// Counts the mail items that carry a non-empty attachments string.
		/// </summary>
		public int GetCanGetCount(){
			if (AllMail == null) {
				return 0;
			}
			int count=0;
			for (int i = 0; i < AllMail.Count; i++) {
				if (string.IsNullOrEmpty (AllMail [i].attachments)) {
					continue;
				} else {
					count++;
				}
			}
			return count;
		}
		/// <summary>
		/// Removes only the first mail whose id matches, after reporting that id through
		/// MomoMail.OnDeleteMail.
		/// </summary>
		public void CleanOneMailAttachments(int _id){
			for (int i = 0; i < AllMail.Count; i++) {
				if (AllMail [i].id == _id) {
					MomoMail.OnDeleteMail (AllMail [i].id, null);
					AllMail.RemoveAt (i);
					return;
				}
			}
		}
		/// <summary>
		/// Deletes every mail that carries attachments and sends their ids as one comma-separated
		/// list, e.g. ids 4 and 9 build "4,9," and are trimmed to "4,9".
		/// </summary>
		public void CleanAllMailsAttachments(){
			string allids = string.Empty;
			for (int i = 0; i < AllMail.Count; i++) {
				if (string.IsNullOrEmpty (AllMail [i].attachments)) {
					continue;
				} else {
					allids += AllMail [i].id+",";
					AllMail.RemoveAt (i);
					// Stepping back one index after RemoveAt keeps the element that shifted into
					// position i from being skipped.
					i--;
				}
			}
			if (!string.IsNullOrEmpty (allids)) {
				allids = allids.Substring (0, allids.Length - 1);
			}
			MomoMail.OnDeleteMail (allids,null);

		}


		public int horn{ get; internal set; }
		/// <summary>
		/// Public read/write access to the horn value, whose own setter is internal.
		/// </summary>
		public int Horn{
			get{ 
				return horn;
			}
			set{ 
				horn = value;
			}
		}

		public bool HasEnoughPHEnterMatch
		{
			get
			{
				// The cost is read from the system config on every access rather than cached.
				int phCost = LorvaTo.Server.Configs.Config.Systems.GetSystemConfigInt("OnceMatchPH");
				return this.PhysicalPower >= phCost;
			}
		}


		/// <summary>
		/// Daily counter keyed by day of year: the first read on a new day stores the day, resets
		/// the count to 0 and returns 0; later reads that day return the stored count.
		/// </summary>
		public int currentFreeHPCount{ 
			get{
				int todayOfYear = PlayerPrefs.GetInt (this.Id+"FreeHPDay",0);
				int today = DateTime.Today.DayOfYear;
				if (today != todayOfYear ) {
					PlayerPrefs.SetInt (this.Id+"FreeHPDay",today);
					PlayerPrefs.SetInt (this.Id+"FreeHPCount",0);
					PlayerPrefs.Save ();
					return 0;
				} else {
					return PlayerPrefs.GetInt(this.Id+"FreeHPCount");
				}
			}
			set{ 
				PlayerPrefs.SetInt (this.Id+"FreeHPCount",value);
				PlayerPrefs.Save ();
			}
		}

		// HPAutoRecover: +1 every one hour

		private int hp;
		/// <summary>
		/// Hour boundary from which recovery is measured; PhysicalPower's setter and
		/// DoHPAutoRecover keep it current.
		/// </summary>
		private System.DateTime lastHPAutoRecover;

		/// <summary>
		/// Cached maximum shared by every instance; HPMaxLimit loads it from the config while it is
		/// not positive.
		/// </summary>
		static int hpmax=-1;
		private const int HPAutoRecoverTimestampMinutes = 60;		// 1 hour

		private const int HPAutoRecoverAmount = 1;					// Recover 1 HP per hour

		/// <summary>
		/// Assigning restarts the recovery schedule, e.g. a value set at 10:25 anchors
		/// lastHPAutoRecover to 10:00 and the next recovery to 11:00.
		/// </summary>
		public int PhysicalPower {
			get { return this.hp; }
			internal set { 
				hp = value;
				lastHPAutoRecover=GetHPRecoverPoint(DateTime.Now);
				NextPhysicalPowerAutoRecoverTime=lastHPAutoRecover+new System.TimeSpan(0,HPAutoRecoverTimestampMinutes,0);
			}
		}

		public bool PhysicalPowerReachesLimit
		{
			get
			{
				return hp >= HPMaxLimit;
			}
		}

		/// <summary>
		/// Becomes negative once the recovery time has passed and stays negative until
		/// DoHPAutoRecover advances the schedule.
		/// </summary>
		public TimeSpan TimeToNextPhysicalPowerRecover
		{
			get
			{
				return (NextPhysicalPowerAutoRecoverTime - System.DateTime.Now);
			}
		}
		public DateTime NextPhysicalPowerAutoRecoverTime { get; private set; }

		public int NextPhysicalPowerRecoverAmount {
			get { return HPAutoRecoverAmount; } //Hardcoded rule!
		}

		public int PhysicalPowerBoughtCountToday { get; internal set; }

		public int PhysicalPowerBoughtCountMax { get; internal set; }

		/// <summary>
		/// A maximum of zero or less is treated as no daily purchase limit.
		/// </summary>
		public bool CanBuyPhysicalPowerAgainToday { 
			get { 
				if (this.PhysicalPowerBoughtCountMax <= 0) {
					return true;
				}

				return this.PhysicalPowerBoughtCountToday < this.PhysicalPowerBoughtCountMax;
			}
		}

		public MomoPlayerItemPaymentType PhysicalPowerPaymentType { get; internal set; }

		public int PhysicalPowerPaymentAmount { get; internal set; }

		public int SkillPoints { get; internal set; }

		public string SpecialSkill { get; internal set; }

		public int Rank { get; internal set; }

		public int Title { get; internal set; }

		public int Score { get; internal set; }

		public int Level { get; internal set; }
		/// <summary>
		/// A non-positive NextGradeExperience marks the top level.
		/// </summary>
		public bool isMaxLevel{ get { return NextGradeExperience <= 0; } }

		public int Experience { get; internal set; }

		public int GradeExperience { get; internal set; }

		public int NextGradeExperience { get; internal set; }

		private static int HPMaxLimit
		{
			get
			{
				if (hpmax <= 0) {
					hpmax=LorvaTo.Server.Configs.ConfigSystem.MaxHP;
				}
				return hpmax;
			}
		}

		/// <summary>
		/// Gets the grade experience progress.
		/// </summary>
		/// <value>The grade experience progress.</value>
		public float GradeExperienceProgressValue { get { return (Experience - GradeExperience) * 1.0f / (NextGradeExperience - GradeExperience); } }
		private const string EXPERIENCE_PROGRESS = "{0}/{1}";

		/// <summary>
		/// Shows the same two quantities as text, e.g. "50/200" for the numbers above.
		/// </summary>
		public string GradeExperienceProgress { get { return string.Format(EXPERIENCE_PROGRESS, (Experience - GradeExperience), (NextGradeExperience - GradeExperience)); } }
		public List<MomoPlayerItem> SelectedItems { get; internal set; }
		public List<MomoPlayerItem> MyItems { get; internal set; }
		public List<MomoShopItem> MyShopItems{ get; set;}
		private Dictionary<MomoShopItem.eItemCategory,MomoShopItem> SelectedShopItems{ get; set;}
		public List<MomoPlayerCharacterSkin> MySkins { get; internal set; }
		public MomoPlayerCharacterSkin CurrentSkin { get; internal set; }
		public List<MomoPlayerSkillLevel> MySkills { get; internal set; }


		// Task Stuffs
		//{{{
		public List<MomoTask> taskList = new List<MomoTask> ();
		/// <summary>
		/// Counts the tasks whose isAlreadyComplete flag is set.
		/// </summary>
		public int completeTask { 
			get { 
				int cout = 0;
				for (int i = 0; i < taskList.Count; i++) {
					if (taskList [i].isAlreadyComplete) {
						cout++;
					}
				}
				return cout;
			}
		}
		/// <returns>The my task list.</returns>
		public List<MomoTask> GetMyTaskList(){
			// Orders tasks for display: rewards ready to claim first, then unfinished tasks, then
			// claimed ones, each group sorted by MomoTask's own comparison; a task matching
			// several flags appears once in each matching group.
			List<MomoTask> notcomplete = new List<MomoTask> ();
			List<MomoTask> getreward = new List<MomoTask> ();
			List<MomoTask> complete = new List<MomoTask> ();
			for(int i=0;i<taskList.Count;i++){
				if (taskList [i].noComplete) {
					notcomplete.Add (taskList[i]);
				}
				if (taskList[i].canGetReward) {
					getreward.Add (taskList[i]);
				}
				if (taskList [i].alreadyGet) {
					complete.Add (taskList[i]);
				}
			}
			if (notcomplete.Count > 0) {
				notcomplete.Sort ();
			}
			if (getreward.Count > 0) {
				getreward.Sort ();
			}
			if (complete.Count > 0) {
				complete.Sort ();
			}
			getreward.AddRange (notcomplete);
			getreward.AddRange (complete);
			return getreward;
		}
		/// <param name="task">Task.</param>
		public void UpdateTask(MomoTask task){
			// Replaces the stored task that has the same id, or appends the task when no match
			// exists, so the list holds at most one entry per id.
			for (int i = 0; i < taskList.Count;i++ ) {
				if (taskList [i].id.Equals (task.id)) {
					taskList [i] = task;
					return;
				}
			}
			taskList.Add (task);
		}
		public void CleanTask(){
			taskList.Clear ();
		}
		public int HasTaskAwardToReceiveCount {
			get {
				int count = 0;
				for(int i=0;i<taskList.Count;i++){
					if (taskList [i].canGetReward) {
						count++;
					}
				}
				return count;
			}
		}

		public bool IsMySelectedItem(int itemId)
		{
			// Scans SelectedItems while holding the MyItems lock, which is the same monitor the
			// other item methods take.
			lock(MyItems)
			{
				foreach (MomoPlayerItem selectedItem in this.SelectedItems)
				{
					if (selectedItem.Id == itemId)
					{
						return true;
					}
				}
			}
			return false;
		}

		public bool IsMyShopItem(string itemId)
		{
			lock (MyShopItems) {
				foreach (MomoShopItem itemId1 in MyShopItems) {
					if (itemId1.id.Equals (itemId)) {
						return true;
					}
				}
			}
			return false;
		}
		public bool IsMySeleteShopItem(MomoShopItem.eItemCategory _category, string itemId){
			// A missing category entry and a null entry both count as not selected.
			if (!SelectedShopItems.ContainsKey (_category)) {
				return false;
			}
			if (SelectedShopItems [_category] == null) {
				return false;
			}
			return SelectedShopItems [_category].id.Equals (itemId);
		}

		public bool IsMyItem(int itemId)
		{
			lock(MyItems)
			{
				foreach (MomoPlayerItem selectedItem in this.MyItems)
				{
					if (selectedItem.Id == itemId)
					{
						return true;
					}
				}
			}
			return false;
		}

		public bool IsMyItem(int itemId, MomoPlayerItemCategory category)
		{
			lock(MyItems)
			{
				foreach (MomoPlayerItem selectedItem in this.MyItems)
				{
					if (selectedItem.Id == itemId && selectedItem.IsCategory(category))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <param name="id">Identifier.</param>
		public void AddShopItem(string id){
			// An item not yet owned is created from the shop data and added; an owned item keeps
			// its entry, so the stored expiry is extended rather than replaced.
			lock (MyShopItems) {
				MomoShopItem shopItem = GetShopItem(id);
				if (shopItem == null) {
					shopItem = MomoShopItem.GetShopItemData(id);
					this.MyShopItems.Add (shopItem);
					// An expiry of 0 is treated as starting now, before the item's effect is added
					// through MomoUtility.GetUnixTimestampSeconds, so repeated purchases stack
					// onto the existing expiry.
					if (shopItem.expireTime == 0) {
						shopItem.expireTime = MomoUtility.GetUnixTimestampSeconds (DateTime.Now);
					}
					shopItem.expireTime += MomoUtility.GetUnixTimestampSeconds ((int)shopItem.effect);
				} else {
					if (shopItem.expireTime == 0) {
						shopItem.expireTime = MomoUtility.GetUnixTimestampSeconds (DateTime.Now);
					}
					shopItem.expireTime += MomoUtility.GetUnixTimestampSeconds ((int)shopItem.effect);
				}
			}
		}
		/// <summary>
		/// Unlike the single-argument overload, this overwrites the expiry with the given value
		/// instead of extending it.
		/// </summary>
		public void AddShopItem(string id, int expireTime){
			lock (MyShopItems) {
				MomoShopItem shopItem = GetShopItem(id);
				if (shopItem == null) {
					shopItem = MomoShopItem.GetShopItemData(id);
					this.MyShopItems.Add (shopItem);
				}
				shopItem.expireTime = expireTime;
			}
		}
		public MomoShopItem GetShopItem(string _id){
			for (int i = 0; i < MyShopItems.Count; i++) {
				if (MyShopItems[i].id.Equals(_id)) {
					return MyShopItems[i];
				}
			}
			return null;
		}
		public void ClearShopItemsByCategory(MomoShopItem.eItemCategory category){
			lock(MyShopItems)
			{
				// Iterating backwards keeps RemoveAt from shifting elements that have not been
				// visited yet.
				for (int i = MyShopItems.Count-1; i >=0; i--)
				{
					if (MyShopItems[i].category == (int)category)
					{
						MyShopItems.RemoveAt (i);
					}
				}
			}
		}

		public MomoShopItem GetSelectedShopItem(MomoShopItem.eItemCategory category)
		{
			lock(SelectedShopItems)
			{
				if (SelectedShopItems.ContainsKey (category)) {
					return SelectedShopItems [category];
				} else {
					return null;
				}
			}
		}

		/// <summary>
		/// Holds one selection per category; a new id replaces whatever was stored for that
		/// category.
		/// </summary>
		public void SetSelectedShopItem(MomoShopItem.eItemCategory category, string id){
			lock (SelectedShopItems) {
				MomoShopItem item = MomoShopItem.GetShopItemData (id, category);
				SelectedShopItems [category] = item;
			}
		}

		/// <summary>
		/// Uses the icon of the selected room-enter shop item, or the configured default when
		/// nothing is selected.
		/// </summary>
		public string GetRoomEnterEffect(){
			MomoShopItem item = GetSelectedShopItem( MomoShopItem.eItemCategory.RoomEnterEffect);
			if (item != null) {
				return item.icon;
			}
			return GetDefaultRoomEnterEffect ();
		}

		public static string GetDefaultRoomEnterEffect(){
			return LorvaTo.Server.Configs.Config.Systems.GetSystemConfig("DefaultEnterRoomEffect", string.Empty);
		}
		//}}}	


		// Skill Beggins..
		//{{{
		/// <param name="newLevel">New level.</param>
		public void UpgradeToNewSkillLevel(MomoPlayerSkillLevel newLevel)
		{
			// Replaces any level stored for the same SkillId, so MySkills keeps one entry per
			// skill; the new level is always appended at the end.
			MomoPlayerSkillLevel oldLevel = null;
			foreach (MomoPlayerSkillLevel existingSkillLevel in this.MySkills)
			{
				if (existingSkillLevel.SkillId == newLevel.SkillId)
				{
					oldLevel = existingSkillLevel;
					break;
				}
			}

			if (oldLevel != null)
			{
				this.MySkills.Remove(oldLevel);
			}

			this.MySkills.Add(newLevel);
		}

		/// <summary>
		/// Returns the first stored level whose IsSkill matches, or null when the skill has no
		/// level yet.
		/// </summary>
		public MomoPlayerSkillLevel GetMySkillLevelByCategory(MomoPlayerSkill skill)
		{
			foreach (MomoPlayerSkillLevel existingSkillLevel in this.MySkills)
			{
				if (existingSkillLevel.IsSkill(skill))
				{
					return existingSkillLevel;
				}
			}

			return null;
		}
		//}}}

		public void SetNewTitle(int title){
			Title = title;
		}

		public void DoHPAutoRecover()
		{
			// Does nothing while power is full or before the scheduled recovery time.
			if (this.PhysicalPower >= HPMaxLimit || DateTime.Now < this.NextPhysicalPowerAutoRecoverTime)
			{
				// This player is already in full HP. Don't try to recover.
				// Or, CurrentTime is not yet hit the NextPhysicalPowerAutoRecoverTime, continue ticking..
				return;
			}

			// Counts whole hours between hour boundaries, e.g. lastHPAutoRecover 10:00 and a call
			// at 13:10 give 180 minutes and 3 points, the cap applied, and the next recovery set
			// for 14:00.
			DateTime latestHPRecoverPoint = GetLatestHPRecoverPoint ();
			System.TimeSpan diffSpan = latestHPRecoverPoint - lastHPAutoRecover;
			int diffMinutes = (int)diffSpan.TotalMinutes;
			if (diffMinutes >= HPAutoRecoverTimestampMinutes) {
				int newHP = diffMinutes / HPAutoRecoverTimestampMinutes * HPAutoRecoverAmount;
				if (newHP > 0) {
					// Writes the hp field directly, because assigning PhysicalPower would reset
					// the schedule to the current hour.
					hp += newHP;
					if (hp > HPMaxLimit) {
						hp = HPMaxLimit;
					}
					this.lastHPAutoRecover = latestHPRecoverPoint;
					this.NextPhysicalPowerAutoRecoverTime = this.lastHPAutoRecover + new System.TimeSpan (0, HPAutoRecoverTimestampMinutes, 0); // 60 mins to recover HP
				}
			}
		}

		public void AddItem(int itemId)
		{
			// Unknown ids are logged and skipped; an item already in MyItems is not added twice.
			MomoPlayerItem item = MomoClient.Instance.ItemsDB.FindById(itemId);

			lock(MyItems)
			{
				if (item != null)
				{
					if (!this.MyItems.Contains(item))
					{
						this.MyItems.Add(item);
					}
				}
				else
				{
					Debug.LogError("Item not found! " + itemId);
				}
			}
		}

		public MomoPlayerItem GetMyItemById(int itemId)
		{
			lock(MyItems)
			{
				for (int i = 0; i < this.MyItems.Count; i++)
				{
					if (this.MyItems[i].Id == itemId)
					{
						return this.MyItems[i];
					}
				}
			}
			return null;
		}

		public bool IsMySkin(string code){
			for (int i = 0; i < MySkins.Count; i++) {
				if (MySkins [i].Code.Equals (code)) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// AddItem takes the MyItems lock again; C# monitors are re-entrant, so the nested lock on
		/// the same thread does not block.
		/// </summary>
		public void SetMyItems(int[] itemsIds)
		{
			lock(MyItems)
			{
				foreach (int itemId in itemsIds)
				{
					this.AddItem(itemId);
				}
			}
		}

		/// <summary>
		/// Returns a new array, so later changes to MyItems do not affect it.
		/// </summary>
		public int[] GetMyItemIds()
		{
			lock (MyItems)
			{
				int[] ids = new int[this.MyItems.Count];
				for (int i = 0; i < this.MyItems.Count; i++)
				{
					ids[i] = this.MyItems[i].Id;
				}
				return ids;
			}
		}

		/// <summary>
		/// Character items go through SetSelectedCharater, which also clears the skin; any other
		/// item replaces the earlier selection in its category, keeping one selected item per
		/// category.
		/// </summary>
		public void SetSelectedItem(int itemId)
		{
			MomoPlayerItem item = MomoClient.Instance.ItemsDB.FindById(itemId);
			if (item != null && item.IsCategory(MomoPlayerItemCategory.Character)) {
				SetSelectedCharater (item);
			} else if (item != null) {
				MomoPlayerItem original = this.GetMySelectedItemByCategory((MomoPlayerItemCategory)item.CategoryId);
				if (original != null)
				{
					this.SelectedItems.Remove(original);
				}

				this.SelectedItems.Add(item);
			}
			else
			{
				Debug.LogError("Item not found! " + itemId);
			}
		}
		/// <summary>
		/// Looks the item up by id and selects it with the given skin code.
		/// </summary>
		public void SetSelectedCharacter (int itemId,string code) {
			MomoPlayerItem item = MomoClient.Instance.ItemsDB.FindById (itemId);
			SetSelectedCharater (item, code);
		}

		/// <summary>
		/// A null skin clears the current skin; a skin for the character already selected is
		/// applied directly, otherwise the skin's base character is selected together with the
		/// skin.
		/// </summary>
		public void SetSelectedSkin (MomoPlayerCharacterSkin skin) {
			if (skin == null) {
				CurrentSkin = null;
				return;
			}
			MomoPlayerItem original = this.GetMySelectedItemByCategory (MomoPlayerItemCategory.Character);
			if (original.Code.Equals (skin.OriginalCode)) {
				CurrentSkin = skin;
			} else {
				MomoPlayerCharacterItem originalItem = MomoPlayerCharacterItem.FindCharacterItemByCode (skin.OriginalCode);
				if (originalItem != null) {
					SetSelectedCharater (originalItem, skin.Code);
				}
			}
		}
		/// <summary>
		/// A code that is not found in SkinsDB leaves skin null, which the overload below ignores.
		/// </summary>
		public void AddSkin (string _code) {
			MomoPlayerCharacterSkin skin=null;
			MomoClient.Instance.SkinsDB.TryGetValue (_code,out skin);
			AddSkin(skin);
		}
		/// <summary>
		/// Skips null skins and codes already owned, so MySkins holds each code once.
		/// </summary>
		public void AddSkin (MomoPlayerCharacterSkin skin) {
			if (skin == null) {
				return;
			}
			if (IsMySkin (skin.Code)) {
				return;
			}
			MySkins.Add (skin);
		}
		/// <summary>
		/// Replaces the selected item in the item's category, then applies a skin only when code
		/// differs from the item's own code and FindSkin resolves it; in every other case the
		/// character is shown without a skin.
		/// </summary>
		public void SetSelectedCharater(MomoPlayerItem item,string code = null){
			if (item != null) {
				MomoPlayerCharacterItem charaterItem=item as MomoPlayerCharacterItem;
				MomoPlayerItem original = this.GetMySelectedItemByCategory ((MomoPlayerItemCategory)item.CategoryId);
				if (original != null) {
					this.SelectedItems.Remove (original);
				}
				this.SelectedItems.Add (item);
				if (code != null && !code.Equals (item.Code)) {
					MomoPlayerCharacterSkin skin = charaterItem.FindSkin (code);
					if (skin != null) {
						CurrentSkin = skin;
					} else {
						CurrentSkin = null;
					}
				} else {
					CurrentSkin = null;
				}
			}
		}
		/// <summary>
		/// Clears IsLocked on every owned item with this id, casting each one to a character item.
		/// </summary>
		public void SetCharacterUnlock(int _id){
			for (int i = 0; i < MyItems.Count; i++) {
				if (MyItems [i].Id.Equals (_id)) {
					MomoPlayerCharacterItem characterItem = (MomoPlayerCharacterItem)MyItems [i];
					characterItem.IsLocked = false;
				}
			}
		}

		public MomoPlayerCharacterSkin GetMySkin(string _code)
		{
			for (int i = 0; i < this.MySkins.Count; i++)
			{
				if (this.MySkins[i].Code .Equals( _code))
				{
					return this.MySkins[i];
				}
			}
			return null;
		}

		/// <summary>
		/// An active skin takes priority, so its code is returned instead of the base character's.
		/// </summary>
		public string GetMyCharacter()
		{
			if (this.CurrentSkin != null) {
				return this.CurrentSkin.Code;
			}
			MomoPlayerItem item = this.GetMySelectedItemByCategory(MomoPlayerItemCategory.Character);
			if (item != null)
			{
				return item.Code;
			}
			Debug.LogError("No character is found for current user!");
			return null;
		}

		/// <summary>
		/// Prefers the skin's icon over the character's image, in the same order as GetMyCharacter.
		/// </summary>
		public string GetMyCharacterImage()
		{
			if (this.CurrentSkin != null) {
				return this.CurrentSkin.Icon;
			}
			MomoPlayerItem item = this.GetMySelectedItemByCategory(MomoPlayerItemCategory.Character);
			if (item != null)
			{
				return item.Image;
			}
			Debug.LogError("No character is found for current user!");
			return null;
		}

		public string GetMyRunningEffect()
		{
			MomoPlayerItem item = this.GetMySelectedItemByCategory(MomoPlayerItemCategory.SpecialEffect);
			if (item != null)
			{
				return item.Code;
			}
			return null;
		}

		/// <summary>
		/// Returns the first selected item in the category, or null when none is selected.
		/// </summary>
		public MomoPlayerItem GetMySelectedItemByCategory(MomoPlayerItemCategory category)
		{
			foreach (MomoPlayerItem item in this.SelectedItems)
			{
				if (item.IsCategory(category))
				{
					return item;
				}
			}
			return null;
		}

		/// <summary>
		/// Casts the first owned item with this id to a character item; null when no owned item has
		/// the id.
		/// </summary>
		public MomoPlayerCharacterItem GetMyCharacterByID(int _id)
		{
			foreach (MomoPlayerItem item in this.MyItems)
			{
				if (item.Id == _id)
				{
					return (MomoPlayerCharacterItem)item;
				}
			}
			return null;
		}

		/// <summary>
		/// Builds a new list on each call containing the owned items that match the category.
		/// </summary>
		public List<MomoPlayerItem> GetMyItemsByCategory(MomoPlayerItemCategory category)
		{
			List<MomoPlayerItem> items = new List<MomoPlayerItem>();
			foreach (MomoPlayerItem item in this.MyItems)
			{
				if (item.IsCategory(category))
				{
					items.Add(item);
				}
			}
			return items;
		}


		public MomoSign[] SignList;

		/// <summary>
		/// True only when this instance has an Id equal to MomoClient.CurrentPlayer's Id.
		/// </summary>
		public bool IsMyPlayer
		{
			get { return !string.IsNullOrEmpty(this.Id) && MomoClient.CurrentPlayer != null && this.Id.Equals(MomoClient.CurrentPlayer.Id); }
		}

		public int TaskFreeRefresh{ get; internal set; }

		public int[] TaskWeekSummary{ get; internal set; }

		public bool TasksPartiallyRefreshed{ get; internal set; }

		private DateTime GetLatestHPRecoverPoint()
		{
			return this.GetHPRecoverPoint(System.DateTime.Now);
		}

		/// <summary>
		/// Minute is always between 0 and 59, so with 60-minute steps the else branch runs and the
		/// time is truncated to the start of its hour, e.g. 14:37:12 becomes 14:00:00, which aligns
		/// recovery with clock hours.
		/// </summary>
		private DateTime GetHPRecoverPoint(DateTime specifiedTime)
		{
			if (specifiedTime.Minute >= HPAutoRecoverTimestampMinutes)
			{
				return new DateTime(specifiedTime.Year, specifiedTime.Month, specifiedTime.Day, specifiedTime.Hour, (specifiedTime.Minute / HPAutoRecoverTimestampMinutes * HPAutoRecoverTimestampMinutes), 0);
			}
			else
			{
				return new DateTime(specifiedTime.Year, specifiedTime.Month, specifiedTime.Day, specifiedTime.Hour, 0, 0);
			}
		}

	}
}
