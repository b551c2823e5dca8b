/*
 * Drives a waiting indicator that sits on a followed transform, spins every frame and scales with
 * its vertical distance from that point. Open activates it once and ignores repeat calls until
 * Close. Close only raises the closing flag; Update then hides the indicator and resets its scale
 * once the scale has fallen below 0.2.
 */
using UnityEngine;

namespace UI
{
    public class UIMainShowWait : MonoManager
    {
        public Transform scalePot;
        public UISprite rotat;
        public float rotateSpeed;
        public float offset;

        private Transform follow;
        private bool isClosing;
        private bool isStarting;


        public void Open(Transform _follow)
        {
            if (this.isStarting)
            {
                return;
            }
            this.isStarting = true;
            this.follow = _follow;
            this.fcSetActive(true);
        }

        public void Close()
        {
            this.isClosing = true;
            this.isStarting = false;
        }

        private void Update()
        {
            #region 1:用于关闭

            if (this.pTransform.localScale.x < 0.2f
            && isClosing)
            {
                this.isClosing = false;
                this.fcSetActive(false);
                this.pTransform.localScale = Vector3.one;
                return;
            }
            #endregion

            #region 2:如果原1没有关闭,但是跟随列表丢失,则返回

            if (this.follow == null)
            {
                return;
            }
            #endregion

            #region 1:定义变量

            float _pY;
            float _scaleValue;
            #endregion

            #region 2:获取一些数据

            this.scalePot.position = this.follow.position;
            _pY = this.scalePot.localPosition.y - this.pTransform.localPosition.y + this.offset;
            // The distance plus offset is clamped to 0..64 and then divided by 64 on the next
            // step. For example, a gap of 32 gives a scale of 0.5, and any gap beyond 64 gives
            // full size.
            _scaleValue = Mathf.Clamp(Mathf.Abs(_pY), 0, 64);
            #endregion

            #region 3:赋予一些属主

            this.pTransform.localScale = Vector3.one * _scaleValue / 64;
            // rotateSpeed is applied per frame, not per second, so the spin rate follows the frame
            // rate.
            this.rotat.transform.localEulerAngles += Vector3.forward * this.rotateSpeed;
            #endregion
        }
    }
}
