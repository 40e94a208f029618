// Stand-in for the Unity engine: the Android bridge (there is no device: as off Android, making one throws) and the namespaces only imported.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        // the game's callers catch this and keep their default answer
        public AndroidJavaObject(string className) { throw new InvalidOperationException("no Android device: " + className); }

        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) { return default(T); }
        public T GetStatic<T>(string fieldName) { return default(T); }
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
