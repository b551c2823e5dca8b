namespace LorvaTo.Server.Shared
{
    /// <summary>When a buffer effect acts on another effect: as the props is released, or while it lasts.</summary>
    public enum BufferEffectTrigger : byte
    {
        ReleasingProps = 0,
        SustainingProps = 1
    }
}
