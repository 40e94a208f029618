/*
 * Runs the home screen's main view. It keeps the money, diamond and fatigue labels in step with
 * the local player through change messages. It switches between the main state and the room-list
 * state when UINotify_Do_MainView_Tweeen carries a bool. Each time the view is enabled, it resets
 * to the main state if needed, repositions the bottom-right grid and registers guide arrows for
 * the player's level and guild status.
 */
using UnityEngine;
using FrameWork;

/// <summary>
/// 主场景游戏界面.
/// </summary>
[AddComponentMenu("Game/UIMainView")]
public class UIMainView : MonoBehaviour
{

    /// <summary>
    /// These fields are filled by NguiBuf.DeSerilize in Awake by index, not by FindChild.
    /// </summary>
    [NguiBufField(0)]
    private Transform m_TopPopBtn;
    [NguiBufField(1)]
    private Transform m_TopPopBtnSp;
    [NguiBufField(2)]
    private Transform m_tfFreeIconBtn;
    [NguiBufField(3)]
    private Transform m_tfRedPacket;
    [NguiBufField(4)]
    private TweenPosition m_twFreeIconPopTween;
    [NguiBufField(5)]
    private TweenPosition m_twTopPopTween;
    [NguiBufField(6)]
    private Transform m_tfGuildIcon;
    [NguiBufField(7)]
    private UIGrid m_gridBottomRight;

    //位移动画
    public TweenPosition[] tps;

    /// <summary>
    /// Rooms[0] is the anchor of the full-screen bomb guide arrow, so the array needs at least one
    /// entry when that guide is registered.
    /// </summary>
    public Transform[] Rooms;
    public Transform BagPostion;

    bool m_isTopPop = false;        //顶部弹出是否打开了
    bool m_isFreeIconPop = false;        //FreeIcon弹出是否打开了
    Transform m_onMainViewState;        //主界面状态
    UILabel m_labMoney;     //货币文本
    UILabel m_labDiamond;     //钻石文本
    UILabel m_labFatigue;       //体力文本

    Transform m_turnBack;       //返回界面的按钮

    Transform m_tfBackground;

    Player m_player = Singleton<GameMgr>.Instance().Self;

    /// <summary>
    /// The current state: false is the main state, true is the room-list state. It defaults to
    /// false, so the back button starts hidden.
    /// </summary>
    bool m_tweenSwitch;

    void Awake()
    {
        // Must run before OnEnable uses m_gridBottomRight and the guide fields.
        NguiBuf.Instance.DeSerilize(this, gameObject);
        m_labMoney = transform.FindChild("Top/money/num").GetComponent<UILabel>();
        m_labDiamond = transform.FindChild("Top/diamond/num").GetComponent<UILabel>();
        m_labFatigue = transform.FindChild("Top/fatigue/num").GetComponent<UILabel>();

        m_isTopPop = false;
        m_isFreeIconPop = false;

        // The labels are looked up just above, because InitPlayerMsg writes to them.
        InitPlayerMsg();
        m_turnBack = transform.FindChild("Top/TurnBack");
        m_turnBack.gameObject.SetActive(m_tweenSwitch);
        m_onMainViewState = transform.FindChild("OnMainView");
        m_onMainViewState.gameObject.SetActive(true);

        m_tfBackground = transform.FindChild("Background");

        Utils.Register(UIGameMsgType.UINotify_Do_MainView_Tweeen, this, OnSwitchTween);
        Utils.Register(UIGameMsgType.UINotify_Change_Money, this, OnChangeMoney);
        Utils.Register(UIGameMsgType.UINotify_Change_Diamond, this, OnChangeDiamond);
        Utils.Register(UIGameMsgType.UINotify_Change_Info, this, OnChangeInfo);
    }

    private void OnTopPop(GameObject obj = null)
    {
    }

    private void OnFreeIcon(GameObject obj = null)
    {
    }

    private void OnChangeMoney(object obj)
    {
        m_labMoney.text = Utils.FormartGoldNum(m_player.Money);
    }

