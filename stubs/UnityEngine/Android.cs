// Stand-in for the Unity engine: the Android bridge and the namespaces only imported. Off a device, making a Java
// object throws, but for the Unity player, through which the billing SDK is reached. The environment variable
// ANDROID_META_DATA ("KEY=value,KEY=value") stands for a device whose app manifest holds that meta-data: the
// activity then answers getMetaData from it, and a channel's sign-in SDK on it answers as a sign-in service's stand-in
// does (init, login, log-out and exit succeed, for the device's own user); calls that expect no answer write what they
// got to the device's log (the engine's, which the game's logger switch does not silence). Off a device every call throws as a missing method does, but the billing SDK's doPay, which answers
// unpaid (a payment never succeeds here).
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

        // the SDKs answer as UnityPlayer.UnitySendMessage does, on the game object that asked (SDKManager): doInit
        // InitResult, doLogin and doLoginEx({loginType}) LoginResult with the device's user, doLogout LogoutResult (code 0,
        // succeeded), doExit quits the app; doPay(order) PayResult with code 1 (failed) and the order's number
        public void Call(string methodName, params object[] args)
        {
            string arg = args.Length > 0 ? args[0] as string : null;
            if (m_metaData == null && methodName != "doPay") throw NoMethod(methodName);
            switch (methodName)
            {
                case "doInit": Answer("InitResult", "{\"code\":0}"); break;
                case "doLogin": Answer("LoginResult", User("sdk")); break;
                case "doLoginEx": Answer("LoginResult", User("tencent" + Field(arg, "\"loginType\":"))); break;
                case "doLogout": Answer("LogoutResult", "{\"code\":0}"); break;
                case "doExit": Application.Quit(); break;
                case "doPay": Answer("PayResult", "{\"code\":1,\"orderNo\":\"" + Field(arg, "\"orderNo\":\"") + "\",\"message\":\"unpaid\"}"); break;
                case "doReport":
                case "doCopy":
                case "doToast":
                case "setScreenShotData": UnityStandIn.Engine.WriteLog(methodName + ": " + (args[0] is byte[] bytes ? bytes.Length + " bytes" : args[0])); break;
                default: throw NoMethod(methodName);
            }
        }

        static void Answer(string method, string json)
        {
            GameObject sdk = GameObject.Find("SDKManager");
            if (sdk != null) sdk.SendMessage(method, json);
        }

        // the device's user for a kind of login (the channel's own, or Tencent's loginType: auto, QQ, WeChat, guest), the
        // same each time: named after the device's id; a new token each login
        static string User(string kind)
        {
            string userId = kind + "-" + SystemInfo.deviceUniqueIdentifier.Substring(0, 16), token = Guid.NewGuid().ToString("N");
            return "{\"code\":0,\"userId\":\"" + userId + "\",\"uniqueId\":\"" + userId + "\",\"token\":\"" + token
                + "\",\"extraInfo\":{\"userId\":\"" + userId + "\",\"token\":\"" + token + "\"}}";
        }

        // the value after key in a call's JSON argument, up to the quote, comma or brace that ends it
        static string Field(string json, string key)
        {
            int start = json == null ? -1 : json.IndexOf(key, StringComparison.Ordinal);
            if (start < 0) return string.Empty;
            start += key.Length;
            return json.Substring(start, json.IndexOfAny(new[] { '"', ',', '}' }, start) - start);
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
