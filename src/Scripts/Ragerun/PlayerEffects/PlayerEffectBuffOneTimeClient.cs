/*
 * Client wrapper for a one-time buff that only carries the source prop; its constructor passes
 * every argument straight to the base type.
 */
using LorvaTo.Server.Shared;
using LorvaTo.Server.Shared.Effects;

namespace LorvaTo.Ragerun
{
	class PlayerEffectBuffOneTimeClient : PlayerEffectBuffOneTime, IPlayerPropsEffect
	{
        public PlayerEffectBuffOneTimeClient(
								PlayerEffectType targetEffectType,
                                BufferEffectTrigger triggerType,
                                bool wholeGameEffect,
                                float effectiveTime,
                                float otherEffectTimeIncreasementPercentage,
                                float otherEffectTimeIncreasementSeconds)
			: base(  targetEffectType,  triggerType,  wholeGameEffect,  effectiveTime,  otherEffectTimeIncreasementPercentage,  otherEffectTimeIncreasementSeconds)
		{

		}

        public IProps SourceProps
        {
            get;
            private set;
        }

        public void SetSourceProps(IProps source)
        {
            SourceProps = source;
        }

		/// <summary>
		/// Apply and Reset are empty, so this client type changes no visuals or player state when
		/// the effect starts or ends.
		/// </summary>
		public void Apply(PlayerController player)
		{
		
        }
        public void Reset(PlayerController player)
		{
			
		}
	}
}
