/*
 * Entry pop-up for the nuclear race. It shows the player's weekly and daily best scores, daily
 * rank and date, the week champion, the daily reward table, an award badge, and a challenge button
 * whose face follows room and challenge state. Each enable resets the daily toggle and the scroll
 * view, then fires three independent MatchRoomMgr requests: weekly rank, daily rank and award
 * list. Each callback fills only its own part when its request succeeds, in whatever order the
 * requests return. Notifications registered in Awake refresh the badge and the button. The
 * week-rank and award buttons only broadcast switch notifications.
 */
using System;
using UnityEngine;
using FrameWork;

public class UINuclearRaceEntry : UIPopView
{
    [NguiBufFieldAttribute(0)]
    UILabel m_labWeekTopScore = null;
    [NguiBufFieldAttribute(1)]
    UILabel m_labDayTopScore = null;
    [NguiBufFieldAttribute(2)]
    UILabel m_labDayRank = null;
    [NguiBufFieldAttribute(3)]
    UILabel m_labDate = null;
    [NguiBufFieldAttribute(4)]
    Transform m_tfWeekRank = null;
    [NguiBufFieldAttribute(5)]
    Transform m_tfDes = null;
    [NguiBufFieldAttribute(6)]
    Transform m_tfAward = null;
    [NguiBufFieldAttribute(7)]
    Transform m_tfChallenge = null;
    [NguiBufFieldAttribute(8)]
    Transform m_tfClose = null;
    [NguiBufFieldAttribute(9)]
    Transform m_tfDiamondChallenge = null;
    [NguiBufFieldAttribute(10)]
    UIScrollView m_rankScrollview = null;
    [NguiBufFieldAttribute(11)]
    UIGrid m_rankGrid = null;
    [NguiBufFieldAttribute(12)]
    Transform m_tfNuclearRankItem = null;
    [NguiBufFieldAttribute(13)]
    UINuclearRankItem m_tfWeekChampion = null;
    [NguiBufFieldAttribute(14)]
    Transform m_tfAwardNew = null;
    [NguiBufFieldAttribute(15)]
    UIToggle m_tgDayRank = null;
    /// <summary>
    /// Pool of daily rank rows created from m_tfNuclearRankItem; the rows are cleared and recreated
    /// on every daily load.
    /// </summary>
    Utils.SimplePool<UINuclearRankItem> m_NuclearRankPool = null;

