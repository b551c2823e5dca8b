/*
 * Shows one newly unlocked map's name and icon, with the lock graphic reset upright and then
 * turned -45 degrees after waitTime seconds.
 */
using UnityEngine;

namespace UI
{
    public class UIMapGetNewItem : MonoBehaviour
    {
        public const string UNLOCKED = "Atlas001_010";
        public float waitTime;
        public Transform uplock;
        public UISprite icon;
        public UILabel names;
        public void Set(MomoMapData _map)
        {
            names.text = _map.DN;
            icon.spriteName = _map.ID;
            uplock.localEulerAngles = Vector3.zero;
            Invoke("UnLock", waitTime);
        }
        void UnLock()
        {
            uplock.localEulerAngles = new Vector3(0, 0, -45);
        }
    }
}
