/*
 * Wraps a Pomelo client: it connects and reconnects to one host, sends requests and notifies, and
 * dispatches connection events and server pushes to handlers registered with On. Update polls the
 * client each frame and expires pending requests whose deadline has passed. Each pending request
 * remembers the client it went out on, so after Connect replaces the client, the old connection's
 * callbacks and pending keys do not affect the new one. A shared counter keeps the server-waiting
 * indicator shown while any request that asked for it is outstanding.
 */
using System;
using System.Collections.Generic;
using FrameWork;
using UnityEngine;
using SimpleJson;
using Pomelo.DotNetClient;

/// <summary>
/// 网络连接：Pomelo客户端之上的连接、请求、推送。所有回调都在帧循环中执行。
/// </summary>
public class Net : MonoSingleton<Net>
{
    public const string ON_CONNECTED = "ON_CONNECTED";
    public const string ON_DISCONNECT = "ON_DISCONNECT";
    public const string ON_CONNECT_FAILED = "ON_CONNECT_FAILED";

    const int CONNECT_TIMEOUT = 8;

    /// <summary>
    /// One outstanding request: its key for duplicate checks, the client that sent it, a realtime
    /// deadline, whether it counts toward the waiting indicator, and its timeout callback.
    /// </summary>
    class PendingRequest
    {
        public string Key;
        public PomeloClient Client;
        public float Deadline;
        public bool ShowWaiting;
        public Action TimeOut;
    }

    PomeloClient m_client;
    string m_host;
    int m_port;
    /// <summary>
    /// Number of outstanding requests that asked for the waiting indicator; the indicator turns on
    /// when the count goes from 0 to 1 and off when it goes from 1 to 0.
    /// </summary>
    int m_waitingCount;
    Dictionary<string, List<Action<JsonObject>>> m_handlers = new Dictionary<string, List<Action<JsonObject>>>();
    List<PendingRequest> m_pending = new List<PendingRequest>();

    /// <summary>
    /// 连接服务器（会先断开当前连接）
    /// </summary>
    public void Connect(string host, int port)
    {
        m_host = host;
        m_port = port;
        if (m_client != null)
        {
            m_client.Disconnect();
        }
        PomeloClient client = null;
        // client is declared before construction so the lambdas can capture it and compare it with
        // m_client; state changes and pushes from a client that a later Connect replaced are
        // ignored.
        client = new PomeloClient(
            (state, msg) => { if (client == m_client) OnNetState(state, msg); },
            (route, msg) => { if (client == m_client) Fire(route, msg); });
        m_client = client;
        Debuger.Log("Net Connect " + host + ":" + port);
        client.Connect(host, port, CONNECT_TIMEOUT);
    }

    /// <summary>
    /// 断线重连：重新连接最后连接的服务器
    /// </summary>
    public void Reconnect()
    {
        if (string.IsNullOrEmpty(m_host))
        {
            return;
        }
        MonoSingleton<Main>.Instance().GameStatus = GameStatus.GameStatus_Reconnecting;
        Singleton<UIPopsMgr>.Instance().OnNetEx();
        Connect(m_host, m_port);
    }

    /// <summary>
    /// 注册网络事件（ON_CONNECTED等）或服务器推送的路由
    /// </summary>
    public void On(string eventName, Action<JsonObject> handler)
    {
        List<Action<JsonObject>> list;
        if (!m_handlers.TryGetValue(eventName, out list))
        {
            list = new List<Action<JsonObject>>();
            m_handlers[eventName] = list;
        }
        if (!list.Contains(handler))
        {
            list.Add(handler);
        }
    }

