// Stand-in for the community ObjectPool script (static ObjectPool: CreatePool, Spawn, Recycle).
// A pool per prefab GameObject: Spawn takes a free (inactive) copy of that prefab if there is one,
// else instantiates a new copy, then places and activates it; Recycle deactivates a copy and gives
// it back to its pool. A prefab with no pool is simply instantiated, and an object that did not
// come from a pool is destroyed on Recycle. Engine.Reset empties the pools.
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPool
{
    static readonly Dictionary<GameObject, List<GameObject>> free = new Dictionary<GameObject, List<GameObject>>();
    static readonly Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();

    static ObjectPool() => Engine.OnReset(() => { free.Clear(); prefabOf.Clear(); });

    public static void CreatePool<T>(T prefab) where T : Component
    {
        if (prefab != null && !free.ContainsKey(prefab.gameObject)) free[prefab.gameObject] = new List<GameObject>();
    }

    public static T Spawn<T>(this T prefab, Vector3 position) where T : Component => Spawn(prefab, position, prefab.transform.rotation);

    public static T Spawn<T>(this T prefab, Vector3 position, Quaternion rotation) where T : Component
    {
        GameObject key = prefab.gameObject;
        if (!free.TryGetValue(key, out var pool)) return Activate(Object.Instantiate(prefab, position, rotation));
        GameObject obj = null;
        while (obj == null && pool.Count > 0)
        {
            obj = pool[pool.Count - 1];
            pool.RemoveAt(pool.Count - 1);
        }
        if (obj == null)
        {
            T copy = Object.Instantiate(prefab, position, rotation);
            prefabOf[copy.gameObject] = key;
            return Activate(copy);
        }
        obj.transform.position = position;
        obj.transform.rotation = rotation;
        obj.SetActive(true);
        return obj.GetComponent<T>();
    }

    static T Activate<T>(T copy) where T : Component
    {
        copy.gameObject.SetActive(true);
        return copy;
    }

    public static void Recycle<T>(this T obj) where T : Component
    {
        GameObject go = obj.gameObject;
        if (!prefabOf.TryGetValue(go, out var key) || !free.TryGetValue(key, out var pool)) { Object.Destroy(go); return; }
        if (pool.Contains(go)) return;
        go.SetActive(false);
        pool.Add(go);
    }
}
