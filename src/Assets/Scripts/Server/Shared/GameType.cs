/*
 * Game kinds, each stored in one byte and numbered zero to five.
 */
namespace LorvaTo.Server.Shared
{
    public enum GameType : byte
    {
        Individual = 0,
        Mixed = 1,
        Senior = 2,
        Junior = 3,
        Team = 4,
        Normal = 5
    }
}