    /// <summary>
    /// 发送请求
    /// </summary>
    /// <param name="route">路由</param>
    /// <param name="msg">参数</param>
    /// <param name="callback">返回回调</param>
    /// <param name="isShowWaiting">等待返回时显示等待界面</param>
    /// <param name="isRepeat">false:同一请求(key)未返回时不再发送，返回false</param>
    /// <param name="key">请求的标识，空时用路由</param>
    /// <param name="timeOutCallBack">超时回调</param>
    /// <param name="timeOut">超时秒数</param>
    /// <returns>是否发出</returns>
    public bool Request(string route, JsonObject msg, Action<JsonObject> callback = null, bool isShowWaiting = false, bool isRepeat = false,
        string key = "", Action timeOutCallBack = null, float timeOut = 60f)
    {
        if (string.IsNullOrEmpty(key))
        {
            key = route;
        }
        // The duplicate check counts only requests on the current client, so a key left pending
        // from a dropped connection does not block resending after a reconnect; it runs before the
        // null-client check.
        if (!isRepeat && m_pending.Exists(p => p.Key == key && p.Client == m_client))
        {
            Debuger.Log("Request is waiting for its answer: " + key);
            return false;
        }
        if (m_client == null)
        {
            return false;
        }
        PendingRequest pending = new PendingRequest();
        pending.Key = key;
        pending.Client = m_client;
        pending.Deadline = Time.realtimeSinceStartup + timeOut;
        pending.ShowWaiting = isShowWaiting;
        pending.TimeOut = timeOutCallBack;
        bool sent = m_client.Request(route, msg, (res) =>
        {
            // Remove fails if Update has already expired this request, so a late answer is dropped
            // and the callback runs at most once.
            if (!m_pending.Remove(pending))
            {
                return;
            }
            EndWaiting(pending);
            if (callback != null)
            {
                callback(res);
            }
        });
        if (!sent)
        {
            Debuger.Log("Request without connection: " + route);
        }
        else
        {
            m_pending.Add(pending);
            // Post-increment means only the first waiting request shows the indicator: two waiting
            // requests raise the count to 2 but notify once, and EndWaiting hides it after both
            // finish.
            if (isShowWaiting && m_waitingCount++ == 0)
            {
                Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Waitting_For_Sevr, true);
            }
        }
        return sent;
    }

    /// <summary>
    /// 发送通知（服务器不返回）
    /// </summary>
    public bool Notify(string route, JsonObject msg)
    {
        return m_client != null && m_client.Notify(route, msg);
    }

    void Update()
    {
        if (m_client != null)
        {
            m_client.Poll();
        }
        if (m_pending.Count == 0)
        {
            return;
        }
        float now = Time.realtimeSinceStartup;
        // FindAll returns a separate list, so removing from m_pending inside the loop is allowed;
        // realtimeSinceStartup ignores Time.timeScale, so timeouts still run while the game is
        // paused.
        foreach (PendingRequest p in m_pending.FindAll(p => p.Deadline <= now))
        {
            m_pending.Remove(p);
            Debuger.Log("Request time out: " + p.Key);
            EndWaiting(p);
            if (p.TimeOut != null)
            {
                p.TimeOut();
            }
        }
    }

    void EndWaiting(PendingRequest p)
    {
        if (p.ShowWaiting && --m_waitingCount == 0)
        {
            Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Waitting_For_Sevr, false);
        }
    }

    void OnNetState(NetWorkState state, JsonObject msg)
    {
        Debuger.Log("Net state " + state + " " + msg);
        switch (state)
        {
            case NetWorkState.CONNECTED:
                Fire(ON_CONNECTED, msg);
                break;
            case NetWorkState.TIMEOUT:
            case NetWorkState.ERROR:
                JsonObject failed = new JsonObject();
                // Connection-failure handlers get type 1 for a timeout and 2 for an error; every
                // other state is reported as a disconnect.
                failed["type"] = state == NetWorkState.TIMEOUT ? 1 : 2;
                Fire(ON_CONNECT_FAILED, failed);
                break;
            default:
                Fire(ON_DISCONNECT, msg);
                break;
        }
    }

    void Fire(string eventName, JsonObject msg)
    {
        List<Action<JsonObject>> list;
        if (!m_handlers.TryGetValue(eventName, out list))
        {
            return;
        }
        // Iterates a copy, so a handler may call On during dispatch without breaking the
        // enumeration.
        foreach (Action<JsonObject> handler in list.ToArray())
        {
            handler(msg);
        }
    }
}
