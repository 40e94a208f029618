/*
 * Static resource table per K and T. Callers fill uiDic with key-to-path entries, and Create
 * resolves a key or path through Resources.Load and caches the result by path. Clear and ClearAll
 * drop cache entries. Because the fields are static in a generic class, each K,T pair has its own
 * separate tables.
 */
using System.Collections.Generic;
using FrameWork;
using UnityEngine;

/// <summary>
/// 资源表基类：uiDic 记录 key 到 Resources 路径，Create 加载并缓存
/// </summary>
public class ResLoadManager<K, T> where T : Object
{
    public static Dictionary<K, string> uiDic = new Dictionary<K, string>();

    private static Dictionary<string, T> m_loaded = new Dictionary<string, T>();

    public static string GetPath(K key)
    {
        string path;
        if (!uiDic.TryGetValue(key, out path))
        {
            Debuger.LogError("ResLoadManager no path of " + key);
        }
        return path;
    }

    public static T Create(K key)
    {
        string path = GetPath(key);
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }
        return Create(path);
    }

    public static T Create(string path)
    {
        T res;
        // A cached object that Unity has destroyed compares equal to null, so it is loaded again.
        if (m_loaded.TryGetValue(path, out res) && res != null)
        {
            return res;
        }

        // Component types are loaded as their prefab GameObject, and the component is taken from
        // its root.
        if (typeof(Component).IsAssignableFrom(typeof(T)))
        {
            GameObject go = Resources.Load<GameObject>(path);
            res = go == null ? null : go.GetComponent(typeof(T)) as T;
        }
        else
        {
            res = Resources.Load<T>(path);
        }

        if (res == null)
        {
            Debuger.LogError("ResLoadManager load fail: " + path);
            return null;
        }
        m_loaded[path] = res;
        return res;
    }

    public static void Clear(K key)
    {
        string path;
        if (uiDic.TryGetValue(key, out path))
        {
            m_loaded.Remove(path);
        }
    }

    public static void ClearAll()
    {
        m_loaded.Clear();
    }
}
