/*
 * Panel for a fish-king event in a room, with three mutually exclusive pages: a live gold-award
 * ranking, a gold prize to collect, and a prop-award countdown for the diamond, bomb and nuclear
 * kings. InitView picks the page from the fish type and whether an award is waiting. OnRefreshTime
 * runs on each FISHKINGCURRENT clock notification and updates the countdown and ranking. When time
 * runs out it hides the panel, may show a leave message, and on the gold page requests the award.
 * Quitting the room hides the panel, resets FishKingMgr and stops that clock.
 */
using UnityEngine;
using FrameWork;

public class UIFishKingRoomInfo : MonoBehaviour
{
    public enum PageType
    {
        GoldAward,
        GetAward,
        PropAward,
    }
    /// <summary>
    /// One label per shown rank; slots beyond the ranks received are blanked.
    /// </summary>
    public UILabel[] RankItems;
    /// <summary>
    /// Fields tagged NguiBufField are filled by NguiBuf.DeSerilize at the start of Awake, before
    /// any other use.
    /// </summary>
    [NguiBufField(0)]
    Transform m_tfGoldAward;
    [NguiBufField(1)]
    Transform m_tfGetAward;
    [NguiBufField(2)]
    Transform m_tfPropAward;
    [NguiBufField(3)]
    UILabel m_labGoldTime;
    [NguiBufField(4)]
    UILabel m_labGoldNum;
    [NguiBufField(5)]
    UIGrid m_gridRank;
    [NguiBufField(6)]
    Transform m_tfRankItem;
    [NguiBufField(7)]
    UILabel m_labSelfRank;
    [NguiBufField(8)]
    UILabel m_labSelfScore;
    [NguiBufField(9)]
    UILabel m_labGoldAward;

    [NguiBufField(10)]
    UILabel m_labFishName;
    [NguiBufField(11)]
    UISprite m_spFishAward;

    [NguiBufField(12)]
    UILabel m_labPropTime;

    PageType m_page;
    FishType m_fishType;

    /// <summary>
    /// Static, so all instances share this throttle time; 0 means not started yet, and InitView
    /// resets it to 0.
    /// </summary>
    static float m_lastRefreshTime = 0f;

