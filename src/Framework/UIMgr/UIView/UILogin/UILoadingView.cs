/*
 * Runs the startup sequence. Awake registers the prefab, music and UI tables, reads the settings
 * and then starts InitGame, in some test builds only after a channel input dialog. InitGame fills
 * in the publishing notice, runs Creator to build the core singletons one frame apart and hides
 * the splash. LoadingGame then checks the network, loads the Login scene and chains version check,
 * config hot-fix, language reload and texture hot-fix before EnterNextScene. m_startTime is shared
 * by both one-second waits.
 */
using FrameWork;
using System;
using System.Collections;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// 加载游戏设置和基础预制件
/// </summary>
public class UILoadingView : UIView
{
    /// <summary>
    /// Set in Awake so the splash stays up at least one second; reset after the splash is hidden so
    /// the scene switch waits a further second from that point.
    /// </summary>
    private float m_startTime;
    private UILabel publishInfo;
    private UILabel health;

    protected override void Awake()
    {
        base.Awake();

        publishInfo = transform.FindChild("PanelLoading/PublishInfo").GetComponent<UILabel>();

        health = transform.FindChild("PanelLoading/HealthGame").GetComponent<UILabel>();

        m_startTime = Time.time;

        TimeDebug.openTime = Time.time;

        TimeDebug.Log("进入游戏，开始加载游戏设置和基础预制件，时间：{0}");

        // Saves the debug toggle as off on every launch.
        Singleton<SetMgr>.Instance().SaveToggleDB(Toggle.debug, false);

        PrefabDefine.Register();

        MusicDefine.Register();

        UIDefine.Register();

        MonoSingleton<SDKManager>.Instance();

        Define.ReadDefineConfigAndSetting();

        Singleton<Localization>.Instance();

        //本地配置网络CDN
        if (!Define.ReadLocalCDN && (MonoSingleton<SDKManager>.Instance().IsTest || MonoSingleton<SDKManager>.Instance().IsQA)
                    && (Define.VERSION_TYPE == VersionType.Debug || Define.VERSION_TYPE == VersionType.Alpha))
        {
            // Applies only when no local CDN is configured, the SDK is in test or QA mode and the
            // build is Debug or Alpha. InitGame then starts only from the channel input dialog's
            // callback.
            MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UICHANNELINPUT).GetComponent<UIChannelInput>().Init(() =>
            {
                StartCoroutine(InitGame());
            });
        }
        else
        {
            StartCoroutine(InitGame());
        }
    }

    #region 初始化游戏
    private IEnumerator InitGame()
    {
        // Publishing info is shown only for the Chinese language file. The decrypted copy in the
        // hot-fix config folder is used when present, and the built-in Json/PublishInfo resource
        // otherwise.
        if (Define.LAUGUAGEFILE == "Language_zh")
        {
            string filePath = HotFix.GetDataPath(FIX_TYPE.config) + "source/" + "TYDBYENPublishInfo.json";
            string jsPublishInfoAll = string.Empty;
            if (File.Exists(filePath))
            {
                StreamReader sr = new StreamReader(filePath);
                jsPublishInfoAll = Singleton<SecurityUtils>.Instance().Decrypto(sr.ReadToEnd());
                sr.Close();
            }
            else
            {
                TextAsset ta = Resources.Load<TextAsset>("Json/PublishInfo");
                if (ta != null)
                {
                    jsPublishInfoAll = ta.text;
                }
            }
            SimpleJson.JsonObject joPublishInfoAll = (SimpleJson.JsonObject)SimpleJson.SimpleJson.DeserializeObject(jsPublishInfoAll);
            publishInfo.text = string.Empty;
            // Uses the first entry whose appName equals the SDK's GAME_NAME as the five format
            // arguments; if no entry matches, the label stays empty.
            foreach (SimpleJson.JsonObject subGo in joPublishInfoAll.Values)
            {
                if (!subGo.GetString("appName", string.Empty).Equals(MonoSingleton<SDKManager>.Instance().GAME_NAME))
                {
                    continue;
                }
                publishInfo.text = string.Format(Localization.Get("TEXT_PUBLISH"), subGo.GetString("copyrightOwner", string.Empty), subGo.GetString("publishingUnit", string.Empty), subGo.GetString("approvalNumber", string.Empty), subGo.GetString("publicationNumber", string.Empty), subGo.GetString("recordNumber", string.Empty));
                break;
            }
        }

        health.text = "TEXT_HEALTH";

        // LoadingGame runs only after Creator has finished, so the network and main singletons
        // exist before the scene load and version check.
        yield return StartCoroutine(Creator());

        LoadingGame();
    }

    private IEnumerator Creator()
    {
        // Each singleton is created on its own frame, with WaitForEndOfFrame between steps, to
        // spread the start-up cost.
        MonoSingleton<Loom>.Instance();

        yield return new WaitForEndOfFrame();

        MonoSingleton<NetMgr>.Instance();

        yield return new WaitForEndOfFrame();

        MonoSingleton<Main>.Instance();

        yield return new WaitForEndOfFrame();

        MonoSingleton<Net>.Instance();

        yield return new WaitForEndOfFrame();

        Singleton<SensitiveWordMgr>.Instance().LoadWordFile(Resources.Load<TextAsset>("SensitiveWord").text);

        yield return new WaitForEndOfFrame();

        MusicMngr.Instance();

        yield return new WaitForEndOfFrame();

        MonoSingleton<TalkingDataCommonApi>.Instance();

        yield return new WaitForEndOfFrame();

        MonoSingleton<DevelopTool.FPSControllor>.Instance();

        // Holds until at least one second has passed since Awake before the splash view is hidden.
        yield return new WaitUntil(() =>
        {
            //延迟1秒关闭启动界面，保证能显示出配置中的启动图片
            return Time.time - m_startTime >= 1.0f;
        });

        m_startTime = Time.time;

        MonoSingleton<AndroidPushNotification>.Instance();

        MonoSingleton<SDKManager>.Instance().CallAndroid("hideSplashView");
    }
    #endregion

    #region 加载游戏
    private void LoadingGame()
    {
        TimeDebug.Log("开始加载场景，时间：{0}");

        // With no network a one-button popup is shown; its callback quits the app except in Cptest
        // builds, and nothing else is loaded.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            PopObj po = new PopObj()
            {
                Type = PopType.Button1PopView,
                TextKey = "TEXT_CHECK_VERSION_COUS_NOT_NET",
                CallBack = (obj) => { if (Define.VERSION_TYPE != VersionType.Cptest) Application.Quit(); }
            };
            Singleton<UIPopsMgr>.Instance().CreatePop(po);
        }
        else
        {
            MonoSingleton<SceneLoadManager>.Instance().LoadScene("Login", null);
            // The config hot-fix starts after the version check succeeds. Its completion callback
            // reloads the language file and starts the texture hot-fix, whose completion calls
            // EnterNextScene.
            MonoSingleton<ResourceMgr>.Instance().CheckVersion(() =>
            {
                HotFix.CreateHotFix("CONFIG_HOTFIX", FIX_TYPE.config, false, true, false, 5, (string fileName) =>
                {
                    // The file-name predicate is false for names containing SensitiveWord, the
                    // language file name, TYDBYEN or UserAgreement.
                    return !fileName.Contains("SensitiveWord") && !fileName.Contains(Define.LAUGUAGEFILE) && !fileName.Contains("TYDBYEN") && !fileName.Contains("UserAgreement");
                }, () =>
                {
                    string langFile = HotFix.GetDataPath(FIX_TYPE.config) + "source" + "/" + Define.LAUGUAGEFILE + ".json";
                    if (File.Exists(langFile))
                    {
                        StreamReader sr = new StreamReader(langFile);
                        Localization.LoadCSV(Encoding.UTF8.GetBytes(sr.ReadToEnd()));
                        sr.Close();
                    }
                    HotFix.CreateHotFix("TEXTURE_HOTFIX", FIX_TYPE.texture, false, true, false, 5, null, EnterNextScene, null);
                }, "listDate");
                // Started in the same callback as the config hot-fix, without waiting for it to
                // finish.
                HotFix.CreateHotFix("ACTIVE_HOTFIX", FIX_TYPE.active, true);
            });
        }
    }

    private void EnterNextScene()
    {
        StartCoroutine(IEnterNextScene());
    }

    private IEnumerator IEnterNextScene()
    {
        // Waits until one second after the splash was hidden, since m_startTime was reset at the
        // end of Creator.
        yield return new WaitUntil(() =>
        {
            return Time.time - m_startTime >= 1.0f;
        });

        MonoSingleton<SceneLoadManager>.Instance().ReadyEnterNextScene();
    }
    #endregion
}
