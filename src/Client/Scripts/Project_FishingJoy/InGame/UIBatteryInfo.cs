/*
 * Fills one seat's info panel (name, title, avatar, VIP, gold, diamonds, level, score, chips,
 * nuclear energy) from a Player and keeps it current. Awake caches the child widgets by path and
 * subscribes handlers to game UI messages. SetPlayer stores the player, picks which widgets show
 * for the current room kind, then refreshes them all through OnChangeInfo. Every handler writes
 * only to a widget that exists and is active in the hierarchy, so visibility must be settled
 * before a refresh for the right labels to get values. OnEnable also reads the room's gold limit
 * into m_maxGold before refreshing.
 */
using FrameWork;
using UnityEngine;

[AddComponentMenu("Game/UIBatteryInfo")]
public class UIBatteryInfo : MonoBehaviour
{    
    /// <summary>
    /// Source of every displayed value; until SetPlayer assigns it, each handler returns without
    /// writing anything.
    /// </summary>
    private Player mPlayer;

    private UILabel UserName;
    private UILabel AchieveName;
    
    private UISprite AchieveIcon;

    private UISprite Icon;

    private UILabel Vip;
    private UILabel Money;
    private UILabel Diamond;
    private UILabel Level;
    private UILabel Score;
    private UILabel Chips;
    private UILabel NuclearEnergy;
    private int m_chairId = 0;
    /// <summary>
    /// Gold cap taken from the room template's limit table, or int.MaxValue (2147483647) when the
    /// room has no such entry or the lookup fails; recomputed on each enable.
    /// </summary>
    private ulong m_maxGold;

    private void Awake()
    {
        // Paths are relative to this transform; a missing child leaves the field null, and the
        // handlers check for that before writing.
        UserName = GetChildComponent<UILabel>("userName");
        AchieveName = GetChildComponent<UILabel>("title");

        Icon = GetChildComponent<UISprite>("icon");
        AchieveIcon = GetChildComponent<UISprite>("icon/NormalBg");

        Vip = GetChildComponent<UILabel>("vip");
        Money = GetChildComponent<UILabel>("money");
        Diamond = GetChildComponent<UILabel>("diamond");
        Level = GetChildComponent<UILabel>("Level");
        Score = GetChildComponent<UILabel>("score");
        Chips = GetChildComponent<UILabel>("chips");
        NuclearEnergy = GetChildComponent<UILabel>("NuclearEnergy");

        // Each handler ignores the message payload and rereads mPlayer, so any of these messages
        // just refreshes its widget from the player's current state.
        Utils.Register(UIGameMsgType.UINotify_Change_Info, this, OnChangeInfo);
        Utils.Register(UIGameMsgType.UINotify_Change_Money, this, OnChangeMoney);
        Utils.Register(UIGameMsgType.UINotify_Change_Chips, this, OnChangeChips);
        Utils.Register(UIGameMsgType.UINotify_Calculate_Score, this, OnChangeScore);
        Utils.Register(UIGameMsgType.UINotify_Change_level, this, OnChangelevel);
        // Experience changes reuse the level handler, so the Level label refreshes on both
        // messages.
        Utils.Register(UIGameMsgType.UINotify_Change_Exp, this, OnChangelevel);
        Utils.Register(UIGameMsgType.UINotify_VIP_LevelUp, this, OnChangeVIPlevel);
        Utils.Register(UIGameMsgType.UINotify_Change_Diamond, this, OnChangeDiamond);
        Utils.Register(UIGameMsgType.UINotify_ChangeAchievement_Success, this, OnChangeAhieve);
        Utils.Register(UIGameMsgType.UINotify_Change_Player_Icon, this, OnChangeIcon);
        Utils.Register(UIGameMsgType.UINotify_Change_NuclearEnergy, this, OnChangeNuclearEnergy);
    }

