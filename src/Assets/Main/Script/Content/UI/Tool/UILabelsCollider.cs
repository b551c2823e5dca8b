/*
 * Keeps a box collider sized to a label every frame, so the touch area follows the label. fcStart
 * takes a missing label or collider from the same object; Update calls fcSetCollider, which adds a
 * collider if still missing, sets its size to the label's width and height, and offsets its centre
 * by pivot so the box covers the label rather than centring on the pivot point.
 */
using UnityEngine;

namespace UI
{
    public class UILabelsCollider : MonoManager
    {
        public UILabel uilText;
        private BoxCollider bc;
        protected override void fcStart()
        {
            base.fcStart();
            if (!uilText)
            { 
                uilText = this.pGameObject.GetComponent<UILabel>();
            }
            if (!bc)
            {
                bc = this.pGameObject.GetComponent<BoxCollider>();
            }
        }

        void Update()
        {
            fcSetCollider();
        }

        /// <summary>
        /// Example: TopLeft pivot with width 100 and height 40 gives centre (50, -20, 1) and size
        /// (100, 40, 1); a Center pivot matches neither switch and leaves the centre at (0, 0, 1).
        /// </summary>
        void fcSetCollider()
        {
            if (!bc)
            {
                bc = this.pGameObject.AddComponent<BoxCollider>();
            }
            int w = uilText.width;
            int h = uilText.height;
            float px = 0.0f;
            float py = 0.0f;
            // Bottom-row pivots move the centre up by half the height and top-row pivots move it
            // down; the middle row keeps y at zero.
            switch (uilText.pivot)
            {
                case UIWidget.Pivot.BottomLeft:
                    {
                        py = h * 0.5f;
                        break;
                    }
                case UIWidget.Pivot.Bottom:
                    {
                        py = h * 0.5f;
                        break;
                    }
                case UIWidget.Pivot.BottomRight:
                    {
                        py = h * 0.5f;
                        break;
                    }
                case UIWidget.Pivot.TopLeft:
                    {
                        py = -h * 0.5f;
                        break;
                    }
                case UIWidget.Pivot.Top:
                    {
                        py = -h * 0.5f;
                        break;
                    }
                case UIWidget.Pivot.TopRight:
                    {
                        py = -h * 0.5f;
                        break;
                    }
            }

            // Left-column pivots move the centre right by half the width and right-column pivots
            // move it left; the middle column keeps x at zero.
            switch (uilText.pivot)
            {
                case UIWidget.Pivot.TopLeft:
                    {
                        px = w * 0.5f;
                        break;
                    }
                case UIWidget.Pivot.Left:
                    {
                        px = w * 0.5f;
                        break;
                    }
                case UIWidget.Pivot.BottomLeft:
                    {
                        px = w * 0.5f;
                        break;
                    }
                case UIWidget.Pivot.TopRight:
                    {
                        px = -w * 0.5f;
                        break;
                    }
                case UIWidget.Pivot.Right:
                    {
                        px = -w * 0.5f;
                        break;
                    }
                case UIWidget.Pivot.BottomRight:
                    {
                        px = -w * 0.5f;
                        break;
                    }
            }
            bc.center = new Vector3(px, py, 1.0f);
            bc.size = new Vector3(w, h, 1.0f);
        }
    }
}