    void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);

        // The get-award button requests the gold award with true; the callback always hides the
        // panel, and only on success pops up FishKingMgr's SingleAward.
        Utils.OnClick(m_tfGetAward, (obj)=>
        {
            Singleton<FishKingMgr>.Instance().GetGoldAward(true, (bool isSuccess) 
                =>
                    {
                        Utils.SetActive(transform, false);
                        if (isSuccess)
                        {
                            var item = Singleton<FishKingMgr>.Instance().SingleAward;
                            Singleton<UIPopsMgr>.Instance().CreateAwardPop(item.ItemTemplateId, item.Num);
                        }
                    });
        });

        Utils.Register(UIGameMsgType.UINotify_Fresh_Time, this, OnRefreshTime);
        Utils.Register(UIGameMsgType.UINotify_Player_Quit_Room, this, OnQuitRoom);
    }

    void OnEnable()
    {
        // On reopening with the gold page active, clears old rank text until the next clock tick
        // fills it again.
        if (m_tfGoldAward.gameObject.activeInHierarchy)
        {
            foreach (var item in RankItems)
                item.text = string.Empty;

            m_labSelfRank.text = string.Empty;
            m_labSelfScore.text = string.Empty;
        }
    }
    
    public void InitView(FishType fishType, bool isGetAward)
    {
        m_lastRefreshTime = 0f;
        m_fishType = fishType;
        if (fishType == FishType.FishKing_Gold)
        {
            // For a gold king, a waiting award shows the collect page with its amount; otherwise
            // the live ranking page is shown.
            m_page = isGetAward ? PageType.GetAward : PageType.GoldAward;
            if (isGetAward)
                m_labGoldAward.text = Singleton<FishKingMgr>.Instance().SingleAward.Num.ToString();
        }
        else
        {
            m_page = PageType.PropAward;
            // Fish types without a case here keep their previous name and sprite.
            switch (fishType)
            {
                case FishType.FishKing_Diamond:
                    m_labFishName.text = Localization.Get("TEXT_FISHKING_DIAMOND");
                    m_spFishAward.spriteName = "ZuanShi";
                    break;
                case FishType.FishKing_Bomb:
                    m_labFishName.text = Localization.Get("TEXT_FISHKING_BOMB");
                    m_spFishAward.spriteName = "QuanPingIcon";
                    break;
                case FishType.FishKing_Nuclear:
                    m_labFishName.text = Localization.Get("TEXT_FISHKING_NUCLEAR");
                    m_spFishAward.spriteName = "icon_nuclearbomb";
                    break;
            }
        }
        Utils.SetActive(m_tfGoldAward, m_page == PageType.GoldAward);
        Utils.SetActive(m_tfGetAward, m_page == PageType.GetAward);
        Utils.SetActive(m_tfPropAward, m_page == PageType.PropAward);
    }

    void OnRefreshTime(object obj)
    {
        if(!gameObject.activeInHierarchy)
            return;
        
        if (m_page == PageType.GetAward)
            return;

        var clock = (Clock)obj;
        if (clock.Key != EN_CLOCK_TYPE.FISHKINGCURRENT)
            return;
        
        if(clock.leftSecond > 0)
        {
            switch (m_page)
            {
                case PageType.GoldAward:
                    // The first tick only starts the timer. A tick within 8 seconds of the last
                    // request redraws from the cached CurrentInfo, and once more than 8 seconds
                    // have passed it requests fresh info instead and skips the redraw for that
                    // tick.
                    var time = Time.time;
                    if (m_lastRefreshTime == 0f)
                        m_lastRefreshTime = time;

                    if (time - m_lastRefreshTime > 8f)
                    {
                        m_lastRefreshTime = time;
                        Singleton<FishKingMgr>.Instance().GetCurrentInfo(m_fishType);
                    }
                    else
                    {
                        var info = Singleton<FishKingMgr>.Instance().CurrentInfo;

                        m_labGoldNum.text = info.goldAward.ToString();
                        m_labGoldTime.text = Utils.FomatTime(clock.leftSecond);
                        for (int i = 0; i < RankItems.Length; i++)
                        {
                            // Same as i >= Count, so an empty rank list blanks every label.
                            if(i > info.rankList.Count - 1)
                                RankItems[i].text = string.Empty;
                            else
                                RankItems[i].text = Utils.FormartGoldNum(info.rankList[i]);
                        }
                        
                        // A self rank of zero or less is shown blank.
                        m_labSelfRank.text = info.selfRank <= 0 ? string.Empty : info.selfRank.ToString();
                        m_labSelfScore.text = Utils.FormartGoldNum(info.selfScore);
                    }

                    break;
                case PageType.PropAward:
                    m_labPropTime.text = Utils.FomatTime(clock.leftSecond);
                    break;
            }

            // At exactly 10 seconds left, this starts a 10-second UICountDown on the same object,
            // so that component must be present.
            if (clock.leftSecond == 10)
                transform.GetComponent<UICountDown>().OnStart(10f);
        }
        else
        {
            // Hides the timed pages, and shows the leave message only if FishKingMgr still reports
            // the king alive and its fish template exists.
            if(m_page == PageType.GoldAward || m_page == PageType.PropAward)
            {
                Utils.SetActive(transform, false);
                if (Singleton<FishKingMgr>.Instance().IsAlive)
                {
                    var fishTemp = TemplateMgr<FishTemplateMgr, FishTemplate>.Dic[(int)Singleton<FishKingMgr>.Instance().CurrentFishType];
                    if (fishTemp != null)
                        Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_FISHKING_LEAVE", new string[]{fishTemp.FishName});
                }
            }

            // When time runs out on the gold page, the award is requested with false and no
            // callback, so no popup follows.
            if(m_page == PageType.GoldAward)
                Singleton<FishKingMgr>.Instance().GetGoldAward(false, null);
        }
    }

    void OnQuitRoom(object obj)
    {
        // The panel is hidden before FishKingMgr's data is reset and the FISHKINGCURRENT clock is
        // stopped.
        Utils.SetActive(transform, false);
        Singleton<FishKingMgr>.Instance().InitData();
        Clock.StopClock(EN_CLOCK_TYPE.FISHKINGCURRENT);
    }
}
