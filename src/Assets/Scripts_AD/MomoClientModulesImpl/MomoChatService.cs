/*
 * Carries chat over a binary WebSocket: MomoChatMessage is a protobuf record built by static
 * factories that stamp the current player as sender, and MomoChatService owns the socket and three
 * locked queues. Socket callbacks, which can run off the main thread, deserialize frames into the
 * incoming queues, while every send call only enqueues into the outgoing queue.
 * MomoChatServiceHandler's Update, on Unity's main thread, creates the single service once the
 * player is logged in and the chat server is ready. It reconnects when the socket drops, and on
 * each interval flushes outgoing messages and then dispatches incoming ones through the static
 * OnMessage event, in batches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using WebSocketSharp;

using ProtoBuf;

using UnityEngine;

namespace LorvaTo.Client.Chat
{
    /// <summary>
    /// Field tags 1 to 11 define the wire format shared with the chat server, so existing numbers
    /// must not be changed or reused; only these members travel.
    /// </summary>
    [ProtoContract]
    public class MomoChatMessage
    {
        [ProtoMember(1)]
        public MomoChatMessageType Type;

        [ProtoMember(2)]
        public string Content;

        [ProtoMember(3)]
        public string From;

        [ProtoMember(4)]
        public string FromName;

        [ProtoMember(5)]
        public string To;

        [ProtoMember(6)]
        public string ToName;

        /// <summary>
        /// Seconds since the Unix epoch as text, set by NewMessageFromMe.
        /// </summary>
        [ProtoMember(7)]
        public string Time;

        /// <summary>
        /// Colour key that selects the template in messColor; the factories set "black".
        /// </summary>
        [ProtoMember(8)]
        public string color;

        [ProtoMember(9)]
        public string FromAvatar;

        [ProtoMember(10)]
        public string ToAvatar;

        /// <summary>
        /// Compound VIP value as text, written by SetVIP and read back as a number through
        /// VIPValue.
        /// </summary>
        [ProtoMember(11)]
        public string VIP;

        #region Private fields

        /// <summary>
        /// -1 means VIP has not been parsed yet. It is not a protobuf member, so received messages
        /// start at -1 and parse VIP on first use.
        /// </summary>
        private int _VIPValue = -1;
        /// <summary>
        /// Shared scratch buffer for NewMessageToEnterGameRoom, reset by setting Length to 0 before
        /// each use.
        /// </summary>
        private static StringBuilder messageBuilder = new StringBuilder();

        #endregion

        #region Properties

        /// <summary>
        /// Returns a string.Format template with a {0} slot inside bracket colour tags; both the
        /// "black" case and the default give the same template.
        /// </summary>
        private string messColor {
            get {
                switch (color)
                {
                    case "black": return "[000000]{0}[-]";
                    default: return "[000000]{0}[-]";
                }
            }
        }

        private int VIPValue
        {
            get {
                // Parses VIP once and caches the result; a null or non-numeric VIP caches 0, so
                // later reads skip parsing. Example: VIP "105" yields 105.
                if (_VIPValue < 0 && !int.TryParse(VIP, out _VIPValue))
                    _VIPValue = 0;
                return _VIPValue;
            }
        }

        public string MessageContent {
            get {
                return string.Format(messColor, Content);
            }
        }

        public string NameContent {
            get {
                // Appends ": " so the name reads as a prefix, e.g. FromName "abc" becomes "abc: "
                // inside the colour tags.
                return string.Format(messColor, FromName + ": ");
            }
        }

        /// <summary>
        /// _color must be a format string with a {0} slot, not a bare colour; null or empty falls
        /// back to messColor.
        /// </summary>
        public string GetNameContent(string _color)
        {
            if(string.IsNullOrEmpty(_color)) {
                _color = messColor;
            }
            return string.Format(_color, FromName);
        }
        public string GetMessageContent(string _color)
        {
            if(string.IsNullOrEmpty(_color)) {
                _color = messColor;
            }
            return string.Format(_color, Content);
        }
        /// <summary>
        /// Set by PreprocessMessage when a newer Status or Friend message from the same sender is
        /// queued; dispatch discards expired messages. Not serialized.
        /// </summary>
        public bool IsExpired;

        public bool IsTorrovel {
            get {
                return MomoPlayer.CheckIsTorrovel(VIPValue);
            }
        }

        public int VIPGrade {
            get {
                return MomoPlayer.CheckVIPGrade(VIPValue);
            }
        }

        public string TypeName
        {
            get {
                switch (Type)
                {
                    case MomoChatMessageType.BroadCast: return LorvaTo.Ragerun.GUIMessages.NounMessageHorn;
                    case MomoChatMessageType.Private: return LorvaTo.Ragerun.GUIMessages.NounMessagePrivate;
                    case MomoChatMessageType.Room: return LorvaTo.Ragerun.GUIMessages.NounMessageRoom;
                    case MomoChatMessageType.System: return LorvaTo.Ragerun.GUIMessages.NounMessageSystem;
                    case MomoChatMessageType.World: return LorvaTo.Ragerun.GUIMessages.NounMessageWorld;
                    default: return string.Empty;
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Encodes the flag by adding 100 to the grade, e.g. grade 3 with the flag stores 103 in
        /// both _VIPValue and VIP.
        /// </summary>
        public void SetVIP(int vipGrade, bool IsTorrovel)
        {
            _VIPValue = vipGrade;
            if (IsTorrovel)
                _VIPValue += 100;
            VIP = _VIPValue.ToString();
        }

        /// <summary>
        /// Stores the already-combined value as text only; VIPValue parses it on its first read,
        /// while the cache is still -1.
        /// </summary>
        public void SetVIP(int compundValue)
        {
            VIP = compundValue.ToString();
        }

        public bool IsSentToMe {
            get {
                // Compares against the current player's Id; a null To counts as not addressed to
                // this player.
                return To != null && To.Equals(MomoClient.CurrentPlayer.Id);
            }
        }

        public bool IsSentByMe {
            get {
                return From != null && From.Equals(MomoClient.CurrentPlayer.Id);
            }
        }

        public static MomoChatMessage NewMessageToHorn(string content)
        {
            MomoChatMessage message = NewMessageFromMe ();
            message.Type = MomoChatMessageType.BroadCast;
            message.Content = content;
            return message;
        }

        public static MomoChatMessage NewMessageToHall(string content)
        {
            MomoChatMessage message = NewMessageFromMe ();
            message.Type = MomoChatMessageType.World;
            message.Content = content;
            return message;
        }

        /// <summary>
        /// Content is "2-" plus the room, plus "-" and the password when one is given: room "r7"
        /// with password "pw" gives "2-r7-pw", without a password "2-r7".
        /// </summary>
        public static MomoChatMessage NewMessageToEnterGameRoom(string _room, string password)
        {
            MomoChatMessage message = NewMessageFromMe ();
            message.Type = MomoChatMessageType.Status;
            messageBuilder.Length = 0;
            messageBuilder.Append (2);
            messageBuilder.Append ('-');
            messageBuilder.Append(_room);
            if (!string.IsNullOrEmpty (password))
            {
                messageBuilder.Append ('-');
                messageBuilder.Append (password);
            }
            message.Content = messageBuilder.ToString();
            return message;
        }

        /// <summary>
        /// The Status factories differ only in Content: leave sends "1", enter sends "2-…", start
        /// sends "3".
        /// </summary>
        public static MomoChatMessage NewMessageToLeftGameRoom()
        {
            MomoChatMessage message = NewMessageFromMe ();
            message.Type = MomoChatMessageType.Status;
            message.Content = 1.ToString();
            return message;
        }

        public static MomoChatMessage NewMessageToStartGame()
        {
            MomoChatMessage message = NewMessageFromMe ();
            message.Type = MomoChatMessageType.Status;
            message.Content = 3.ToString();
            return message;
        }

        /// <summary>
        /// Like NewMessageToSomeone but with a caller-chosen type; the invitation and friend-apply
        /// senders pass Custom.
        /// </summary>
        public static MomoChatMessage NewMessageToCustom(string content, string roleId, MomoChatMessageType _t)
        {
            MomoChatMessage message = NewMessageFromMe ();
            message.Type = _t;
            message.Content = content;
            message.To = roleId;
            return message;
        }
        public static MomoChatMessage NewMessageToSomeone(string content, string roleId)
        {
            MomoChatMessage message = NewMessageFromMe();
            message.Type = MomoChatMessageType.Private;
            message.Content = content;
            message.To = roleId;
            return message;
        }

        public static MomoChatMessage NewMessageToBlockSomeone(string roleId)
        {
            MomoChatMessage message = NewMessageFromMe ();
            message.Type = MomoChatMessageType.Block;
            message.To = roleId;
            return message;
        }

        public static MomoChatMessage NewMessageToUnblockSomeone(string roleId)
        {
            MomoChatMessage message = NewMessageFromMe ();
            message.Type = MomoChatMessageType.CancelBlock;
            message.To = roleId;
            return message;
        }

        /// <summary>
        /// Queued once per process by SocketOnOpenHandler on the first successful connect.
        /// </summary>
        public static MomoChatMessage NewRequestRecentMessages()
        {
            MomoChatMessage message = NewMessageFromMe ();
            message.Type = MomoChatMessageType.Recent;
            message.Content = "1";
            return message;
        }

        /// <summary>
        /// Base of every factory: fills sender id, name, avatar, compound VIP, colour "black" and
        /// the send time from MomoClient.CurrentPlayer, which must be non-null.
        /// </summary>
        public static MomoChatMessage NewMessageFromMe()
        {
            MomoChatMessage message = new MomoChatMessage();
            message.From = MomoClient.CurrentPlayer.Id;
            message.FromName = MomoClient.CurrentPlayer.Name;
            message.FromAvatar = MomoClient.CurrentPlayer.GetMyCharacterImage();
            message.SetVIP(MomoClient.CurrentPlayer.CompundVIPValue);
            message.color = "black";
            message.Time = MomoUtility.GetCurrentUnixTimestampSeconds().ToString();
            return message;
        }

        /// <summary>
        /// Protobuf deserialization of one binary frame; malformed data throws, and
        /// SocketOnMessageHandler swallows that.
        /// </summary>
        public static MomoChatMessage FromBytes(byte[] buffer)
        {
            MomoChatMessage message;
            using (MemoryStream stream = new MemoryStream (buffer))
            {
                message = Serializer.Deserialize<MomoChatMessage>(stream);
            }
            return message;
        }

        public byte[] ToBytes()
        {
            byte[] buffer;
            using (MemoryStream stream = new MemoryStream ())
            {
                Serializer.Serialize(stream, this);
                buffer = stream.ToArray ();
            }
            return buffer;
        }

        /// <summary>
        /// Debug text with Type as its number, in the shape
        /// "Type=n;From=id,avatar,name;To=id,avatar,name;Content=…;Other=time,color".
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("Type={0};", (int)Type)
              .AppendFormat("From={0},{1},{2};", From, FromAvatar, FromName)
              .AppendFormat("To={0},{1},{2};", To, ToAvatar, ToName)
              .AppendFormat("Content={0};", Content)
              .AppendFormat("Other={0},{1}", Time, color);
            return sb.ToString();
        }

        #endregion
    }

    /// <summary>
    /// Holds one socket and three queues: incoming for World and BroadCast traffic,
    /// incoming_critical for every other type, and outgoing for sends.
    /// </summary>
    public class MomoChatService
    {
        #region Constants

        /// <summary>
        /// Limits the incoming queue only; incoming_critical has no limit.
        /// </summary>
        public const int MaxMessagesInIncomingQueue = 50;

        #endregion

        #region Delegates

        public delegate void MomoChatMessageEventArgs (MomoChatMessage message);
        public delegate void MomoChatMessageSendEventArgs (MomoChatMessage message, MomoChatMessageSendError reason);

        #endregion

        #region Events

        /// <summary>
        /// Static, so subscribers outlive a service dropped at logoff and keep receiving from the
        /// next one; Clear removes them all.
        /// </summary>
        public static event MomoChatMessageEventArgs OnMessage;
        public static event MomoChatMessageSendEventArgs OnMessageFailedToSend;

        #endregion

        #region Private fields

        private WebSocket socket;
        private Queue<MomoChatMessage> incoming;
        private Queue<MomoChatMessage> incoming_critical;
        private Queue<MomoChatMessage> outgoing;

        private bool EnabledDebugLogging = false;
        /// <summary>
        /// Upper bound per queue for each flush or dispatch call; changed through
        /// MaxMessagesInOneBatch.
        /// </summary>
        private int maxMessagesInOneBatch = 5;

        /// <summary>
        /// Static, so the recent-messages request goes out only on the first open in the process,
        /// not on reconnects or after a new service is created.
        /// </summary>
        private static bool IsFirstConnect = true;

        #endregion

        #region Public properties

        public string ServerAddress {
            get;
            private set;
        }

        public int MaxMessagesInOneBatch
        {
            get { return maxMessagesInOneBatch; }
            // Zero or a negative value would keep every batch loop from running, so it is
            // rejected.
            set {
                if (value > 0)
                    maxMessagesInOneBatch = value;
                else
                    throw new System.ArgumentOutOfRangeException ();
            }
        }

        #endregion

        #region Static properties

        public static MomoChatService Instance {
            get;
            private set;
        }

        public static bool IsServiceRunning {
            get {
                return (Instance != null && Instance.IsConnected);
            }
        }

        public bool IsAlive {
            get {
                return socket != null && socket.IsAlive;
            }
        }

        public bool IsConnected {
            get {
                return socket != null && socket.ReadyState == WebSocketState.Open;
            }
        }

        public bool IsConnecting {
            get {
                return socket != null && socket.ReadyState == WebSocketState.Connecting;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Registers itself as Instance but does not connect; the handler calls ConnectAsyc right
        /// after creating it.
        /// </summary>
        internal MomoChatService()
        {
            ServerAddress = MomoClient.Instance.GetChatServerAddress();

            socket = new WebSocket(ServerAddress);
            socket.OnMessage += SocketOnMessageHandler;
            socket.OnClose += SocketOnCloseHandler;
            socket.OnOpen += SocketOnOpenHandler;
            socket.OnError += SocketOnErrorHandler;

            incoming = new Queue<MomoChatMessage>();
            incoming_critical = new Queue<MomoChatMessage>();
            outgoing = new Queue<MomoChatMessage>();

            Instance = this;
        }

        #endregion

        #region Public methods / static methods

        /// <summary>
        /// Does nothing when a service already exists; the constructor assigns Instance itself, so
        /// nothing is stored here.
        /// </summary>
        internal static void CreateService()
        {
            if (Instance == null) {
                MomoChatService service = new MomoChatService();
            }
        }

        /// <summary>
        /// Closes the socket and drops the instance so a later Update can build a fresh one once
        /// the player is logged in again; messages still queued are dropped with it.
        /// </summary>
        public static void OnUserLogoff()
        {
            if (Instance != null)
                Instance.Disconnect();
            Instance = null;
        }

        /// <summary>
        /// Every static sender does nothing when there is no service; otherwise the message is only
        /// queued and goes out on the handler's next flush while connected.
        /// </summary>
        public static void SendHorn(string content)
        {
            if (Instance != null)
            {
                MomoChatMessage message = MomoChatMessage.NewMessageToHorn(content);
                Instance.SendMessage(message);
            }
        }

        public static void SendToHall(string content)
        {
            if (Instance != null)
            {
                MomoChatMessage message = MomoChatMessage.NewMessageToHall(content);
                Instance.SendMessage(message);
            }
        }

        public static void SendToSomeone(string content, string receiverRoleId)
        {
            if (Instance != null)
            {
                MomoChatMessage message = MomoChatMessage.NewMessageToSomeone(content, receiverRoleId);
                Instance.SendMessage(message);
            }
        }

        public static void SendToServerWhenEnterGameRoom(string _room, string password)
        {
            if (Instance != null)
            {
                MomoChatMessage message = MomoChatMessage.NewMessageToEnterGameRoom(_room, password);
                Instance.SendMessage(message);
            }
        }

        public static void SendToServerWhenLeftGameRoom()
        {
            if (Instance != null)
            {
                MomoChatMessage message = MomoChatMessage.NewMessageToLeftGameRoom();
                Instance.SendMessage(message);
            }
        }

        public static void SendToServerWhenStartGame()
        {
            if (Instance != null)
            {
                MomoChatMessage message = MomoChatMessage.NewMessageToStartGame();
                Instance.SendMessage(message);
            }
        }

        public static void SendToFriendToInvitationGame(string _target,string _content)
        {
            if (Instance != null)
            {
                MomoChatMessage message = MomoChatMessage.NewMessageToCustom(_content, _target, MomoChatMessageType.Custom);
                Instance.SendMessage(message);
            }
        }

        public static void SendToAgreeFriendApply(string _target, string _content)
        {
            if (Instance != null)
            {
                MomoChatMessage message = MomoChatMessage.NewMessageToCustom(_content, _target, MomoChatMessageType.Custom);
                Instance.SendMessage(message);
            }
        }

        public static void Block(string targetRoleId)
        {
            if (Instance != null)
            {
                MomoChatMessage message = MomoChatMessage.NewMessageToBlockSomeone(targetRoleId);
                Instance.SendMessage(message);
            }
        }

        public static void Unblock(string targetRoleId)
        {
            if (Instance != null)
            {
                MomoChatMessage message = MomoChatMessage.NewMessageToUnblockSomeone(targetRoleId);
                Instance.SendMessage(message);
            }
        }

        /// <summary>
        /// Throws InvalidOperationException unless a service exists with an open socket.
        /// </summary>
        private static void CheckServiceStatus()
        {
            if (!IsServiceRunning)
                throw new System.InvalidOperationException();
        }

        public void EnableDebugLogging()
        {
            EnabledDebugLogging = true;
        }

        public void Connect()
        {
            socket.Connect();
        }

        /// <summary>
        /// The socket's open and error handlers can then fire on that pool thread, which is one
        /// reason the queues are locked.
        /// </summary>
        public void ConnectAsyc()
        {
            System.Threading.ThreadPool.QueueUserWorkItem(_ => socket.Connect()); // the package's ConnectAsync uses delegate BeginInvoke, which .NET does not support
        }

        public void Disconnect()
        {
            socket.Close();
        }

        /// <summary>
        /// Defers the close by delayMs; the handler uses it while the app is paused so that an
        /// early resume can cancel it.
        /// </summary>
        public void ScheduledDisconnect(int delayMs)
        {
            socket.ScheduledClose(delayMs);
        }

        public void CancelScheduledDisconnect()
        {
            socket.CancelScheduledClose();
        }

        /// <summary>
        /// Removes every subscriber of both static events, which are shared by all service
        /// instances.
        /// </summary>
        public void Clear()
        {
            OnMessage = null;
            OnMessageFailedToSend = null;
        }

        public void SendMessage(MomoChatMessage message)
        {
            OutgoingMessage(message);
        }

        /// <summary>
        /// Critical messages are delivered first, and each queue gives up to maxMessagesInOneBatch
        /// per call, so one call can deliver twice that many.
        /// </summary>
        public void DispatchIncomingMessages()
        {
            DispatchMessagesInQueue(incoming_critical);
            DispatchMessagesInQueue(incoming);
        }

        private void DispatchMessagesInQueue(Queue<MomoChatMessage> queue)
        {
            // Locked because socket callbacks enqueue from another thread. With no subscriber the
            // queue is left untouched for a later call.
            lock (queue)
            {
                if (OnMessage == null)
                    return;
                int count = 0;
                // Only delivered messages count toward the batch; null or expired ones are
                // discarded without taking a slot.
                while (queue.Count > 0 && count < maxMessagesInOneBatch)
                {                    
                    MomoChatMessage message = queue.Dequeue();
                    if (message != null && !message.IsExpired)
                    {
                        // Exceptions from subscribers are swallowed so that one failing handler
                        // does not stop the rest of the batch.
                        try {
                            TriggerOnMessage(message);
                        }
                        catch (System.Exception ) {

                        }
                        count++;
                    }
                }
            }
        }

        /// <summary>
        /// Update calls this only while the socket is connected, so queued messages wait for a
        /// connection; the state check below covers a close that happens after that check.
        /// </summary>
        public void SendOutgoingMessages()
        {
            lock (outgoing)
            {
                for (int i=0; outgoing.Count>0 && i<maxMessagesInOneBatch; ++i)
                {
                    MomoChatMessage message = outgoing.Dequeue();
                    // A message taken while the socket is not open is reported and dropped, not
                    // requeued, and it still uses one of the batch slots.
                    if (socket.ReadyState != WebSocketState.Open)
                    {
                        TriggerOnMessageFailedToSend(message, MomoChatMessageSendError.DisconnectedWithServer);
                        continue;
                    }
                    try
                    {
                        socket.Send(message.ToBytes());
                    }
                    catch (System.Exception)
                    {
                        TriggerOnMessageFailedToSend(message, MomoChatMessageSendError.InternalError);
                        continue;
                    }
                }
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Left-pads avatar ids to two digits, e.g. "5" becomes "05", and leaves longer values
        /// unchanged. This changes the queued message itself.
        /// </summary>
        private void TriggerOnMessage(MomoChatMessage message)
        {
            if (OnMessage != null)
            {
                if (!string.IsNullOrEmpty(message.FromAvatar))
                    message.FromAvatar = message.FromAvatar.PadLeft(2, '0');
                if (!string.IsNullOrEmpty(message.ToAvatar))
                    message.ToAvatar = message.ToAvatar.PadLeft(2, '0');
                OnMessage(message);
            }
        }

        private void TriggerOnMessageFailedToSend(MomoChatMessage message, MomoChatMessageSendError reason)
        {
            if (OnMessageFailedToSend != null)
            {
                OnMessageFailedToSend(message, reason);
            }
        }

        private void SocketOnOpenHandler (object sender, System.EventArgs args)
        {
            if (EnabledDebugLogging)
            {
                Debug.LogWarning ("[MomoChatService] Connection established!");
            }
            if (IsFirstConnect)
            {
                // Only queued here; it is sent on the handler's next flush.
                SendMessage (MomoChatMessage.NewRequestRecentMessages ());
                IsFirstConnect = false;
            }
        }

        private void SocketOnErrorHandler(object sender, WebSocketSharp.ErrorEventArgs args)
        {
            if (EnabledDebugLogging)
            {
                Debug.LogWarning ("[MomoChatService] Error occured:" + args.Message);
                if (args.Exception != null) Debug.LogException (args.Exception);
            }
        }

        private void SocketOnMessageHandler(object sender, MessageEventArgs args)
        {
            // Text frames are ignored, and parse or queueing failures are swallowed so that no
            // exception leaves the handler.
            try
            {
                if (args.IsBinary)
                    IncomingMessage (MomoChatMessage.FromBytes (args.RawData));
            }
            catch (System.Exception)
            {

            }
        }

        private void SocketOnCloseHandler(object sender, CloseEventArgs args)
        {
            if (EnabledDebugLogging)
            {
                Debug.LogError("[MomoChatService] Connection is closed! " + args.Reason);
            }
        }

        private void IncomingMessage (MomoChatMessage message)
        {
            // World and BroadCast go to the bounded queue; all other types go to
            // incoming_critical, which is dispatched first.
            if (message.Type == MomoChatMessageType.World || message.Type == MomoChatMessageType.BroadCast)
            {
                lock (incoming) {
                    // Drops the oldest entry once over the limit: with 51 queued, one is removed
                    // before adding, so the queue holds 51 at most.
                    if (incoming.Count > MaxMessagesInIncomingQueue)
                        incoming.Dequeue();
                    PreprocessMessage(message, incoming);
                    incoming.Enqueue(message);
                }
            }
            else
            {
                lock (incoming_critical) {
                    // Preprocessing runs before Enqueue, so the new message is never marked
                    // expired by its own arrival.
                    PreprocessMessage(message, incoming_critical);
                    incoming_critical.Enqueue(message);
                }
            }
        }

        /// <summary>
        /// Keeps only the newest Status or Friend message per sender: earlier unexpired ones with
        /// the same From are flagged expired and then skipped at dispatch. Other types pass through
        /// unchanged.
        /// </summary>
        private void PreprocessMessage(MomoChatMessage message, Queue<MomoChatMessage> targetQueue)
        {
            if (message.Type == MomoChatMessageType.Status ||
                message.Type == MomoChatMessageType.Friend)
            {
                foreach(MomoChatMessage m in targetQueue)
                {
                    if (m.Type == MomoChatMessageType.Status ||
                        m.Type == MomoChatMessageType.Friend)
                    {
                        if (m.IsExpired)
                            continue;
                        if (m.From != null && m.From.Equals(message.From))
                        {
                            m.IsExpired = true;
                        }
                    }
                }
            }
        }

        private void OutgoingMessage (MomoChatMessage message)
        {
            lock (outgoing) {
                outgoing.Enqueue(message);
            }
        }

        #endregion
    }

    /// <summary>
    /// Unity driver for the chat service: Update limits sending and dispatching to one pass every
    /// UpdateInterval and retries the connection every ReconnectInterval, both in milliseconds.
    /// </summary>
    public class MomoChatServiceHandler : MonoBehaviour
    {
        #region Public fields

        public bool IsApplicationPaused = false;

        /// <summary>
        /// Milliseconds between flush-and-dispatch passes while connected.
        /// </summary>
        public int UpdateInterval = 200;
        /// <summary>
        /// Milliseconds to wait after creating the service, and between reconnect attempts.
        /// </summary>
        public int ReconnectInterval = 2000;

        public bool IsDispatchingMessages = true;
        public bool IsSendingMessages = true;

        #endregion

        #region Static properties

        public static MomoChatServiceHandler Instance {
            get;
            private set;
        }

        #endregion

        #region Private fields

        /// <summary>
        /// Tick in milliseconds after which Update may act; the send timer and the reconnect timer
        /// share it.
        /// </summary>
        private int nextSendTickCount = 0;
        private int nextReconnectTickCount = 0;
        /// <summary>
        /// Set by StartConnection, at once or after its delay; the service is not created before
        /// this is true.
        /// </summary>
        private bool startConnection = false;

        #endregion

        #region Unity methods

        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// delay is in seconds, as Invoke expects; zero or a negative value starts at once.
        /// </summary>
        public void StartConnection(float delay)
        {
            if (delay > 0)
                Invoke("MarkStartConnection", delay);
            else
                MarkStartConnection();
        }

        void MarkStartConnection()
        {
            startConnection = true;
        }

        void OnDestroy()
        {
            // Clears Instance only if it still points to this handler, so a newer handler is not
            // unset.
            if (object.ReferenceEquals (Instance, this))
                Instance = null;
            if (MomoChatService.Instance != null)
            {
                // Turns off this handler's dispatch flag only; the service and its socket stay as
                // they are.
                IsDispatchingMessages = false;
            }
        }

        void OnApplicationPause(bool pauseStatus)
        {
            if (MomoChatService.Instance != null)
            {
                if (pauseStatus)
                {
                    // 120000 ms is two minutes in the background before the socket closes;
                    // resuming earlier cancels the close.
                    MomoChatService.Instance.ScheduledDisconnect (120000);
                }
                else
                {
                    MomoChatService.Instance.CancelScheduledDisconnect ();
                }
            }
            // While paused, Update returns at once, so no sends, dispatches or reconnects happen.
            IsApplicationPaused = pauseStatus;
        }

        void OnApplicationQuit()
        {
            if (MomoChatService.Instance != null)
            {
                MomoChatService.Instance.Disconnect ();
            }
        }

        void Update()
        {
            if (IsApplicationPaused)
                return;
            // Real time since startup in milliseconds, not affected by time scaling; an int holds
            // about 24.8 days of milliseconds.
            int tickCount = (int)(Time.realtimeSinceStartup * 1000);
            MomoChatService chatService = MomoChatService.Instance;
            if (chatService == null) {
                // All four conditions must hold; until then Update only keeps polling.
                if (startConnection && MomoClient.Instance.IsLoggedIn && MomoClient.CurrentPlayer != null && MomoClient.CurrentPlayer.IsChatServerReady) {
                    MomoChatService.CreateService ();
                    chatService = MomoChatService.Instance;
                    chatService.ConnectAsyc ();
                    if (Debug.isDebugBuild)
                        chatService.EnableDebugLogging ();
                    // Gives the first connect ReconnectInterval milliseconds, e.g. 2000, before a
                    // retry or the first flush.
                    nextSendTickCount = tickCount + ReconnectInterval;
                }
            }
            else if (chatService.IsConnected) {
                // With UpdateInterval 200, flush and dispatch run at most about five times a
                // second.
                if (tickCount > nextSendTickCount) {
                    if (IsSendingMessages)
                        chatService.SendOutgoingMessages ();
                    if (IsDispatchingMessages)
                        chatService.DispatchIncomingMessages ();
                    nextSendTickCount = tickCount + UpdateInterval;
                }
            }
            else {
                // Retries only when no connect is in progress and the interval has passed, so
                // attempts are spaced ReconnectInterval apart.
                if (tickCount > nextSendTickCount && !chatService.IsConnecting) {
                    chatService.ConnectAsyc ();
                    nextSendTickCount = tickCount + ReconnectInterval;
                    return;
                }
            }
        }

        #endregion
    }
}
