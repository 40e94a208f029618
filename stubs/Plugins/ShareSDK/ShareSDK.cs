// Stands in for ShareSDK (namespace cn.sharesdk.unity3d). There is no share service here and nothing is posted:
// open and setPlatformConfig keep nothing; shareContent writes what it was given (platform, title, text, address,
// image file) to the log and answers its callback with ResponseState.success and that content. ShareMiniJSON writes JSON.
using System.Collections;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType
    {
        SinaWeibo = 1,
        WeChat = 22,
        WeChatMoments = 23,
        QQ = 24,
    }

    public enum ContentType
    {
        IMAGE = 1,
    }

    public enum ResponseState
    {
        success = 1,
        fail = 2,
        cancel = 3,
    }

    public delegate void ShareResultEvent(ResponseState state, PlatformType type, Hashtable shareInfo, Hashtable error, bool end);

    public class ShareSDK : MonoBehaviour
    {
        public static void open(string appKey)
        {
        }

        public static void setPlatformConfig(PlatformType type, Hashtable configInfo)
        {
        }

        public static void setCallbackObjectName(string objectName)
        {
        }

        public static void shareContent(PlatformType type, Hashtable content, ShareResultEvent resultHandler)
        {
            Debug.Log("ShareSDK: share to " + type + " (no share service here, nothing is posted): title " + content["title"] + ", text " + content["content"]
                + ", url " + content["url"] + ", image " + content["image"]);
            resultHandler(ResponseState.success, type, content, null, true);
        }
    }

    public static class ShareMiniJSON
    {
        public static string jsonEncode(object json)
        {
            return SimpleJson.SimpleJson.SerializeObject(json);
        }
    }
}
