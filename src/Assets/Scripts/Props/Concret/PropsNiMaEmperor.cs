/*
 * NiMaEmperor prop: it targets the first-place player of the other group and stuns that player for
 * the configured EffectiveTime. Release does not call the base release. Instead it spawns the prop
 * at the first target's position through ReleasePropsAt, passing both itself and the target, and
 * the spawned PropsNiMaEmperorPlatform applies the stun. HitAnimation shows the result, plays
 * sounds and starts a one-second screen shake, and it removes the falling model from a locally
 * controlled shielded target. ResetAnimation returns every platform still spawned under the
 * player.
 */
using System;
using System.Collections.Generic;
using LorvaTo.Server.Shared;
using UnityEngine;

namespace LorvaTo.Ragerun
{
    public class PropsNiMaEmperor : InstantProps
    {
        private PropsNiMaEmperorPlatform[] NimaS;

        public override PropsType Type
        {
            get { return PropsType.NiMaEmperor; }
        }

        public override void Release()
        {
            SourcePlayer.Audio.NiMaEmperor_Release();
            // SelectTargets must have left at least one target, because TargetPlayers[0] is both
            // the spawn position and the target passed along.
            SourcePlayer.ReleasePropsAt(PropsType.NiMaEmperor, TargetPlayers[0].transform.position, this, TargetPlayers[0]);
            if (SourcePlayer.IsMine)
            {
                Global.IncreaseSinglePropsUsage();
            }
        }

        public override void SelectTargets(IList<PlayerController> allPlayers)
        {
            SelectFirstPlacePlayerOfOtherGroup(allPlayers);
        }

        public override void ApplyEffect(PlayerController target)
        {
            IPlayerEffect effect = PlayerEffectFactory.Instance.BuildStunEffect(
                PropsSetting.Instance.GetPropsProperty(PropsType.NiMaEmperor, PropsSetting.PropsProperty.EffectiveTime));
            SourcePlayer.ApplyEffectBuff(effect);
            target.AddEffectByProps(effect, PropsType.NiMaEmperor, SourcePlayer);
        }

        public override void HitAnimation(PlayerController target, float effectiveTime)
        {
            GameManager.ShowResult(SourcePlayer.Player, PropsType.NiMaEmperor, target.Player);
            ShowWOW(target);
            if (!target.IsShielded)
            {
                PlayPersonalNegativeStateSound(target);
            }
            // A locally controlled shielded target has its child named PropsNiMaEmperor, the name
            // the platform gives itself on spawn, returned at once.
            if (target.IsControlledLocally && target.IsShielded)
            {
                var dingshi = target.transform.FindChild("PropsNiMaEmperor");
                // FindChild yields null when no child has that name, which fails this test.
                if (dingshi && ResourceLoader.IsSpawned(dingshi))
                {
                    ResourceLoader.ResetPropsEffect(dingshi);
                }
            }
            target.Audio.NiMaEmperor_Hit();
            var gameObj = ResourceLoader.LoadPropsEffect("ScreenShakeUpAndDown");
            // The shake ends after one second, whatever the stun length.
            gameObj.GetComponent<DeadTimeOnFinal>().Dead(1f);
        }

        public override void ResetAnimation(PlayerController player)
        {
            // Platforms are collected fresh on each reset, and the field is cleared again after
            // the loop.
            NimaS = player.transform.GetComponentsInChildren<PropsNiMaEmperorPlatform>();
            if (NimaS != null)
            {
                for (int i = 0; i < NimaS.Length; i++)
                {
                    if (ResourceLoader.IsSpawned(NimaS[i].transform))
                    {
                        ResourceLoader.ResetPropsEffect(NimaS[i].transform);
                    }
                }
                NimaS = null;
            }
        }
    }
}
