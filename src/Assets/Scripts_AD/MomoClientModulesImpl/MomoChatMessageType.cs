/*
 * Enumerates the kinds of chat message and the two reasons sending a message can fail.
 */
namespace LorvaTo.Client.Chat
{
    public enum MomoChatMessageType
    {
        World,
        BroadCast,
        Private,
        Room,
        System,
        Status,
        Friend,
        Custom,
        Block,
        CancelBlock,
        Recent,
        Error,
        Apply
    }

    public enum MomoChatMessageSendError
    {
        DisconnectedWithServer,
        InternalError
    }
}
