/*
 * Sets up ShareSDK with per-platform keys, sends shares, and turns a successful image share into a
 * reward request to the game server. SharePlatform enters TryShareMessage, which records the
 * content type and platform in fields and hands a content table to ShareSDK. The SDK later calls
 * ShareResultHandler, which reads those fields to choose between RequestShare and a plain success
 * pop. The server reply reaches ResponseShareData. PushShareAwardData shows the awards for a share
 * template id and reports them with the recorded platform.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using FrameWork;
using cn.sharesdk.unity3d;

public class ShareSdkUtils : MonoSingleton<ShareSdkUtils>
{
    /// <summary>
    /// Maps each configured PlatformType to its display name. It is filled in Awake, and
    /// GetHashTable returns this same table, so callers see and can change it.
    /// </summary>
    Hashtable m_platformHash = new Hashtable();
    //===========================================================
    Transform m_transform;
    Transform m_root;
    Transform m_trans;
    //===========================================================
    ContentType m_contentType;
    /// <summary>
    /// Together with m_contentType, holds the last share's settings until its asynchronous result
    /// arrives. A second share sent before that result overwrites both.
    /// </summary>
    PlatformType m_platformType;
    protected override void Init()
    {
        // 使用SDK之前必须先调用ShareSDK.open(appKey)完成初始化,
        // appKey为分享到各个平台的认证信息。
        // 拉拽“ShareSdk”组件到场景里面，用于初始化ShareSDK。
        // 具体参考应用集成文档。
        // 拉拽“ClientCallback”组件到场景里面，用于接收ShareSDK
        // 客户端分享的结果。具体参考应用集成文档的客户端接入步骤。
        GameObject obj = new GameObject("ShareSdk");
        obj.AddComponent<ShareSDK>();
        // The name passed here matches the GameObject created above, so the SDK's callback
        // messages reach that object; renaming one requires renaming the other.
        ShareSDK.setCallbackObjectName("ShareSdk");
        //========================================
        DontDestroyOnLoad(obj);
    }
    /// <summary>
    /// Takes the singleton slot only if it is empty, so a later duplicate does not replace the
    /// first, though the duplicate still runs the SDK setup below.
    /// </summary>
    void Awake()
    {
        //===========================================================
        //===========================================================
        if (MonoSingleton<ShareSdkUtils>._instance == null)
            MonoSingleton<ShareSdkUtils>._instance = this;
        m_transform = transform;
        //===========================================================
        //===========================================================

        // 使用SDK之前必须先调用ShareSDK.open(appKey)完成初始化,
        // appKey为分享到各个平台的认证信息。
        // 拉拽“ShareSdk”组件到场景里面，用于初始化ShareSDK。
        // 具体参考应用集成文档。
        // 拉拽“ClientCallback”组件到场景里面，用于接收ShareSDK
        // 客户端分享的结果。具体参考应用集成文档的客户端接入步骤。
        //===========================================================
        ShareSDK.open("YOUR_SHARESDK_APP_KEY");

        //~~~~新浪微博 ~~~~~
        Hashtable sinaWeiboConf = new Hashtable();
        sinaWeiboConf.Add("app_key", "YOUR_WEIBO_APP_KEY");
        sinaWeiboConf.Add("app_secret",
                "YOUR_WEIBO_APP_SECRET");
        sinaWeiboConf.Add("redirect_uri",
                "https://api.weibo.com/oauth2/default.html");
        ShareSDK.setPlatformConfig(PlatformType.SinaWeibo, sinaWeiboConf);

        // ~~~~微信朋友圈 ~~~~~
        Hashtable wechatConf = new Hashtable();
        wechatConf.Add("app_id",
                "YOUR_WECHAT_APP_ID");
        ShareSDK.setPlatformConfig(PlatformType.WeChatMoments, wechatConf);
        //    // ~~~~微信好友 ~~~~~
        Hashtable WechatLf = new Hashtable();
        WechatLf.Add("app_id", "YOUR_WECHAT_APP_ID");
        WechatLf.Add("app_secret", "YOUR_WECHAT_APP_SECRET");
        ShareSDK.setPlatformConfig(PlatformType.WeChat, WechatLf);
        //    //~~~~QQ ~~~~~
        Hashtable qqConf = new Hashtable();
        qqConf.Add("app_id", "YOUR_QQ_APP_ID");
        ShareSDK.setPlatformConfig(PlatformType.QQ, qqConf);

        m_platformHash.Add(PlatformType.WeChat, "微信");
        m_platformHash.Add(PlatformType.QQ, "QQ");
        m_platformHash.Add(PlatformType.WeChatMoments, "朋友圈");
        m_platformHash.Add(PlatformType.SinaWeibo, "新浪微博");
    }
    public Hashtable GetHashTable
    {
        get
        {
            return m_platformHash;
        }
    }

    public void CurrentScreenImage()
    {
    }
    /// <summary>
    /// Coroutine that saves a full-screen JPG to the same Screenshot.jpg path that TryShareMessage
    /// attaches, then sends UINotify_Switch_ScreentView with true.
    /// </summary>
    IEnumerator CaptureScreenshot()
    {
        StopCoroutine("CaptureScreenshot");

        // Covers the full screen: on a 1920x1080 display the rect is x 0, y 0, width 1920 and
        // height 1080.
        Rect rect = new Rect(Screen.width * 0f, Screen.height * 0, Screen.width * 5 / 5f, Screen.height * 5 / 5f);
        //
        // Create a texture the size of the screen, RGB24 format
        int width = (int)rect.width;
        int height = (int)rect.height;
        var tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        //
        // Wait for screen rendering to complete
        yield return new WaitForEndOfFrame();
        //
        // Read screen contents into the texture
        tex.ReadPixels(rect, 0, 0);
        tex.Apply();
        //
        // Encode texture into JPG
        var bytes = tex.EncodeToJPG();
        //
        // save to file
        string filename = Application.persistentDataPath + "/Screenshot.jpg";
        // A failed write is only logged; the capture log and the notify below still run.
        try
        {
            System.IO.File.WriteAllBytes(filename, bytes);
        }
        catch (Exception ex)
        {
            Debuger.Log("ex==" + ex);
        }
        Debuger.Log(string.Format("截屏了一张图片: {0}", filename));
        GameMgr.Instance().Notify(FrameWork.UIGameMsgType.UINotify_Switch_ScreentView, true);
    }
    public void SharePlatform(cn.sharesdk.unity3d.PlatformType type, string messge, ContentType messageType)
    {
        TryShareMessage(type, messge, messageType, ShareResultHandler);
    }
    void TryShareMessage(PlatformType type, string text, ContentType messageType, ShareResultEvent ShareResultHandler)
    {
        // Uses the same path CaptureScreenshot writes. The image key is added only if this file
        // exists at the moment the content is built.
        string fileName = Application.persistentDataPath + "/Screenshot.jpg";
        m_contentType = messageType;
        m_platformType = type;
        // For image shares, the Resources texture named Screenshot overwrites the file, so the
        // picture shared is that asset and not an earlier capture. If the asset is missing or is
        // not a Texture2D, the cast gives null and EncodeToJPG throws.
        if (messageType == ContentType.IMAGE)
        {
            Texture2D img = Resources.Load("Screenshot") as Texture2D;
            System.IO.File.WriteAllBytes(fileName, img.EncodeToJPG());

            NGUIDebug.Log(string.Format("拷贝一张图片: {0}", fileName));
        }
        Hashtable content = new Hashtable();
        // Weibo gets ShareURL appended directly to the text, with no separator.
        if (type == PlatformType.SinaWeibo)
        {
            content["content"] = text + ShareURL;

            content["type"] = Convert.ToString(ContentType.IMAGE);
        }
        else
        {
            content["content"] = text;
            content["type"] = Convert.ToString((int)messageType);
        }
        if (System.IO.File.Exists(fileName))
            content["image"] = fileName;
        content["title"] = Localization.Get("GAMENAME");
        content["url"] = ShareURL;
        // Because this line runs after the branch, the numeric messageType is the type value sent
        // for every platform, replacing the one set above.
        content["type"] = Convert.ToString((int)messageType);
        content["description"] = "示例游戏工作室";
        content["disableSSOWhenAuthorize"] = false;
        ShareResultEvent shareResultEvent = new ShareResultEvent(ShareResultHandler.Invoke);
        ShareSDK.shareContent(type, content, shareResultEvent);
    }
    /// <summary>
    /// ShareSDK calls this with the outcome. States other than success, fail and cancel are
    /// ignored.
    /// </summary>
    void ShareResultHandler(ResponseState state, PlatformType type, Hashtable shareInfo, Hashtable error, bool end)
    {
        if (state == ResponseState.success)
        {
            NGUIDebug.Log("分享成功");
            NGUIDebug.Log(ShareMiniJSON.jsonEncode(shareInfo));
            // A UI Root object must exist on every success. ShareView(Clone) is dereferenced only
            // for image shares, because && stops at the content-type test otherwise.
            Transform ui_root = GameObject.Find("UI Root").transform;
            Transform ShareView = ui_root.FindChild("ShareView(Clone)");
            // A reward is requested only for an image share made while the share view is still
            // active; every other success just shows ShareSucess.
            if (m_contentType == ContentType.IMAGE && ShareView.gameObject.activeInHierarchy)
            {
                RequestShare(type);
            }
            else
            {
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("ShareSucess");
            }
        }
        else if (state == ResponseState.fail)
        {
            NGUIDebug.Log("fail! error code = " + error["error_code"]
                    + "; error msg = " + error["error_msg"]);
        }
        else if (state == ResponseState.cancel)
        {
            NGUIDebug.Log("分享取消 !");
        }
    }
    /// <summary>
    /// Sends the uid, the platform as a number and the device id with the share request;
    /// ResponseShareData handles the reply.
    /// </summary>
    public void RequestShare(PlatformType type)//发送请求分享
    {
        Player player = GameMgr.Instance().Self;
        SimpleJson.JsonObject js = new SimpleJson.JsonObject();
        js["uid"] = player.Uid;
        js["platformType"] = (int)type;
        js["deviceID"] = MonoSingleton<TalkingDataCommonApi>.Instance().DeviceId;
        Debuger.Log("Send Share to Server" + js);
        MonoSingleton<Net>.Instance().Request(RequestPro.share, js, ResponseShareData, true, true, string.Empty, null, 60f);
    }
    void ResponseShareData(SimpleJson.JsonObject msg)
    {
        Debuger.Log("显示领取数据" + msg);
        share share = new share(msg);
        // Any result other than -2 or 0, for example 1, shows ShareFail.
        if (share.result == -2)
            //已经领取过奖励了
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("DEVICE_ALREADY_GET");
        else if (share.result == 0)
            //领取奖励成功
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("ShareSucess");
        else
            //领取失败
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("ShareFail");

    }

    public string ShareURL
    {
        get
        {
            return "http://www.share-demo.example";
        }
    }
    /// <summary>
    /// 来接收打开应用前置票模板id
    /// </summary>

    public void PushShareAwardData(int templateId)
    {
        SimpleJson.JsonArray array = new SimpleJson.JsonArray();
        // An unknown template id returns before any pop, event or notify.
        bool isin = TemplateMgr<ShareTemplateMgr, ShareTemplate>.Dic.CheckID(templateId);
        if (isin == false)
        {
            return;
        }
        ShareTemplate mtemlate = TemplateMgr<ShareTemplateMgr, ShareTemplate>.Dic[templateId];
        // Each award item needs a matching ItemTemplate id. The event records the platform from
        // the last TryShareMessage call.
        List<Item> list = mtemlate.AwardList; foreach (Item item in list)
        {
            SimpleJson.JsonObject js = new SimpleJson.JsonObject();
            ItemTemplate template = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[item.ItemTemplateId];
            js["Id"] = template.TemplateId;
            js["nums"] = item.Num;
            js["type"] = "share";
            array.Add(js);
            Debuger.Log(js);
            MonoSingleton<TalkingDataCommonApi>.Instance().PlayerDailyShareEvents(template.TemplateId, item.Num, m_platformType);
        }
        Singleton<UIPopsMgr>.Instance().CreateAwardPop(list, null);
        Utils.Notify(UIGameMsgType.UINotify_Refresh_Share, templateId);
    }
}
