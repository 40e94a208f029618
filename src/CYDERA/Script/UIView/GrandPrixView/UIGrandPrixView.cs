/*
 * Drives the grand prix room header on top of the base fishing room and opens the end screen.
 * InitRoom finds the name, time, score and rank labels and registers GameMgr message handlers.
 * ResetRoom fills the room name and, on a fresh entry, resets score and rank and picks background
 * music. Chips-used-up and last-rank messages both go through ShowOverView, which sets the
 * matching flag on UIGrandEndView before calling its InitView.
 */
using UnityEngine;
using FrameWork;
public class UIGrandPrixView : UIFishingRoom
{

    Transform m_roonNameAndTime;
    UILabel m_playerScore;
    UILabel m_playerRank;
    UILabel m_leftTime;
    UILabel m_topRoomName;

    protected override void InitRoom()
    {
        base.InitRoom();
        m_roonNameAndTime = transform.FindChild("NameAndTime");
        m_playerScore = m_roonNameAndTime.FindChild("Score").GetComponent<UILabel>();
        m_playerRank = m_roonNameAndTime.FindChild("Rank").GetComponent<UILabel>();

        m_topRoomName = m_roonNameAndTime.FindChild("RoomName").GetComponent<UILabel>();
        m_leftTime = m_roonNameAndTime.FindChild("LeftTime").GetComponent<UILabel>();

        Singleton<GameMgr>.Instance().Register(FrameWork.UIGameMsgType.UINotify_Fresh_Time, this, OnFreshTime);
        Singleton<GameMgr>.Instance().Register(FrameWork.UIGameMsgType.UINotify_Calculate_Score, this, OnCalculate);
        Singleton<GameMgr>.Instance().Register(FrameWork.UIGameMsgType.UINotify_Chips_UseUp, this, OnChipsUseUp);
        Singleton<GameMgr>.Instance().Register(FrameWork.UIGameMsgType.UINotify_Change_Rank, this, OnChangeRank);
        Singleton<GameMgr>.Instance().Register(FrameWork.UIGameMsgType.UINotify_LastRankPrizeRoom, this, OnLastRank);
        Singleton<GameMgr>.Instance().Register(FrameWork.UIGameMsgType.UINotify_SysMatchTimeComing, this, InitLeftTime);
    }

    protected override void ResetRoom(bool isReconnnet)
    {
        base.ResetRoom(isReconnnet);
        RoomTemplate template = FrameWork.TemplateMgr<RoomTemplateMgr, RoomTemplate>.Dic[Singleton<GameMgr>.Instance().RoomId];
        if (template != null)
        {
            m_topRoomName.text = template.Name;
        }
        // On a reconnect, the score and rank labels and the music are left as they are.
        if (!isReconnnet)
        {
            m_playerScore.text = "0000";
            m_playerRank.text = "00";
            // Random.Range with int bounds excludes the upper bound, so it returns 1 or 2 and each
            // track has even odds.
            MusicMngr.Instance().PlayBGM(UnityEngine.Random.Range(1, 3) == 1 ? EN_MUSIC_TYPE.MUSIC_BG_BISAIFANG_01 : EN_MUSIC_TYPE.MUSIC_BG_BISAIFANG_02);
        }
    }
    /// <summary>
    /// 更改排名
    /// </summary>
    /// <param name="obj"></param>
    void OnChangeRank(object obj)
    {
        // The score label shows RoomTopScore. Unlike the other handlers, this one updates even
        // while the view is inactive.
        m_playerScore.text = Singleton<GrandPrixMgr>.Instance().RoomTopScore.ToString();
        m_playerRank.text = Singleton<GrandPrixMgr>.Instance().RoomRank.ToString();
    }
    void OnChipsUseUp(object obj)
    {
        if (!gameObject.activeInHierarchy) return;
        ShowOverView(false,true,false);
    }

    void OnCalculate(object obj)
    {
    }

    void OnFreshTime(object obj)
    {
        if (!gameObject.activeInHierarchy) return;
        if (obj == null) return;
        Clock clock = (Clock)obj;
        // Only the grand prix rest-time clock updates the label, and other clocks sent with this
        // message are ignored.
        if (clock.Key != Clock.clockType.GrandPrixRestTime) return;

        m_leftTime.text = Utils.FomatTimeType1(clock.leftSecond);
    }
    /// <summary>
    /// 显示时间到了或者代币耗尽消息的界面
    /// </summary>
    /// <param name="isTimeUP"></param>
    /// <param name="isChipUseUp"></param>
    /// <param name="isTimeNotEnough"></param>
    private void ShowOverView(bool isTimeUP,bool isChipUseUp,bool isTimeNotEnough)
    {
        // Handles only the first flag that is true, in the order time up, chips used up, not
        // enough time. The matching public field is set before InitView because InitView reads
        // those fields. Only the chips case passes true as the last argument, so it can clear
        // spectator mode.
        UIGrandEndView endView = (MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UIGRANDGAMEOVER)).GetComponent<UIGrandEndView>();
      Debuger.Log("有大奖赛结束消息TimeUp"+isTimeUP+"isChipUseUp"+isChipUseUp+"isTimeNotEnough"+isTimeNotEnough);
        if (isTimeUP)
        {
            
            Debuger.Log("实例化了结束界面");
            m_leftTime.text = "0:00";
            endView.isTimeUp = true;
            endView.InitView(isTimeUP, isChipUseUp, isTimeNotEnough,false);
        }
        else if (isChipUseUp)
        {
            endView.m_isChipUseUp = true;
            endView.InitView(isTimeUP, isChipUseUp, isTimeNotEnough,true);
        }
        else if (isTimeNotEnough)
        {
            endView.m_isTimeNotEnough = true;
            endView.InitView(isTimeUP, isChipUseUp, isTimeNotEnough,false);
        }
       
    }

    void OnLastRank(object obj)
    {
        ShowOverView(true, false, false);
    }

    void InitLeftTime(object obj)
    {
        // The message payload must be a boxed int, or the cast throws.
        m_leftTime.text = Utils.FomatTimeType2((int)obj);
    }
}
