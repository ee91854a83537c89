using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

/// <summary>
/// Global key/value store shared by the UI. Store tells every handler registered for the key.
/// A value stored as persistent is kept when a scene loads; the others belong to the scene and
/// are dropped then.
/// </summary>
public static class UIContext
{
    private static readonly Dictionary<string, object> values = new Dictionary<string, object>();
    private static readonly HashSet<string> persistentKeys = new HashSet<string>();
    private static readonly Dictionary<string, Action<object>> handlers = new Dictionary<string, Action<object>>();

    static UIContext()
    {
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            foreach (var key in new List<string>(values.Keys))
            {
                if (!persistentKeys.Contains(key)) values.Remove(key);
            }
        };
    }

    public static void Store(string key, object value, bool persistent = false)
    {
        values[key] = value;
        if (persistent) persistentKeys.Add(key); else persistentKeys.Remove(key);

        Action<object> handler;
        if (handlers.TryGetValue(key, out handler) && handler != null) handler(value);
    }

    /// <summary>
    /// A missing key, or a value of another type, gives default(T).
    /// </summary>
    public static T Get<T>(string key)
    {
        object value;
        if (values.TryGetValue(key, out value) && value is T) return (T)value;
        return default(T);
    }

    public static bool HasKey(string key)
    {
        return values.ContainsKey(key);
    }

    public static void Remove(string key)
    {
        values.Remove(key);
        persistentKeys.Remove(key);
    }

    public static void Register(string key, Action<object> onChange)
    {
        Action<object> handler;
        handlers.TryGetValue(key, out handler);
        handlers[key] = handler + onChange;
    }

    public static void UnRegister(string key, Action<object> onChange)
    {
        Action<object> handler;
        if (handlers.TryGetValue(key, out handler)) handlers[key] = handler - onChange;
    }
}
