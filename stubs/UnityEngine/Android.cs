// Stand-in for the Unity engine: the Android bridge, which answers nothing (there is no device), and the namespaces only imported.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className) { }

        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) { return default(T); }
        // an inert object for GetStatic<AndroidJavaObject>, the default for anything else
        public T GetStatic<T>(string fieldName)
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject("") : default(T);
        }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.UI
{
    // uGUI: the game's screens are NGUI; one file only imports the namespace
    public class Text : Behaviour
    {
    }
}

namespace UnityEngine.SocialPlatforms
{
    // Game Center: one file only imports these namespaces
    public interface ILocalUser
    {
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform
    {
    }
}
