/*
 * Base for props that act at once: Release applies the effect to each entry of TargetPlayers in
 * order.
 */
namespace LorvaTo.Ragerun
{
    public abstract class InstantProps : PropsBase
    {
        #region Public Methods

        public override void Release()
        {
            for (int i = 0; i < TargetPlayers.Length; i++)
            {
                ApplyEffect(TargetPlayers[i]);
            }
        }

        #endregion Public Methods
    }
}
