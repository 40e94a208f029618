/*
 * Runs a sliding lottery bar that compares the player's exchange points with the cost of the best
 * lottery tier they can draw, and opens the lottery window when the bar is clicked. Awake caches
 * the child widgets, wires both labels to toggle the bar, and subscribes ResetInfo to the
 * lottery-can-get notification. ResetInfo runs on enable and on each notification: it refreshes
 * the texts, may show a promotion tip, and opens the bar if it is closed. Opening plays both
 * tweens forward and starts a five-second auto-close coroutine. Closing plays them in reverse and
 * disables the collider.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FrameWork;

public class UILotteryBar : MonoBehaviour
{
    private BoxCollider   m_button;
    private Transform m_openButton;
    private Transform m_openButton2;
    private UILabel       m_informationLabel;
    private UILabel       m_silderLabel;
    private UISlider      m_uiSlider;
    private TweenPosition m_buttonTween;
    private TweenPosition m_sliderTween;

    private Transform m_ButtonShine;
    private Transform m_lotteryPromotion;
    
    Transform mLottery;
    Transform mVouch;
    /// <summary>
    /// The field initializer runs when the component is constructed, before Awake, so SetInfomation
    /// reads the Self held at that moment.
    /// </summary>
    FrameWork.Player m_player = GameMgr.Instance().Self;  
    void Awake()
    {

        m_button = transform.FindChild("Button").GetComponent<BoxCollider>();
        m_openButton = transform.FindChild("Label");
        m_openButton2 = transform.FindChild("Label2");
        m_buttonTween = m_button.GetComponent<TweenPosition>();
        m_sliderTween = transform.FindChild("Button/InFormation").GetComponent<TweenPosition>();
        m_informationLabel = transform.FindChild("Button/InFormation/Label").GetComponent<UILabel>();
        m_uiSlider = transform.FindChild("Button/InFormation/Slider").GetComponent<UISlider>();
        m_silderLabel = transform.FindChild("Button/InFormation/Slider/Label").GetComponent<UILabel>();
        m_ButtonShine = transform.FindChild("Button/ButtonShine");

        m_lotteryPromotion = transform.Find("Button/InFormation/Tip");
        mLottery = transform.Find("Label2");
        mVouch = transform.Find("Label");

        m_havePromoted = false;
        // With the collider off, the bar cannot be clicked until OpenOrClose enables it.
        m_button.enabled = false;
                
        UIEventListener.Get(m_openButton.gameObject).onClick = OpenOrClose;
        UIEventListener.Get(m_openButton2.gameObject).onClick = OpenOrClose;

        UIEventListener.Get(m_button.gameObject).onClickNoChangeScare = ClickLotteryBar;
        GameMgr.Instance().Register(UIGameMsgType.UINotify_Lottery_CanGet, this, ResetInfo);

        // Only one of the two toggle labels is shown, chosen by the voucher switch; mLottery is
        // Label2 and mVouch is Label.
        Utils.SetActive(mLottery, !VersionSwitch.Instance().ShowVoucherLottery);
        Utils.SetActive(mVouch, VersionSwitch.Instance().ShowVoucherLottery);
        Utils.SetActive(transform, GameMgr.Instance().RoomId != 1070);
    }

    private bool m_havePromoted;

    private void OpenOrClose(GameObject go)
    {
        // A null sender means ResetInfo called this rather than a click, so the promotion tip
        // stays visible.
        if (go != null)
        {
            Utils.SetActive(m_lotteryPromotion, false);
        }
        SetInfomation();
        if (!IsBarOpen)
        {
            m_button.enabled = true;
            m_buttonTween.PlayForward();
            m_sliderTween.PlayForward();

            // Stopping and restarting by name resets the five-second timer each time the bar
            // opens; the string form is what lets StopCoroutine cancel it.
            StopCoroutine("CloseLotteryBar");
            StartCoroutine("CloseLotteryBar");
        }
        else
        {
            StopCoroutine("CloseLotteryBar");
            CloseBar();
        }
    }

    private void ResetInfo(object obj)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        // The tip is shown at most once per component, and only to players at level 7 or below
        // while a draw is available; after that, later notifications hide it.
        if (LotteryMgr.Instance().CanGet && (!m_havePromoted) && GameMgr.Instance().Self.Level <= 7)
        {
            Utils.SetActive(m_lotteryPromotion, true);
            m_havePromoted = !m_havePromoted;
        }
        else if (m_havePromoted)
        {
            Utils.SetActive(m_lotteryPromotion, false);
        }
        SetInfomation();
        if (!IsBarOpen)
            OpenOrClose(null);

    }

    void OnEnable()
    {

        ResetInfo(null);
    }
    void SetInfomation()
    {
        m_ButtonShine.gameObject.SetActive(LotteryMgr.Instance().CanGet);
        if (LotteryMgr.Instance().m_State == LotteryState.CanNotGet)
        {
            m_uiSlider.value = 0;
            m_silderLabel.text = "0/1";
            m_informationLabel.text = "TEXT_UILOTTERBAR_01";
        }
        else
        {
            int level = LotteryMgr.Instance().GetMaxCanGetLevelOfLottery();
            // 房间可抽的最高档（同 LotteryMgr：最后一档只在邀请赛）
            int top = LotteryMgr.Instance().m_lottery.Count - (GameMgr.Instance().RoomKindId == GameType.Inivite_Room ? 1 : 2);
            // The fill is points divided by the cost of the drawable tier, clamped to 0–1. For
            // example, 150 points against a cost of 200 gives 0.75, and 300 points gives 1.
            m_uiSlider.value = Mathf.Clamp( (float)m_player.ExchangePoint / (float)TemplateMgr<LotteryTemplateMgr, LotteryTemplate>.Dic[level].CostItem.Num, 0, 1);
            // Once points exceed the top tier's cost, the label shows the top cost in place of the
            // raw point count.
            if (m_player.ExchangePoint > TemplateMgr<LotteryTemplateMgr, LotteryTemplate>.Dic[top].CostItem.Num)
            {
                m_silderLabel.text = string.Format(Localization.Get("TEXT_UILOTTERBAR_02"), TemplateMgr<LotteryTemplateMgr, LotteryTemplate>.Dic[top].CostItem.Num, TemplateMgr<LotteryTemplateMgr, LotteryTemplate>.Dic[level].CostItem.Num);
            }
            else
            {
                m_silderLabel.text = string.Format(Localization.Get("TEXT_UILOTTERBAR_03"), m_player.ExchangePoint, TemplateMgr<LotteryTemplateMgr, LotteryTemplate>.Dic[level].CostItem.Num);
            }
            m_informationLabel.text = TemplateMgr<LotteryTemplateMgr, LotteryTemplate>.Dic[level].Name;
        }
    }
    private bool IsBarOpen
    {
        get
        {
            // The bar counts as open only when the button has reached the tween's end point, so
            // while it is mid-slide it reads as closed.
            return m_button.transform.localPosition == m_buttonTween.to;
        }
    }

    //点击栏
    private void ClickLotteryBar(GameObject go)
    {
        MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UILOTTERY);
    }

    //等待5秒自动回收
    IEnumerator CloseLotteryBar()
    {
        yield return new WaitForSeconds(5);
        CloseBar();
    }

    private void CloseBar()
    {
        m_button.enabled = false;
        m_buttonTween.PlayReverse();
        m_sliderTween.PlayReverse();
    }

    void OnDisable()
    {
        StopCoroutine("CloseLotteryBar");
        // Closing here leaves the bar shut, so the ResetInfo call in the next OnEnable can open it
        // again.
        CloseBar();
    }
}
