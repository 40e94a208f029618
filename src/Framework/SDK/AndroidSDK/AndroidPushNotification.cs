/*
 * Schedules Android local notifications when the component wakes. One-time and then repeating fire
 * times, with their texts, come from NotificationMgr. Each still-future time becomes a delay in
 * seconds and is sent as JSON through SDKManager.CallAndroid.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJson;
using System;

/// <summary>
/// Android PushNotification class.
/// You can use it to send local notification.
/// </summary>
/// Use of PushNotification class. Add this component to your game object.
public class AndroidPushNotification : MonoSingleton<AndroidPushNotification>
{
    private void Awake()
    {
        DontDestroyOnLoad(this);
        StartAndroidNotificator();
    }

    //´ò°üÊ±£¬ÉèÖÃÁËÑ­»·ºÍ¼´Ê±Í¨ÖªºÏÊÊ£¬²»ÖÜÆÚÍ¨ÖªÈ¥µô
    void StartAndroidNotificator()
    {
        List<string> contents = new List<string>();
        // contents is filled alongside the times and read by the same index, so it must hold at
        // least dts.Count entries in matching order.
        List<DateTime> dts = Singleton<NotificationMgr>.Instance().CaculateOnceTime(ref contents);
        // Shared by both loops and bumped only when a notification is sent, so ids stay
        // consecutive across both batches.
        int id = 0;
        for (int i = 0; i < dts.Count; i++)
        {
            // Truncates to whole seconds, e.g. 90.7 s ahead gives 90; times now or past give 0 or
            // less and are skipped.
            int leftSeconds = (int)(dts[i] - DateTime.Now).TotalSeconds;
            if (leftSeconds > 0)
            {
                JsonObject js = new JsonObject();
                js["id"] = id++;        //Éè±¸ID
                js["title"] = MonoSingleton<SDKManager>.Instance().GAME_NAME; ;     //±êÌâ
                js["content"] = contents[i];
                js["delayed"] = leftSeconds; //¶àÉÙÃëºóÍ¨Öª

                MonoSingleton<SDKManager>.Instance().CallAndroid("doNotiferSend", js.ToString());
            }
        }

        dts = Singleton<NotificationMgr>.Instance().CaculateLoopTime(ref contents);
        for (int i = 0; i < dts.Count; i++)
        {
            int leftSeconds = (int)(dts[i] - DateTime.Now).TotalSeconds;
            if (leftSeconds > 0)
            {
                JsonObject js = new JsonObject();
                js["id"] = id++;        //Éè±¸ID
                js["title"] = MonoSingleton<SDKManager>.Instance().GAME_NAME; ;     //±êÌâ
                js["content"] = contents[i]; ;
                js["delayed"] = leftSeconds; //¶àÉÙÃëºóÍ¨Öª

                MonoSingleton<SDKManager>.Instance().CallAndroid("doNotiferSend", js.ToString());
            }
        }
    }


}
