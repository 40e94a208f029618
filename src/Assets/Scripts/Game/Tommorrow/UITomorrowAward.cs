/*
 * Shows the next-day welfare award popup. Init records how the popup was opened, registers
 * back-key closing, lays out up to four award icons from UITommorrowMgr.mTommorrowAward, then
 * calls SetInfo. SetInfo picks texts by award status and hands off to SetButtonInfo for button
 * visibility. The collect buttons run GetWelfare, which requests the award from the server only in
 * the CANGET state; afterwards it marks the shared data as collected, notifies listeners and shows
 * an award popup. Quit-room and change-info notifications registered in Awake close or refresh the
 * view.
 */
using UnityEngine;
using FrameWork;

public class UITomorrowAward : UIActionBase
{
    /// <summary>
    /// Records how the popup was opened; SetButtonInfo uses it to choose between the leave/quit
    /// buttons and the collect buttons.
    /// </summary>
    public enum INIT_TYPE
    {
        SHOW_AWARD,
        QUIT_ROOM,
        LEAVE_GAME
    }

    /// <summary>
    /// Parent slots for the award icons; Init places at most one icon in each, so at most four
    /// awards are shown.
    /// </summary>
    Transform[] mPars = new Transform[4];

    UIPart self;
    public UIItemIcon icon;

    UILabel mGetWelfareButtonLb;
    Transform mGetWelfareButton;
    Utils.SimplePool<UIItemIcon> mSimplePool;
    Transform mClose;
    UILabel mDescription;
    Transform mRechargeButton;
    Transform mSingleButton;
    UILabel mTips;
    Transform mLeaveGameButton;
    Transform mPlayMoreButtonl;
    INIT_TYPE m_initType;
    int m_voucherNum;

