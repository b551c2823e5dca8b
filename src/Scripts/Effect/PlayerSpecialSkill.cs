/*
 * Static dispatch for character special skills: BuildPlayerSpecialSkill plays the shared release
 * visuals, then calls one of ten builders chosen by a two-digit code. Most builders play a sound
 * only when the player is controlled locally, then fire props, add buffs or toggle player flags,
 * reading lengths from the player's SpecialSkill_Data. Skill 10 also hooks a shared static handler
 * that runs when props are blocked.
 */
using LorvaTo.Server.Shared;
using LorvaTo.Server.Shared.Effects;
using UnityEngine;

namespace LorvaTo.Ragerun
{
public class PlayerSpecialSkill : MonoBehaviour
{
	//**********************************Build Start*****************************
	public static void BuildPlayerSpecialSkill(PlayerController player, string character, int value)
	{
		// The darkening overlay shows only for IsMine players, held 3 seconds after fading in.
		if (player.IsMine)
		{
			PlayerSpecialSkillBlackBackground.SStartShow(3);
		}
		
		Transform itemObj = ResourceLoader.LoadSpecialSkill("SpecialSkill_RelaseEffect");
		itemObj.GetComponent<DeadTimeOnFinal>().Dead(0.8f);
		// The release effect follows the player at offset (1, 1, 1) and clears itself after 0.8
		// seconds.
		itemObj.parent = player.transform;
		itemObj.localPosition = Vector3.one;

		GameManager.ShowPlayerSkill(player);

		// Codes outside "01" to "10" hit default and get only the shared visuals above.
		switch (character)
		{
		case "01":
			BuildPlayerSpecialSkill01(player);
			break;
		case "02":
			BuildPlayerSpecialSkill02(player);
			break;
		case "03":
			BuildPlayerSpecialSkill03(player);
			break;
		case "04":
			BuildPlayerSpecialSkill04(player);
			break;
		case "05":
			BuildPlayerSpecialSkill05(player);
			break;
		case "06":
			BuildPlayerSpecialSkill06(player);
			break;
		case "07":
			BuildPlayerSpecialSkill07(player);
			break;
		case "08":
			BuildPlayerSpecialSkill08(player);
			break;
		case "09":
			BuildPlayerSpecialSkill09(player);
			break;
		case "10":
			BuildPlayerSpecialSkill10(player);
			break;
		default:
			break;
		}
	}
	
	public static void BuildPlayerSpecialSkill01(PlayerController playerController)
	{
		if(playerController.IsControlledLocally) playerController.Audio.PlaySound("specialskill_01");

		// With both slots full nothing is granted; otherwise a locally controlled player draws a
		// random props and shows a 0.875-second effect.
		if (playerController.HasPropsInSlot1 && playerController.HasPropsInSlot2)
		{
			//do nothing
		}
		else
		{
			if(playerController.IsControlledLocally){
				RandomPropsGenerator.Instance.getProps(playerController);
				var itemObj = ResourceLoader.LoadSpecialSkill("SpecialSkill01");
				itemObj.GetComponent<DeadTimeOnFinal>().Dead(0.875f);
				itemObj.parent = playerController.transform;
				itemObj.localPosition = Vector3.zero;
			}
		}
	}
	
	public static void BuildPlayerSpecialSkill02(PlayerController playerController)
	{
		if(playerController.IsControlledLocally) playerController.Audio.PlaySound("specialskill_02");

		playerController.Release2TorroVelFlyWheel();
	}
	
	public static void BuildPlayerSpecialSkill03(PlayerController playerController)
	{
		if(playerController.IsControlledLocally) playerController.Audio.PlaySound("specialskill_03");

		// Index 0 is the speed boost length, credited to the player as FireAcceleration.
		float skillEffectTime = playerController.SpecialSkill_Data[0];
		playerController.ApplyEffectDirectly(PlayerEffectType.Speed, skillEffectTime, PropsType.FireAcceleration, playerController.Player.Id);
	}
	
