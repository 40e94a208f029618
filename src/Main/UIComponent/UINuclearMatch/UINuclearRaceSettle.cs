/*
 * Result pop-up shown after a race round. InitView fills the round score, bonus percentages, daily
 * best, rank and award block from a MatchRoomSettleAccount. A room status request fills in the
 * diamond cost of another attempt when it returns. Continue closes the view and posts a continue
 * notification. A second challenge checks that the room is open and the cost item is affordable,
 * then quits the current room and requests a competition sit-down.
 */
using UnityEngine;
using FrameWork;

public class UINuclearRaceSettle : UIPopView
{
    [NguiBufFieldAttribute(0)]
    UISprite m_spAwardIcon = null;
    [NguiBufFieldAttribute(1)]
    Transform m_tfContinueGame = null;
    [NguiBufFieldAttribute(2)]
    Transform m_tfTwiceChallenge = null;
    [NguiBufFieldAttribute(3)]
    UILabel m_labDiamodNum = null;
    [NguiBufFieldAttribute(4)]
    UILabel m_labRoundScore = null;
    [NguiBufFieldAttribute(5)]
    UILabel m_labVipAdd = null;
    [NguiBufFieldAttribute(6)]
    UILabel m_labAwardNum = null;
    [NguiBufFieldAttribute(7)]
    UILabel m_labRepeatAdd = null;
    [NguiBufFieldAttribute(8)]
    UILabel m_labDayTopScore = null;
    [NguiBufFieldAttribute(9)]
    UILabel m_labRank = null;
    [NguiBufFieldAttribute(10)]
    Transform m_tfAward = null;

    void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, this.gameObject);
        Utils.OnClick(m_tfContinueGame, this.OnBackEvent, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_tfTwiceChallenge, OnTwiceChallenge, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    public void InitView(MatchRoomSettleAccount _matchRoomSettleAccount)
    {
        // The request is asynchronous: the other labels are set straight away, and the cost label
        // updates only if the status request succeeds.
        Singleton<MatchRoomMgr>.Instance().GetRoomStatus((res) =>
        {
            if (res)
            {
                m_labDiamodNum.text = Singleton<MatchRoomMgr>.Instance().RoomInfo.JoinCost.Num.ToString();
            }
        });
        m_labRoundScore.text = string.Format(Localization.Get("TEXT_NUCLEAR_FORMAT_SETTLE_01"), _matchRoomSettleAccount.RoundScore.ToString());
        // The bonuses are fractions shown as percentages, e.g. a VipAdd of 0.15 becomes "15%".
        m_labVipAdd.text = (_matchRoomSettleAccount.VipAdd * 100).ToString() + "%";
        m_labRepeatAdd.text = (_matchRoomSettleAccount.TimesAdd * 100).ToString() + "%";
        m_labDayTopScore.text = _matchRoomSettleAccount.DayTopScore.ToString();
        m_labRank.text = _matchRoomSettleAccount.DayRank.ToString();
        // Exactly one of the Tip and Award children is visible: Tip when there is no award, Award
        // otherwise.
        Utils.SetActive(m_tfAward.FindChild("Tip"), _matchRoomSettleAccount.Award == null);
        Utils.SetActive(m_tfAward.FindChild("Award"), _matchRoomSettleAccount.Award != null);
        if (_matchRoomSettleAccount.Award != null)
        {
            Utils.SetIcon(m_spAwardIcon, _matchRoomSettleAccount.Award);
            // Sets the sprite to its native size, then scales it to 40% so the award icon fits the
            // slot.
            m_spAwardIcon.MakePixelPerfect();
            m_spAwardIcon.transform.localScale = new Vector3(0.4f, 0.4f, 1);
            m_labAwardNum.text = "X" + _matchRoomSettleAccount.Award.Num.ToString();
        }
    }

    private void OnTwiceChallenge(UnityEngine.Object obj)
    {
        // When the room isn't OPEN, a pop-up appears and the view stays open; a failed cost check
        // below also returns with the view still open.
        if (Singleton<MatchRoomMgr>.Instance().RoomInfo.Status != MatchRoomStatus.OPEN)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_NUCLEAR_BUTTON_RACECLOSE");
            return;
        }
        if (!Utils.CheckCostItem(Singleton<MatchRoomMgr>.Instance().RoomInfo.JoinCost.ItemTemplateId, 
            Singleton<MatchRoomMgr>.Instance().RoomInfo.JoinCost.Num))
        {
            return;
        }
        // The sit-down request runs inside the quit callback, so it only follows leaving the
        // current room; the view closes immediately without waiting.
        MonoSingleton<NetMgr>.Instance().OnQuitFromRoom(() =>
        {
            MonoSingleton<NetMgr>.Instance().RequestSitdown((int)TableLevel.Single_CompetitionRoom, null, RoomType.INVALID, string.Empty, -1);
        });
        Utils.SetActive(this.transform, false);
    }

    protected override void OnBackEvent(object obj)
    {
        Utils.SetActive(this.transform, false);
        Utils.Notify(UIGameMsgType.UINotify_On_NuclearRaceContinue, null);
    }
}
