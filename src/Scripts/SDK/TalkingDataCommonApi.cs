/*
 * Analytics facade that only writes each event as one line through Debuger.Log, so nothing appears
 * while Debuger.EnableLog is false. Most methods pass an EventsCausation category plus a key and
 * value to OnEvent. The two purchase methods format their own lines from the goods ID and price.
 */
using cn.sharesdk.unity3d;
using FrameWork;
using UnityEngine;

/// <summary>
/// 数据统计接口（TalkingData）。没有统计 SDK，事件写到日志
/// </summary>
public class TalkingDataCommonApi : MonoSingleton<TalkingDataCommonApi>
{
    /// <summary>
    /// 设备唯一标识
    /// </summary>
    public string DeviceId
    {
        // Read from Unity's SystemInfo on each call; it is not cached here.
        get { return SystemInfo.deviceUniqueIdentifier; }
    }

    private void OnEvent(EventsCausation causation, string key, object value)
    {
        Debuger.Log(string.Format("TalkingData {0} {1}:{2}", causation, key, value));
    }

    public void PlayerClickButtonEvents(string button)
    {
        OnEvent(EventsCausation.游戏相关按钮点击消息, button, 1);
    }

    public void PlayerDailyShareEvents(int itemId, int num, PlatformType platform)
    {
        // The key is the platform name, an underscore and the item ID, with num as the value.
        OnEvent(EventsCausation.每日分享, platform + "_" + itemId, num);
    }

    public void PlayerBossChallengeEvents(int fishId)
    {
        OnEvent(EventsCausation.BOSS房消息, "fish", fishId);
    }

    public void PlayerRegularRoomEvents(int roomId)
    {
        OnEvent(EventsCausation.历练场消息, "room", roomId);
    }

    public void PlayerLuckyPacketEvents(string packet, int num)
    {
        OnEvent(EventsCausation.定点红包消息, packet, num);
    }

    public void PopGameTd(EventsCausation causation, int level)
    {
        OnEvent(causation, "level", level);
    }

    public void SettingOnOffEvents(string setting, bool on)
    {
        OnEvent(EventsCausation.设置开关消息, setting, on);
    }

    public void ChangeEquipmentEvents(int id)
    {
        OnEvent(EventsCausation.更换炮台消息, "gun", id);
    }

    public void PlayerBuyRequestEvents(string orderId, GoodsTemplate goods)
    {
        // goods must not be null, because its ID and Price are read directly.
        Debuger.Log(string.Format("TalkingData pay request {0} goods:{1} price:{2}", orderId, goods.ID, goods.Price));
    }

    public void PlayerBuySucessEvents(GoodsTemplate goods)
    {
        Debuger.Log(string.Format("TalkingData pay success goods:{0} price:{1}", goods.ID, goods.Price));
    }
}
