/*
 * Turns a character's buff id and its table values into effects on a player. BuildCharacterBuff
 * sends ids 1 to 10 to one builder each. Every builder except BuildBuff09 and BuildBuff14 returns
 * early on a null value array. The builders ask PlayerEffectFactory for effects and pass each to
 * AddBuffEffect. Buff 2 also watches rank changes, buff 8 sets IsThunder, and buff 10 only sets a
 * timing value. EnableBuffAnimEffect is separate and spawns the visual for ids 1 and 3.
 */
using GCGame.Table;
using UnityEngine;
using LorvaTo.Server.Shared;
using LorvaTo.Server.Shared.Effects;
namespace LorvaTo.Ragerun
{
	public class BuffManager
	{
		/// <summary>
		/// Id 0 means no buff; ids outside 1 to 10 fall through the switch with no effect.
		/// </summary>
		public static void BuildCharacterBuff (PlayerController player, int buff_id, float[] buff_values)
		{
			if (buff_id == 0)
			{
				return;
			}

			switch(buff_id)
			{
				case 1:
					BuildBuff01 (player, buff_values);
					break;
				case 2:
					BuildBuff02 (player, buff_values);
					break;
				case 3:
					BuildBuff03 (player, buff_values);
					break;
				case 4:
					BuildBuff04 (player, buff_values);
					break;
				case 5:
					BuildBuff05 (player, buff_values);
					break;
				case 6:
					BuildBuff06 (player, buff_values);
					break;
				case 7:
					BuildBuff07 (player, buff_values);
					break;
				case 8:
					BuildBuff08 (player, buff_values);
					break;
				case 9:
					BuildBuff09 (player, buff_values);
					break;
				case 10:
					BuildBuff10 (player, buff_values);
					break;


			}



		}

