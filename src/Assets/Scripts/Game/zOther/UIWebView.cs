/*
 * Hosts a UniWebView page inside a popup. Init creates the web view if needed. It then either
 * loads a given URL directly (normalurl) or first asks the server for a page token through
 * OnGetPagePermission, after which OnReturnToken builds the URL in LoadView. LoadView subscribes
 * the load, close, inset and message handlers. OnTurnOff stops, hides, unsubscribes and destroys
 * the web view, then deactivates the popup. Insets come from the static m_insert computed in
 * Awake, so the page stays clear of a top strip and any letterbox bars.
 */
using UnityEngine;
using System.Text;
using FrameWork;

public class UIWebView : MonoBehaviour
{
    private Transform m_TurnOff;
    private Transform m_page;
    private UniWebView m_webView;
    private string m_url;
    private string m_reqId;
    private PageType m_type;

    void Awake()
    {
        m_TurnOff = transform.FindChild("turnOff");
        Utils.OnClick(m_TurnOff, OnTurnOff, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        // Reserves 53 design-space units at the top; the other edges get only the letterbox
        // margins.
        CalculeInsert(53, 0, 0, 0);
    }

    /// <summary>
    /// Static, so all instances share the most recently computed insets.
    /// </summary>
    private static Insert m_insert= new Insert();
    private void LoadView(string token)
    {
        NGUIDebug.Log(" Time :" + Time.time);
        //type:web类型 token：请求参数 requestId：请求id
        if (m_type != PageType.normalurl)
        {
            switch (m_type)
            {
                case PageType.active:
                    // The active page also receives the request id sent with the permission
                    // request and a fixed 1280 by 760 size.
                    m_url = string.Format(FrameWork.Define.EXCHANGE_WEB + "/{0}?token={1}&requestId={2}&w={3}&h={4}", m_type.ToString(), token, m_reqId, 1280, 760);
                    break;
                case PageType.exchange:
                    m_url = string.Format(FrameWork.Define.EXCHANGE_WEB + "/{0}?token={1}", m_type.ToString(), token);
                    break;
            }
        }
        NGUIDebug.Log(m_type.ToString());
        // When the popup is inactive, the URL is built but nothing is loaded or shown.
        if (gameObject.activeInHierarchy)
        {
            // Handlers added here are removed in OnTurnOff before the web view is destroyed.
            m_webView.OnLoadComplete += OnLoadComplete;
            m_webView.OnWebViewShouldClose += OnWebViewShouldClose;
            m_webView.InsetsForScreenOreitation += this.InsetsForScreenOreitation;
            m_webView.OnReceivedMessage += OnReceivedMessage;
            m_webView.SetShowSpinnerWhenLoading(true);
            m_webView.url = m_url;
            NGUIDebug.Log("start show");
            m_webView.Load();
            m_webView.Show();
        }
    }

    //计算偏移,因为switch后坐标要重新计算
    private void CalculeInsert(int top, int left, int bottom, int right)
    {
        float realScreen_w = Screen.width;
        float realscreen_h = Screen.height;

        float designScreen_w = FrameWork.Define.SCREEN_WIDTH;
        float designScreen_h = FrameWork.Define.SCREEN_HEIGHT;

        float fixSpace_x = 0;
        float fixSpace_y = 0;
        float display_w_rate = 1;//实际显示区域
        float display_h_rate = 1;

        // Compares aspect ratios. A design wider than the screen leaves bars top and bottom, a
        // narrower one leaves bars left and right, and equal ratios leave none. For example, with
        // a 1280x720 design size on a 1024x768 screen, display_h_rate = 576/768 = 0.75 and
        // fixSpace_y = 0.125.
        if (designScreen_w / designScreen_h > realScreen_w / realscreen_h)
        {
            display_w_rate = 1;
            display_h_rate = (designScreen_h * realScreen_w / designScreen_w) / realscreen_h;
            fixSpace_y = (1 - display_h_rate) / 2;
        }
        else if (designScreen_w / designScreen_h < realScreen_w / realscreen_h)
        {
            display_h_rate = 1;
            display_w_rate = (designScreen_w * realscreen_h / designScreen_h) / realScreen_w;
            fixSpace_x = (1 - display_w_rate) / 2;
        }
        // Fractions are turned into pixels using the UniWebViewHelper sizes, not the Screen sizes.
        int fixSpace_xPix = (int)(fixSpace_x * UniWebViewHelper.screenWidth);
        int fixSpace_yPix = (int)(fixSpace_y * UniWebViewHelper.screenHeight);

        // The top value is scaled to the shown area. In the example above with a 768-pixel height,
        // 53 gives (53/720)*0.75*768, about 42 pixels, which plus the 96-pixel bar makes a top
        // inset of 138.
        int inset_top = (int)((top / designScreen_h) * display_h_rate * UniWebViewHelper.screenHeight);

        m_insert.topInset = fixSpace_yPix + inset_top;
        m_insert.bottomInset = fixSpace_yPix;
        m_insert.leftInset = fixSpace_xPix;
        m_insert.rightInset = fixSpace_xPix;
        NGUIDebug.Log(string.Format(" =top = {0}  bottom ={1}  left = {2}   right = {3}", m_insert.topInset, m_insert.bottomInset, m_insert.leftInset, m_insert.rightInset));
    }

    void OnTurnOff(GameObject turn)
    {
        if (m_webView != null)
        {
            m_webView.Stop();
            m_webView.Hide();
            m_webView.OnLoadComplete -= OnLoadComplete;
            m_webView.OnWebViewShouldClose -= OnWebViewShouldClose;
            m_webView.InsetsForScreenOreitation -= this.InsetsForScreenOreitation;
            m_webView.OnReceivedMessage -= OnReceivedMessage;

            // m_webView is not cleared here, but once Unity destroys the object it compares equal
            // to null, so a later Init creates a new one.
            Destroy(m_webView.gameObject);
        }
        transform.gameObject.SetActive(false);
    }

    //初始化请求token
    public void Init(PageType type, string url = "")
    {
        // Each Init adds one back-stack entry that closes the page.
        MonoSingleton<BackEventMgr>.Instance().PushStack(transform, obj =>
        {
            OnTurnOff(null);
        });
        m_type = type;
        if (m_webView == null)
            m_webView = new GameObject("webview").AddComponent<UniWebView>();

        // Non-direct pages need a server token before anything loads.
        if (m_type != PageType.normalurl)
        {
            OnGetPagePermission();
        }
        else
        {
            m_url = url;
            LoadView(string.Empty);
        }

    }

    //获取请求token以及重定向的申请
    private void OnGetPagePermission()
    {
        SimpleJson.JsonObject request = new SimpleJson.JsonObject();
        request["pageID"] = (int)m_type;
        // OnGetRequestId also stores the id in m_reqId, which the active page URL reuses.
        request["requestID"] = OnGetRequestId();
        Debuger.Log(request.ToString());
        MonoSingleton<Net>.Instance().Request(RequestPro.GetPagePermission, request, OnReturnToken, true, true, string.Empty, null, 60f);
    }

    private string OnGetRequestId()
    {
        StringBuilder StrBuilder = new StringBuilder(MonoSingleton<TalkingDataCommonApi>.Instance().DeviceId);
        // The id is the device id, an underscore, then Clock.TIMERequestId.
        StrBuilder.Append("_" + Clock.TIMERequestId);
        Debuger.Log("m_reqId : " + StrBuilder.ToString());
        return m_reqId = StrBuilder.ToString();
    }

    //return token
    private void OnReturnToken(SimpleJson.JsonObject result)
    {
        GetPagePermission permission = new GetPagePermission(result);
        // A failed parse or an empty token shows a not-open tip and tears the view down.
        if (!permission.AnalysisDone || string.IsNullOrEmpty(permission.token))
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_ACTIVITY_NOT_OPEN");
            OnTurnOff(null);
            return;
        }
        LoadView(permission.token);
    }

