using System.Collections.Generic;

using UnityEngine;

namespace LorvaTo.Ragerun.AI
{
    /// <summary>
    /// Gets an AI player over the traps: it jumps at the jump points a trap gives it (and again at the second
    /// point of a double jump).
    /// </summary>
    public class ObstaclesAI : PlayerAI
    {
        private readonly List<Vector3> pendingJumps = new List<Vector3>();

        protected override void OnAiPlayerTriggeredOnItem(JumpPoint[] jps, float normalSpeed, float miniSpeed)
        {
            pendingJumps.Clear();
            if (jps == null)
            {
                return;
            }

            for (int i = 0; i < jps.Length; i++)
            {
                if (!jps[i].isJump)
                {
                    continue;
                }
                pendingJumps.Add(jps[i].normalJumpPoint);
                if (jps[i].isDouble)
                {
                    pendingJumps.Add(jps[i].pointDouble);
                }
            }
        }

        protected override void DoUpdate()
        {
            if (AIPlayer == null || AIPlayer.IsFinished || !AIPlayer.CharacterInput.isStart)
            {
                return;
            }

            float x = AIPlayer.transform.position.x;
            if (pendingJumps.Count > 0 && x >= pendingJumps[0].x)
            {
                pendingJumps.RemoveAt(0);
                AIPlayer.DoJump();
            }
        }
    }
}
