/*
 * Each time it is enabled, including in the editor, it sets uipTarget's depth to uipFollow's depth
 * plus DepthAdd (depth 5 with DepthAdd 1 gives 6), keeping the target in front. If either panel is
 * unset it does nothing, and later depth changes are not followed until the next enable.
 */
using UnityEngine;

namespace UI
{
    [ExecuteInEditMode]
    public class UIPlaneDepth : MonoManager
    {
        public UIPanel uipTarget;
        public UIPanel uipFollow;
        public int DepthAdd = 1;

        protected override void fcOnEnable()
        {
            base.fcOnEnable();
            if (uipTarget == null || uipFollow == null)
            {
                return;
            }

            uipTarget.depth = uipFollow.depth + DepthAdd;
        }
    }
}
