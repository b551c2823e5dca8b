/*
 * Magnet prop: the targets are chosen by SelectHigherRank, and ApplyEffect builds a speed-up
 * effect for the source player and a slow effect for the target. Both effects last the configured
 * Magnet EffectiveTime. HitAnimation receives one effect at a time and branches on its type. A
 * speed effect attaches a source visual to the source player. An effective slow effect attaches a
 * target visual to the target and adds a PropsMagnetController to the source. That controller
 * watches positions each frame, and once the source passes the target on the x axis it clears both
 * effects 0.2 seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using LorvaTo.Server.Shared;
using UnityEngine;

namespace LorvaTo.Ragerun 
{
    public class PropsMagnet : InstantProps 
    {
        /// <summary>
        /// Visual attached to the source player while the speed-up runs; it is kept so
        /// ResetAnimation can return it.
        /// </summary>
        private Transform mangnentEffect;

        /// <summary>
        /// Visual attached to the target while the slow runs; it is returned in ResetAnimation.
        /// </summary>
        private Transform mangnentEffect2;

        public override PropsType Type 
        {
            get { return PropsType.Magnet; }
        }

        public override void SelectTargets(IList<PlayerController> allPlayers) 
        {
            SelectHigherRank(allPlayers);
        }

        public override void ApplyEffect(PlayerController target) 
        {
            // Both effects read the same Magnet EffectiveTime, so the speed-up and the slow last
            // equally long.
            IPlayerEffect effect = PlayerEffectFactory.Instance.BuildSpeedUpEffect(
                PropsSetting.Instance.GetPropsProperty(PropsType.Magnet, PropsSetting.PropsProperty.EffectiveTime));
            SourcePlayer.ApplyEffectBuff(effect);
            // The speed-up is added to the source player itself, and the source is also recorded
            // as its caster.
            SourcePlayer.AddEffectByProps(effect, PropsType.Magnet, SourcePlayer);

            IPlayerEffect effect2 = PlayerEffectFactory.Instance.BuildSlowEffect(
                PropsSetting.Instance.GetPropsProperty(PropsType.Magnet, PropsSetting.PropsProperty.EffectiveTime));
            SourcePlayer.ApplyEffectBuff(effect2);
            // The slow goes on the target and is tagged with the source as its caster.
            target.AddEffectByProps(effect2, PropsType.Magnet, SourcePlayer);
        }

        public override void HitAnimation(PlayerController target, float effectiveTime, IPlayerEffect effect) 
        {
            // The speed branch does not check IsEffective, so the source's sound and visual play
            // whenever a speed effect arrives.
            if (effect.Type == PlayerEffectType.Speed) 
            {
                PlayPersonalBuffSound(target);
                target.Audio.Magnet_Release();
                mangnentEffect = ResourceLoader.LoadPropsEffect("Mangnent_Effect_Source");
                // DeadTimeOnFinal gets the effect duration, so the visual lasts as long as the
                // buff.
                mangnentEffect.GetComponent<DeadTimeOnFinal>().Dead(effectiveTime);
                mangnentEffect.parent = SourcePlayer.transform;
                // Parenting plus RotationFollow keeps the visual on the player; localPosition is
                // zeroed after reparenting so it sits at the player's origin.
                mangnentEffect.GetComponent<RotationFollow>().Parent = SourcePlayer.transform;
                mangnentEffect.localPosition = Vector3.zero;
            }

            if (effect.IsEffective) 
            {
                if (effect.Type == PlayerEffectType.Slow) 
                {
                    // A shielded target still gets the visual and the controller; only the
                    // negative-state sound is skipped.
                    if (!target.IsShielded) 
                    {
                        PlayPersonalNegativeStateSound(target);
                    }
                    
                    target.Audio.Magnet_Release();
                    mangnentEffect2 = ResourceLoader.LoadPropsEffect("Mangnent_Effect_Target");
                    mangnentEffect2.GetComponent<DeadTimeOnFinal>().Dead(effectiveTime);
                    mangnentEffect2.parent = target.transform;
                    mangnentEffect2.GetComponent<RotationFollow>().Parent = target.transform;
                    mangnentEffect2.localPosition = Vector3.zero;
                    // The controller sits on the source player's GameObject and ends the magnet
                    // once the source overtakes the target.
                    PropsMagnetController prefab = SourcePlayer.gameObject.AddComponent<PropsMagnetController>();
                    prefab.SourcePlayer = this.SourcePlayer;
                    prefab.TargetPlayer = target;
                }

                // The result and WOW are shown for any effective effect, speed or slow.
                GameManager.ShowResult(SourcePlayer.Player, PropsType.Magnet, target.Player);
                ShowWOW(target);
            }
        }

        public override void ResetAnimation(PlayerController player) 
        {
            // IsSpawned guards against returning a visual that is no longer spawned.
            if (mangnentEffect != null && ResourceLoader.IsSpawned(mangnentEffect)) 
            {
                ResourceLoader.ResetPropsEffect(mangnentEffect);
            }
            if (mangnentEffect2 != null && ResourceLoader.IsSpawned(mangnentEffect2)) 
            {
                ResourceLoader.ResetPropsEffect(mangnentEffect2);
            }
        }
    }

    /// <summary>
    /// Per-frame watcher added by PropsMagnet.HitAnimation; it does nothing until both players are
    /// set.
    /// </summary>
    public class PropsMagnetController : MonoBehaviour
    {
        public PlayerController SourcePlayer;
        public PlayerController TargetPlayer;

        void Update () 
        {
            if(SourcePlayer != null && TargetPlayer != null)
            {
                Vector3 pos1 = SourcePlayer.transform.position;
                // Example: a source at x=12 and a target at x=10 means the source has passed, so
                // the reset coroutine starts.
                if(pos1.x > TargetPlayer.transform.position.x)
                {
                    StartCoroutine(ResetPlayer());
                }
            }
        }

        private IEnumerator ResetPlayer()
        {
            // Clearing waits 0.2 seconds after the overtake.
            yield return new WaitForSeconds(0.2f);
            SourcePlayer.ResetPlayerEffect(PlayerEffectType.Speed, PropsType.Magnet);
            TargetPlayer.ResetPlayerEffect(PlayerEffectType.Slow, PropsType.Magnet);
            // Destroy removes only this component, not the player's GameObject.
            Destroy(this);
        }
    }
}
