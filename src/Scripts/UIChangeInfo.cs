/*
 * Edits the player's nickname and sex. InitView loads the current values and marks a first-time
 * edit when m_checkName is false. OnEnsure validates the name, closes if nothing changed, and then
 * calls OnChange. On a first-time edit it calls it directly. Otherwise it calls it through a
 * confirmation pop priced at m_useDiamod diamonds. OnChange sends the name and any sex change
 * through NetMgr. The reply arrives as UINotify_Change_Info_Result, registered in Awake. On
 * success it copies the values into the player and notifies listeners, and every result shows a
 * "ChangeInfoTip" pop.
 */
using System;
using FrameWork;
using UnityEngine;

[AddComponentMenu("Game/UIChangeInfo")]
public class UIChangeInfo : MonoBehaviour {
    private UIInput m_name;
    private UIToggle m_female;
    private UIToggle m_male;
    /// <summary>
    /// Diamond price of a change; it is compared with the player's Diamond and passed as the
    /// confirmation pop's argument.
    /// </summary>
    private int m_useDiamod = 100;
    private Transform m_cancel;
    private Transform m_ensure;
    private string m_playerName;
    private SexType m_sexType;
    private Transform m_tipClone;
    private UILabel m_tip;
    private UISprite m_diamonIcon;
    /// <summary>
    /// True for a first-time edit, which skips the diamond check and the confirmation pop.
    /// </summary>
    private bool isFirstTime = false;

    void Awake()
    {
        m_name = transform.FindChild("name/Input").GetComponent<UIInput>();
        m_male = transform.FindChild("sex/male").GetComponent<UIToggle>();
        m_female = transform.FindChild("sex/female").GetComponent<UIToggle>();
        m_cancel = transform.FindChild("cancel");
        m_ensure = transform.FindChild("ensure");
        m_tip = transform.FindChild("tip").GetComponent<UILabel>();
      
        Listener();
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Change_Info_Result, this, OnTipResult);
    }

    private void OnTipResult(object obj) {
        // UIPlayerIconList registers the same result message, so an inactive panel must ignore
        // replies meant for the other view.
        if (!gameObject.activeInHierarchy) {
            return;
        }

        if (obj == null) {
            return;
        }
        // The payload is expected to be a boxed int; any other boxed type makes this cast throw
        // InvalidCastException.
        int result = (int)obj;

        // Results 0 and 1 are both successes and apply the name and sex that OnChange last sent.
        // Result 1, for example, applies them and then shows the "ChangeInfoTip1" pop.
        if (result == 0 || result == 1) {
            Singleton<GameMgr>.Instance().Self.NickName = m_playerName;
            Singleton<GameMgr>.Instance().Self.Sex = (int) m_sexType;
            Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Change_Info, null);
            gameObject.SetActive(false);
        }
        string popMsgKey = "ChangeInfoTip"+result.ToString();
        Singleton<UIPopsMgr>.Instance().CreateNormalPop(popMsgKey);


    }

    private void Listener()
    {
        UIEventListener.Get(m_cancel.gameObject).onClick = OnCancel;
        UIEventListener.Get(m_ensure.gameObject).onClick = OnEnsure;
        UIEventListener.Get(m_male.gameObject).onClick = OnMale;
        UIEventListener.Get(m_female.gameObject).onClick = OnFemale;
    }

    private void OnMale(GameObject male)
    {
        m_sexType = SexType.MALE;
    }

    private void OnFemale(GameObject male)
    {
        m_sexType = SexType.FEMALE;
    }

    public void InitView(bool m_checkName)
    {
        Player player = Singleton<GameMgr>.Instance().Self;
        m_name.GetComponent<UILabel>().text = player.NickName;
        this.m_name.defaultText = player.NickName;
        m_name.value = player.NickName;
        m_playerName = player.NickName;
        m_sexType = (SexType) player.Sex;
        m_male.value = m_sexType == SexType.MALE;
        m_female.value = m_sexType == SexType.FEMALE;
        // m_checkName false means a first-time edit, which is free and shows a different tip text.
        isFirstTime = !m_checkName;
        if (!m_checkName){
            m_tip.text = "TEXT_PLAYERMSG_CHANGENAME";
        }else{
            m_tip.text = "TEXT_PLAYERMSG_CHANGENAME01";
        }
    }

    private void OnCancel(GameObject button) {
        // With an empty nickname, Cancel does nothing, so the panel can't be closed until a name
        // has been set.
        if (Singleton<GameMgr>.Instance().Self.NickName == string.Empty) {
            return;
        }
        gameObject.SetActive(false);
    }

    private void OnEnsure(GameObject button)
    {
        Player player = Singleton<GameMgr>.Instance().Self;

        // An empty input falls back to the current name, so a change of sex alone still passes the
        // checks below.
        if (m_name.value == string.Empty) {
            m_name.value = player.NickName;
        }

        if (m_name.value != string.Empty && Singleton<SensitiveWordMgr>.Instance().CheckString(m_name.value)) {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_KEYWORDS");
            m_name.value = string.Empty;
            return;
        }

        // If neither sex nor name differs, the panel just closes and sends no request.
        if ((int)m_sexType == player.Sex && m_name.value == player.NickName) {
            gameObject.SetActive(false);
            return;
        }

        // Names must be 2 to 14 characters long. A 1-character name shows "ChangeInfoTip2" and a
        // 15-character name shows "ChangeInfoTip3", the same key prefix used for server results.
        if (m_name.value.Length < 2) {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("ChangeInfoTip" + 2);
            return;
        }

        if (m_name.value.Length > 14) {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("ChangeInfoTip" + 3);
            return;
        }

        if(isFirstTime) {
            OnChange(null);
            return;
        }

        // The pop's CallBack is OnChange, so the request goes out only through that pop; with
        // fewer than 100 diamonds only a warning appears.
        if (player.Diamond >= (ulong)m_useDiamod) {
            PopObj popObject = new PopObj();
            popObject.Type = PopType.Button2PopView;
            popObject.CallBack = OnChange;
            popObject.TextKey = "EnsureChangeInfo";
            popObject.args = new[] { m_useDiamod.ToString() };
            Singleton<UIPopsMgr>.Instance().CreatePop(popObject);
        }
        else {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("DiamondIsInsufficient");
        }
    }

    private void OnBuyDiamod(object obj) {
        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Open_RechargeView, 2);
        Debuger.Log("OnBuyDiamod");
        gameObject.SetActive(false);
        
    }

    private void OnChange(object obj) {
        // -1 marks sex as unchanged. The final -1 in the request marks the icon as unchanged, just
        // as UIPlayerIconList sends an empty name and -1 sex.
        int changeSex = -1;
        m_playerName = m_name.value;
        if ((int) m_sexType != Singleton<GameMgr>.Instance().Self.Sex) {
            changeSex = (int) m_sexType;
        }
        if (m_playerName != Singleton<GameMgr>.Instance().Self.NickName)
        {
            m_playerName = m_name.value;
        }
        
        // The name is sent whether or not it differs from the current one.
        MonoSingleton<NetMgr>.Instance().RequestChangeInfo(m_playerName, changeSex, -1);
        
    }
}
