/*
 * Keeps a lazily created, process-wide registry of live PassivePropsPlatform objects keyed by
 * PlatformId. The first registration creates the instance under _SyncRoot. Each registration also
 * adds the platform's GameObject to StaticObjectsManager, and each unregistration removes it.
 * FindPlatform returns null when no manager exists or the id is unknown. ReleaseInstance empties
 * the registry and drops the instance, so the next registration starts a new one. Ids must be
 * non-negative. Because Register uses Dictionary.Add, a duplicate id throws ArgumentException.
 */
using System;
using System.Collections.Generic;
using LorvaTo.Server.Shared;

namespace LorvaTo.Ragerun
{
    public class PassivePropsManager
    {
        private static PassivePropsManager _Instance;
        private Dictionary<int,PassivePropsPlatform> platforms;
        private int Id;
        
        PassivePropsManager()
        {
            platforms = new Dictionary<int, PassivePropsPlatform>();
            // The constructor publishes itself, so creating the manager is enough to make Instance
            // non-null.
            _Instance = this;
        }
        
        private static System.Object _SyncRoot = new System.Object();

        public static PassivePropsManager Instance {
            get {   return _Instance; }
        }
        
        public static void ReleaseInstance()
        {
            if (_Instance != null)
            {
                _Instance.Clear();
            }
            // Set to null even when no instance existed, which is harmless.
            _Instance = null;
        }
        
        public static PassivePropsPlatform FindPlatform(int platformId)
        {
            if (Instance == null) return null;
            
            return Instance.Find(platformId);
        }
        
        public static void RegisterPassivePropsPlatform(PassivePropsPlatform platform)
        {
            lock (_SyncRoot)
            {
                if (_Instance == null)
                {
                    _Instance = new PassivePropsManager();
                }
            }
                       
            // Registration runs outside the creation lock, and the dictionary's own lock guards
            // the insert.
            _Instance.Register(platform);

            StaticObjectsManager.Instance.AddObject(platform.gameObject);
        }

        public static void UnregisterPassivePropsPlatform(PassivePropsPlatform platform)
        {
            // The StaticObjectsManager removal runs even when no manager instance exists.
            if (_Instance != null)
                _Instance.Unregister(platform);

            StaticObjectsManager.Instance.RemoveObject(platform.gameObject);
        }

        private void Clear()
        {
            platforms.Clear();
            // Id is reset only here, and no other shown code reads it.
            Id = 0;
        }

        private PassivePropsPlatform Find(int platformId)
        {
            lock (platforms)
            {
                // An unknown id yields null instead of a KeyNotFoundException.
                if (!platforms.ContainsKey(platformId))
                    return null;

                return platforms[platformId];
            }
        }
        
        private void Register(PassivePropsPlatform platform)
        {
            // A negative id is logged and then rejected with an exception, so registration fails
            // at the platform's Awake.
            if (platform.PlatformId<0)
            {
                UnityEngine.Debug.LogError("Invalid props platform Id:"+platform.PlatformId );
                throw new ArgumentException("The platform id is invalid!");
            }
            
            lock (platforms)
            {
                platforms.Add(platform.PlatformId, platform);
            }
        }

        private void Unregister(PassivePropsPlatform platform)
        {
            // A negative id also throws on unregistration, which happens during the platform's
            // OnDestroy.
            if (platform.PlatformId < 0)
            {
                UnityEngine.Debug.LogError("Invalid props platform Id:" + platform.PlatformId);
                throw new ArgumentException("The platform id is invalid!");
            }
            
            lock (platforms)
            {
                // Removing an id that is not present is a silent no-op, so unregistering twice is
                // tolerated.
                if (platforms.ContainsKey(platform.PlatformId))
                {
                    platforms.Remove(platform.PlatformId);
                }
            }
        }
    }
}
