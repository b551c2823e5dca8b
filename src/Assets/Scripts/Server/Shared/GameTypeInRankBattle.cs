namespace LorvaTo.Server.Shared
{
    /// <summary>The battle kind a props table is read for; the values are those of GameType.</summary>
    public enum GameTypeInRankBattle : byte
    {
        /// <summary>
        /// Each member takes the GameType value, so casting between the two enums keeps the kind.
        /// </summary>
        Single = (byte)GameType.Individual,
        Team = (byte)GameType.Team
    }
}
