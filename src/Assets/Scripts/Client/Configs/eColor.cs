namespace LorvaTo.Server.Configs
{
    /// <summary>
    /// MomoColorData 的颜色编号
    /// </summary>
    public enum eColor
    {
        Normal,
        Highlight,
    }
}