		/// <summary>
		/// Only null counts as missing; an empty or too-short array passes, and the builder's index
		/// read then throws IndexOutOfRangeException.
		/// </summary>
		private static bool isBuffDataNull(float[] buffData)
		{
			if (buffData == null)
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Only ids 1 and 3 have a visual. The prefab name is built from the id, so id 3 loads
		/// PlayerbuffEffect_3, given effectiveTime as its lifetime and parented at the player's
		/// origin.
		/// </summary>
		public static void EnableBuffAnimEffect(PlayerController thePlayer,int buffID,float effectiveTime)
		{
			if(buffID == 1 || buffID == 3)
			{
				var buffxEffect = ResourceLoader.LoadSpecialSkill("PlayerbuffEffect_"+buffID);
				buffxEffect.GetComponent<DeadTimeOnFinal>().Dead(effectiveTime);
				buffxEffect.parent = thePlayer.transform;
				buffxEffect.localPosition = Vector3.zero;
			}

		}

		/// <summary>
		/// Needs two values: values[0] and values[1] go to the third and fifth factory arguments of
		/// a releasing-props effect, with false as the second argument.
		/// </summary>
		public static void BuildBuff01(PlayerController theTargetPlayer, float[] buff_values)
		{
			if (isBuffDataNull(buff_values))
			{
				return;
			}

			var newBuff = PlayerEffectFactory.Instance.BuildAllEffectBuff(
				BufferEffectTrigger.ReleasingProps,
				false,
				buff_values[0],
				0,
				buff_values[1]);

			theTargetPlayer.AddBuffEffect(newBuff);
		}

		public static void BuildBuff02(PlayerController theTargetPlayer, float[] buff_values)
		{ 
			if (isBuffDataNull(buff_values))
			{
				return;
			}
			// Besides the speed effect, buildBuff is hooked to OnRankChanged so the player is
			// checked on every rank change.
			theTargetPlayer.OnRankChanged += buildBuff;

			var newBuff = PlayerEffectFactory.Instance.BuildBufferEffectOnce(
				PlayerEffectType.Speed,
				BufferEffectTrigger.ReleasingProps,
				0,
				0,
				buff_values[0]);

			theTargetPlayer.AddBuffEffect(newBuff);
		}

		/// <summary>
		/// When the player's rank equals the current player count (rank 4 of 4 players) and no buff
		/// is applied yet, the player picks up FireAcceleration once. It is then flagged, and this
		/// handler unsubscribes.
		/// </summary>
		public static void buildBuff(PlayerController theTargetPlayer)
		{
			if (theTargetPlayer.Player.Rank== GameManager.Instance.GetCurrentPlayerCount() && !theTargetPlayer.IsBuffApplied)
			{
				theTargetPlayer.Pickup(PropsType.FireAcceleration);
				theTargetPlayer.IsBuffApplied = true;
				theTargetPlayer.OnRankChanged -= buildBuff;
			}
		}

		public static void BuildBuff03(PlayerController theTargetPlayer, float[] buff_values)
		{
			if (isBuffDataNull(buff_values))
			{
				return;
			}

			// values[0] is the only input of the one-time protection effect.
			var newBuff = PlayerEffectFactory.Instance.BuildBufferEffectOneTimeProtection(
				buff_values[0]);
			theTargetPlayer.AddBuffEffect(newBuff);
		}

		public static void BuildBuff04(PlayerController theTargetPlayer, float[] buff_values)
		{
			if (isBuffDataNull(buff_values))
			{
				return;
			}

			// Whole-game slow on releasing props, with values[0] in the third argument.
			var newBuff = PlayerEffectFactory.Instance.BuildBufferEffectWholeGame(
				PlayerEffectType.Slow,
				BufferEffectTrigger.ReleasingProps,
				buff_values[0],
				0);

			theTargetPlayer.AddBuffEffect(newBuff);
		}

		public static void BuildBuff05(PlayerController theTargetPlayer, float[] buff_values)
		{
			if (isBuffDataNull(buff_values))
			{
				return;
			}

			// Whole-game stun, but values[0] goes to the fourth argument instead of the third as
			// in BuildBuff04.
			var newBuff = PlayerEffectFactory.Instance.BuildBufferEffectWholeGame(
				PlayerEffectType.Stun,
				BufferEffectTrigger.ReleasingProps,
				0,
				buff_values[0]);

			theTargetPlayer.AddBuffEffect(newBuff);
		}

		public static void BuildBuff06(PlayerController theTargetPlayer, float[] buff_values)
		{
			if (isBuffDataNull(buff_values))
			{
				return;
			}

			// The same values[0] feeds three whole-game effects in turn: Super, Speed and Shield.
			var newBuff = PlayerEffectFactory.Instance.BuildBufferEffectWholeGame(
				PlayerEffectType.Super,
				BufferEffectTrigger.ReleasingProps,
				buff_values[0],
				0);

			theTargetPlayer.AddBuffEffect(newBuff);

			newBuff = PlayerEffectFactory.Instance.BuildBufferEffectWholeGame(
				PlayerEffectType.Speed,
				BufferEffectTrigger.ReleasingProps,
				buff_values[0],
				0);

			theTargetPlayer.AddBuffEffect(newBuff);

			newBuff = PlayerEffectFactory.Instance.BuildBufferEffectWholeGame(
				PlayerEffectType.Shield,
				BufferEffectTrigger.ReleasingProps,
				buff_values[0],
				0);

			theTargetPlayer.AddBuffEffect(newBuff);
		}

		/// <summary>
		/// All three sustaining-props effects get values[0] negated, so 0.3 is passed as -0.3.
		/// </summary>
		public static void BuildBuff07(PlayerController theTargetPlayer, float[] buff_values)
		{
			if (isBuffDataNull(buff_values))
			{
				return;
			}

			//Blind
			var newBuff = PlayerEffectFactory.Instance.BuildBufferEffectWholeGame(
				PlayerEffectType.Blind,
				BufferEffectTrigger.SustainingProps,
				-buff_values[0],
				0);

			theTargetPlayer.AddBuffEffect(newBuff);

			//ButtonSwitch
			newBuff = PlayerEffectFactory.Instance.BuildBufferEffectWholeGame(
				PlayerEffectType.ButtonSwitch,
				BufferEffectTrigger.SustainingProps,
				-buff_values[0],
				0);

			theTargetPlayer.AddBuffEffect(newBuff);

			//LoseControl
			newBuff = PlayerEffectFactory.Instance.BuildBufferEffectWholeGame(
				PlayerEffectType.LoseControl,
				BufferEffectTrigger.SustainingProps,
				-buff_values[0],
				0);

			theTargetPlayer.AddBuffEffect(newBuff);
		}

		public static void BuildBuff08(PlayerController theTargetPlayer, float[] buff_values)
		{
			if (isBuffDataNull(buff_values))
			{
				return;
			}

			// Adds two Thunder-specific stun effects. The releasing-props one takes values[0] as
			// its last argument. The sustaining-props one has a fixed -2 in the sixth argument.
			// The player is then flagged IsThunder.
			var newBuff = PlayerEffectFactory.Instance.BuildBufferEffectForProps(
				PropsType.Thunder,
				PlayerEffectType.Stun,
				BufferEffectTrigger.ReleasingProps,
				true,
				0,
				0,
				buff_values[0]);

			theTargetPlayer.AddBuffEffect(newBuff);

			newBuff = PlayerEffectFactory.Instance.BuildBufferEffectForProps(
				PropsType.Thunder,
				PlayerEffectType.Stun,
				BufferEffectTrigger.SustainingProps,
				true,
				0,
				-2,
				0);

			theTargetPlayer.AddBuffEffect(newBuff);

			theTargetPlayer.IsThunder = true;
		}

		/// <summary>
		/// Never reads buff_values. It adds eight multiplayer effects: Blind, ButtonSwitch,
		/// DoubleJump and Stun, each once for sustaining and once for releasing props, all with -2
		/// and 0.
		/// </summary>
		public static void BuildBuff09(PlayerController theTargetPlayer, float[] buff_values)
		{
			//buffData can be null
			var newBuff = PlayerEffectFactory.Instance.BuildMultiplayerBuff(
				PlayerEffectType.Blind,
				BufferEffectTrigger.SustainingProps,
				-2,
				0);
			theTargetPlayer.AddBuffEffect(newBuff);

			newBuff = PlayerEffectFactory.Instance.BuildMultiplayerBuff(
				PlayerEffectType.ButtonSwitch,
				BufferEffectTrigger.SustainingProps,
				-2,
				0);
			theTargetPlayer.AddBuffEffect(newBuff);

			newBuff = PlayerEffectFactory.Instance.BuildMultiplayerBuff(
				PlayerEffectType.DoubleJump,
				BufferEffectTrigger.SustainingProps,
				-2,
				0);
			theTargetPlayer.AddBuffEffect(newBuff);

			newBuff = PlayerEffectFactory.Instance.BuildMultiplayerBuff(
				PlayerEffectType.Stun,
				BufferEffectTrigger.SustainingProps,
				-2,
				0);
			theTargetPlayer.AddBuffEffect(newBuff);

			newBuff = PlayerEffectFactory.Instance.BuildMultiplayerBuff(
				PlayerEffectType.Blind,
				BufferEffectTrigger.ReleasingProps,
				-2,
				0);
			theTargetPlayer.AddBuffEffect(newBuff);

			newBuff = PlayerEffectFactory.Instance.BuildMultiplayerBuff(
				PlayerEffectType.ButtonSwitch,
				BufferEffectTrigger.ReleasingProps,
				-2,
				0);
			theTargetPlayer.AddBuffEffect(newBuff);

			newBuff = PlayerEffectFactory.Instance.BuildMultiplayerBuff(
				PlayerEffectType.DoubleJump,
				BufferEffectTrigger.ReleasingProps,
				-2,
				0);
			theTargetPlayer.AddBuffEffect(newBuff);

			newBuff = PlayerEffectFactory.Instance.BuildMultiplayerBuff(
				PlayerEffectType.Stun,
				BufferEffectTrigger.ReleasingProps,
				-2,
				0);
			theTargetPlayer.AddBuffEffect(newBuff);
		}

		/// <summary>
		/// Adds no effect; it only stores values[0] on the player as PlayerInitAccEffectiveTime.
		/// </summary>
		public static void BuildBuff10(PlayerController theTargetPlayer, float[] buff_values)
		{
			if (isBuffDataNull(buff_values))
			{
				return;
			}

			theTargetPlayer.PlayerInitAccEffectiveTime = buff_values[0];
		}


		/// <summary>
		/// Takes no value array and adds a whole-game blind on releasing props with a fixed 0.5 in
		/// the third argument.
		/// </summary>
		public static void BuildBuff14(PlayerController theTargetPlayer)
		{
			var newBuff = PlayerEffectFactory.Instance.BuildBufferEffectWholeGame(
				PlayerEffectType.Blind,
				BufferEffectTrigger.ReleasingProps,
				0.5f,
				0);

			theTargetPlayer.AddBuffEffect(newBuff);

		}
	}
}