    void Awake()
    {
        self = GetComponent<UIPart>();

        // UIPart indexes: 0 collect button, 1 leave button, 2 collect label, 3 to 6 icon slots, 7
        // tips, 8 close, 9 description, 10 recharge, 11 single collect, 12 play more.
        mGetWelfareButton = self.Get(0);
        Utils.OnClick(mGetWelfareButton, GetWelfare, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        mLeaveGameButton = self.Get(1);
        mPlayMoreButtonl = self.Get(12);

        mGetWelfareButtonLb = self.Get<UILabel>(2);
        Utils.ForEach(4, i =>
        {
            mPars[i] = self.Get(3 + i);
        });

        // Icons are created from the icon template when Init runs.
        mSimplePool = new Utils.SimplePool<UIItemIcon>(icon.transform);

        mTips = self.Get<UILabel>(7);
        mClose = self.Get(8);

        mDescription = self.Get<UILabel>(9);
        mRechargeButton = self.Get(10);
        mSingleButton = self.Get(11);

        Utils.OnClick(mClose, OnCloseView, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(mRechargeButton, OnOpenChargeView, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        // The single button shares GetWelfare with the main collect button.
        Utils.OnClick(mSingleButton, GetWelfare, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(mPlayMoreButtonl, OnCloseView, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.Register(FrameWork.UIGameMsgType.UINotify_Player_Quit_Room, this, OnCloseView);
        Utils.Register(FrameWork.UIGameMsgType.UINotify_Change_Info, this, this.OnChangeInfo);
    }


    /// <summary>
    /// 判断领取方式
    /// </summary>
    void GetWelfare(object obj)
    {
        // Missing data, hidden data and already-collected data are all treated as collected.
        if (Singleton<UITommorrowMgr>.Instance().mTommorrowAward == null || !Singleton<UITommorrowMgr>.Instance().mTommorrowAward.IsShow || Singleton<UITommorrowMgr>.Instance().mTommorrowAward.AwardStatus == FrameWork.WelFareAwardStatus.HASGET)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_HAS_BEEN_GET");
        }
        else if (Singleton<UITommorrowMgr>.Instance().mTommorrowAward.AwardStatus == FrameWork.WelFareAwardStatus.HAVENOTGET)
        {
            // HAVENOTGET only shows a tip; nothing is requested.
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_GET_TOMORROW");
        }
        else if (Singleton<UITommorrowMgr>.Instance().mTommorrowAward.AwardStatus == FrameWork.WelFareAwardStatus.CANGET)
        {
            SimpleJson.JsonObject jsonObj = new SimpleJson.JsonObject();
            MonoSingleton<Net>.Instance().Request(RequestPro.getWelfareAward, jsonObj, p =>
            {
                Debuger.Log(p);
                // Local state is updated from the response rather than refetched; marking HASGET
                // and hiding makes hasTommorrowAward false.
                Singleton<UITommorrowMgr>.Instance().mTommorrowAward.AwardStatus = FrameWork.WelFareAwardStatus.HASGET;
                Singleton<UITommorrowMgr>.Instance().mTommorrowAward.IsShow = false;
                Utils.Notify(FrameWork.UIGameMsgType.UINotify_Change_Welfare_Status);
                MonoSingleton<UIMgr>.Instance().DestoryUI(EN_UI_TYPE.UITOMORROW);
                SimpleJson.JsonObject ordinaryAwardJson = new SimpleJson.JsonObject();
                Utils.ForEach(Singleton<UITommorrowMgr>.Instance().mTommorrowAward.AwardList, (k, v) =>
                {
                    // Amounts are doubled for any VIP level above zero; for example an entry of
                    // "100" gives 200 for VIP 1 and 100 for VIP 0.
                    ordinaryAwardJson[k] = Singleton<GameMgr>.Instance().Self.VIP > 0 ? Utils.TryParseInt(v) * 2 : Utils.TryParseInt(v);
                });
                Singleton<UIPopsMgr>.Instance().CreateAwardPop(ordinaryAwardJson);
            }, true, true, string.Empty, null, 60f);
        }
    }

    void OnChangeInfo(object obj)
    {
        // Updates are skipped while the popup is hidden; Init calls SetInfo when it is opened
        // again.
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }

        SetInfo();
    }

    void SetInfo()
    {
        if (Singleton<UITommorrowMgr>.Instance().mTommorrowAward == null || !Singleton<UITommorrowMgr>.Instance().mTommorrowAward.IsShow || Singleton<UITommorrowMgr>.Instance().mTommorrowAward.AwardStatus == FrameWork.WelFareAwardStatus.HASGET)
        {
            // When nothing can be collected, the collect button label is also set here, though
            // SetButtonInfo may hide the button.
            mTips.text = "TEXT_UITOMMROW_01";
            mGetWelfareButtonLb.text = "TEXT_UITOMMROW_02";
            mDescription.text = string.Empty;
        }
        else if (Singleton<UITommorrowMgr>.Instance().mTommorrowAward.AwardStatus == FrameWork.WelFareAwardStatus.HAVENOTGET)
        {
            // Init fills m_voucherNum before SetInfo runs, so the tip shows the amount from the
            // current award list.
            mTips.text = string.Format(Localization.Get("TEXT_UITOMMROW_03"), m_voucherNum);
            mDescription.text = "TEXT_UITOMMROW_04";
        }
        else if (Singleton<UITommorrowMgr>.Instance().mTommorrowAward.AwardStatus == FrameWork.WelFareAwardStatus.CANGET)
        {
            mTips.text = string.Format(Localization.Get("TEXT_UITOMMROW_05"), m_voucherNum);
            if (Singleton<GameMgr>.Instance().Self.VIP > 0)
                mDescription.text = "TEXT_UITOMMROW_06";
            else
                mDescription.text = "TEXT_UITOMMROW_07";
        }
        SetButtonInfo();
    }

    void SetButtonInfo()
    {
        // All three collect buttons start hidden, and each branch below turns on only the ones it
        // needs.
        Utils.SetActive(mGetWelfareButton, false);
        Utils.SetActive(mRechargeButton, false);
        Utils.SetActive(mSingleButton, false);

        // LEAVE_GAME and QUIT_ROOM both show play-more and a leave button whose label and click
        // action differ; the collect buttons stay hidden in both.
        if (m_initType == INIT_TYPE.LEAVE_GAME)
        {
            Utils.SetActive(mPlayMoreButtonl, true);
            Utils.SetActive(mLeaveGameButton, true);

            mLeaveGameButton.FindChild("Label").GetComponent<UILabel>().text = Localization.Get("TEXT_UITOMMROW_LEVELGAME");
            // The click handler is registered on every call, matched to the current init type.
            Utils.OnClick(mLeaveGameButton, (g) => MonoSingleton<SDKManager>.Instance().Logout(), EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        }
        else if (m_initType == INIT_TYPE.QUIT_ROOM)
        {
            Utils.SetActive(mPlayMoreButtonl, true);
            Utils.SetActive(mLeaveGameButton, true);
            mLeaveGameButton.FindChild("Label").GetComponent<UILabel>().text = Localization.Get("TEXT_UITOMMROW_QUITROOM");
            Utils.OnClick(mLeaveGameButton, (g) => Singleton<GameMgr>.Instance().QuitRoom(FrameWork.GameType.Room_Max), EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        }
        else
        {
            Utils.SetActive(mLeaveGameButton, false);
            Utils.SetActive(mPlayMoreButtonl, false);
            // In SHOW_AWARD mode, HAVENOTGET shows the main button. CANGET shows it for VIP
            // players and the recharge and single buttons for everyone else. Other states leave
            // all buttons hidden.
            if (Singleton<UITommorrowMgr>.Instance().mTommorrowAward.AwardStatus == FrameWork.WelFareAwardStatus.HAVENOTGET)
            {

                Utils.SetActive(mGetWelfareButton, true);
                mGetWelfareButtonLb.text = "TEXT_UITOMMROW_08";
            }
            else if (Singleton<UITommorrowMgr>.Instance().mTommorrowAward.AwardStatus == FrameWork.WelFareAwardStatus.CANGET)
            {
                if (Singleton<GameMgr>.Instance().Self.VIP > 0)
                {
                    Utils.SetActive(mGetWelfareButton, true);
                    mGetWelfareButtonLb.text = "TEXT_UITOMMROW_09";
                }
                else
                {
                    Utils.SetActive(mRechargeButton, true);
                    Utils.SetActive(mSingleButton, true);
                }
            }
        }
    }

    public void Init(INIT_TYPE initType)
    {
        m_initType = initType;

        // Counts the icons placed so far; it advances only when an icon is created.
        int index = 0;

        // Each Init pushes one back-stack entry that hides the popup.
        MonoSingleton<BackEventMgr>.Instance().PushStack(transform, obj =>
        {
            gameObject.SetActive(false);
        });

        if (Singleton<UITommorrowMgr>.Instance().mTommorrowAward != null && Singleton<UITommorrowMgr>.Instance().mTommorrowAward.AwardList != null)
        {
            Utils.ForEach(Singleton<UITommorrowMgr>.Instance().mTommorrowAward.AwardList, (k, v) =>
            {
                // The amount of the entry whose key parses to 8201 is kept for the tips text; that
                // entry still gets an icon if a slot is free.
                if (Utils.TryParseInt(k) == 8201)
                {
                    m_voucherNum = Utils.TryParseInt(v);
                }
                // Award list entries beyond the fourth get no icon.
                if (index < 4)
                {
                    mSimplePool.Create(k.ToString(), mPars[index++], Vector3.zero).SetScale(1.4f).Set(new Item(Utils.TryParseInt(k), Utils.TryParseInt(v)), true);
                }
            });
        }
        // Runs even when no award data is loaded.
        SetInfo();
    }

    private void OnCloseView(object obj)
    {
        OnBackEvent(null);
    }

    void OnOpenChargeView(GameObject obj)
    {
        // Asks listeners to open the recharge view with CHARGE_TYPE.Gold.
        Singleton<GameMgr>.Instance().Notify(FrameWork.UIGameMsgType.UINotify_Open_RechargeView, FrameWork.CHARGE_TYPE.Gold);
    }
}
