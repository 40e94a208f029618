/*
 * On the first Instance call, finds the existing T in the scene or creates a GameObject for it,
 * then calls Init and keeps it across scene loads; outside play mode Instance returns null.
 */
using UnityEngine;

public  class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    protected static T _instance;
    
    public static T Instance()
    {
        if (null == _instance)
        {
            if (!Application.isPlaying)
            {
                return null;
            }

            _instance = FindObjectOfType(typeof(T)) as T;
            if (null == _instance)
            {
                _instance = new GameObject(typeof(T).ToString()).AddComponent<T>();
            }
                _instance.Init();
                DontDestroyOnLoad(_instance);
        }
        return _instance;
    }
    

    protected virtual void Init()
    {

    }

}
