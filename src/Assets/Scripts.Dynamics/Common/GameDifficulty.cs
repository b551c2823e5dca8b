namespace LorvaTo.Client
{
    /// <summary>The AI players' level in a single game.</summary>
    public enum GameDifficulty
    {
        Idot = 1,
        JuSoSo = 2,
        Hard = 3,
        Hell = 4
    }
}
