/*
 * Drives one card in the boss list. Awake fills the tagged fields from the NGUI buffer and caches
 * the local player. ShowBossListUI binds a room and its boss template, fills the level and gold
 * requirements, sets a status text from the room's open and done flags, and wires the button to
 * OnEnterBossRoom; EmptyCard shows a locked placeholder instead. On click, the player's level and
 * gold are checked against the room template's limits first, and only then do the open and done
 * flags decide between a tip popup and a sit-down request.
 */
using FrameWork;
using UnityEngine;
using MiniJSON;

public class UIBossRoomCard : MonoBehaviour
{
    /// <summary>
    /// Each field carries an index for NguiBuf.DeSerilize in Awake, which is the only place these
    /// fields are assigned.
    /// </summary>
    [NguiBufFieldAttribute(0)]
    Transform m_button;
    [NguiBufFieldAttribute(1)]
    UILabel m_bossNameLabel;
    [NguiBufFieldAttribute(2)]
    Transform m_bottom;
    [NguiBufFieldAttribute(3)]
    UILabel m_level;
    [NguiBufFieldAttribute(4)]
    UILabel m_gold;
    [NguiBufFieldAttribute(5)]
    UITexture m_bossImg;
    [NguiBufFieldAttribute(6)]
    Transform m_lock;
    [NguiBufFieldAttribute(7)]
    UILabel m_status;
    [NguiBufFieldAttribute(8)]
    UILabel m_des;

    private BossRoom m_bossRoom;
    private RoomTemplate m_bt;
    /// <summary>
    /// The cached local player whose Level and Money the click handler compares against the room
    /// limits.
    /// </summary>
    private Player player;

    void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);
        player = Singleton<GameMgr>.Instance().Self;
    }

    /// <summary>
    /// Placeholder for a slot without a boss: the lock is shown, the requirement footer is hidden
    /// and the name reads as unknown.
    /// </summary>
    public void EmptyCard()
    {
        m_bossNameLabel.text = "???";
        m_lock.gameObject.SetActive(true);
        m_bottom.gameObject.SetActive(false);
    }

    public void ShowBossListUI(BossRoom r, BossTemplate template)
    {
        m_bossRoom = r;
        m_lock.gameObject.SetActive(false);
        m_bottom.gameObject.SetActive(true);

        // The room template is keyed by room id and kept in m_bt because the click handler rereads
        // its Limit table.
        m_bt = TemplateMgr<RoomTemplateMgr, RoomTemplate>.Dic[r.RoomID];
        // Limit entries are looked up by string key: 1001 fills the level label and 1004 the gold
        // label, and each label is left as it was when its key is absent.
        if (m_bt.Limit.ContainsKey("1001"))
            m_level.text = Utils.GetString(m_bt.Limit, "1001");
        if (m_bt.Limit.ContainsKey("1004"))
            m_gold.text = Utils.GetString(m_bt.Limit, "1004");

        m_des.text = m_bt.Desc;
        m_bossNameLabel.text = template.Name;

        // Open and done shows the TEXT_BOSSROOM_STATUE_01 key and open but not done shows _02,
        // both set as raw keys; a closed room formats the localized _03 text with the template's
        // GetTime.
        if (r.IsOpen)
        {
            if (r.IsDone)
            {
                m_status.text = "TEXT_BOSSROOM_STATUE_01";
            }
            else if (!r.IsDone)
            {
                m_status.text = "TEXT_BOSSROOM_STATUE_02";
            }
        }
        else if (!r.IsOpen)
        {
            m_status.text = string.Format(Localization.Get("TEXT_BOSSROOM_STATUE_03"), template.GetTime);
        }

        // Assigning onClick replaces any earlier handler, so refreshing the card does not stack
        // click callbacks.
        UIEventListener.Get(m_button.gameObject).onClick = OnEnterBossRoom;
    }

    void OnEnterBossRoom(GameObject obj)
    {
        // A missing limit counts as 0 and always passes. Example: with Limit {1001: 10}, a level 8
        // player fails this level check and reaches the LEVEL_LIMIT popup below.
        int needLevelLimit = m_bt.Limit.ContainsKey("1001") ? Utils.GetInt(m_bt.Limit, "1001", -1) : 0;
        int needGoldLimit = m_bt.Limit.ContainsKey("1004") ? Utils.GetInt(m_bt.Limit, "1004", -1) : 0;
        if (player.Level >= needLevelLimit)
        {
            // The gold check runs only after the level check passes. Failing it opens a two-button
            // popup whose OK action asks for the gold recharge view.
            if (player.Money >= (ulong)needGoldLimit)
            {
                // A null sender shows the HopeOpen tip instead of trying to enter.
                if (obj != null)
                {
                    // A closed room shows IsNotOpen and a finished room shows Isdone; only an
                    // open, unfinished room sends the sit-down request.
                    if (m_bossRoom.IsOpen == false)
                    {
                        MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_003_TIP, false);
                        Singleton<UIPopsMgr>.Instance().CreateNormalPop("IsNotOpen");
                    }
                    else if (m_bossRoom.IsOpen)
                    {
                        if (m_bossRoom.IsDone)
                        {
                            MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_003_TIP, false);
                            Singleton<UIPopsMgr>.Instance().CreateNormalPop("Isdone");
                        }
                        else if (m_bossRoom.IsDone == false)
                        {
                            MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_002_SELECTROOM, false);
                            MonoSingleton<NetMgr>.Instance().RequestSitdown(m_bossRoom.RoomID);
                            // Background music is picked by room id, with 2001 and 2002 each
                            // getting their own boss track; any other id leaves the music
                            // unchanged.
                            if (m_bossRoom.RoomID == 2001)
                            {
                                MusicMngr.Instance().PlayBGM(EN_MUSIC_TYPE.MUSIC_BG_BOSS_01, true);
                            }
                            else if (m_bossRoom.RoomID == 2002)
                            {
                                MusicMngr.Instance().PlayBGM(EN_MUSIC_TYPE.MUSIC_BG_BOSS_02, true);
                            }
                        }
                    }
                }
                else
                {
                    MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_003_TIP, false);
                    Singleton<UIPopsMgr>.Instance().CreateNormalPop("HopeOpen");
                }
            }
            else
            {
                MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_003_TIP, false);
                PopObj obj01;
                obj01 = new PopObj();
                obj01.Type = PopType.Button2PopView;
                obj01.TextKey = "GOLD_LIMIT";
                obj01.cancelKey = "TEXT_LABEL_I_KNOW";
                obj01.okKey = "TEXT_LABEL_RORECHARGE";
                obj01.CallBack = delegate(object o)
                {
                    Utils.Notify(UIGameMsgType.UINotify_Open_RechargeView, CHARGE_TYPE.Gold);
                };
                Singleton<UIPopsMgr>.Instance().CreatePop(obj01);
            }
        }
        else
        {
            MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_003_TIP, false);
            if (player.Level < needLevelLimit)
            {
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("LEVEL_LIMIT");
            }
            else if (player.Money < (ulong)needGoldLimit)
            {
                PopObj obj01;
                obj01 = new PopObj();
                obj01.Type = PopType.Button2PopView;
                obj01.TextKey = "GOLD_LIMIT";
                obj01.cancelKey = "TEXT_LABEL_I_KNOW";
                obj01.okKey = "TEXT_LABEL_RORECHARGE";
                obj01.CallBack = o =>
                {
                    Utils.Notify(UIGameMsgType.UINotify_Open_RechargeView, CHARGE_TYPE.Gold);
                };
                Singleton<UIPopsMgr>.Instance().CreatePop(obj01);
            }
        }
    }
}
