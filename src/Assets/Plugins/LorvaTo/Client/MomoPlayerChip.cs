/*
 * Tracks how many upgrade chips of one kind a player holds, along with the id of the item they
 * upgrade; UseChips spends them.
 */
using System;

namespace LorvaTo.Client
{
    [Serializable]
    public class MomoPlayerChip
    {
        public MomoPlayerChip()
        {
            // -1 marks a chip that is not tied to any item.
            TargetItemId = -1;
        }

        // 道具名
        public string Name
        {
            get;
            internal set;
        }

        // 道具码
        public string Code
        {
            get;
            internal set;
        }

        // 目标道具ID
        public int TargetItemId
        {
            get;
            internal set;
        }

        // 拥有数
        public int Amount
        {
            get;
            internal set;
        }

        public void UseChips(int usedCount)
        {
            // Clamps at zero instead of going negative: holding 5 and using 8 leaves 0.
            if (Amount >= usedCount)
            {
                Amount -= usedCount;
            }
            else
            {
                Amount = 0;
            }
        }
    }
}
