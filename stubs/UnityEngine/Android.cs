// Stand-in for the Unity engine: the Android bridge and the namespaces only imported. Off a device, making a Java
// object throws, but for the Unity player, through which the billing SDK is reached. The environment variable
// ANDROID_META_DATA ("KEY=value,KEY=value") stands for a device whose app manifest holds that meta-data: the
// activity then answers getMetaData from it. No channel SDK is on it: every other call throws as a missing method
// does, but the billing SDK's doPay, which answers unpaid (a payment never succeeds here).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        const string UnityPlayer = "com.unity3d.player.UnityPlayer";
        readonly Dictionary<string, string> m_metaData;

        // the game's callers catch what this throws and keep their default answer
        public AndroidJavaObject(string className)
        {
            string manifest = Environment.GetEnvironmentVariable("ANDROID_META_DATA");
            if (manifest == null && className == UnityPlayer) return;
            if (manifest == null) throw new InvalidOperationException("no Android device: " + className);
            m_metaData = new Dictionary<string, string>();
            foreach (string pair in manifest.Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] keyValue = pair.Split('=', 2);
                m_metaData[keyValue[0].Trim()] = keyValue.Length > 1 ? keyValue[1].Trim() : string.Empty;
            }
        }

        // doPay(order): the billing SDK answers as UnityPlayer.UnitySendMessage does, PayResult on the game object
        // that asked (SDKManager), with code 1 (failed) and the order's number
        public void Call(string methodName, params object[] args)
        {
            if (methodName != "doPay") throw NoMethod(methodName);
            string order = OrderNo(args.Length > 0 ? args[0] as string : null);
            GameObject sdk = GameObject.Find("SDKManager");
            if (sdk != null) sdk.SendMessage("PayResult", "{\"code\":1,\"orderNo\":\"" + order + "\",\"message\":\"unpaid\"}");
        }

        // the orderNo of doPay's JSON argument
        static string OrderNo(string json)
        {
            const string key = "\"orderNo\":\"";
            int start = json == null ? -1 : json.IndexOf(key, StringComparison.Ordinal);
            if (start < 0) return string.Empty;
            start += key.Length;
            return json.Substring(start, json.IndexOf('"', start) - start);
        }

        // getMetaData(key, default)
        public T Call<T>(string methodName, params object[] args)
        {
            string value;
            if (m_metaData == null || methodName != "getMetaData" || args.Length < 2) throw NoMethod(methodName);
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
