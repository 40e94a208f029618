// Stand-in for the Unity engine: the Android bridge and the namespaces only imported. Off a device, making a Java
// object throws. The environment variable ANDROID_META_DATA ("KEY=value,KEY=value") stands for a device whose app
// manifest holds that meta-data: the activity then answers getMetaData from it, and no other call, since no
// channel SDK is on it (each throws as a missing method does).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly Dictionary<string, string> m_metaData;

        // the game's callers catch what this throws and keep their default answer
        public AndroidJavaObject(string className)
        {
            string manifest = Environment.GetEnvironmentVariable("ANDROID_META_DATA");
            if (manifest == null) throw new InvalidOperationException("no Android device: " + className);
            m_metaData = new Dictionary<string, string>();
            foreach (string pair in manifest.Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] keyValue = pair.Split('=', 2);
                m_metaData[keyValue[0].Trim()] = keyValue.Length > 1 ? keyValue[1].Trim() : string.Empty;
            }
        }

        public void Call(string methodName, params object[] args) { throw NoMethod(methodName); }

        // getMetaData(key, default)
        public T Call<T>(string methodName, params object[] args)
        {
            string value;
            if (methodName != "getMetaData" || args.Length < 2) throw NoMethod(methodName);
            return m_metaData.TryGetValue((string)args[0], out value) ? (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture) : (T)args[1];
        }

        // UnityPlayer.currentActivity
        public T GetStatic<T>(string fieldName) { return (T)(object)this; }
        public void Dispose() { }

        static Exception NoMethod(string methodName) { return new MissingMethodException("no such method on the device: " + methodName); }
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
