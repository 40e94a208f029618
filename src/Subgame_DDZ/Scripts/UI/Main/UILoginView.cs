/*
 * The first screen after launch: it prepares a hidden loading bar, loads saved accounts and fills
 * in version and channel labels. It also downloads the notice and marquee JSON into NetMgr. When a
 * UINotify_Load_Scene message arrives, OnLoad starts the main-menu scene load once, and Update
 * moves the bar forward until the load reports 0.9, then hands over to the next scene. The static
 * flags are shared by every instance and checked each frame.
 */
using FrameWork;
using MiniJSON;
using SimpleJson;
using System.Collections;
using System.Text;
using UnityEngine;

[AddComponentMenu("Game/UILoginView")]
public class UILoginView : UIView
{
    private UILoadScene loadingSlider;

    //是否有seqid错误
    public static bool CanNotConnect = false;
    private int m_debugIndex;
    //是否已经开始加载场景
    private static bool m_startloading = false;

	//UILoginView是游戏打开后第一个UI界面
    protected override void Awake()
    {
        base.Awake();
		
        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Popup_Login_View,false);
        // Created up front and hidden so that OnLoad only has to show it.
        loadingSlider = MonoSingleton<UIMgr>.Instance().LoadUI(EN_UI_TYPE.LOADSCENE).GetComponent<UILoadScene>();
   
        loadingSlider.SetPress(0, null);
        
        Utils.SetActive(loadingSlider, false);

        m_debugIndex = 0;

        // Saved accounts are loaded here, before the login popup builds its account list from
        // AccountMgr.
        Singleton<AccountMgr>.Instance().LoadFromDB();

        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Load_Scene, this, OnLoad);

        MonoSingleton<UIMgr>.Instance().ShowGameManager();
    }

    private void Start()
    {
        GameObject go;
        go = transform.FindChild("info/VersionLb").gameObject;
        go.GetComponent<UILabel>().text = string.Format("版本:{0}", Define.VERSION);
        go = transform.FindChild("info/ChannelLb").gameObject;
        go.GetComponent<UILabel>().text = MonoSingleton<SDKManager>.Instance().ChannelID.ToString();
        go = transform.FindChild("info/V").gameObject;
        go.GetComponent<UILabel>().text = Define.CODE;
        // The info block is shown only when appraisal mode is off and the language file is
        // Language_zh.
        Utils.SetActive(transform.FindChild("info"), !Singleton<VersionSwitch>.Instance().OpenAppraisal && Define.LAUGUAGEFILE == "Language_zh");
        MusicMngr.Instance().PlayBGM(EN_MUSIC_TYPE.MUSIC_BG_DENGLU, true);
        CheckPlatform();

		StartCoroutine(GetNotice());
	}

    private void CheckPlatform()
    {
		// Nothing is raised while the view is inactive or a scene load is already running.
		if (!gameObject.activeInHierarchy || m_startloading)
            return;
        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Popup_Login_View, null);
		return;
    }

    private void OnEnable()
    {
        m_startloading = false;
    }

    void OnLoad(object obj)
    {
        //防止多次加载场景
        //如果这里不加判断，在加载过程中，会发送多次UINotify_Load_Scene消息，这样會调用多次m_async.allowSceneActivation
        //导致在手机环境下，从非post登录（如DeviceID，账号登录）跳转时iphone有可能直接卡住（安卓没事，特别奇怪）
        if (m_startloading)
            return;

        // Set before the load starts, so any repeated UINotify_Load_Scene during loading returns
        // early.
        m_startloading = true;

		Utils.SetActive(loadingSlider, true);
        // The bar restarts at 0.25, then Update raises it.
        loadingSlider.SetPress(0.25f, null);
        MonoSingleton<SceneLoadManager>.Instance().LoadScene("MainMenu", null);
    }


    private void Update()
    {
		if (CanNotConnect)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_SERVER_CONNNECT_ERROR");
            MonoSingleton<Main>.Instance().GameStatus = GameStatus.GameStatus_AccountUnLogin;
            CanNotConnect = false;
        }

        if (m_startloading)
        {
            if(MonoSingleton<SceneLoadManager>.Instance().GetCurAsync == null)
            {
                NGUIDebug.Log("UILogin view m_async null !");
                return;
            }

            // Below 0.9 the bar gains 0.05 per frame, capped at 0.5; from 0.25 it reaches the cap
            // after five frames.
            if (MonoSingleton<SceneLoadManager>.Instance().GetCurAsync.progress < 0.9f)
            {
                loadingSlider.SetPress(Mathf.Clamp(loadingSlider.CurrentValue + 0.05f, 0f, 0.5f), null);
            }
            else
            {
                FrameWork.TimeDebug.Log("准备进入游戏主场景，时间：{0}");
                
                // Clearing the flag afterwards stops Update from calling this again.
                MonoSingleton<SceneLoadManager>.Instance().ReadyEnterNextScene(null);
                m_startloading = false;

            }
        }
    }


	private IEnumerator GetNotice()
	{
		StopCoroutine("GetNotice");

		NGUIDebug.Log("noticeURL：" + ResourceMgr.ResourceNoticeURL);
		NGUIDebug.Log("pmdURL：" + ResourceMgr.ResourcePMDURL);

		// The two downloads run one after the other; the marquee request runs even if the notice
		// request failed.
		WWW www = new WWW(ResourceMgr.ResourceNoticeURL);
		yield return www;
		if ( null == www.error && !string.IsNullOrEmpty(www.text))
		{
			// Only a response with no error and non-empty text is parsed, decoded as UTF-8 into a
			// JsonObject.
			MonoSingleton<NetMgr>.Instance().AnnouceJson = SimpleJson.SimpleJson.DeserializeObject<SimpleJson.JsonObject>(Encoding.UTF8.GetString(www.bytes));
			NGUIDebug.Log("noticeInfo：" + MonoSingleton<NetMgr>.Instance().AnnouceJson);

		}

		//UIPaoMaDeng
		WWW pmd = new WWW(ResourceMgr.ResourcePMDURL);
		yield return pmd;
		if (null == pmd.error && !string.IsNullOrEmpty(pmd.text))
		{
			MonoSingleton<NetMgr>.Instance().PaoMaDengJson = SimpleJson.SimpleJson.DeserializeObject<SimpleJson.JsonObject>(Encoding.UTF8.GetString(pmd.bytes));
			NGUIDebug.Log("pmdInfo：" + MonoSingleton<NetMgr>.Instance().PaoMaDengJson);
		}


	}


}