    private void OnChangeDiamond(object obj)
    {
        m_labDiamond.text = Utils.FormartGoldNum(m_player.Diamond);
    }

    void OnChangeInfo(object obj)
    {
        // Info updates are skipped while hidden; OnEnable does not reload the labels.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        InitPlayerMsg();
    }

    void InitPlayerMsg()
    {
        m_labMoney.text = Utils.FormartGoldNum(m_player.Money);
        m_labDiamond.text = Utils.FormartGoldNum(m_player.Diamond);
        m_labFatigue.text = m_player.Fatigue.ToString();
    }

    void OnEnable()
    {
        // In the main state, enabling sends false on the switch message that OnSwitchTween is
        // registered for, which plays the slide tweens in reverse and restarts the pop guide.
        if (!m_tweenSwitch)
        {
            Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Do_MainView_Tweeen, false);
        }

        m_gridBottomRight.Reposition();

        GuideRegister();
    }

    void GuideRegister()
    {
        // Players at levels 4–8 get the bomb guide on the first room. At levels 7–9 the free-gold
        // guide is added, so levels 7 and 8 get both.
        if (m_player.Level >= 4 && m_player.Level <= 8)
        {
            var _notify = new NotifyObject
            {
                Instance = Rooms[0].gameObject,
                CallBack = (o) =>
                {
                    Singleton<UIPopsMgr>.Instance().CreateGuideArrow(Rooms[0], "RANDOM_GUIDE_TIP_GET_FULLSCREEN_BOMB", 150, EN_POS.NONE, 3.5f);

                },
            };

            MonoSingleton<Guide>.Instance().AddGuideObject(_notify);
        }

        //免费金币引导
        if (m_player.Level >= 7 && m_player.Level <= 9)
        {
            var _notify = new NotifyObject
            {
                Instance = m_tfRedPacket.gameObject,
                CallBack = (o) =>
                {
                    Singleton<UIPopsMgr>.Instance().CreateGuideArrow(m_tfRedPacket, "RANDOM_GUIDE_TIP_GET_FREE_GOLD", 150, EN_POS.NONE, 3.5f);

                },
            };

            MonoSingleton<Guide>.Instance().AddGuideObject(_notify);
        }

        //宗门引导
        if (Singleton<GuildMgr>.Instance().CheckShowCondition() && !Singleton<GuildMgr>.Instance().IsGuildMember)
        {
            var _notify = new NotifyObject
            {
                Instance = m_tfGuildIcon.gameObject,
                CallBack = (o) =>
                {
                    Singleton<UIPopsMgr>.Instance().CreateGuideArrow(m_tfGuildIcon, "RANDOM_GUIDE_TIP_OPEN_GUILD", 150, EN_POS.NONE, 5);

                },
            };

            MonoSingleton<Guide>.Instance().AddGuideObject(_notify);
        }
    }

    private void OnSwitchTween(object obj)
    {
        // The message is ignored while hidden or when it carries no value; otherwise the value
        // must be a bool.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        if (obj == null) return;

        m_tweenSwitch = (bool)obj;

        // The main-state group and the background and back button are always shown opposite to
        // each other.
        m_onMainViewState.gameObject.SetActive(!m_tweenSwitch);

        Utils.SetActive(m_tfBackground, m_tweenSwitch);

        m_turnBack.gameObject.SetActive(m_tweenSwitch);
        // Entering the room list plays every slide tween forward and stops the pop guide; leaving
        // reverses them and restarts it.
        if (m_tweenSwitch)
        {
            Utils.ForEach(tps.Length, i =>
            {
                tps[i].PlayForward();
            });

            MonoSingleton<Guide>.Instance().StopPopGuide();
        }
        else
        {
            Utils.ForEach(tps.Length, i =>
            {
                tps[i].PlayReverse();
            });

            MonoSingleton<Guide>.Instance().StartPopGuide(null);
        }
    }
    private void OnOpenRoomList(object obj)
    {
        Utils.SetActive(m_tfBackground, true);

    }
}
