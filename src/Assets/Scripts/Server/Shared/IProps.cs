/*
 * Its members follow a props through its life. The source player loads it, targets are chosen from
 * all players, and it is released. Then its effect, its hit animation and the buff or
 * negative-state sounds play on each target.
 */
using System.Collections.Generic;

namespace LorvaTo.Server.Shared
{
    public interface IProps
    {
        PropsType Type { get; }
        PlayerController SourcePlayer { get; }
        PlayerController[] TargetPlayers { get; }
        bool IsTargetLocked { get; }

        bool Load(PlayerController source);
        void SetSourcePlayer(PlayerController source);
        void SelectTargets(IList<PlayerController> allPlayers);
        void Release();
        void ApplyEffect(PlayerController target);
        void ResetAnimation(PlayerController player);
        void HitAnimation(PlayerController target, float effectiveTime, IPlayerEffect effect);
        void HitAnimation(PlayerController target, float effectiveTime);
        void PlayPersonalBuffSound(PlayerController target);
        void PlayPersonalNegativeStateSound(PlayerController target);
    }
}