    T GetChildComponent<T>(string path)
    {
        // The path may name a nested child, as in icon/NormalBg; the result is default(T), i.e.
        // null, when the child is absent or T does not derive from Component.
        var tran = transform.FindChild(path);
        if (tran != null && typeof(T).IsSubclassOf(typeof(Component)))
        {
            return tran.GetComponent<T>();
        }
        return default(T);
    }
    void OnEnable()
    {
        // The limit is read before the refresh so m_maxGold reflects the room current at enable
        // time.
        CheckRoomMaxValue();
        OnChangeInfo(null);
    }
    public void SetPlayer(Player plyaer)
    {
        mPlayer = plyaer;

        // Visibility is settled first because the refresh below skips inactive widgets; in the
        // other order newly shown labels would keep blank or old text.
        ResetByRoomKind();

        OnChangeInfo(null);
    }
    /// <summary>
    /// 特殊的处理
    /// </summary>
    void CheckRoomMaxValue()
    {
        try
        {
            // Any exception thrown by this lookup or by reading the limit is caught below and also
            // yields int.MaxValue.
            int roomId = Singleton<GameMgr>.Instance().RoomId;
            RoomTemplate rt = TemplateMgr<RoomTemplateMgr, RoomTemplate>.Dic[roomId];
            if (rt == null)
            {
                m_maxGold = int.MaxValue;
                return;
            }
            if (rt.Limit.ContainsKey("1003"))
            {
                m_maxGold = Utils.GetULong(rt.Limit, "1003", 0);
            }
            else
            {
                m_maxGold = int.MaxValue;
            }
        }
        catch
        {
            m_maxGold = int.MaxValue;
        }
    }

