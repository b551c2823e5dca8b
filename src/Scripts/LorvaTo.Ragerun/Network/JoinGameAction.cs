/*
 * Lists four ways of entering a room: joining one or creating one.
 */
namespace LorvaTo.Ragerun
{
    public enum JoinGameAction
    {
        RandomJoinRoom,
        JoinRandomRoom,
        CreateRoom,
        JoinExistingRoom
    }
}
