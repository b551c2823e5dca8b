/*
 * Implements the thunder item as an instant item. It hits opposing players near the source, or
 * every other player when the source is in the IsThunder state. A static flag reset in
 * SelectTargets makes the result popup appear once per release, even though HitAnimation runs once
 * per hit target. Each hit plays the negative-state sound for unshielded targets, shows a short
 * decoration on the caster and shows a thunder flash on the target.
 */
using DG.Tweening;
using LorvaTo.Client;
using LorvaTo.Server.Shared;
using PathologicalGames;
using UnityEngine;

namespace LorvaTo.Ragerun
{
    /// <summary>
    /// 道具「神罰」
    /// </summary>
    public class PropsThunder : InstantProps
    {
        /// <summary>
        /// Half-width in x of the hit zone around the source; both bounds are inclusive.
        /// </summary>
        public const int MAXIMUM_DISTANCE = 200;
        /// <summary>
        /// Shared by all instances. It is false after target selection and becomes true once the
        /// first HitAnimation has shown the popup.
        /// </summary>
        private static bool isShowned;

        static PropsThunder()
        {
        }

        public override PropsType Type
        {
            get { return PropsType.Thunder; }
        }

        //道具釋放時的音效
        public override void Release()
        {
            base.Release();
            SourcePlayer.Audio.Thunder_Release();

            if (SourcePlayer.IsMine)
            {
                Global.IncreaseGroupPropsUsage();
            }
        }

        public override void SelectTargets(System.Collections.Generic.IList<PlayerController> allPlayers)
        {
            isShowned = false;
            if (!SourcePlayer.IsThunder)
            {
                System.Collections.Generic.List<PlayerController> targets = new System.Collections.Generic.List<PlayerController>();
                foreach (PlayerController player in allPlayers)
                {
                    if (!ReferenceEquals(player, SourcePlayer) && !IsMyGroup(player))
                    {
                        float xDiff = player.transform.position.x - SourcePlayer.transform.position.x;

                        // Example: with the source at x=50, a player at 240 (difference 190) is
                        // included and one at 260 (difference 210) is excluded; y is ignored.
                        if (xDiff >= -MAXIMUM_DISTANCE && xDiff <= MAXIMUM_DISTANCE)
                        {
                            targets.Add(player);
                        }
                    }
                }

                //2017年6月3日 发现于同组的玩家相距200米距离，就会播出雷的特效，特修改判断条件为同组，并排除在外
                TargetPlayers = targets.ToArray();
            }
            else
            {
                // In this state, group and distance are not checked.
                SelectAllExceptMyself(allPlayers);
            }
        }


        public override void ApplyEffect(PlayerController target)
        {
            IPlayerEffect effect = PlayerEffectFactory.Instance.BuildStunEffect(PropsSetting.Instance.GetPropsProperty(PropsType.Thunder, PropsSetting.PropsProperty.EffectiveTime));
            // Marks the stun as a multiplayer effect before it is given to the source and the
            // target.
            effect.IsMultiplayerEffect = true;
            this.SourcePlayer.ApplyEffectBuff(effect);
            // A destroyed target compares as false in Unity, so in that case only the source's
            // ApplyEffectBuff runs.
            if (target)
            {
                target.AddEffectByProps(effect, PropsType.Thunder, SourcePlayer);
            }
        }

        public override void HitAnimation(PlayerController target, float effectiveTime)
        {
            if (!isShowned)
            {
                isShowned = true;
                //使各个玩家的弹出天罚道具使用提示内容
                GameManager.ShowResult(this.SourcePlayer.Player, PropsType.Thunder);
            }
            if (!target.IsShielded)
            {
                PlayPersonalNegativeStateSound(target);
            }
            this.ShowWOW(target);
            //Thunder施法者身上的雷裝飾物
            Transform spiderNet = ResourceLoader.LoadProps(PropsType.Thunder, SourcePlayer.transform.position);
            spiderNet.GetComponent<DeadTimeOnFinal>().Dead(0.32f);
            spiderNet.GetComponent<DeadTimeOnFinal>().TheParent = SourcePlayer.transform;
            spiderNet.parent = SourcePlayer.transform;
            spiderNet.localPosition = Vector3.zero;

            //Thunder Hit的效果，被擊中範圍內的所有玩家均會出現
            target.Audio.Thunder_Hit();

            Transform thunderEffect = ResourceLoader.LoadPropsEffect("Thunder_Effect");
            thunderEffect.GetComponent<DeadTimeOnFinal>().Dead(0.3f);
            thunderEffect.GetComponent<DeadTimeOnFinal>().TheParent = target.transform;
            thunderEffect.parent = target.transform;
            thunderEffect.localPosition = Vector3.zero;
            thunderEffect.localRotation = Quaternion.identity;



        }

        public override void ResetAnimation(PlayerController player)
        {
        }
    }
}
