/*
 * Oil prop dropped behind the user. Release spawns it through ReleasePropsAt at the user's
 * position with no target, and the PropsOilPlatform calls ApplyEffect on players who touch it.
 * ApplyEffect gives a lose-control effect lasting the configured EffectiveTime. For effective hits
 * on unshielded players, HitAnimation shows WOW, attaches an oil visual the first time each player
 * is hit, and adds a screen overlay for the local player. ResetAnimation returns both visuals and
 * clears the fields.
 */
using System.Collections.Generic;
using LorvaTo.Server.Shared;
using PathologicalGames;
using UnityEngine;

namespace LorvaTo.Ragerun 
{
    public class PropsOil : DelayedProps 
    {
        private Transform oilEffect;
        private Transform oilScreenEffect;
        /// <summary>
        /// Players who already got the oil visual from this instance; the list is never cleared, so
        /// each player gets the visual once per instance.
        /// </summary>
        private List<PlayerController> playerList = new List<PlayerController>();

        public override PropsType Type 
        {
            get { return PropsType.Oil; }
        }

        protected override string PrefabName 
        {
            get { return "Oil"; }
        }

        public override void Release() 
        {
            SourcePlayer.Audio.Oil_Release();
            // Release spawns the prop at the user's position and does not call base.Release.
            SourcePlayer.ReleasePropsAt(PropsType.Oil, SourcePlayer.transform.position, this, null);
        }

        public override void ApplyEffect(PlayerController target) 
        {
            IPlayerEffect effect = PlayerEffectFactory.Instance.BuildLoseControlEffect(
                PropsSetting.Instance.GetPropsProperty(PropsType.Oil, PropsSetting.PropsProperty.EffectiveTime));
            SourcePlayer.ApplyEffectBuff(effect);
            target.AddEffectByProps(effect, PropsType.Oil, SourcePlayer);
        }

        protected override Vector3 GetReleasePosition() 
        {
            Vector3 pos = SourcePlayer.transform.position;
            // The position is five units back on x: a user at x=30 gives x=25, with y and z kept.
            return new Vector3(pos.x - 5f, pos.y, pos.z);
        }

        public override void HitAnimation(PlayerController target, float effectiveTime, IPlayerEffect effect) 
        {
            if (effect.IsEffective) 
            {
                // Shielded targets get no visuals, even when the effect is marked effective.
                if(target.IsShielded)
                {
                    return;
                }
                ShowWOW(target);
                // The sound and the target visual play once per player per instance, while WOW and
                // the screen overlay repeat on every effective hit.
                if (!playerList.Contains(target)) 
                {
                    target.Audio.Oil_Hit();
                    oilEffect = ResourceLoader.LoadPropsEffect("Oil_Effect");
                    oilEffect.GetComponent<DeadTimeOnFinal>().Dead(effectiveTime);
                    oilEffect.GetComponent<RotationFollow>().Parent = target.transform;
                    oilEffect.parent = target.transform;
                    oilEffect.localPosition = Vector3.zero;
                    playerList.Add(target);
                }
                // The overlay is placed under the UI camera and only on the IsMine client.
                if (target.IsMine)
                {
                    oilScreenEffect = ResourceLoader.LoadPropsEffect("Oil_ScreenEffect");
                    oilScreenEffect.GetComponent<DeadTimeOnFinal>().Dead(effectiveTime);
                    oilScreenEffect.parent = GameManager.Instance.ComponentsCache.UICamera.transform;
                    oilScreenEffect.localPosition = Vector3.zero;
                }
            }
        }

        public override void ResetAnimation(PlayerController player) 
        {
            // The fields hold only the latest visuals, so an earlier one is left to its own
            // DeadTimeOnFinal timer.
            if (oilEffect != null && ResourceLoader.IsSpawned(oilEffect)) 
            {
                ResourceLoader.ResetPropsEffect(oilEffect);
                oilEffect = null;
            }
            if (oilScreenEffect != null && ResourceLoader.IsSpawned(oilScreenEffect)) 
            {
                ResourceLoader.ResetPropsEffect(oilScreenEffect);
                oilScreenEffect = null;
            }
        }
    }
}
