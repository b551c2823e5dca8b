using LorvaTo.Server.Shared;

namespace LorvaTo.Ragerun
{
    /// <summary>
    /// An effect that a props puts on a player: it knows its props and acts on the player when applied and reset.
    /// </summary>
    public interface IPlayerPropsEffect
    {
        IProps SourceProps { get; }
        void SetSourceProps(IProps source);
        /// <summary>
        /// Both Apply and Reset are given the player the effect acts on.
        /// </summary>
        void Apply(PlayerController player);
        void Reset(PlayerController player);
    }
}
