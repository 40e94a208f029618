/*
 * Static bridge to two native functions linked into the player under __Internal. The IP call is
 * skipped on every platform but iPhone, while SetGameModel calls SetModel on any platform and
 * returns its result.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class SetConfigIpApi : MonoBehaviour
{
    [DllImport("__Internal")]
    private static extern void SetConfigIpWeb();
    [DllImport("__Internal")]
    private static extern bool SetModel();
    /// <summary>
    //提供web端的网络参数接口
    /// </summary>
    public static void SetConfigWebIP()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            SetConfigIpWeb();
        }
    }
    /// <summary>
    /// 是否设置游戏为游戏状态常亮
    /// </summary>
    /// <returns>游戏状态</returns>
    public static bool SetGameModel()
    {
        return SetModel();
    }
}
