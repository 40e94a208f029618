// Stands in for UniWebView. There is no web view here: Load writes the address it was given to the log and
// answers, on the next frame, through OnLoadComplete with success false; Show, Hide and Stop change nothing
// on screen; no page ever sends a message or asks to close. UniWebViewHelper gives the screen size.
using System.Collections.Generic;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
    public delegate bool WebViewShouldCloseDelegate(UniWebView webView);
    public delegate UniWebViewEdgeInsets InsetsForScreenOreitationDelegate(UniWebView webView, UniWebViewOrientation orientation);
    public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);

    public event LoadCompleteDelegate OnLoadComplete;
#pragma warning disable 67 // no page here ever asks to close, asks for insets or sends a message
    public event WebViewShouldCloseDelegate OnWebViewShouldClose;
    public event InsetsForScreenOreitationDelegate InsetsForScreenOreitation;
    public event ReceivedMessageDelegate OnReceivedMessage;
#pragma warning restore 67

    public string url;

    bool m_loading;

    public void SetShowSpinnerWhenLoading(bool show)
    {
    }

    public void Load()
    {
        Debug.Log("UniWebView: no web view here to load " + url);
        m_loading = true;
    }

    public void Show()
    {
    }

    public void Hide()
    {
    }

    public void Stop()
    {
        m_loading = false;
    }

    void Update()
    {
        if (m_loading)
        {
            m_loading = false;
            if (OnLoadComplete != null)
            {
                OnLoadComplete(this, false, "no web view is available");
            }
        }
    }
}

// UniWebView's own enum (a copy of it stood in the game's PropertyDefine.cs; it lives here, where the plug-in can name it)
public enum UniWebViewOrientation
{
    Portrait,
    LandScape
}

public struct UniWebViewEdgeInsets
{
    public int top;
    public int left;
    public int bottom;
    public int right;

    public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
    {
        top = aTop;
        left = aLeft;
        bottom = aBottom;
        right = aRight;
    }
}

public struct UniWebViewMessage
{
    public string rawMessage;
    public string path;
    public Dictionary<string, string> args;
}

public static class UniWebViewHelper
{
    public static int screenWidth
    {
        get { return Screen.width; }
    }

    public static int screenHeight
    {
        get { return Screen.height; }
    }
}