	public static void BuildPlayerSpecialSkill04(PlayerController playerController)
	{
		if(playerController.IsControlledLocally) playerController.Audio.PlaySound("specialskill_04");

		playerController.DirectlyFire(PropsType.SpecialSkill04);
	}
	
	public static void BuildPlayerSpecialSkill05(PlayerController playerController)
	{
		float skillEffectTime = playerController.SpecialSkill_Data[0];
		// The flag is set now and cleared by the delayed callback after SpecialSkill_Data[0]
		// seconds; this builder plays no sound.
		playerController.TransferPropsEffectToOthers = true;
		playerController.DelayTimeDoAction(skillEffectTime, () =>
		{
			playerController.TransferPropsEffectToOthers = false;
		});
	}
	
	public static void BuildPlayerSpecialSkill06(PlayerController theTargetPlayer)
	{
		if(theTargetPlayer.IsControlledLocally) theTargetPlayer.Audio.PlaySound("specialskill_06");

		// Index 1 is the buff length and index 0 the animation length; the visual shows on every
		// client, but the buffer is added only where the player is controlled locally.
		float skillEffectTime = theTargetPlayer.SpecialSkill_Data[1];
		float animTime = theTargetPlayer.SpecialSkill_Data[0];
		var itemObj = ResourceLoader.LoadSpecialSkill("SpecialSkill06");
		itemObj.GetComponent<DeadTimeOnFinal>().Dead(animTime);
		itemObj.parent = theTargetPlayer.transform;
		itemObj.localPosition = Vector3.zero;
		
		if (theTargetPlayer.IsControlledLocally)
		{
			PlayerEffectBuffer buffer = PlayerEffectFactory.Instance.BuildAllEffectBuff(BufferEffectTrigger.ReleasingProps, false, animTime, 0,
			                                                                            skillEffectTime);
			
			theTargetPlayer.AddBuffEffect(buffer);
			
		}
	}
	
	public static void BuildPlayerSpecialSkill07(PlayerController playerController)
	{
		if(playerController.IsControlledLocally) playerController.Audio.PlaySound("specialskill_07");

		//No effect Just throw the props
		playerController.RemoveProps();
	}
	
	public static void BuildPlayerSpecialSkill08(PlayerController playerController)
	{
		if(playerController.IsControlledLocally) playerController.Audio.PlaySound("specialskill_Falling_08");

		playerController.DirectlyFire(PropsType.SpecialSkill08);
	}
	
	public static void BuildPlayerSpecialSkill09(PlayerController playerController)
	{
		// Here both the sound and the firing happen only on the locally controlled client.
		if (playerController.IsControlledLocally)
		{
			playerController.Audio.PlaySound("specialskill_09");
			
			playerController.DirectlyFire(PropsType.SpecialSkill09);
		}
	}

	public static void BuildPlayerSpecialSkill10(PlayerController playerController)
	{
		// The flag stops the static handler being added twice to one player, which would run it
		// twice per block; each cast still adds one protection charge and a buffer built from
		// SpecialSkill_Data[0].
		if (!playerController.RegisterPropsBlockEvent)
		{
			playerController.RegisterPropsBlockEvent = true;
			playerController.OnPropsBlockedAction += playerController_OnPropsBlockedAction;
		}

		playerController.HasBuffOneTimeProtectionCount++;
		var buffer = PlayerEffectFactory.Instance.BuildBufferEffectOneTimeProtection(playerController.SpecialSkill_Data[0]);
		playerController.AddBuffEffect(buffer);
	}

	static void playerController_OnPropsBlockedAction(PlayerEffectType type, PropsType props, float effectTime, PlayerController sourcePlayer)
	{
		// The player passed as sourcePlayer picks the blocked props up on its own local client; an
		// AI fires it at once.
		if (sourcePlayer.IsMine && sourcePlayer.IsControlledLocally)
		{
			sourcePlayer.Pickup(props);
		}

		if (sourcePlayer.IsAI)
		{
			sourcePlayer.DirectlyFire(props);
		}
	}
	//**********************************Build End*****************************
}
}
