/*
 * Shows one stat in a label and writes GetTarget's text only while isChanged reports a difference.
 * When a change starts, it replays every tween on the label. It also loops an optional sprite
 * animation every five seconds, starting after a random delay of up to four seconds.
 */
using UnityEngine;
namespace UI
{
    public class UITopPropertyShow_Label : UITopPropertyShow
    {
        public UILabel uilShow;
        [SerializeField]
        private UIAnimationSprite animation;

        protected override void ResolveData()
        {
            // Unity's overloaded bool check also treats a destroyed label as missing.
            if (!uilShow) return;
            if (isChanged())
            {
                uilShow.text = GetTarget();
            }
        }
        protected override void PlayAnimation()
        {
            UITweener[] list = uilShow.gameObject.GetComponents<UITweener>();
            for (int i = 0; i < list.Length; i++)
            {
                list[i].ResetToBeginning();
                list[i].PlayForward();
            }
        }
        void Start()
        {
            // Invoke looks the method up by its name string, so renaming PlayerAnimation stops the
            // loop without any compile error.
            if (animation != null) Invoke("PlayerAnimation", Random.Range(0F, 4F));
        }
        void PlayerAnimation()
        {
            animation.Play();
            Invoke("PlayerAnimation", 5F);
        }
    }
}
