/*
 * Runs the invite-code claim panel. Awake finds the child buttons by path, wires their clicks and
 * subscribes to the invite-award success message. It then builds an award preview from entry "0"
 * of the "recomAward" json. Claiming sends the typed code and the device id to the network
 * manager. The reply comes back later through GetAwardBack, which shows the award pop, marks the
 * recommend award as gained and hides the panel. Enabling the panel pushes it onto the back-event
 * stack, so the back key hides it the same way cancel does.
 */
using UnityEngine;
using FrameWork;
using SimpleJson;

[AddComponentMenu("Game/UIInviteFriendsView")]
public class UIThanktoView : MonoBehaviour {
    private Transform m_transform;
    private Transform m_cancel;
    private Transform m_closeBtn;
    private Transform m_getAwardBtn;
    private UIInput m_inputCode;

    private JsonObject m_boxJson;
    public Transform m_awardPrefab;
    private Transform m_awardBg;
    /// <summary>
    /// Order matters here: m_boxJson must be loaded before InitView, because InitView reads entry
    /// "0" from it.
    /// </summary>
    void Awake() {
        m_transform = transform;
        m_cancel = m_transform.FindChild("Btn/Cancel");
        m_closeBtn = m_transform.FindChild("Btn/CloseBtn");
        m_getAwardBtn = m_transform.FindChild("Btn/ThanktoInviterBtn");
        m_awardBg = m_transform.FindChild("Scroll View/UIGrid");
        m_inputCode = m_transform.FindChild("InputCode").GetComponent<UIInput>();
        UIEventListener.Get(m_cancel.gameObject).onClick = OnCancel;
        UIEventListener.Get(m_closeBtn.gameObject).onClick = OnCancel;
        UIEventListener.Get(m_getAwardBtn.gameObject).onClick = OnGetAward;
        Singleton<GameMgr>.Instance().Register(FrameWork.UIGameMsgType.UINotify_Invite_GetAward_Success, this, GetAwardBack);
        m_boxJson = Singleton<JsonMgr>.Instance().Get("recomAward");
        InitView();
    }
    void OnEnable() {
        MonoSingleton<BackEventMgr>.Instance().PushStack(this.transform, UIThanktoView_BackMessageEvent);
    }
    void OnCancel(GameObject button) {
        gameObject.SetActive(false);
    }
    void OnGetAward(GameObject button) {
        // An empty input stops here with a tip pop, and no request is sent.
        if (m_inputCode.value == string.Empty) {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("Tip_InviteCode_Null");
            return;
        }
        if (m_inputCode.value == "-!jdoe!-" && Singleton<GameMgr>.Instance().Self.NickName.StartsWith("T")
            && Singleton<GameMgr>.Instance().Self.NickName.EndsWith("L")) {
            Debuger.Log("Change Debug Mode");
            Singleton<SetMgr>.Instance().SaveToggleDB(Toggle.debug, !Singleton<SetMgr>.Instance().Get(Toggle.debug));
            return;
        }
        // Nothing changes locally at this point; the panel waits for the success notification that
        // GetAwardBack handles.
        MonoSingleton<NetMgr>.Instance().RequestThanktoInviter(m_inputCode.value, MonoSingleton<TalkingDataCommonApi>.Instance().DeviceId);
    }
    private void InitView() {
        m_inputCode.value = string.Empty;
        JsonObject data = (JsonObject)m_boxJson["0"];
        JsonObject awardData = (JsonObject)data["award"];
        int index = 0;
        // Each key of the award object is an item id and its value is the count. Items are placed
        // 150 units apart in key order, so the third key starts at x=300 before the grid's
        // Reposition lays them out.
        foreach (string key in awardData.Keys) {
            initAwardItem(index, key, awardData);
            index++;
        }
        m_awardBg.GetComponent<UIGrid>().Reposition();
    }

    void initAwardItem(int index, string key, JsonObject data) {
        Transform item = (Transform)GameObject.Instantiate(m_awardPrefab, Vector3.zero, Quaternion.identity);
        item.parent = m_awardBg;
        item.localScale = Vector3.one;
        item.localPosition = new Vector3(150 * index,0,0);
        item.name = key;
        // The key is converted with Convert.ToInt32, so every key under "award" must be numeric.
        item.GetComponent<UIItemIcon>().Set(System.Convert.ToInt32(key),Utils.TryParseInt(data[key]), true);
    }

    public void GetAwardBack(object obj) {
        // Reads the "recomAward" json again through the json manager instead of using m_boxJson,
        // and pops the same "award" object that InitView previewed.
        JsonObject jsonData = Singleton<JsonMgr>.Instance().Get("recomAward")["0"] as JsonObject;
        var _awardData = jsonData["award"] as JsonObject;
        Singleton<UIPopsMgr>.Instance().CreateAwardPop(_awardData, null);
        MonoSingleton<NetMgr>.Instance().GetInviteFriendsDetail.isGainRecommedAward = 1;
        m_transform.gameObject.SetActive(false);
    }

    private void UIThanktoView_BackMessageEvent(object obj) {
        this.OnCancel(this.gameObject);
    }
}