    void ResetByRoomKind()
    {
        // Shows and hides the counters per room kind, deciding by mPlayer.IsPlayer in several
        // branches, so a player must already be set. Room kinds not listed change nothing, and
        // Nuclear_War touches only Level and Diamond, leaving the rest as they were.
        switch (Singleton<GameMgr>.Instance().RoomKindId)
        {
            // Regular and invite rooms: gold always shown, diamonds for the IsPlayer seat, level
            // for the other seats; score and chips hidden.
            case GameType.Regular_Room:
            case GameType.Inivite_Room:
                if (Money != null)
                {
                    Money.gameObject.SetActive(true);
                }
                if (Score != null)
                {
                    Score.gameObject.SetActive(false);
                }
                if (Diamond != null)
                {
                    Diamond.gameObject.SetActive(mPlayer.IsPlayer);
                }
                if (Level != null)
                {
                    Level.gameObject.SetActive(!mPlayer.IsPlayer);
                }
                if (Chips != null)
                {
                    Chips.gameObject.SetActive(false);
                }
                break;
            // Match rooms split by IsPlayer: that seat shows gold and diamonds, the other seats
            // show score and chips; level is hidden for all.
            case GameType.Match_Room:
                if (Money != null)
                {
                    Money.gameObject.SetActive(mPlayer.IsPlayer);
                }
                if (Diamond != null)
                {
                    Diamond.gameObject.SetActive(mPlayer.IsPlayer);
                }
                if (Score != null)
                {
                    Score.gameObject.SetActive(!mPlayer.IsPlayer);
                }
                if (Chips != null)
                {
                    Chips.gameObject.SetActive(!mPlayer.IsPlayer);
                }
                if (Level != null)
                {
                    Level.gameObject.SetActive(false);
                }
                break;
            case GameType.Boss_room:
                if (Money != null)
                {
                    Money.gameObject.SetActive(true);
                }
                if (Score != null)
                {
                    Score.gameObject.SetActive(true);
                    // Score takes the slot of the diamond label, which is hidden just below, so
                    // score appears where diamonds would be.
                    Score.transform.localPosition = Diamond.transform.localPosition;
                }
                if (Level != null)
                {
                    Level.gameObject.SetActive(false);
                }
                if (Diamond != null)
                {
                    Diamond.gameObject.SetActive(false);
                }
                if (Chips != null)
                {
                    Chips.gameObject.SetActive(false);
                }
                break;
            // Prize and free rooms: chips and score visible; level, diamonds and gold hidden.
            case GameType.Prize_Room:
            case GameType.Free_Room:
                if (Level != null)
                {
                    Level.gameObject.SetActive(false);
                }
                if (Chips != null)
                {
                    Chips.gameObject.SetActive(true);
                }
                if (Diamond != null)
                {
                    Diamond.gameObject.SetActive(false);
                }
                if (Score != null)
                {
                    Score.gameObject.SetActive(true);
                }

                if (Money != null)
                {
                    Money.gameObject.SetActive(false);
                }
                break;
            case GameType.Nuclear_War:
                if (Level != null)
                {
                    Level.gameObject.SetActive(!mPlayer.IsPlayer);
                }
                if (Diamond != null)
                {
                    Diamond.gameObject.SetActive(mPlayer.IsPlayer);
                }
                break;
        }
    }
    /// <summary>
    /// Refreshes every widget from mPlayer in one pass; used on enable, after SetPlayer and for the
    /// general info-changed message. Each call below skips hidden widgets on its own.
    /// </summary>
    void OnChangeInfo(object obj)
    {
        OnChangeName(obj);
        OnChangeScore(obj);
        OnChangeMoney(obj);
        OnChangeChips(obj);
        OnChangeDiamond(obj);
        OnChangeAhieve(obj);

        OnChangeVIPlevel(obj);
        OnChangelevel(obj);
        OnChangeIcon(obj);
        OnChangeNuclearEnergy(obj);
    }
    void OnChangeIcon(object obj)
    {
        // Guard shared by all handlers: no player, no widget, or a widget inactive in the
        // hierarchy means no write, so that widget keeps its old content until a later refresh.
        if (mPlayer == null || Icon == null || !Icon.gameObject.activeInHierarchy)
        {
            return;
        }
        Icon.spriteName = Utils.GetFaceId(mPlayer.Icon);
    }
    void OnChangeAhieve(object obj)
    {
        if (mPlayer == null || AchieveIcon == null || !AchieveIcon.gameObject.activeInHierarchy)
        {
            return;
        }
        // Title is an achievement id; a known id shows the achievement name and its face frame at
        // 116x116, any other value hides the name and falls back to the default frame at 90x90.
        if (TemplateMgr<AchieveTemplateMgr, AchieveTemplate>.Dic.CheckID(mPlayer.Title))
        {
            AchieveTemplate at = TemplateMgr<AchieveTemplateMgr, AchieveTemplate>.Dic[mPlayer.Title];
            Utils.SetActive(AchieveName, true);
            AchieveName.text = at.Name;
            AchieveIcon.spriteName = at.FaceIcon;
            Utils.ResizeSprit(AchieveIcon, 116, 116);
        }
        else
        {
            Utils.SetActive(AchieveName, false);
            AchieveIcon.spriteName = "TouXiangKuan_1";
            Utils.ResizeSprit(AchieveIcon, 90, 90);
        }
    }
    void OnChangeName(object obj)
    {
        if (mPlayer == null || UserName == null || !UserName.gameObject.activeInHierarchy)
        {
            return;
        }
        UserName.text = mPlayer.NickName.ToString();
    }
    void OnChangeScore(object obj)
    {
        if (mPlayer == null || Score == null || !Score.gameObject.activeInHierarchy)
        {
            return;
        }
        Score.text = mPlayer.Score.ToString();
    }
    void OnChangeMoney(object obj)
    {
        if (mPlayer == null || Money == null || !Money.gameObject.activeInHierarchy)
        {
            return;
        }
        // Gold and nuclear energy go through Utils.FormartGoldNum; the other counters use plain
        // ToString.
        Money.text = Utils.FormartGoldNum(mPlayer.Money);
    }
    private void OnChangeChips(object obj)
    {
        if (mPlayer == null || Chips == null || !Chips.gameObject.activeInHierarchy)
        {
            return;
        }
        Chips.text = mPlayer.Chips.ToString();
    }
    private void OnChangeDiamond(object obj)
    {
        if (mPlayer == null || Diamond == null || !Diamond.gameObject.activeInHierarchy)
        {
            return;
        }
        Diamond.text = mPlayer.Diamond.ToString();
    }
    private void OnChangeVIPlevel(object obj)
    {
        if (mPlayer == null || Vip == null || !Vip.gameObject.activeInHierarchy)
        {
            return;
        }
        Vip.text = mPlayer.VIP.ToString();
    }
    private void OnChangelevel(object obj)
    {
        if (mPlayer == null || Level == null || !Level.gameObject.activeInHierarchy)
        {
            return;
        }
        Level.text = mPlayer.Level.ToString();
    }
    private void OnChangeNuclearEnergy(object obj)
    {
        if (mPlayer == null || NuclearEnergy == null || !NuclearEnergy.gameObject.activeInHierarchy)
        {
            return;
        }
        NuclearEnergy.text = Utils.FormartGoldNum(mPlayer.NuclearEnergy);
    }
}
