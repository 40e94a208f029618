// Stands in for ShareSDK (namespace cn.sharesdk.unity3d). There is no share service here:
// open and setPlatformConfig keep nothing, and every shareContent answers its callback with
// ResponseState.fail and an error table (error_code, error_msg). ShareMiniJSON writes JSON.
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
            Hashtable error = new Hashtable();
            error["error_code"] = -1;
            error["error_msg"] = "no share service is available";
            resultHandler(ResponseState.fail, type, null, error, true);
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
