using System.Collections.Generic;

namespace UI
{
    /// <summary>
    /// Custom implementation of server message translations.
    /// Used for server error message handling.
    /// </summary>
    public static class ServerMessages
    {
        /// <summary>
        /// Code 0 is the fallback text. GetDefaultMessage and GetMessage both read it, so it must
        /// stay in the table.
        /// </summary>
        private const int DefaultMessageCode = 0;
        private static Dictionary<int, string> Messages;

        static ServerMessages()
        {
            Messages = new Dictionary<int, string>();
            InitializeDefaultMessages();
        }

        /// <summary>
        /// Gets the default message.
        /// </summary>
        public static string GetDefaultMessage()
        {
            return Messages[DefaultMessageCode];
        }

        /// <summary>
        /// Gets the message from errorCode.If error code not present, default message is returned.
        /// </summary>
        public static string GetMessage(int errorCode)
        {
            // Any code not in the table, including negatives other than -1, falls back to the code
            // 0 text.
            if (Messages.ContainsKey(errorCode))
            {
                return Messages[errorCode];
            }
            return GetDefaultMessage();
        }

        /// <summary>
        /// Adds the default messages.
        /// </summary>
        private static void InitializeDefaultMessages()
        {
            // Dictionary.Add throws on a duplicate key, so each code may appear only once.
            // Different codes may share the same text.
            Messages.Add(DefaultMessageCode, "未知错误。");
            Messages.Add(-1, "出错啦！");
            Messages.Add(32767, "客户端版本太低啦！");
            Messages.Add(32765, "该房间已满，请换一个房间吧！");
            Messages.Add(32764, "该游戏房间已经开局了！");
            Messages.Add(32762, "老王的服务器爆满了，请稍后再试。");
            Messages.Add(32758, "游戏房间不存在呢！");
            Messages.Add(32757, "老王的服务器爆满了，请等待一下再试。");
            Messages.Add(32755, "客户端版本太低啦！");
            Messages.Add(30001, "老王的服务器太忙碌了，请重试一下吧！");
        }
    }
}