    private UniWebViewEdgeInsets InsetsForScreenOreitation(UniWebView webView, UniWebViewOrientation orientation)
    {
        // Returns the same insets for every orientation.
        return new UniWebViewEdgeInsets(m_insert.topInset, m_insert.leftInset, m_insert.bottomInset, m_insert.rightInset);
    }

    private void OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
    {
        NGUIDebug.Log("MessageFormWebView" + message.rawMessage);
        if (webView != null)
            if (message.path.Equals("webToClient") && message.args.ContainsKey("message"))
            {
                string msg = message.args["message"];
                if (!string.IsNullOrEmpty(msg))
                {
                    try
                    {
                        // The message text must name a UIGameMsgType member; a bad name or a bad
                        // paramsBool value throws, and the empty catch drops it.
                        FrameWork.UIGameMsgType type = (FrameWork.UIGameMsgType)System.Enum.Parse(typeof(FrameWork.UIGameMsgType), msg);
                        // At most one parameter is passed, checked in this order: paramsBool, then
                        // paramsInt, then paramsString.
                        if (message.args.ContainsKey("paramsBool"))
                        {
                            Utils.Notify(type, System.Convert.ToBoolean(message.args["paramsBool"]));
                        }
                        else if (message.args.ContainsKey("paramsInt"))
                        {
                            Utils.Notify(type, Utils.TryParseInt(message.args["paramsInt"]));
                        }
                        else if (message.args.ContainsKey("paramsString"))
                        {
                            Utils.Notify(type, message.args["paramsString"]);
                        }
                        else
                        {
                            Utils.Notify(type);
                        }
                    }
                    catch
                    {
                    }
                    finally
                    {
                        // Any non-empty message closes the page, whether or not it was dispatched.
                        OnTurnOff(null);
                    }
                }
            }
    }

    private bool OnWebViewShouldClose(UniWebView webView)
    {
        // Adds another back-stack entry each time it is called.
        MonoSingleton<BackEventMgr>.Instance().PushStack(transform, o =>
        {
            OnTurnOff(null);
        });
        // Returns true only for the web view this popup owns, after hiding the popup.
        if (webView == m_webView)
        {
            transform.gameObject.SetActive(false);
            return true;
        }

        return false;
    }

    private void OnLoadComplete(UniWebView webView, bool success, string errorMessage)
    {//web加载完毕
        NGUIDebug.Log("OnLoadComplete Time :" + Time.time);
    }
    void OnApplicationPause()
    {
        // Whenever Unity sends the pause message, the web view is torn down and must be opened
        // again through Init.
        OnTurnOff(gameObject);
    }
}
