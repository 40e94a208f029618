/*
 * Hall button for the next-day reward that shows a highlight when the reward can be claimed and
 * opens the reward view when clicked. Its visibility follows the award in UITommorrowMgr. Awake
 * sets it from IsShow alone, while OnEnable and the welfare status notice also need the player to
 * be above level 1 unless the reward is claimable.
 */
using UnityEngine;
using FrameWork;

public class UITomorrowButton : MonoBehaviour {

    private Transform m_TomorrowSplash;
    private UILabel m_TomorrowName;
  
	void Awake () {
        m_TomorrowSplash = transform.FindChild("Light");
        m_TomorrowName = transform.FindChild("Name").GetComponent<UILabel>();
	
        GameMgr.Instance().Register(UIGameMsgType.UINotify_Change_Welfare_Status, this, OnChangeWelFareStatus);

        Utils.OnClick(transform,OnOpenTomorrowView);

        Utils.SetActive(transform, UITommorrowMgr.Instance().mTommorrowAward.IsShow);

        // One of two keys is assigned: the gift key while the status is NOTGET, and the free key
        // for any other status.
        m_TomorrowName.text = UITommorrowMgr.Instance().mTommorrowAward.AwardStatus == WelFareAwardStatus.NOTGET ? "TEXT_TOMMOROW_GIFT" : "TEXT_UITOMMORW_FREE";
        // The highlight shows only while the status is CANGET.
        Utils.SetActive(m_TomorrowSplash, UITommorrowMgr.Instance().mTommorrowAward.AwardStatus == WelFareAwardStatus.CANGET);
	}

    void OnEnable()
    {
        // OnChangeWelFareStatus reads the award without a null check, so it is called here only
        // when an award exists.
        if (UITommorrowMgr.Instance().mTommorrowAward != null)
            OnChangeWelFareStatus(null);
    }
	
	void OnChangeWelFareStatus (object obj) {
        // With IsShow true at level 1, the button shows only when the status is CANGET, while at
        // level 2 or above IsShow alone decides.
        Utils.SetActive(transform, UITommorrowMgr.Instance().mTommorrowAward.IsShow && (GameMgr.Instance().Self.Level > 1 || UITommorrowMgr.Instance().mTommorrowAward.AwardStatus == WelFareAwardStatus.CANGET));
	}

    void OnOpenTomorrowView(GameObject button)
    {
        // Clicks do nothing in Cptest builds.
        if (Define.VERSION_TYPE == VersionType.Cptest)
            return;

        GameMgr.Instance().Notify(UIGameMsgType.UINotigy_Open_Tomorrow_View,UITomorrowAward.INIT_TYPE.SHOW_AWARD);
    }
}
