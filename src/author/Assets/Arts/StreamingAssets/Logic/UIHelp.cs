using UnityEngine;
using System;
using FrameWork;
/// <summary>
/// Runs the help panel. It wires buttons for the fish description screen, user feedback, logout,
/// and a CD-key exchange pop-up. The pop-up has exchange, clear and cancel actions that read or
/// reset one input field. Each time the panel opens, the pop-up starts hidden. The CD-key entry
/// button shows only when the appraisal switch is off, and the input is cleared when the panel
/// closes.
/// </summary>
public class UIHelp : MonoBehaviour {
    Transform m_pops;
    Transform m_logoutButton;
    Transform m_fishes;
    Transform m_btnUserFeedback;

    Transform m_cdkeyButton;
    Transform m_cdkeyCancel;
    Transform m_exchange;
    UIInput m_cdkey;
    Transform m_clearCDKey;
    Transform m_cdkeyPanel;
    UIGrid m_grid;

    void Awake() {
        m_logoutButton = transform.FindChild("Logout");
        m_grid = transform.FindChild("ButtonGrid").GetComponent<UIGrid>();
        m_fishes = transform.FindChild("ButtonGrid/Fishes").GetComponent<Transform>();
        m_cdkeyButton = transform.FindChild("ButtonGrid/CDKey").GetComponent<Transform>();
        m_btnUserFeedback = transform.FindChild("ButtonGrid/UserFeedback");

        m_pops = transform.FindChild("Pops");
        m_cdkeyPanel = m_pops.FindChild("CDKeyInputPanel");
        m_cdkeyCancel = m_cdkeyPanel.FindChild("Frame/Cancel");
        m_cdkey = m_cdkeyPanel.FindChild("CDkey/CDkey").GetComponent<UIInput>();
        m_exchange = m_cdkeyPanel.FindChild("CDkey/Exchange");
        m_clearCDKey = m_cdkeyPanel.FindChild("CDkey/ClearKey");
        // Utils.OnClick takes a click sound, while the four listeners assigned directly below get
        // none from this code.
        Utils.OnClick(m_fishes, OnOpenFishs, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_cdkeyButton, OnCDKeyButton, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        UIEventListener.Get(m_logoutButton.gameObject).onClick = OnLogout;
        UIEventListener.Get(m_exchange.gameObject).onClick = OnExchange;
        UIEventListener.Get(m_clearCDKey.gameObject).onClick = OnClearKey;
        UIEventListener.Get(m_cdkeyCancel.gameObject).onClick = OnCancelCDKey;

        Utils.OnClick(m_btnUserFeedback, o => {
           MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UIUSERFEEDBACK); },EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    void OnEnable() {
        // Reopening the panel always starts with the CD-key pop-up closed, even if it was left
        // open.
        m_cdkeyPanel.gameObject.SetActive(false);
        m_cdkeyButton.gameObject.SetActive(!Singleton<VersionSwitch>.Instance().OpenAppraisal);
    }
    void OnDisable() {
        // Clearing on disable means a half-typed key never survives a close.
        m_cdkey.value = string.Empty;
    }
    private void OnOpenFishs(GameObject bu) {
        MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UISUBFISHESDES);
    }

    private void OnLogout(GameObject bt) {
        Singleton<GameMgr>.Instance().InstantiateLogOutGameUI();
    }

    private void OnCDKeyButton(GameObject button) {
        m_cdkeyPanel.gameObject.SetActive(true);
    }

    private void OnExchange(GameObject ex) {
        string cdkey = m_cdkey.value;
        // An empty key shows a "not exist" pop and sends no request.
        if (cdkey == String.Empty) {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("cdkey_noExist");
            return;
        }
        // The key is sent together with the analytics device id; the reply is not handled here.
        MonoSingleton<NetMgr>.Instance().RequestExchangeCDkey(cdkey, MonoSingleton<TalkingDataCommonApi>.Instance().DeviceId);
    }

    private void OnClearKey(GameObject clear) {
        m_cdkey.value = string.Empty;
    }

    /// <summary>
    /// Cancel clears the input as well as hiding the pop-up, so the next open starts blank.
    /// </summary>
    private void OnCancelCDKey(GameObject cancel) {
        m_cdkey.value = string.Empty;
        m_cdkeyPanel.gameObject.SetActive(false);
    }
}
