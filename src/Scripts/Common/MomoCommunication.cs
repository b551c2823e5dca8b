/*
 * Collects chat traffic and friend data for the client and hands both to the UI. Incoming messages
 * arrive through the chat service's OnMessage event, which the static constructor hooks.
 * OnMessageCome routes each message by type into a Communication held per channel in a static map
 * that fills on demand. The OneToOne entry is a container of per-person Communications, and every
 * CommunicationManager list (friends, blacks, nearest, matchs, apply) points at those same objects
 * by id. UI code fetches lists with the Get...AndLink methods, which store a change callback, and
 * clears it with the matching Break...Link; friend requests run as coroutines reporting through
 * MomoData callbacks, small control messages travel inside chat content in a "<-NN->value<-End->"
 * frame, and recent contacts, matches and per-friend call-back days are kept in local files and
 * PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using LorvaTo.Client.Chat;
using ICSharpCode.SharpZipLib.Zip;

namespace LorvaTo.Client
{
	public  class MomoCommunication : MomoData
	{
		/// <summary>
		/// Callback for list changes; managers pass the added conversation, or null after a
		/// removal.
		/// </summary>
		public delegate void  CommunicationLink(Communication _c);
		/// <summary>
		/// Callback given each message as it is inserted into a single conversation's record.
		/// </summary>
		public delegate void  CommunicationChatLink(MomoChatMessage _mess);

		/// <summary>
		/// GetCommunication(eCommunicationType) creates one Communication per value on first
		/// request, and only OneToOne is built as a per-person container.
		/// </summary>
		public enum eCommunicationType
		{
			System,
			World,
			Rooms,
			OneToOne,
			Horn
		}
		
		/// <summary>
		/// Friend and Status messages carry this as a number in their first dash-separated field,
		/// and the declaration order fixes those numbers: Outline 0, Idle 1, InRoom 2, InGame 3,
		/// NoFriend 4.
		/// </summary>
		public enum eCommunicationPeopleStatu
		{
			Outline,
			Idle,
			InRoom,
			InGame,
			NoFriend
		}

		/// <summary>
		/// Carried as two digits in special message frames: CreatSpecialMessageHead writes
		/// (int)type with D2, so InvitationGame is "01" and AgreeApply "02", and
		/// HandleSpecialString casts the parsed digits back.
		/// </summary>
		private enum eSpecialMessageType
		{
			No,
			InvitationGame,
			AgreeApply
		}

		/// <summary>
		/// Profile and presence of one person, stored as a Communication's peopleInfo and replaced
		/// as a whole by AddOrUpdateOnePeople and the managers.
		/// </summary>
		public class CommunicationPeople
		{
			public string id = string.Empty;
			public string name = string.Empty;
			public string head = string.Empty;
			public eCommunicationPeopleStatu statu = eCommunicationPeopleStatu.Idle;
			/// <summary>
			/// room and password are filled from the second and third dash-separated fields of a
			/// Friend or Status message.
			/// </summary>
			public string room = string.Empty;
			public string password = string.Empty;
			public int grade;
			public int exp;
			private const string STATE_ICON_IDLE = "Atlas004_041";
			private const string STATE_ICON_INGAME = "Atlas004_042";
			private const string STATE_ICON_INROOM =  "Atlas004_043";
			private const string STATE_ICON_OUTLINE = "Atlas004_044";
			private const string STATE_ICON_NOFRIEND = "Atlas004_045";
			/// <summary>
			/// Sprite name for the status icon; NoFriend and any undeclared value fall through to
			/// the NoFriend sprite.
			/// </summary>
			public string statuName
			{
				get
				{
					switch(statu)
					{
					case eCommunicationPeopleStatu.Outline:
						return STATE_ICON_OUTLINE;
					case eCommunicationPeopleStatu.Idle:
						return STATE_ICON_IDLE;
					case eCommunicationPeopleStatu.InRoom:
						return STATE_ICON_INROOM;
					case eCommunicationPeopleStatu.InGame:
						return STATE_ICON_INGAME;
					default:
						return STATE_ICON_NOFRIEND;
					}
				}
			}

			public CommunicationPeople()
			{}
		}

		/// <summary>
		/// Works in one of two modes fixed at construction: with depart false it is a single
		/// conversation keeping up to maxMessage records, newest first; with depart true it only
		/// holds child conversations in peoples, keyed by the other person's id, and calls that add
		/// people or messages are forwarded to the matching child.
		/// </summary>
		public class Communication
		{
			public string id;
			public CommunicationPeople peopleInfo;
			/// <summary>
			/// Serialized copy of messagesRecord: WriteMessage fills it and ReadMessage restores
			/// from it, which is how history survives SaveLocalFile and LoadLocalFile.
			/// </summary>
			public string messageJson;
			/// <summary>
			/// Starts true; OnMessageCome sets it false on the channel that receives a message.
			/// </summary>
			public bool isReaded = true;
			/// <summary>
			/// DateTime.ToFileTime ticks (100-nanosecond units since 1601 UTC) of the last
			/// activity; ArrangeNearest evicts the entry with the smallest value.
			/// </summary>
			public long communicationTime;

			private bool depart = false;
			private CommunicationChatLink link;
			private List<MomoChatMessage> messagesRecord;
			private Dictionary<string, Communication> peoples;
			/// <summary>
			/// Cap for a single conversation; AddOrUpdateMessageRecord drops the oldest entry once
			/// the count passes it.
			/// </summary>
			private int maxMessage = 50;

			/// <summary>
			/// Leaves id null, depart false and communicationTime 0.
			/// </summary>
			public Communication()
			{
				depart = false;
				peopleInfo = new CommunicationPeople();
				messagesRecord = new List<MomoChatMessage>();
				peoples = new Dictionary<string, Communication>();
			}

			/// <summary>
			/// Stamps the current time so a new entry counts as the most recent one in
			/// ArrangeNearest.
			/// </summary>
			public Communication(string _id, string _name, string _head, bool _depart)
			{
				id = _id;
				depart = _depart;
				peopleInfo = new CommunicationPeople();
				peopleInfo.id = id;
				peopleInfo.name = _name;
				peopleInfo.head = _head;

				messagesRecord = new List<MomoChatMessage>();
				peoples = new Dictionary<string, Communication>();

				communicationTime = System.DateTime.Now.ToFileTime();
			}

			public string name
			{
				get{
					return peopleInfo.name;
				}
			}

			public string head
			{
				get{
					return peopleInfo.head;
				}
			}

			/// <summary>
			/// Must run before the object is serialized, because the record list is private and
			/// only the public messageJson carries it into the JSON.
			/// </summary>
			public void WriteMessage()
			{
				messageJson = LitJson.JsonMapper.ToJson(messagesRecord);
			}

			/// <summary>
			/// Swaps in a new list, so a list handed out earlier by GetChatMessageAndLink stops
			/// receiving inserts; null or empty JSON keeps the current record.
			/// </summary>
			public void ReadMessage()
			{
				if(string.IsNullOrEmpty(messageJson))
					return;
				messagesRecord = LitJson.JsonMapper.ToObject<List<MomoChatMessage>>(messageJson);
			}

			public void CleanMessage()
			{
				messagesRecord.Clear();
			}

			/// <summary>
			/// Stores _c under its id, replacing any earlier object for that id; lists still
			/// holding the old object are not updated.
			/// </summary>
			public void AddOrUpdateCommunication(Communication _c)
			{
				if(peoples.ContainsKey(_c.id))
					peoples[_c.id] = _c;
				else
					peoples.Add(_c.id, _c);
			}

			/// <summary>
			/// In container mode it creates a child for an unknown id, then swaps in _cp as that
			/// child's profile; in single mode it replaces this conversation's own profile.
			/// </summary>
			public void AddOrUpdateOnePeople(CommunicationPeople _cp)
			{
				if(depart)
				{
					if(!peoples.ContainsKey( _cp.id))
						peoples.Add(_cp.id, new Communication(_cp.id, _cp.name, _cp.head, false));
					peoples[_cp.id].peopleInfo = _cp;
				}
				else
					peopleInfo = _cp;
			}

			/// <summary>
			/// Empties the record and sends back through OnMessageCome only the entries whose From
			/// is empty; entries with a sender are dropped. Each re-sent message is routed again by
			/// its Type, so it can land back in this record and fire the link.
			/// </summary>
			public void ReGetMessage()
			{
				List<MomoChatMessage> messed = new List<MomoChatMessage>();
				messed.AddRange(messagesRecord);
				messagesRecord = new List<MomoChatMessage>();
				for(int i  = 0; i < messed.Count; i ++)
				{
					if(!string.IsNullOrEmpty(messed[i].From))
						continue;
					MomoCommunication.OnMessageCome(messed[i]);
				}
			}

			/// <summary>
			/// Container mode picks the other party with GetMessageID, creates a child named from
			/// the To fields when the current player sent the message (From fields otherwise), and
			/// recurses into it. Single mode inserts at index 0 and trims the last, oldest entry
			/// past maxMessage; the 51st insert removes one and leaves 50. It then refreshes the
			/// time and fires the link.
			/// </summary>
			public void AddOrUpdateMessageRecord(MomoChatMessage _mess)
			{
				if(depart)
				{
					string id = MomoCommunication.GetMessageID(_mess);
					bool isMe = MomoClient.CurrentPlayer.Id.Equals(_mess.From);
					if(peoples == null)
					{peoples = new Dictionary<string, Communication>();}

					if(!peoples.ContainsKey(id))
					{
						string name = isMe? _mess.ToName : _mess.FromName;
						string avatar = isMe? _mess.ToAvatar: _mess.FromAvatar;
						peoples.Add(id, new Communication(id, name, avatar, false));
					}
					peoples[id].AddOrUpdateMessageRecord(_mess);
				}
				else
				{
					messagesRecord.Insert(0, _mess);
					if(messagesRecord.Count > maxMessage)
						messagesRecord.RemoveAt(messagesRecord.Count - 1);
					UpdateCommunicationTime();
					if(link != null)
						link(_mess);
				}
			}

			/// <summary>
			/// Container mode returns the child for _id, or null if absent; single mode ignores _id
			/// and returns itself, so a non-null result only proves the id exists in container
			/// mode.
			/// </summary>
			public Communication GetCommunication(string _id)
			{
				if(depart)// Conversition Map
				{
					if(peoples.ContainsKey(_id))
						return peoples[_id];
					else
						return null;
				}
				else 	// Single Conversition or Singleton Conversition
					return this;
			}

			public Communication GetCommunication(MomoChatMessage _mess)
			{
				return GetCommunication(MomoCommunication.GetMessageID(_mess));
			}

			/// <summary>
			/// Replaces any earlier link and returns the live record list, so the caller sees later
			/// inserts both in the list and through the callback.
			/// </summary>
			public List<MomoChatMessage> GetChatMessageAndLink(CommunicationChatLink _link)
			{
				this.link = _link;
				return messagesRecord;
			}

			public void BreakLink()
			{
				link = null;
			}

			/// <summary>
			/// Only container mode removes anything; in single mode the call does nothing.
			/// </summary>
			public void RemoveCommunication(string _id)
			{
				if(depart)
				{
					if(peoples.ContainsKey(_id))
					{
						peoples[_id] = null;
						peoples.Remove(_id);
					}
				}
			}

			public void UpdateCommunicationTime()
			{
				communicationTime = System.DateTime.Now.ToFileTime();
			}
		}

		/// <summary>
		/// Keeps an id-keyed view of one list of people. Its values are the same child objects held
		/// by the OneToOne container, so profile edits made through either side are shared. The
		/// path constructor enables saving and loads the file at once; the size-only constructor
		/// keeps data in memory only.
		/// </summary>
		class CommunicationManager
		{
			private	int maxPeople;
			private	bool save;
			private string loadLocalPath;
			/// <summary>
			/// Single listener set by GetDataList; called with the new conversation after an add
			/// and with null after a removal.
			/// </summary>
			private	CommunicationLink link;
			public	Dictionary<string, Communication> datas = new Dictionary<string, Communication>();

			public CommunicationManager(int _max)
			{
				maxPeople = _max;
				save = false;
			}

			public CommunicationManager(string _localPath,int _max)
			{
				loadLocalPath = Application.persistentDataPath +  "/" + _localPath;
				maxPeople = _max;
				save = true;
				LoadLocalFile();
			}

			public bool IsNoDatas()
			{
				return datas == null || datas.Count == 0;
			}

			public bool IsInDatas(string _id)
			{
				return datas.ContainsKey(_id);
			}

			/// <summary>
			/// Rebuilds the list from a server list: each person is written into the container _c,
			/// and the resulting child is stored so both share it. Ids must be unique within
			/// _friends, because Dictionary.Add throws on a repeated key, and no link is fired.
			/// </summary>
			public void SetData(List<CommunicationPeople> _friends, Communication _c)
			{
				datas.Clear();
				for(int i = 0; i < _friends.Count; i ++)
				{
					_c.AddOrUpdateOnePeople(_friends[i]);
					datas.Add(_friends[i].id, _c.GetCommunication(_friends[i].id));
				}
			}

			/// <summary>
			/// On an empty list, save-enabled managers reload their file first so saved entries are
			/// merged in. A known id only gets its profile and time refreshed. A new id is placed
			/// in, or taken from, the OneToOne container, stored and announced through link, and
			/// ArrangeNearest then trims by age.
			/// </summary>
			public void UpdateOrAddData(Communication _c)
			{
				if(datas.Count == 0)
					LoadLocalFile();
				if(datas.ContainsKey(_c.id))
				{
					datas[_c.id].peopleInfo = _c.peopleInfo;
					datas[_c.id].UpdateCommunicationTime();
				}
				else
				{
					// Uses the static OneToOne container rather than one passed in, so every
					// manager shares it.
					Communication singleton = GetCommunication(eCommunicationType.OneToOne);
					if(singleton.GetCommunication(_c.id) == null)
						singleton.AddOrUpdateCommunication(_c);
					else
						singleton.GetCommunication(_c.id).peopleInfo = _c.peopleInfo;
					datas.Add(_c.id, singleton.GetCommunication(_c.id));
					if(link != null)
						link(singleton.GetCommunication(_c.id));
				}
				ArrangeNearest();
			}

			/// <summary>
			/// Returns entries grouped Idle, InRoom, InGame, then Outline, in dictionary order
			/// within each group; NoFriend entries are left out of the result but stay in datas.
			/// Ids the container no longer knows are removed only after the loop, since a
			/// Dictionary cannot change while it is enumerated. Those removals run before _link is
			/// stored, so they notify the previous listener, and a null _link keeps the old one.
			/// </summary>
			public List<Communication> GetDataList(Communication _c, CommunicationLink _link)
			{
				List<Communication> ascend = new List<Communication>();
				List<Communication> idles = new List<Communication>();
				List<Communication> ingrooms = new List<Communication>();
				List<Communication> ingames = new List<Communication>();
				List<Communication> outlines = new List<Communication>();
				List<string> removes = new List<string>();
				
				foreach(var  sample  in  datas)
				{
					Communication c = _c.GetCommunication(sample.Key);
					if(c == null) {
						removes.Add(sample.Key);	
						continue;
					}
					switch(c.peopleInfo.statu)
					{
						case	eCommunicationPeopleStatu.Idle			: idles.Add(c); 		break;
						case	eCommunicationPeopleStatu.InRoom		: ingrooms.Add(c);		break;
						case	eCommunicationPeopleStatu.InGame		: ingames.Add(c);		break;
						case	eCommunicationPeopleStatu.Outline		: outlines.Add(c);		break;
						default	: break;
					}
				}
				ascend.AddRange(idles);
				ascend.AddRange(ingrooms);
				ascend.AddRange(ingames);
				ascend.AddRange(outlines);

				// rearrange
				for(int i = 0; i < removes.Count; i ++)
				{
					RemoveOneData(removes[i]);
				}

				if(_link != null)
					link = _link;
				return ascend;
			}

			public void BreakLink()
			{
				link = null;
			}

			/// <summary>
			/// Unlike GetDataList, this reads datas directly, skips null values and does not
			/// consult the container.
			/// </summary>
			public List<Communication> GetDataListByStatu(eCommunicationPeopleStatu _statu)
			{
				List<Communication> dic = new List<Communication>();
				foreach(var  sample  in  datas)
				{
					if(sample.Value != null && sample.Value.peopleInfo.statu == _statu)
					{
						dic.Add(sample.Value);
					}
				}
				return dic;
			}

			
			/// <summary>
			/// Unknown ids return without notifying the listener.
			/// </summary>
			public void RemoveOneData(string _id)
			{
				if(datas.ContainsKey(_id))
					datas.Remove(_id);
				else
					return;
				if(link != null)
					link(null);
			}

			/// <summary>
			/// Memory-only managers return at once. Otherwise each entry's messages are serialized
			/// into messageJson, and the whole dictionary is written as JSON to the path set at
			/// construction.
			/// </summary>
			public void SaveLocalFile()
			{
				if(!save) return;
				foreach(var sample in datas)
					sample.Value.WriteMessage();
				MomoUtility.fcCreateTXT(loadLocalPath, LitJson.JsonMapper.ToJson(datas));
			}

			/// <summary>
			/// Evicts the entry with the smallest communicationTime once the count reaches
			/// maxPeople; with maxPeople 20, the 20th entry triggers one removal and leaves 19.
			/// Because of &gt;=, the last of several equal times in enumeration order is chosen.
			/// </summary>
			private void ArrangeNearest()
			{
				if(datas.Count < maxPeople)
					return;
				string removeOne = string.Empty;
				long less = long.MaxValue;
				foreach(var sample in datas)
				{
					if(less >= sample.Value.communicationTime)
					{
						less = sample.Value.communicationTime;
						removeOne = sample.Key;
					}
				}
				datas.Remove(removeOne);
			}

			/// <summary>
			/// Restores the saved dictionary and rebuilds each entry's messages from messageJson.
			/// Each entry is registered in the OneToOne container, replacing any child already
			/// stored there under that id. A null parse result becomes an empty dictionary.
			/// </summary>
			private void LoadLocalFile()
			{
				if(!save) return;
				string result = MomoUtility.fcReadTXT(loadLocalPath);
				datas = LitJson.JsonMapper.ToObject<Dictionary<string, Communication> >(result);
				if(datas == null)
					datas = new Dictionary<string, Communication>();
				Communication singleton = MomoCommunication.GetCommunication(eCommunicationType.OneToOne);
				foreach(var sample in datas)
				{
					sample.Value.ReadMessage();
					singleton.AddOrUpdateCommunication(sample.Value);
				}
			}
		}

		/// <summary>
		/// Limit on the weighted length from CheckMessageLength, not on the character count.
		/// </summary>
		public const	int		MAX_MESSAGE_COOUNT	=	200;
		private	const	int		ONE_CYCLE_LOAD		=	120;
		/// <summary>
		/// Length of the frame head "&lt;-NN-&gt;": two marker characters, two digits and two more.
		/// </summary>
		private	const	int		SPECIAL_START_LENGTH  =	6;
		private	const	string	SPECIAL_START_HALF	=	"<-" ;
		private	const	string	SPECIAL_END 		=	"<-End->";
		/// <summary>
		/// Produces "&lt;-NN-&gt;value&lt;-End-&gt;", the layout HandleSpecialString expects.
		/// </summary>
		private const string	CREAT_SPECIAL_FORMAT =	"<-{0}->{1}<-End->";

		/// <summary>
		/// Hooks invoked by OnMessageCome: the friend and private ones for Private messages, the
		/// status one for Friend and Status updates, the error one for Error messages.
		/// </summary>
		public	static				CommunicationChatLink	OnFriendMessageCome;
		public	static				CommunicationLink		OnFriendStatuChanged;
		public	static				CommunicationChatLink	OnPrivateMessageCome;
		public	static				CommunicationChatLink	OnErrorMessageCome;

		/// <summary>
		/// Declared before the managers below so that it is initialized first: C# runs static
		/// initializers in textual order, and the file-backed managers call GetCommunication while
		/// loading.
		/// </summary>
		static	Dictionary<eCommunicationType, Communication> communicationPeople	=	new Dictionary<eCommunicationType, Communication>();
		/// <summary>
		/// Maps a friend id to the day-of-year string of the last call-back; loaded lazily on the
		/// first check.
		/// </summary>
		static	Dictionary<string, string> callFriendTimeDic;

		static	CommunicationManager apply =	new CommunicationManager(10);
		/// <summary>
		/// Path-based managers read their file during static initialization, before any other
		/// member of this class is used.
		/// </summary>
		static	CommunicationManager matchs =	new CommunicationManager("MatchCommunication.Communication", 20);
		static	CommunicationManager blacks =	new CommunicationManager(20);
		static	CommunicationManager friends =	new CommunicationManager(20);
		static	CommunicationManager nearest =	new CommunicationManager("NearestCommunication.Communication", 20);

		/// <summary>
		/// Set false when a list request starts and true when its end callback runs;
		/// StartLoadDataFromServer waits on both.
		/// </summary>
		static	bool				isFriendBack =	false;
		static	bool				isBlackBack =	false;

		/// <summary>
		/// Runs once before the class is first used, so chat is routed only after something has
		/// touched MomoCommunication.
		/// </summary>
		static MomoCommunication(){
			MomoChatService.OnMessage += OnMessageCome;
		}

		static NetWorkTransceiver netWork{	get{ return NetWorkTransceiver.netWork;	}	}

		public static bool IsMyFriend(string _id)
		{
			return friends.IsInDatas(_id);
		}

		public static bool IsBlack(string _id)
		{
			return blacks.IsInDatas(_id);
		}

		public static bool IsApply(string _id)
		{
			return apply.IsInDatas(_id);
		}

		#region Chat

		/// <summary>
		/// Only World, System, BroadCast and Private reach the shared tail, which records the
		/// message and marks the channel unread. Friend and Status, Error, Apply and unrecognised
		/// types are handled in their own branch and return early.
		/// </summary>
		public static void OnMessageCome(MomoChatMessage _mess)
		{
			Communication commutation = null;
			bool updateTime = true;

			switch (_mess.Type) {
				case MomoChatMessageType.World:
					commutation = GetCommunication(eCommunicationType.World);
					break;
				case MomoChatMessageType.Friend:
				case MomoChatMessageType.Status :
					commutation = GetCommunication(eCommunicationType.OneToOne);
					// Status updates for ids not in the OneToOne container are ignored.
					Communication friendInfo = commutation.GetCommunication(_mess);
					if(friendInfo == null){	return;	}
					// Content is "status-room-password": "2-r15-abc" sets InRoom, room r15 and
					// password abc, while a bare "0" sets Outline only. int.Parse throws if the
					// first field is not a number.
					string[] roomInfo = _mess.Content.Split('-');
					if (roomInfo == null || roomInfo.Length == 0) return;
					if (roomInfo.Length > 1) friendInfo.peopleInfo.room = roomInfo[1];
					if (roomInfo.Length > 2) friendInfo.peopleInfo.password = roomInfo[2];

					// Kept so that a change from Outline to Idle can be told apart from a repeated
					// Idle.
					eCommunicationPeopleStatu _oldStatu = friendInfo.peopleInfo.statu;
					friendInfo.peopleInfo.statu = (eCommunicationPeopleStatu)int.Parse( roomInfo[0]);
					// The status is already stored above, so when now minus the message's Time
					// exceeds 60000 the status changes silently, with no dialog and no
					// OnFriendStatuChanged.
					int now 	= MomoUtility.GetUnixTimestampSeconds(DateTime.Now);
					int sendTime= int.Parse( _mess.Time);
					if(now - sendTime > 60000)
						return;
					switch(friendInfo.peopleInfo.statu)
					{
					case eCommunicationPeopleStatu.Outline:
						
						DialogWindow.SShowSimpleDialog(string.Format(LorvaTo.Ragerun.GUIMessages.DialogFriendLeaveFormat, _mess.FromName));
						break;
					case eCommunicationPeopleStatu.Idle:
						if(_oldStatu == eCommunicationPeopleStatu.Outline)
							DialogWindow.SShowSimpleDialog(string.Format(LorvaTo.Ragerun.GUIMessages.DialogFriendEnterFormat, _mess.FromName));
						break;
					}
					if(OnFriendStatuChanged != null)
						OnFriendStatuChanged(friendInfo);
					return;
				case	MomoChatMessageType.System:
					SetSystemMessage(_mess);
					commutation = GetCommunication(eCommunicationType.System);
					break;
				// Broadcasts go to both World and Horn here. updateTime false keeps the shared
				// tail from adding the message to Horn a second time, while Horn is still marked
				// unread.
				case	MomoChatMessageType.BroadCast:
					commutation = GetCommunication(eCommunicationType.World);
					commutation.AddOrUpdateMessageRecord(_mess);
					commutation = GetCommunication(eCommunicationType.Horn);
					commutation.AddOrUpdateMessageRecord(_mess);
					updateTime = false;
					break;
				// Both listeners fire before the shared tail records the message, so it is not yet
				// in the record when they run.
				case	MomoChatMessageType.Private:
					commutation = GetCommunication(eCommunicationType.OneToOne);
					if(OnFriendMessageCome != null)
						OnFriendMessageCome( _mess);
					if(OnPrivateMessageCome != null)
						OnPrivateMessageCome(_mess);
					break;
				case	MomoChatMessageType.Error:
					UI.UIChatNoticeWhenPrivateCome.SShowNormalMessage(_mess.Content);
					if(OnErrorMessageCome != null)
						OnErrorMessageCome(_mess);
					return;
				case	MomoChatMessageType.Apply:
					string applyMessage = string.Format(LorvaTo.Ragerun.GUIMessages.NetworkGetApplyFriendFormat, _mess.FromName);
					UI.UIChatNoticeWhenPrivateCome.SShowFriendApply(applyMessage, _mess.From);
					return;
				default:
					StartHandleSpecialMessage(_mess);
					return;
			}
			if(updateTime)
				commutation.AddOrUpdateMessageRecord(_mess);
			commutation.isReaded = false;
			// Private messages also refresh the other person's entry in the nearest list. Messages
			// echoed by SendPrivateMessageToSomeone have the current player as sender, so they are
			// recorded without a notice.
			if(_mess.Type == MomoChatMessageType.Private)
			{
				MomoCommunication.UpdateOrAddNearest(commutation.GetCommunication(_mess));
				string message = string.Format(LorvaTo.Ragerun.GUIMessages.NetworkPrivateMessageComeFormat, _mess.FromName, _mess.Content);
				if(!MomoClient.CurrentPlayer.Id.Equals(_mess.From))
					UI.UIChatNoticeWhenPrivateCome.SShowNormalMessage(message);
			}
		}

		/// <summary>
		/// Returns the other party's id: To when the current player sent the message, From
		/// otherwise, and To when there is no current player.
		/// </summary>
		public static string GetMessageID(MomoChatMessage _mess)
		{
			if(MomoClient.CurrentPlayer == null)
				return _mess.To;
			return MomoClient.CurrentPlayer.Id.Equals(_mess.From)? _mess.To: _mess.From;
		}
		
		/// <summary>
		/// Returns the live record of an existing per-person conversation and makes _link its
		/// listener; _id must already be present in the OneToOne container.
		/// </summary>
		public static List<MomoChatMessage> GetOTOMessagesByCommunication(string _id, CommunicationChatLink _link)
		{
			Communication single = GetCommunication(eCommunicationType.OneToOne);
			Communication friend = single.GetCommunication(_id);
			return friend.GetChatMessageAndLink(_link);
		}

		#region chat sending

		/// <summary>
		/// Returns an empty string on success or the validation message otherwise. After sending,
		/// the message is built locally and run through OnMessageCome so it appears in the target's
		/// conversation, keyed by To because the sender is the current player.
		/// </summary>
		public static string SendPrivateMessageToSomeone(string _content, string _target)
		{
			string result = CheckMessageLength(_content);
			if(!string.IsNullOrEmpty(result))
			return result;
			MomoChatService.SendToSomeone(_content, _target);

			MomoChatMessage message = new MomoChatMessage();
			message.Type = 	MomoChatMessageType.Private;
			message.Content = _content;
			message.From =	MomoClient.CurrentPlayer.Id;
			message.FromName = MomoClient.CurrentPlayer.Name;
			message.FromAvatar = MomoClient.CurrentPlayer.GetMyCharacterImage ();
			message.To = _target;
			MomoCommunication.OnMessageCome(message);
			return result;
		}
		
		/// <summary>
		/// Validates and sends to the hall without adding anything locally.
		/// </summary>
		public static string SendWorldMessage(string _content)
		{
			string result = CheckMessageLength(_content);
			if(!string.IsNullOrEmpty(result))
				return result;
			MomoChatService.SendToHall(_content);
			return result;
		}
		
		/// <summary>
		/// Weighted length: characters from U+4E00 to U+9FCB (CJK unified ideographs) count 2 and
		/// all others 1, so "ab" plus three ideographs scores 8. A score over 200 returns the
		/// formatted error, and null or empty input returns the empty-input message.
		/// </summary>
		private static string CheckMessageLength(string _content)
		{
			if(string.IsNullOrEmpty(_content))
				return LorvaTo.Ragerun.GUIMessages.DialogInputCannotNull;
			int length = 0;
			for(int i = 0; i < _content.Length; i ++)
				if(_content[i] >= 0x4E00 && _content[i] <=	0x9FCB)
					length += 2;
				else
					length ++;
			if(length > MAX_MESSAGE_COOUNT)
				return string.Format(LorvaTo.Ragerun.GUIMessages.FailToMuchInputFormat, MAX_MESSAGE_COOUNT);
			return string.Empty;
		}

		/// <summary>
		/// Overwrites the sender's avatar and name with fixed system values; used both for incoming
		/// System messages and by UpdateOrAddSystem.
		/// </summary>
		private static void SetSystemMessage(MomoChatMessage _mess)
		{
			_mess.FromAvatar = "System";
			_mess.FromName = LorvaTo.Ragerun.GUIMessages.NounSystemMessage;
		}

		public static void SetRoomMessage(MomoChatMessage _mess)
		{
			_mess.FromAvatar = "Room";
			_mess.Type = MomoChatMessageType.Room;
		}

		#endregion
		#endregion

		#region Friend Records

		#region My Friend
		public static bool IsNullFriendDatas()
		{
			return friends.IsNoDatas();
		}

		/// <summary>
		/// Replaces the friend list as a whole and writes each profile into the shared OneToOne
		/// container.
		/// </summary>
		public static void SetFriendList(List<CommunicationPeople> _friends)
		{
			friends.SetData(_friends, MomoCommunication.GetCommunication(eCommunicationType.OneToOne));
		}

		public static void UpdateFriend(Communication _c)
		{
			friends.UpdateOrAddData(_c);
		}

		/// <summary>
		/// Returns an empty list while the OneToOne container has not been created.
		/// </summary>
		public static List<Communication> GetFriendListAndLink(CommunicationLink _link)
		{
			if(!communicationPeople.ContainsKey(eCommunicationType.OneToOne))
				return new List<Communication>();
			return friends.GetDataList(MomoCommunication.GetCommunication(eCommunicationType.OneToOne), _link);
		}
		
		public static List<Communication> GetFriendListByStatu(eCommunicationPeopleStatu _statu)
		{
			List<Communication>  list = friends.GetDataListByStatu(_statu);
			return list;
		}
		
		public static void RemoveOneFriend(string _id)
		{
			friends.RemoveOneData(_id);
		}

		/// <summary>
		/// Clears the listeners of friends, blacks and nearest; matchs and apply keep theirs.
		/// </summary>
		public static void BreakPeopleLink()
		{
			friends.BreakLink();
			blacks.BreakLink();
			nearest.BreakLink();
		}
		#endregion

		#region Blacks
		public static void SetBlackList(List<CommunicationPeople> _blacks)
		{
			blacks.SetData(_blacks, MomoCommunication.GetCommunication(eCommunicationType.OneToOne));
		}
		
		public static void UpdateOrAddBlack(Communication _c)
		{
			blacks.UpdateOrAddData(_c);
		}
		
		public static List<Communication> GetBlackListAndLink(CommunicationLink _link)
		{
			if(!communicationPeople.ContainsKey(eCommunicationType.OneToOne))
				return new List<Communication>();
			return blacks.GetDataList(MomoCommunication.GetCommunication(eCommunicationType.OneToOne), _link);
		}
		
		public static void RemoveOneBlack(string _id)
		{
			blacks.RemoveOneData(_id);
		}
		#endregion

		#region Nearest
		public static void SaveNearest()
		{
			nearest.SaveLocalFile();
		}

		public static void UpdateOrAddNearest(Communication _c)
		{
			nearest.UpdateOrAddData(_c);
		}
		
		public static List<Communication> GetNearestListAndLink(CommunicationLink _link)
		{
			if(!communicationPeople.ContainsKey(eCommunicationType.OneToOne))
				return new List<Communication>();
			return nearest.GetDataList(MomoCommunication.GetCommunication(eCommunicationType.OneToOne), _link);
		}
		
		public static void RemoveOneNearest(string _id)
		{
			nearest.RemoveOneData(_id);
		}
		#endregion

		#region matchs
		public static void SaveMatchs()
		{
			matchs.SaveLocalFile();
		}

		/// <summary>
		/// Friends are skipped, so matches only track people who are not friends; a repeated id
		/// refreshes its time.
		/// </summary>
		public static void UpdateOrAddMatch(string _id, string _name, string _head)
		{
			if(IsMyFriend(_id))
				return;
			matchs.UpdateOrAddData(new Communication(_id, _name, _head, false));
		}

		public static void RemoveOneMatch(string _id)
		{
			matchs.RemoveOneData(_id);
		}
		
		/// <summary>
		/// Passes no link, so any listener already stored on matchs stays in place.
		/// </summary>
		public static List<Communication> GetMatchs()
		{
			return matchs.GetDataList(MomoCommunication.GetCommunication(eCommunicationType.OneToOne), null);
		}
		#endregion

		#region System
		public static List<MomoChatMessage> GetSystemMessagesAndLink(CommunicationChatLink _link)
		{
			Communication communication = GetCommunication(eCommunicationType.System);
			return communication.GetChatMessageAndLink(_link);
		}

		public static void UpdateOrAddSystem(MomoChatMessage _mess)
		{
			SetSystemMessage(_mess);
			Communication comunication = GetCommunication(eCommunicationType.System);
			comunication.AddOrUpdateMessageRecord(_mess);	
		}
		
		public static void BreakSystemLink()
		{
			Communication communication = GetCommunication(eCommunicationType.System);
			communication.BreakLink();
		}

		public static void ReGetSystemMessage()
		{
			Communication communication = GetCommunication(eCommunicationType.System);
			communication.ReGetMessage();
		}
		#endregion

		#region Horn
		public static List<MomoChatMessage> GetHornMessagesAndLink(CommunicationChatLink _link)
		{
			Communication communication = GetCommunication(eCommunicationType.Horn);
			return communication.GetChatMessageAndLink(_link);
		}
		
		public static void UpdateOrAddHorn(MomoChatMessage _mess)
		{
			Communication comunication = GetCommunication(eCommunicationType.Horn);
			comunication.AddOrUpdateMessageRecord(_mess);	
		}
		
		public static void BreakHornLink()
		{
			Communication communication = GetCommunication(eCommunicationType.Horn);
			communication.BreakLink();
		}
		#endregion
			
		#region World
		public static List<MomoChatMessage> GetWorldMessagesAndLink(CommunicationChatLink _link)
		{
			Communication communication = GetCommunication(eCommunicationType.World);
			return communication.GetChatMessageAndLink(_link);
		}
		
		public static void UpdateOrAddWorld(MomoChatMessage _mess)
		{
			Communication comunication = GetCommunication(eCommunicationType.World);
			comunication.AddOrUpdateMessageRecord(_mess);	
		}
		
		public static void BreakWorldLink()
		{
			Communication communication = GetCommunication(eCommunicationType.World);
			communication.BreakLink();
		}
		#endregion

		#region Rooms
		public static void BreakRoomsLink()
		{
			Communication communcation = GetCommunication(eCommunicationType.Rooms);
			communcation.BreakLink();
		}

		/// <summary>
		/// Each room handler is attached only when that room event has nothing attached, so
		/// repeated calls do not stack handlers; the room is whichever Global.CurrentRoom holds at
		/// call time.
		/// </summary>
		public static List<MomoChatMessage> GetRoomMessagesAndLink(CommunicationChatLink _link)
		{
			Communication communication = GetCommunication(eCommunicationType.Rooms);
			if(Global.CurrentRoom.NewActivity == null)
				Global.CurrentRoom.NewActivity += OnRoomActivityMessageCome;
			if(Global.CurrentRoom.ChatMessageReceived == null)
				Global.CurrentRoom.ChatMessageReceived += OnRoomChatMessageCome;
			return communication.GetChatMessageAndLink(_link);
		}
		
		public static void UpdateOrAddRoom(MomoChatMessage _mess)
		{
			Communication communication = GetCommunication(eCommunicationType.Rooms);
			communication.AddOrUpdateMessageRecord(_mess);
		}

		public static void OnRoomActivityMessageCome(NetworkRoom.RoomActivityInfo info)
		{
			MomoChatMessage message = new MomoChatMessage();
			MomoCommunication.SetRoomMessage(message);
			message.Content = info.FormattedMessage;
			UpdateOrAddRoom(message);
		}

		/// <summary>
		/// Records room chat and also forwards the sender and text to the fast-talk UI.
		/// </summary>
		public static void OnRoomChatMessageCome(NetworkRoom.RoomPlayerInfo player, string message)
		{
			MomoChatMessage mess = new MomoChatMessage();
			mess.From = player.RoleId;
			mess.FromName = player.Name;
			mess.FromAvatar = player.Avatar;
			mess.Content = message;
			UpdateOrAddRoom(mess);
			UI.UIOnlineGameFastTalk.OnSomeOneTalkCallBack( mess.From , mess.Content);
		}
		#endregion

		#region static method

		/// <summary>
		/// Creates and caches a channel on first request, with id, name and head all set to the
		/// enum name; only OneToOne is built in container mode.
		/// </summary>
		public static Communication GetCommunication(eCommunicationType _ecp)
		{
			if(communicationPeople.ContainsKey(_ecp))
				return communicationPeople[_ecp];
			string name = _ecp.ToString();
			Communication ret = new Communication(name, name, name, _ecp == eCommunicationType.OneToOne);
			communicationPeople.Add(_ecp, ret);
			return ret;
		}

		#endregion
		#endregion

		#region  chat symbol

		/// <summary>
		/// Symbol strings are "atlas_sprite": "Face_03" loads the atlas for "Face" and picks sprite
		/// "03". Fewer than two parts leave the sprite unchanged, and extra parts are ignored.
		/// </summary>
		public static void SetChatSymbol(string _symbol, UISprite _sprite)
		{
			string[] result = _symbol.Split('_');
			if(result == null || result.Length < 2)
				return;
			_sprite.atlas = LorvaTo.Ragerun.ResourceLoader.LoadUIChatSymbolSprite(result[0]);
			_sprite.spriteName = result[1];
		}

		/// <summary>
		/// Returns the text between the first "&lt;&lt;:" and the first ":&gt;&gt;", so
		/// "hi&lt;&lt;:smile:&gt;&gt;" gives "smile"; empty when either marker is missing.
		/// </summary>
		public static string GetIfSymbol(string _value)
		{
			if(_value.Contains("<<:") && _value.Contains(":>>"))
			{
				int startIndex = _value.IndexOf("<<:");
				int endIndex = _value.IndexOf(":>>");
				return _value.Substring(startIndex + 3, endIndex - startIndex -3);
			}
			return string.Empty;
		}

		/// <summary>
		/// Same extraction with "&lt;&lt;-" and "-&gt;&gt;"; on the output
		/// "&lt;&lt;-a,b,c-&gt;&gt;" of CreatGameRoomSpicalString it returns "a,b,c".
		/// </summary>
		public static string GetGameRoomSpicalString(string _value)
		{
			if(_value.Contains("<<-") && _value.Contains("->>"))
			{
				int startIndex = _value.IndexOf("<<-");
				int endIndex = _value.IndexOf("->>");
				return _value.Substring(startIndex + 3, endIndex - startIndex  - 3);
			}
			return string.Empty;
		}

		public static string CreatGameRoomSpicalString(string _from, string _to, string _prop)
		{
			string formatter = "<<-{0},{1},{2}->>";
			return string.Format(formatter, _from, _to, _prop);
		}

		#endregion

		#region Handle Special

		/// <summary>
		/// Framed messages arrive through the default branch of OnMessageCome. The frame is
		/// stripped before display, and the stripped text is written back to _mess.Content at the
		/// end.
		/// </summary>
		static void StartHandleSpecialMessage(MomoChatMessage _mess)
		{
			string val = string.Empty;
			string content = _mess.Content;
			eSpecialMessageType type = HandleSpecialString(ref content, ref val);
			switch(type)
			{
			       case eSpecialMessageType.InvitationGame:
				UI.UIChatNoticeWhenPrivateCome.SShowInvitationGame(content, val);
				break;
			case eSpecialMessageType.AgreeApply:
			       // An accepted request adds the sender as a friend and drops them from the
			       // nearest list.
			       Communication newFriend = new Communication(_mess.From, _mess.FromName, _mess.FromAvatar,false);
				UpdateFriend(newFriend);
				RemoveOneNearest(_mess.From);
				UI.UIChatNoticeWhenPrivateCome.SShowNormalMessage(content);
				break;
			default:
				UI.UIChatNoticeWhenPrivateCome.SShowNormalMessage(content);
				break;
						
			}
			_mess.Content = content;
		}

		/// <summary>
		/// Accepts only "&lt;-NN-&gt;value&lt;-End-&gt;rest" with NN numeric and the end marker at
		/// or after index 6; any other input returns No with both refs unchanged.
		/// "&lt;-01-&gt;r42&lt;-End-&gt;Join" gives InvitationGame, _value "r42" and _content
		/// "Join".
		/// </summary>
		static eSpecialMessageType HandleSpecialString(ref string _content, ref string _value)
		{
			if(_content.Length <= SPECIAL_START_LENGTH)
				return eSpecialMessageType.No;
			if(_content.IndexOf(SPECIAL_START_HALF) != 0)
				return eSpecialMessageType.No;
			int typeValue;
			if(!int.TryParse(_content.Substring(2, 2), out typeValue) || _content.IndexOf(SPECIAL_END, SPECIAL_START_LENGTH) < 0)
				return eSpecialMessageType.No;
			string head = _content.Substring(0, SPECIAL_START_LENGTH);
			_content = _content.Remove(0, SPECIAL_START_LENGTH);
			int index = _content.IndexOf(SPECIAL_END);
			_value = _content.Substring(0, index);
			_content = _content.Remove(0, index + SPECIAL_END.Length);
			head = head.Substring(2, 2);
			return (eSpecialMessageType) int.Parse(head);
		}

		/// <summary>
		/// A null _mess formats as empty, so AgreeApply gives "&lt;-02-&gt;&lt;-End-&gt;", which
		/// parses back to an empty value.
		/// </summary>
		static string CreatSpecialMessageHead(eSpecialMessageType _type, string _mess)
		{
			return string.Format(CREAT_SPECIAL_FORMAT, ((int)_type).ToString("D2"), _mess);
		}

		#endregion

		#region send special message

		/// <summary>
		/// Sends the current room id as the frame value, followed by the invitation text; the
		/// receiving InvitationGame branch shows that text together with the id.
		/// </summary>
		public static void SendOneInvitationGameSpecialMessage(string _target)
		{
			string head = CreatSpecialMessageHead( eSpecialMessageType.InvitationGame, NetworkRoom.Instance.Id);
			head += string.Format(LorvaTo.Ragerun.GUIMessages.NetworkInvitationMessageFormat, MomoClient.CurrentPlayer.Name);
			MomoChatService.SendToFriendToInvitationGame(_target, head);
		}
		#endregion
		#region Json API About Friend

		/// <summary>
		/// Coroutine that starts both list requests and yields one frame at a time until both end
		/// callbacks have run, whether or not they succeeded.
		/// </summary>
		public static IEnumerator StartLoadDataFromServer(MomoClientCallBack _cb)
		{
			OnGetFriendList(_cb);
			OnGetBlackList(_cb);
			while(!isFriendBack || !isBlackBack)
				yield return null;
		}

		public static void OnGetFriendList(MomoClientCallBack _cb)
		{
			isFriendBack = false;
			netWork.StartCoroutine(MomoClient.Instance.GetFriendsList(netWork, OnGetFriendListEnd));
			MomoData.AddOneClientCallback(MomoClientMessages.OnMomoGetFriendsList, _cb);
		}

		static  void OnGetFriendListEnd(MomoRequestResult result)
		{
			isFriendBack = true;
			MomoData.ExtCallback(MomoClientMessages.OnMomoGetFriendsList, result);
		}


		public static void OnGetBlackList(MomoClientCallBack _cb)
		{
			isBlackBack = false;
			netWork.StartCoroutine(MomoClient.Instance.GetBlackList(netWork,OnGetBlackListEnd));
			MomoData.AddOneClientCallback(MomoClientMessages.OnMomoGetBlackList, _cb);
		}
		
		static  void OnGetBlackListEnd(MomoRequestResult result)
		{
			isBlackBack = true;
			MomoData.ExtCallback(MomoClientMessages.OnMomoGetBlackList, result);
		}


		public static void OnDeleteFriend(string _id, MomoClientCallBack _cb)
		{
			netWork.StartCoroutine(MomoClient.Instance.DeleteFriend(netWork, _id,OnDeleteFriendEnd));
			MomoData.AddOneClientCallback(MomoClientMessages.OnMomoDeleteFriend, _cb);
		}
		
		/// <summary>
		/// ResultObject is read as the removed id; the local friend entry is removed only on
		/// success, while the registered callback runs either way.
		/// </summary>
		public static void OnDeleteFriendEnd(MomoRequestResult result)
		{
			if(result.IsSuccessful)
			{
				string id = result.ResultObject.ToString();
				RemoveOneFriend(id);
			}
			MomoData.ExtCallback(MomoClientMessages.OnMomoDeleteFriend, result);
		}


		public static void OnBlackFriend(string _id, MomoClientCallBack _cb)
		{
			netWork.StartCoroutine(MomoClient.Instance.BlackFriend(netWork, _id,OnBlackFriendEnd));
			MomoData.AddOneClientCallback(MomoClientMessages.OnMomoBlackFriend, _cb);
		}
		
		/// <summary>
		/// Looks up the person's conversation before removing them from friends and nearest, then
		/// adds that same object to the black list.
		/// </summary>
		public static void OnBlackFriendEnd(MomoRequestResult result)
		{
			if(result.IsSuccessful)
			{
				string id = result.ResultObject.ToString();
				Communication commun = GetCommunication(eCommunicationType.OneToOne);
				Communication oneSnag = commun.GetCommunication(id);
				RemoveOneFriend(id);
				RemoveOneNearest(id);
				UpdateOrAddBlack(oneSnag);
			}
			MomoData.ExtCallback(MomoClientMessages.OnMomoBlackFriend, result);
		}
		
		public static void OnBlackRemove(string _id, MomoClientCallBack _cb)
		{
			netWork.StartCoroutine(MomoClient.Instance.BlackRemove(netWork,_id,OnBlackRemoveEnd));
			MomoData.AddOneClientCallback(MomoClientMessages.OnMomoBlackRemove, _cb);
		}
		
		public static void OnBlackRemoveEnd(MomoRequestResult result)
		{
			if(result.IsSuccessful)
			{
				string id = result.ResultObject.ToString();
				RemoveOneBlack(id);
			}
			MomoData.ExtCallback(MomoClientMessages.OnMomoBlackRemove, result);
		}


		/// <summary>
		/// No MomoData callback is registered; the result is shown only as a dialog.
		/// </summary>
		public static void OnApplyFriend(string _name, string _head)
		{
			netWork.StartCoroutine(MomoClient.Instance.ApplyFriend(netWork, _name, _head,OnApplyFriendEnd));
		}
		
		public static void OnApplyFriendEnd(MomoRequestResult result)
		{
			if(result == null || !result.IsSuccessful)
				DialogWindow.SShowSimpleRequestResult(result);
			else
				DialogWindow.SShowSimpleDialog(LorvaTo.Ragerun.GUIMessages.NetworkSendApplyFriendFormat, true);
		}


		public static void OnProcessApplyFriend(string _id, int _op,  MomoClientCallBack _cb)
		{
			netWork.StartCoroutine(MomoClient.Instance.AgreeApplyFriend(netWork, _id, _op,OnProcessApplyFriendEnd));
			MomoData.AddOneClientCallback(MomoClientMessages.OnMomoAgreeApplyFriend, _cb);
		}
		
		/// <summary>
		/// On success, ResultObject is cast to Communication and the person becomes a friend. An
		/// AgreeApply-framed message plus notice text is then sent to them, and
		/// StartHandleSpecialMessage on the receiving side turns it into a friend entry.
		/// </summary>
		public static void OnProcessApplyFriendEnd(MomoRequestResult result)
		{
			if(result != null && result.IsSuccessful && result.ResultObject != null)
			{
				Communication friend = (Communication)result.ResultObject;
				UpdateFriend(friend);
				string mess = CreatSpecialMessageHead(eSpecialMessageType.AgreeApply, null);
				string add = string.Format(LorvaTo.Ragerun.GUIMessages.NetworkAgreeFriendApplyFormat, MomoClient.CurrentPlayer.Name);
				MomoChatService.SendToAgreeFriendApply(friend.id, mess + add);
			}
			MomoData.ExtCallback(MomoClientMessages.OnMomoAgreeApplyFriend, result);
		}

		#endregion

		#region Photon API About Friends

		/// <summary>
		/// The daily check runs in recording mode, so today is stored for the target before the
		/// request is sent; a target already called today returns without registering a callback.
		/// </summary>
		public static void OnCallBackFriend(string _targetId, MomoClientCallBack _cb)
		{
			if(!OnCallBackFriendCheck(_targetId, false))	return;
			MomoData.AddOneClientCallback(MomoClientMessages.OnMomoCallbackFriend, _cb);
			netWork.StartCoroutine(MomoClient.Instance.CallBackFriend(netWork,_targetId, OnCallBackFriendEnd));
		}
		
		/// <summary>
		/// Fires the call-back callback first; a successful result then goes through
		/// OnProcessApplyFriendEnd, which also fires the agree-apply callback and sends the agree
		/// message.
		/// </summary>
		public static void OnCallBackFriendEnd(MomoRequestResult result)
		{
			MomoData.ExtCallback(MomoClientMessages.OnMomoCallbackFriend, result);
			if(result!= null  && result.IsSuccessful)
				OnProcessApplyFriendEnd(result);
			else
				DialogWindow.SShowSimpleRequestResult(result);
		}

		/// <summary>
		/// Allows one call per target per day of year: true when no day is stored or the stored day
		/// differs from today. Outside check-only mode it also records today, saving to PlayerPrefs
		/// only when an existing entry moves to a new day; a first-time entry stays in memory.
		/// </summary>
		static bool OnCallBackFriendCheck(string _targetId, bool _isOnlyCheck)
		{
			string today = DateTime.Now.DayOfYear.ToString();
			if(callFriendTimeDic == null)
				GetCallFriendDictionary();
			if(!callFriendTimeDic.ContainsKey(_targetId))
			{
				if(!_isOnlyCheck)
					callFriendTimeDic.Add(_targetId,today);
				return true;
			}
			bool result = !today.Equals(callFriendTimeDic[_targetId]);
			if(!_isOnlyCheck)
			{
				callFriendTimeDic[_targetId] = today;
				
				if(result)
					SaveCallFriendDictionary();
			}
			return result;
		}

		public static bool OnCheckIfCanCallBackFriend(string _targetId)
		{
			return OnCallBackFriendCheck(_targetId, true);
		}

		/// <summary>
		/// Rebuilds the dictionary from the current friends: saved days are kept for friends and
		/// entries for non-friends are dropped. A friend without a saved day gets its own id as the
		/// value, which the day comparison treats like any other stored string.
		/// </summary>
		static void GetCallFriendDictionary()
		{
			List<Communication> commus = GetFriendListAndLink(null);
			Dictionary<string, string> objDic = new Dictionary<string, string>();
			LoadCallFriendDictionary();
			for(int i = 0; i < commus.Count; i++) {
				if(commus[i] == null) continue;
				objDic.Add(commus[i].id, commus[i].id);
			}
			foreach(var one in callFriendTimeDic)
			{
				if(objDic.ContainsKey(one.Key))
				{
					objDic[one.Key] = one.Value;
				}
			}
			callFriendTimeDic = objDic;
		}

		/// <summary>
		/// Drops entries whose ids are not current friends; the change stays in memory.
		/// </summary>
		static void CleanNoFriendData()
		{
			List<string> removeDatas = new List<string>();
			List<Communication> commus = GetFriendListAndLink(null);
			Dictionary<string, string> objDic = new Dictionary<string, string>();
			for(int i = 0; i < commus.Count; i++)
			{
				if(commus[i] == null) continue;
				objDic.Add(commus[i].id, commus[i].id);
			}

			foreach(var one in callFriendTimeDic)
			{
				if(!objDic.ContainsKey(one.Key))
					removeDatas.Add(one.Key);
			}

			for(int i = 0; i < removeDatas.Count; i ++)
				callFriendTimeDic.Remove(removeDatas[i]);
		}

		/// <summary>
		/// A null parse result is replaced by an empty dictionary.
		/// </summary>
		static void LoadCallFriendDictionary()
		{
			string json = PlayerPrefs.GetString("CallFriendDictionary", string.Empty);
			callFriendTimeDic = LitJson.JsonMapper.ToObject<Dictionary<string, string>>(json);
			if(callFriendTimeDic == null)
				callFriendTimeDic = new Dictionary<string, string>();
		}

		/// <summary>
		/// PlayerPrefs.Save writes the value to storage immediately.
		/// </summary>
		static void SaveCallFriendDictionary()
		{
			string json =  LitJson.JsonMapper.ToJson(callFriendTimeDic);
			PlayerPrefs.SetString("CallFriendDictionary", json);
			PlayerPrefs.Save();
		}

		#endregion
	}
}
