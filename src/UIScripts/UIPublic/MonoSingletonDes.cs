/*
 * Finds or creates the T component like MonoSingleton and calls Init when first resolved, but has
 * no play-mode check and does not call DontDestroyOnLoad.
 */
using UnityEngine;

public class MonoSingletonDes<T> : MonoBehaviour where T : MonoSingletonDes<T>
{
    protected static T _instance;

    public static T Instance()
    {
        if (_instance == null)
        {
            _instance = FindObjectOfType(typeof(T)) as T;
            if (_instance == null)
            {
                _instance = new GameObject(typeof(T).ToString()).AddComponent<T>();
            }
            _instance.Init();

        }
        return _instance;
    }



    public virtual void Init()
    {
    }
}
