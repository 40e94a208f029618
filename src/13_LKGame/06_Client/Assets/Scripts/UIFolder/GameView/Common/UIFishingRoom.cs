/*
 * Base room view for a fishing game: on Awake it caches its child widgets, the main camera and the
 * shooters, and subscribes to player-enter, player-quit and auto-fire messages. It then calls the
 * virtual InitRoom and UIListener hooks for subclasses. EnterRoom must come after Awake, since it
 * uses those cached transforms; it fills GameMgr's four UI player slots, switches the scene and
 * shows seated players before calling the ResetRoom hook. Disabling the object hides every player
 * slot and then runs the LeaveRoom hook, while FixedUpdate ticks the robot manager on every
 * physics step.
 */
using UnityEngine;
using System.Collections.Generic;
using FrameWork;

/// <summary>
/// 捕鱼类游戏房间
/// </summary>
public class UIFishingRoom : MonoBehaviour
{
    /// <summary>
    /// Parent of the Player_N avatar objects that EnterRoom binds into GameMgr's UI player list.
    /// </summary>
    protected Transform m_players;

    /// <summary>
    /// 自动开炮按钮
    /// </summary>
    protected UIToggle m_autoFire;

    /// <summary>
    /// 主摄像机，备用
    /// </summary>
    protected Transform m_mainCamera;

    /// <summary>
    /// 炮台
    /// </summary>
    protected Transform m_shooters;

    /// <summary>
    /// 点击的范围，用于展示炮弹
    /// </summary>
    protected Transform m_collider;

    void Awake()
    {
        m_players = transform.FindChild("Players");
        m_autoFire = transform.FindChild("AutoFire").GetComponent<UIToggle>();
        m_collider = transform.FindChild("collider");
        // MainCamera and Shooters are looked up by name across the whole scene, not under this
        // transform, so both must exist when Awake runs.
        m_mainCamera = GameObject.Find("MainCamera").transform;
        m_shooters = GameObject.Find("Shooters").transform;
        //新人进入消息
        Utils.Register(UIGameMsgType.UINotify_New_Player_Enter, this, OnNewOneEnter);
        //一个人退出房间
        Utils.Register(UIGameMsgType.UINotify_Player_Quit, this, OnSomeOneQuit);
        //关闭自动开炮消息
        Utils.Register(UIGameMsgType.UINotify_AutoFire, this, OnCancelAutoFire);
        // The unlock message only updates the lock icon on the auto-fire toggle; it never changes
        // the toggle's value.
        Utils.Register(UIGameMsgType.UINotify_Unlock_AutoFire, this, OnRefreshAutoFire);

        //自动开炮按钮
        Utils.OnClick(m_autoFire.transform, OnAutoFire, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        //初始化房间
        InitRoom();
        //房间UI监听
        UIListener();
        
        // Taps and presses on the collider area only broadcast ClickFire and PressFire messages;
        // whatever listens to those does the actual firing.
        UIEventListener.Get(m_collider.gameObject).onClickNoChangeScare = OnClickFire;
        UIEventListener.Get(m_collider.gameObject).onPress = OnPressFire;
    }

    void OnPressFire(GameObject go,bool state)
    {
        Utils.Notify(UIGameMsgType.UINotify_PressFire, state);
        
    }

    void OnClickFire(GameObject go)
    {
        Utils.Notify(UIGameMsgType.UINotify_ClickFire, null);
    }

    /// <summary>
    /// 初始化房间
    /// </summary>
    protected virtual void InitRoom()
    { }

    /// <summary>
    /// 添加UI监听
    /// </summary>
    protected virtual void UIListener()
    { }

    /// <summary>
    /// 进入房间
    /// </summary>
    public void EnterRoom(bool isReconnet)
    {
        // When GameMgr reports the view as rotated, the camera turns 180 degrees about Z, flipping
        // the whole room on screen.
        m_mainCamera.localEulerAngles = new Vector3(0f, 0f, Singleton<GameMgr>.Instance().IsRotated ? 180 : 0);
        MonoSingletonDes<GunMgr>.Instance().InitGunMgr();
        // Slot i of UIPlayerList is bound to the Player_N child whose N comes from
        // GetPlayerPos(i), so logical seats map to on-screen positions; UIPlayerList must already
        // hold at least four entries.
        for (int i = 0; i < 4; i++)
        {
            Singleton<GameMgr>.Instance().UIPlayerList[i] = m_players.FindChild("Player_" + Singleton<GameMgr>.Instance().GetPlayerPos(i)).GetComponent<UIPlayer>();
        }
        //改变场景
        ChangeScene.GetSingleton().ChangeCurrentScene(Singleton<GameMgr>.Instance().CurSenceId, isReconnet);
        // Players are refreshed only after the slots are bound above, and ResetRoom runs last so
        // subclasses see the populated list.
        OnRefreshPlayer(isReconnet);
        ResetRoom(isReconnet);
    }

    /// <summary>
    /// 房间重置
    /// </summary>
    protected virtual void ResetRoom(bool isReconnnet)
    { }

    void OnDisable()
    {
        ResetView();
        LeaveRoom();
    }

    /// <summary>
    /// 离开房间
    /// </summary>
    protected virtual void LeaveRoom()
    { }

    /// <summary>
    /// 刷新自动锁定控件显示
    /// </summary>
    /// <param name="obj">心里暂时解锁</param>
    void OnRefreshAutoFire(object obj)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        // A null payload counts as no temporary unlock; owning item 6075 or receiving true hides
        // the lock icon, while neither shows it.
        bool isTempTime = obj == null ? false : (bool)obj;
        bool active = (Singleton<Bag>.Instance().Check(6075) || isTempTime);
        m_autoFire.transform.FindChild("lock").gameObject.SetActive(!active);
    }

