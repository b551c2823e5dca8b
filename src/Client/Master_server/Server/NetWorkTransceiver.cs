/*
 * Lazily creates a single NetWorkTransceiver on a new GameObject the first time netWork is read,
 * and clears the reference when that object is destroyed, so the next read creates a fresh one.
 */
using UnityEngine;

namespace LorvaTo.Client
{
    public class NetWorkTransceiver : MonoBehaviour
    {
        private static NetWorkTransceiver _network = null;

        public static NetWorkTransceiver netWork 
        {
            get
            {
                if(_network == null)
                {
                    GameObject mono = new GameObject();
                    _network = mono.AddComponent<NetWorkTransceiver>();
                }                
                return _network;
            }
        }

        void OnDestroy()
        {
            _network = null;
        }
    }
}
