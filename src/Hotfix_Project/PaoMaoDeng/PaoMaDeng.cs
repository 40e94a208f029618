/*
 * Drives three scrolling banners: a broadcast marquee fed from PaoMaDengInfo.messageGame or its
 * loop messages, a world-chat line that either scrolls in a fixed bar or spawns pooled
 * bullet-comment labels, and a maintenance countdown fed from the maintenance queue. Each banner
 * uses a TweenPosition whose finish callback calls its Start method again. So each finished scroll
 * pulls the next queued item until the source is empty, and then the banner hides. The Start
 * methods pick the next item, and the ReStart methods set the text, size the tween from the label
 * width and play it. Pausing the app stops the marquee and world-chat tweens, and resuming
 * restarts both.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using FrameWork;

public partial class PaoMaDeng : MonoBehaviour
{
    Transform m_paoMaDengLabelObj;
    Transform m_paoMaDengBg;
    UILabel m_paoMaDengLabel;
    UISprite m_vipIcon;
    TweenPosition m_paoMaDengTp;

    BoxCollider m_paoMadengBox;
    Transform m_normalLine;
    Transform m_vipLine;

    Transform m_danmuSingle;    //弹幕预制体

    Transform m_worldChatLabelObj;
    Transform m_worldChatBg;
    UILabel m_worldChatLabel;
    TweenPosition m_worldChatTp;

    Transform m_MaintainBg;
    Transform m_MaintainObj;
    UILabel m_MaintainLabel;
    TweenPosition m_MaintainTp;

    /// <summary>
    /// Click handler for the marquee label, replaced by ReStartPMD for each message and null for
    /// plain queued messages.
    /// </summary>
    Action m_clickAction;

    /// <summary>
    /// Seconds value of the maintenance notice being scrolled, stored by ReStartMaintainTime.
    /// </summary>
    long m_time;

    void Awake()
    {
        // Incoming broadcast notifications are routed to MessageCome, registered before any of the
        // UI lookups below.
        Utils.Register(UIGameMsgType.UINotify_PaoMaDengMsg, this, MessageCome);

        m_danmuSingle = transform.FindChild("GO/Label");


        m_paoMaDengBg = transform.FindChild("Bg");
        m_paoMaDengBg.gameObject.SetActive(false);
        m_paoMaDengLabelObj = transform.FindChild("Bg/Label/Label");
        m_paoMaDengLabel = m_paoMaDengLabelObj.GetComponent<UILabel>();
        m_vipIcon = transform.FindChild("Bg/Label/Label/icon").GetComponent<UISprite>();
        m_paoMadengBox = m_paoMaDengLabelObj.GetComponent<BoxCollider>();
        m_paoMaDengLabel.text = string.Empty;
        // Starting position only; ReStartPMD recomputes the position and tween ends for every
        // message.
        m_paoMaDengLabelObj.localPosition = new Vector3(850, 0, 0);
        m_paoMaDengTp = m_paoMaDengLabelObj.GetComponent<TweenPosition>();
        m_paoMaDengTp.AddOnFinished(StartPaoMaDeng);
        m_normalLine = transform.FindChild("Bg/Line/normalLine");
        m_vipLine = transform.FindChild("Bg/Line/VipLine");


        m_worldChatLabelObj = transform.FindChild("WorlChatBg/Label/Label");
        m_worldChatBg = transform.FindChild("WorlChatBg");
        m_worldChatBg.gameObject.SetActive(false);
        m_worldChatLabel = m_worldChatLabelObj.GetComponent<UILabel>();
        m_worldChatLabel.text = string.Empty;
        m_worldChatLabelObj.localPosition = new Vector3(850, 0, 0);
        m_worldChatTp = m_worldChatLabelObj.GetComponent<TweenPosition>();
        m_worldChatTp.AddOnFinished(StartWorldChat);

        m_MaintainBg = transform.FindChild("MaintainBg");
        m_MaintainObj = transform.FindChild("MaintainBg/Label/Label");
        m_MaintainLabel = m_MaintainObj.GetComponent<UILabel>();
        m_MaintainTp = m_MaintainObj.GetComponent<TweenPosition>();
        m_MaintainTp.AddOnFinished(StartMaintainTime);
        Utils.SetActive(m_MaintainBg, false);

        // Only the marquee label gets a click listener; whether it reacts depends on the collider
        // enabled in ReStartPMD and on m_clickAction being set.
        UIEventListener.Get(m_paoMaDengLabelObj.gameObject).onClickNoChangeScare = o =>
        {
            if (m_clickAction != null)
            {
                m_clickAction();
            }
        };

        Utils.OnClick(m_MaintainObj, MaintainNotice);

        // Loads the rotating hall messages from the network manager's cached JSON; a null object
        // leaves the loop list empty.
        Singleton<PaoMaDengInfo>.Instance().loopMessage.SetLoopMessage(MonoSingleton<NetMgr>.Instance().PaoMaDengJson);
    }

    void OnEnable()
    {
        // Resumes the marquee whenever the object is re-enabled; the running-tween check in
        // StartPaoMaDeng prevents a second start while one is scrolling.
        StartPaoMaDeng();
    }

    /// <summary>
    /// Appends a message and re-sorts by VipLevel ascending through PaoMaoDengMessage.CompareTo, so
    /// the lowest VIP level sits at index 0 and is shown first. New messages are dropped once more
    /// than 50 are queued, so the list holds at most 51.
    /// </summary>
    void EnMsg(string msg, int vip)
    {
        if (Singleton<PaoMaDengInfo>.Instance().messageGame.Count > 50)
        {
            return;
        }
        Singleton<PaoMaDengInfo>.Instance().messageGame.Insert(Singleton<PaoMaDengInfo>.Instance().messageGame.Count, new PaoMaoDengMessage(vip, msg));
        Singleton<PaoMaDengInfo>.Instance().messageGame.Sort();
    }


    /// <summary>
    /// Queues a maintenance value unless more than 10 are already waiting; StartMaintainTime
    /// dequeues them in arrival order.
    /// </summary>
    void MaintainInsert(long msg)
    {
        if (Singleton<PaoMaDengInfo>.Instance().mainTainTimer.maintainList.Count > 10)
        {
            return;
        }
        Singleton<PaoMaDengInfo>.Instance().mainTainTimer.maintainList.Enqueue(msg);
    }

    /// <summary>
    /// Waits laterTime seconds, then queues and starts the message only if the scene is still
    /// MAJOR; otherwise the message is discarded.
    /// </summary>
    IEnumerator AddLater(float laterTime, string msg, int vipLevel)
    {
        yield return new WaitForSeconds(laterTime);
        if (Singleton<GameMgr>.Instance().CurScene == EN_SCENE_TYPE.MAJOR)
        {
            EnMsg(msg, vipLevel);
            StartPaoMaDeng();
        }
    }

    void StartPaoMaDeng()
    {
        // Returns only in the HALL scene with both broadcast switches off; in other scenes the
        // marquee runs regardless of the switches.
        if (!Singleton<VersionSwitch>.Instance().ShowBroadCast &&
            !Singleton<ServerSwitch>.Instance().ShowBroadCast &&
            Singleton<GameMgr>.Instance().CurScene == EN_SCENE_TYPE.HALL)
        {
            return;
        }

        // A playing tween means a message is still scrolling, and its finish callback will come
        // back here.
        if (m_paoMaDengTp.enabled)
        {
            return;
        }

        string msgString = string.Empty;
        // -1 marks that no queued message was taken; it is still passed on when a loop message is
        // shown.
        int vip = -1;
        if (Singleton<PaoMaDengInfo>.Instance().messageGame.Count > 0)
        {
            msgString = Singleton<PaoMaDengInfo>.Instance().messageGame[0].MessageData;
            vip = Singleton<PaoMaDengInfo>.Instance().messageGame[0].VipLevel;
            Singleton<PaoMaDengInfo>.Instance().messageGame.RemoveAt(0);
        }
        // An empty or null message text is treated the same as an empty queue.
        if (string.IsNullOrEmpty(msgString))
        {
            if (Singleton<GameMgr>.Instance().CurScene == EN_SCENE_TYPE.HALL &&
            Singleton<PaoMaDengInfo>.Instance().loopMessage.isShow &&
            Singleton<VersionSwitch>.Instance().ShowBroadCast && Singleton<ServerSwitch>.Instance().ShowBroadCast)
            {
                // curIndex advances on each read, so successive calls rotate through the loop
                // messages. These are the only marquee messages given a click action, which opens
                // the activity view.
                ReStartPMD(Singleton<PaoMaDengInfo>.Instance().loopMessage.m_message[Singleton<PaoMaDengInfo>.Instance().loopMessage.curIndex], vip, () =>
                {
                    Utils.Notify(UIGameMsgType.UINotify_OPen_Avtivity_View, null);
                });
            }
            else
            {
                m_paoMaDengLabel.text = string.Empty;
                m_paoMaDengBg.gameObject.SetActive(false);
            }
        }
        else
        {
            ReStartPMD(msgString, vip);
        }
    }

    void StartWorldChat()
    {
        // worldChat holds a single pending line and is cleared after being shown, so a newer line
        // set before this point replaces an older one.
        if (!string.IsNullOrEmpty(Singleton<PaoMaDengInfo>.Instance().worldChat))
        {
            ReStartWorldChat(Singleton<PaoMaDengInfo>.Instance().worldChat);
            Singleton<PaoMaDengInfo>.Instance().worldChat = null;
        }
        else
        {
            m_worldChatLabel.text = string.Empty;
            m_worldChatBg.gameObject.SetActive(false);
        }
    }

    void StartMaintainTime()
    {
        if (m_MaintainTp.enabled)
        {
            return;
        }

        // 0 stands for nothing queued, so a queued value of 0 also just hides the bar.
        long msg = 0;
        if (Singleton<PaoMaDengInfo>.Instance().mainTainTimer.maintainList.Count > 0)
        {
            msg = Singleton<PaoMaDengInfo>.Instance().mainTainTimer.maintainList.Dequeue();
        }
        if (msg != 0)
        {
            ReStartMaintainTime(msg);
        }
        else
        {
            m_MaintainBg.gameObject.SetActive(false);
        }
    }

    void ReStartMaintainTime(long msg)
    {

        m_MaintainBg.gameObject.SetActive(true);
        m_time = msg;
        // Integer division turns seconds into whole minutes, e.g. 300 becomes 5 and 599 becomes 9.
        m_MaintainLabel.text = string.Format(Localization.Get("TEXT_PMD_SP"), (msg / 60));

        int length = m_MaintainLabel.width;

        // Longer text scrolls for longer at a roughly fixed speed: a 410-wide label gives
        // (590+410)/100 = 10 s over a path from x=505 to x=-505.
        float chastenessDuration = (590f + length) / 100f;
        float moveDistance = 300 + length / 2f;
        m_MaintainObj.localPosition = new Vector3(Mathf.Abs(moveDistance), 0, 0);
        m_MaintainTp.from = new Vector3(Mathf.Abs(moveDistance), 0, 0);
        m_MaintainTp.to = new Vector3(-Mathf.Abs(moveDistance), 0, 0);
        m_MaintainTp.duration = chastenessDuration;
        m_MaintainTp.Replay();
    }

    void MaintainNotice(GameObject go)
    {
        Utils.Notify(UIGameMsgType.UINotify_Open_MaintainTime, null);
    }

    /// <summary>
    /// Shows one marquee message. It resets to the plain line with no icon, sizes the tween from
    /// the rendered label width, and switches to the VIP look when the level's template has an
    /// icon. Any exception hides the bar and is logged instead of propagating.
    /// </summary>
    void ReStartPMD(string stringMsg, int viplevel, Action action = null)
    {
        try
        {
            Utils.SetActive(m_normalLine, true);
            Utils.SetActive(m_vipLine, false);
            Utils.SetActive(m_paoMaDengBg, true);
            Utils.SetActive(m_vipIcon, false);
            m_paoMaDengLabel.text = stringMsg;

            int length = m_paoMaDengLabel.width;

            // For example, width 420 gives (580+420)/100 = 10 s while travelling from x=510 to
            // x=-510.
            float chastenessDuration = (580f + length) / 100f;
            float moveDistance = 300 + length / 2f;
            m_paoMaDengLabelObj.localPosition = new Vector3(Mathf.Abs(moveDistance), 0, 0);
            m_paoMaDengTp.from = new Vector3(Mathf.Abs(moveDistance), 0, 0);
            m_paoMaDengTp.to = new Vector3(-Mathf.Abs(moveDistance), 0, 0);

            VipTemplate template = TemplateMgr<VipTemplateMgr, VipTemplate>.Dic[viplevel];
            if (template != null)
            {
                if (viplevel > 0 && !string.IsNullOrEmpty(template.VipIcon))
                {
                    m_vipIcon.spriteName = template.VipIcon;
                    Utils.SetActive(m_vipIcon, true);
                    m_vipIcon.MakePixelPerfect();
                    Utils.SetActive(m_normalLine, false);
                    Utils.SetActive(m_vipLine, true);
                    // The icon sits at the label's left edge, half the label width left of center
                    // and lowered by half its height. The tween ends are pushed out by half the
                    // icon width, so the icon also enters and leaves fully.
                    m_vipIcon.transform.localPosition = new Vector3(-Mathf.Abs(length / 2f), -m_vipIcon.height / 2, 0f);
                    m_paoMaDengTp.from = new Vector3(Mathf.Abs(moveDistance) + m_vipIcon.width / 2, 0, 0);
                    m_paoMaDengTp.to = new Vector3(-Mathf.Abs(moveDistance) - m_vipIcon.width / 2, 0, 0);
                }
            }

            m_paoMaDengTp.duration = chastenessDuration;
            // ResetToBeginning before PlayForward makes the scroll start from the new from
            // position even if the tween had already finished.
            m_paoMaDengTp.ResetToBeginning();
            m_paoMaDengTp.PlayForward();

            // The collider, and with it clicking, is on only when a click action came with the
            // message.
            m_paoMadengBox.enabled = action != null;

            if (m_clickAction != action)
            {
                m_clickAction = action;
            }
        }
        catch
        {
            m_paoMaDengBg.gameObject.SetActive(false);
            Debuger.Log("   @Error PaoMaDeng Restart Error");
            return;
        }
    }

    void ReStartWorldChat(string stringMsg)
    {
        try
        {
            // With the pmd setting on, world chat appears as bullet comments spawned from the
            // PaoMaDengPool pool instead of in the fixed bar.
            if (Singleton<SetMgr>.Instance().Get(Toggle.pmd))
            {
                m_worldChatBg.gameObject.SetActive(false);

                Transform singleDm = PoolManager.Pools["PaoMaDengPool"].Spawn(m_danmuSingle);
                singleDm.localScale = Vector3.one;
                singleDm.GetComponent<UILabel>().text = stringMsg;
                int length = singleDm.GetComponent<UILabel>().width;
                // Random.value in [0,1] puts posY between -0.18 and 0.42 of the screen height,
                // biased toward the upper half.
                float posY = (UnityEngine.Random.value - 0.3f) * Define.SCREEN_HEIGHT * 0.6f;
                // The base duration is scaled by a random factor between 0.5 and 1.5, so comments
                // move at different speeds.
                float duration = (Define.SCREEN_WIDTH / 2f + length) / 100f * (UnityEngine.Random.value + 0.5f);
                float moveDistance = Define.SCREEN_WIDTH / 2f + length / 2f;
                singleDm.localPosition = new Vector3(Mathf.Abs(moveDistance), posY, 0);
                TweenPosition danmuTp = singleDm.GetComponent<TweenPosition>();

                danmuTp.from = new Vector3(Mathf.Abs(moveDistance), posY, 0);
                danmuTp.to = new Vector3(-Mathf.Abs(moveDistance), posY, 0);
                danmuTp.duration = duration;
                danmuTp.Replay();
                // Returns the label to the pool when its scroll ends, so pooled labels are reused
                // by later comments.
                danmuTp.SetOnFinished(() =>
                {
                    PoolManager.Pools["PaoMaDengPool"].Despawn(singleDm);
                });

            }
            else
            {
                m_worldChatBg.gameObject.SetActive(true);
                m_worldChatLabel.text = stringMsg;

                int length = m_worldChatLabel.width;

                float chastenessDuration = (580f + length) / 100f;

                float moveDistance = 300 + length / 2f;
                m_worldChatLabelObj.localPosition = new Vector3(Mathf.Abs(moveDistance), 0, 0);
                m_worldChatTp.from = new Vector3(Mathf.Abs(moveDistance), 0, 0);
                m_worldChatTp.to = new Vector3(-Mathf.Abs(moveDistance), 0, 0);
                m_worldChatTp.duration = chastenessDuration;
                m_worldChatTp.Replay();
            }
        }
        catch
        {
            m_worldChatBg.gameObject.SetActive(false);
            Debuger.Log("   @Error PaoMaDeng Restart Error");
            return;
        }
    }

    /// <summary>
    /// While paused, the marquee and world-chat tweens are stopped and hidden. On resume,
    /// StartPaoMaDeng pulls the next queued item, so a message cut off by the pause is not
    /// finished.
    /// </summary>
    void OnApplicationPause(bool isPause)
    {
        if(isPause)
        {
            m_paoMaDengBg.gameObject.SetActive(false);
            m_paoMaDengTp.enabled = false;
            m_worldChatBg.gameObject.SetActive(false);
            m_worldChatTp.enabled = false;
        }
        else
        {
            m_paoMaDengTp.ResetToBeginning();
            StartPaoMaDeng();
            m_worldChatTp.ResetToBeginning();
            StartWorldChat();
        }
    }

    /// <summary>
    /// Formats seconds as days, hours, minutes and seconds, each number wrapped in NGUI
    /// [FFFF00]…[-] color tags; e.g. 90061 gives 1 day, 1 hour, 1 minute and 1 second.
    /// </summary>
    string TimeToString(int time)
    {
        TimeSpan fun = TimeSpan.FromSeconds(time);
        return string.Format("[FFFF00]{0}[-]天[FFFF00]{1}[-]时[FFFF00]{2}[-]分[FFFF00]{3}[-]秒", fun.Days, fun.Hours, fun.Minutes, fun.Seconds);
    }
}