    /// <summary>
    /// 取消自动开炮消息
    /// </summary>
    /// <param name="obj"></param>
    void OnCancelAutoFire(object obj)
    {
        if (!gameObject.activeSelf)
        {
            return;
        }
        // Only a non-null bool payload is applied, and the toggle then takes exactly the value the
        // message carries.
        if (obj == null)
        {
            return;
        }
        m_autoFire.value = (bool)obj;
    }

    /// <summary>
    /// 刷新玩家头像显示
    /// </summary>
    /// <param name="isReconnet"></param>
    void OnRefreshPlayer(bool isReconnet)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        OnRefreshAutoFire(null);
        //用Dictionary方便刷新人物头像
        Dictionary<int, Player> list = Singleton<GameMgr>.Instance().PlayerList;
        // Each slot index is treated as a chair id. A seated chair re-initialises its avatar,
        // passing true as the second argument only when the slot had to be activated first. An
        // empty chair hides its slot.
        for (int i = 0; i < Singleton<GameMgr>.Instance().UIPlayerList.Count; i++)
        {
            if (list.ContainsKey(i))
            {
                if (Singleton<GameMgr>.Instance().UIPlayerList[i].gameObject.activeInHierarchy)
                {
                    Singleton<GameMgr>.Instance().UIPlayerList[i].InitPlayer(i, false, isReconnet, false);
                }
                else
                {
                    Singleton<GameMgr>.Instance().UIPlayerList[i].gameObject.SetActive(true);
                    Singleton<GameMgr>.Instance().UIPlayerList[i].InitPlayer(i, true, isReconnet, false);
                }
            }
            else
            {
                Singleton<GameMgr>.Instance().UIPlayerList[i].gameObject.SetActive(false);
            }
        }

        //刷新自动开炮
        Utils.Notify(UIGameMsgType.UINotify_AutoFire, m_autoFire.value);
    }

    /// <summary>
    /// 自動發射砲彈
    /// </summary>
    void OnAutoFire(GameObject button)
    {
        // Auto fire requires item 6075 in the bag; without it the toggle is forced back off and
        // the gold recharge view opens instead of a message being broadcast.
        if (Singleton<Bag>.Instance().Check(6075))
        {
            Utils.Notify(UIGameMsgType.UINotify_AutoFire, m_autoFire.value);
        }
        else
        {
            m_autoFire.value = false;
            //弹出充值界面
            MonoSingleton<RechargeCommonApi>.Instance().SetChargeSelectView(CHARGE_TYPE.Gold);
        }
    }

    /// <summary>
    /// 有人退出房间
    /// </summary>
    /// <param name="obj"></param>
    void OnSomeOneQuit(object obj)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        if (obj == null)
        {
            return;
        }
        // The quit payload is a chair index used directly into UIPlayerList, so it must lie within
        // the list's range.
        int chair = (int)obj;
        Singleton<GameMgr>.Instance().UIPlayerList[chair].gameObject.SetActive(false);
    }

    /// <summary>
    /// 有一个人进入游戏
    /// </summary>
    /// <param name="obj"></param>
    void OnNewOneEnter(object obj)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        if (obj == null)
        {
            return;
        }
        Player p = (Player)obj;
        Singleton<GameMgr>.Instance().UIPlayerList[p.ChairId].gameObject.SetActive(true);
        // A newcomer's slot is always shown and initialised with the first and last flags true and
        // no reconnect.
        Singleton<GameMgr>.Instance().UIPlayerList[p.ChairId].InitPlayer(p.ChairId, true, false, true);

    }

    /// <summary>
    /// 退出某个界面，自动关闭所有玩家外观
    /// </summary>
    protected virtual void ResetView()
    {
        // Any exception while clearing the toggle or hiding slots is swallowed, so OnDisable still
        // goes on to call LeaveRoom.
        try
        {
            m_autoFire.value = false;
            //关闭玩家头像,从游戏房间退回大厅时
            SetPlayerList();
        }
        catch
        {

        }
    }

    /// <summary>
    /// 设置玩家信息
    /// </summary>
    void SetPlayerList()
    {
        for (int i = 0; i < Singleton<GameMgr>.Instance().UIPlayerList.Count; i++)
        {
            Singleton<GameMgr>.Instance().UIPlayerList[i].gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// 机器人
    /// </summary>
    void FixedUpdate()
    {
        // Runs on every physics step while this view is enabled, passing the current room kind to
        // the robot manager.
        Singleton<RobotMgr>.Instance().FixedUpdate(Singleton<GameMgr>.Instance().RoomKindId);
    }

}