    void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, this.gameObject);

        m_NuclearRankPool = new Utils.SimplePool<UINuclearRankItem>(m_tfNuclearRankItem);
        m_rankGrid.sorting = UIGrid.Sorting.Custom;
        m_rankGrid.onCustomSort = SortGuildNuclearRank;
        // These buttons open nothing directly; they post a notification carrying true, which a
        // listener handles to switch to the rank or award pop-up.
        Utils.OnClick(m_tfWeekRank, (go) =>
        {
            Utils.Notify(UIGameMsgType.UINotify_Switch_NuclearRaceRank, true);
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        Utils.OnClick(m_tfAward, (go) =>
        {
            Utils.Notify(UIGameMsgType.UINotify_Switch_NuclearRaceAward, true);
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_tfChallenge, OnChallenge, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_tfClose, OnClose, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        // Registered with this view as owner, so other code can refresh the badge and the
        // challenge button without reopening the view.
        Utils.Register(UIGameMsgType.UINotify_Update_NuclearRaceAwardNew, this, CheckAwardNew);
        Utils.Register(UIGameMsgType.UINotify_Update_NuclearRaceEntry, this, InitChallengeBtnShow);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Forcing the daily toggle on makes each opening start on the daily tab; OnClose does the
        // same.
        m_tgDayRank.value = true;
        m_rankScrollview.ResetPosition();
        this.InitView();
    }

    public void OnClose(UnityEngine.Object obj)
    {
        m_tgDayRank.value = true;
        Utils.SetActive(this.transform, false);
    }

    public void InitView()
    {
        // The button state comes from data MatchRoomMgr already holds, so it is set at once,
        // before any request returns.
        this.InitChallengeBtnShow();
        Singleton<MatchRoomMgr>.Instance().GetNuclearRankWeekly((res) =>
        {
            if (res)
            {
                m_labWeekTopScore.text = string.Format(Localization.Get("TEXT_NUCLEAR_FORMAT_ENTRY_01"), Singleton<MatchRoomMgr>.Instance().MatchRankSelfInfo.WeekScore);
                // An empty weekly list still passes null, so the champion slot shows its
                // placeholder name and an empty score instead of stale data.
                if (Singleton<MatchRoomMgr>.Instance().MatchRoomRankWeekList.Count == 0)
                {
                    this.InitWeekChampion(null);
                }
                else
                {
                    this.InitWeekChampion(Singleton<MatchRoomMgr>.Instance().MatchRoomRankWeekList[0]);
                }
            }
        });
        Singleton<MatchRoomMgr>.Instance().GetNuclearRankDaily((res) =>
        {
            if (res)
            {
                m_labDayTopScore.text = string.Format(Localization.Get("TEXT_NUCLEAR_FORMAT_ENTRY_02"), Singleton<MatchRoomMgr>.Instance().MatchRankSelfInfo.DayScore);
                m_labDayRank.text = string.Format(Localization.Get("TEXT_NUCLEAR_FORMAT_ENTRY_03"), Singleton<MatchRoomMgr>.Instance().MatchRankSelfInfo.DayRank);
                // Expects MatchRoomRankDayDate to split on '-' into at least three parts; the
                // second and third parts fill the format, e.g. "A-B-C" gives B and C.
                m_labDate.text = string.Format(Localization.Get("TEXT_NUCLEAR_FORMAT_ENTRY_04"),
                    Singleton<MatchRoomMgr>.Instance().MatchRoomRankDayDate.Split('-')[1], Singleton<MatchRoomMgr>.Instance().MatchRoomRankDayDate.Split('-')[2]);
                // The rank rows are rebuilt only here, after the daily lists have loaded, because
                // each row reads MatchRoomRankDayFrontList or MatchRoomRankDayBehindList.
                this.InitNuclearRank();
            }
        });
        Singleton<MatchRoomMgr>.Instance().GetNuclearRankAwardList((res) =>
        {
            if (res)
            {
                CheckAwardNew();
            }
        });
    }

    public void CheckAwardNew(object obj = null)
    {
        // The badge shows if any award has status Finish, and the loop stops at the first one
        // found; an empty list hides it.
        bool isNew = false;
        foreach (var it in Singleton<MatchRoomMgr>.Instance().MatchRoomAwardList)
        {
            if (it.Status == MatchAwardStatus.Finish)
            {
                isNew = true;
                break;
            }
        }
        Utils.SetActive(m_tfAwardNew, isNew);
    }


    private int SortGuildNuclearRank(Transform a, Transform b)
    {
        return a.name.CompareTo(b.name);
    }

    /// <summary>
    /// The branches are checked in order, so a closed room takes precedence over everything.
    /// Maintain shows the closed text unless the player is already racing. Otherwise OnRacing,
    /// Diamond and Free each get their own face. Any other ChallengeStatus leaves the label visible
    /// with its previous text.
    /// </summary>
    public void InitChallengeBtnShow(object obj = null)
    {
        // Resetting to the label face first gives every call the same starting state, so only the
        // Diamond branch has to swap the label and the diamond cost.
        Utils.SetActive(m_tfDiamondChallenge, false);
        Utils.SetActive(m_tfChallenge.FindChild("Label"), true);

        if (Singleton<MatchRoomMgr>.Instance().RoomInfo.Status == MatchRoomStatus.Close)
        {
            m_tfChallenge.FindChild("Label").GetComponent<UILabel>().text = "TEXT_NUCLEAR_BUTTON_RACECLOSE";
        }
        else if (Singleton<MatchRoomMgr>.Instance().RoomInfo.Status == MatchRoomStatus.Maintain &&
            Singleton<MatchRoomMgr>.Instance().ChallengeStatus != MatchChallengeStatus.OnRacing)
        {
            m_tfChallenge.FindChild("Label").GetComponent<UILabel>().text = "TEXT_NUCLEAR_BUTTON_RACECLOSE";
        }
        else if (Singleton<MatchRoomMgr>.Instance().ChallengeStatus == MatchChallengeStatus.OnRacing)
        {
            m_tfChallenge.FindChild("Label").GetComponent<UILabel>().text = "TEXT_NUCLEAR_BUTTON_RACING";
        }
        else if (Singleton<MatchRoomMgr>.Instance().ChallengeStatus == MatchChallengeStatus.Diamond)
        {
            Utils.SetActive(m_tfChallenge.FindChild("Label"), false);
            Utils.SetActive(m_tfDiamondChallenge, true);
            m_tfDiamondChallenge.FindChild("Num").GetComponent<UILabel>().text = Singleton<MatchRoomMgr>.Instance().RoomInfo.JoinCost.Num.ToString();
        }
        else if (Singleton<MatchRoomMgr>.Instance().ChallengeStatus == MatchChallengeStatus.Free)
        {
            m_tfChallenge.FindChild("Label").GetComponent<UILabel>().text = "TEXT_NUCLEAR_BUTTON_FREECHALLENGE";
        }
    }

    private void InitWeekChampion(MatchRankPlayerInfo _firstWeekInfo)
    {
        // The champion row always uses weekly template id 1, the first-place reward.
        var template = TemplateMgr<NuclearMatchWeeklyRankTemplateMgr, NuclearMatchWeeklyRankTemplate>.Dic[1];
        m_tfWeekChampion.InitViewWeekRank(template, _firstWeekInfo);
    }

    private void InitNuclearRank(object obj = null)
    {
        m_NuclearRankPool.DestoryAll();
        // One row per daily template, with ids running from 1 to Count, so Dic must hold every id
        // in that range. Each row is named by its rank number.
        for (var i = 1; i < TemplateMgr<NuclearMatchDailyRankTemplateMgr, NuclearMatchDailyRankTemplate>.Dic.GetTotalDic.Count + 1; i++)
        {
            UINuclearRankItem item = m_NuclearRankPool.Create(i.ToString(), m_rankGrid.transform, Vector3.zero, i.ToString());
            var template = TemplateMgr<NuclearMatchDailyRankTemplateMgr, NuclearMatchDailyRankTemplate>.Dic[i];
            // Ranks 1–5 read the front list at index i-1. From rank 6 on, rows read the behind
            // list starting at its index 0, e.g. i=7 reads behind[1]. An index past either list
            // gives null, which shows as a placeholder row.
            if (i < 6)
            {
                item.InitViewDayRank(template, i - 1 < Singleton<MatchRoomMgr>.Instance().MatchRoomRankDayFrontList.Count ? Singleton<MatchRoomMgr>.Instance().MatchRoomRankDayFrontList[i - 1] : null);
            }
            else
            {
                item.InitViewDayRank(template, i - 6 < Singleton<MatchRoomMgr>.Instance().MatchRoomRankDayBehindList.Count ? Singleton<MatchRoomMgr>.Instance().MatchRoomRankDayBehindList[i - 6] : null);
            }
        }
        m_rankGrid.Reposition();
        m_rankScrollview.ResetPosition();
    }

    private void OnChallenge(UnityEngine.Object obj)
    {
        // A sit-down starts only when the player isn't racing and the room is OPEN. A diamond
        // entry first needs CheckCostItem to pass for JoinCost; otherwise the method returns and
        // the view stays open.
        if (Singleton<MatchRoomMgr>.Instance().ChallengeStatus != MatchChallengeStatus.OnRacing &&
            Singleton<MatchRoomMgr>.Instance().RoomInfo.Status == MatchRoomStatus.OPEN)
        {
            if (Singleton<MatchRoomMgr>.Instance().ChallengeStatus == MatchChallengeStatus.Diamond)
            {
                if (!Utils.CheckCostItem(Singleton<MatchRoomMgr>.Instance().RoomInfo.JoinCost.ItemTemplateId,
                    Singleton<MatchRoomMgr>.Instance().RoomInfo.JoinCost.Num))
                {
                    return;
                }
            }
            // While a game is in progress, the current room is quit first and the sit-down is
            // requested in that callback, so the request only follows the quit.
            if (Singleton<GameMgr>.Instance().IsPlaying)
            {
                MonoSingleton<NetMgr>.Instance().OnQuitFromRoom(() =>
                {
                    MonoSingleton<NetMgr>.Instance().RequestSitdown((int)TableLevel.Single_CompetitionRoom, null, RoomType.INVALID, string.Empty, -1);
                });
            }
            else
            {
                MonoSingleton<NetMgr>.Instance().RequestSitdown((int)TableLevel.Single_CompetitionRoom, null, RoomType.INVALID, string.Empty, -1);
            }
        }
        // Reached whenever the diamond check didn't return, whether or not a sit-down was
        // requested.
        Utils.SetActive(this.transform, false);
    }
}
