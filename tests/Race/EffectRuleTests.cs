using LorvaTo.Server.Shared;
using LorvaTo.Server.Shared.Effects;
using UnityEngine;
using Xunit;

namespace RageRun.Tests.Race
{
	/// <summary>The effect rules of PlayerEffectManager: which effect overrides which, which are refused, and expiry.</summary>
	public class EffectRuleTests
	{
		public EffectRuleTests() { Host.Reset(); }

		[Fact]
		public void AStunOverridesASlowAndASlowOverridesASpeedUp()
		{
			var effects = new PlayerEffectManager();
			Assert.True(effects.ApplyEffect(new PlayerEffectSpeedUp(3f)));
			Assert.True(effects.ApplyEffect(new PlayerEffectSlow(3f)));
			// Applying the slow removed the speed-up.
			Assert.False(effects.HasEffect(PlayerEffectType.Speed));
			Assert.True(effects.ApplyEffect(new PlayerEffectStun(1f)));
			// The stun in turn removed the slow.
			Assert.False(effects.HasEffect(PlayerEffectType.Slow));
			Assert.True(effects.HasEffect(PlayerEffectType.Stun));
		}

		[Fact]
		public void AShieldRefusesHarmButAcceptsASpeedUp()
		{
			var effects = new PlayerEffectManager();
			Assert.True(effects.ApplyEffect(new PlayerEffectShield(5f)));
			// Under a shield both harmful effects are refused and none is held.
			Assert.False(effects.ApplyEffect(new PlayerEffectStun(1f)));
			Assert.False(effects.ApplyEffect(new PlayerEffectBlinder(2f)));
			Assert.False(effects.HasEffect(PlayerEffectType.Stun));
			Assert.True(effects.ApplyEffect(new PlayerEffectSpeedUp(2f)));
			Assert.True(effects.HasEffect(PlayerEffectType.Shield));
			Assert.True(effects.HasEffect(PlayerEffectType.Speed));
		}

		[Fact]
		public void AnEffectWithoutTimeIsRefusedUnlessForced()
		{
			var effects = new PlayerEffectManager();
			// A zero-length effect is refused by ApplyEffect; ForceApplyEffect takes it anyway.
			Assert.False(effects.ApplyEffect(new PlayerEffectSlow(0f)));
			Assert.True(effects.ForceApplyEffect(new PlayerEffectSlow(0f)));
		}

		[Fact]
		public void AnEffectExpiresAfterItsTime()
		{
			var effects = new PlayerEffectManager();
			var slow = new PlayerEffectSlow(2f);
			effects.ApplyEffect(slow);
			Host.RunSeconds(1.5f);
			// Removal happens in CheckCurrentEffect; at 1.5 s of 2 s the slow is still held.
			effects.CheckCurrentEffect();
			Assert.True(effects.HasEffect(PlayerEffectType.Slow));
			Host.RunSeconds(1f);
			// By 2.5 s the effect has lapsed on time alone.
			Assert.False(slow.IsEffective);
			effects.CheckCurrentEffect();
			Assert.False(effects.HasEffect(PlayerEffectType.Slow));
		}

		[Fact]
		public void ABufferLengthensTheEffectsOfItsTypeWhileItLasts()
		{
			var effects = new PlayerEffectManager();
			var buffer = new PlayerEffectBuffer(PlayerEffectType.Stun, BufferEffectTrigger.SustainingProps, false, 10f, 0.5f, 1f);
			Assert.True(effects.ApplyEffect(buffer));
			var stun = new PlayerEffectStun(2f);
			effects.ApplyEffect(stun);
			// The 0.5 factor adds half the time and the last argument adds a second: 2 × 1.5 + 1 =
			// 4 s.
			Assert.Equal(2f * 1.5f + 1f, stun.FinalEffectiveTime, 3);
			var slow = new PlayerEffectSlow(2f);
			effects.ApplyEffect(slow);
			// A slow is not of the buffer's type, so it keeps its 2 s.
			Assert.Equal(2f, slow.FinalEffectiveTime, 3);
		}
	}
}
