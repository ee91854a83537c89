// Stand-in for DigitalRuby's pooling plug-in (DigitalRuby.Pooling): SpawningPoolScript holds the
// prefabs by key and hands them to the static SpawningPool in Awake; CreateFromCache takes a free
// (inactive) copy of the keyed prefab, or a new one, places and activates it; ReturnToCache
// deactivates a copy and keeps it for its key. Engine.Reset empties the pool.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DigitalRuby.Pooling
{
    [Serializable]
    public class SpawningPoolEntry
    {
        public string Key;
        public GameObject Prefab;
    }

    public class SpawningPoolScript : MonoBehaviour
    {
        public SpawningPoolEntry[] Prefabs = new SpawningPoolEntry[0];

        private void Awake()
        {
            foreach (var entry in Prefabs) SpawningPool.AddPrefab(entry.Key, entry.Prefab);
        }
    }

    public static class SpawningPool
    {
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, List<GameObject>> cache = new Dictionary<string, List<GameObject>>();
        static readonly Dictionary<GameObject, string> keyOf = new Dictionary<GameObject, string>();

        static SpawningPool() => Engine.OnReset(() => { prefabs.Clear(); cache.Clear(); keyOf.Clear(); });

        internal static void AddPrefab(string key, GameObject prefab) => prefabs[key] = prefab;

        /// <summary>Null when no prefab has that key.</summary>
        public static GameObject CreateFromCache(string key, Vector3 position, Quaternion rotation)
        {
            if (!prefabs.TryGetValue(key, out var prefab)) return null;
            GameObject obj = null;
            if (cache.TryGetValue(key, out var free))
                while (obj == null && free.Count > 0) { obj = free[free.Count - 1]; free.RemoveAt(free.Count - 1); }
            if (obj == null)
            {
                obj = Object.Instantiate(prefab, position, rotation);
                keyOf[obj] = key;
            }
            obj.transform.position = position;
            obj.transform.rotation = rotation;
            obj.SetActive(true);
            return obj;
        }

        /// <summary>An object that did not come from the pool is destroyed.</summary>
        public static void ReturnToCache(GameObject obj)
        {
            if (!keyOf.TryGetValue(obj, out var key)) { Object.Destroy(obj); return; }
            if (!cache.TryGetValue(key, out var free)) cache[key] = free = new List<GameObject>();
            if (free.Contains(obj)) return;
            obj.SetActive(false);
            free.Add(obj);
        }
    }
}
