/*
 * Donates an item to another player by nickname. ShowItem must run first: it stores the item and
 * its template and fills the amount with the template's minimum. The donate button runs
 * StringCondition, whose checks stop at the first failure with a pop. After all of them it calls
 * RequestDonate. That method sends {nickName, itemList: {templateId: amount}} as donateByNickName.
 * ResponseDonate turns the result code into a pop and, on 0, closes the panel through
 * UINotify_Close_Donate_View and sends UINotify_Response_Success. OnEnable pushes OnCloseView onto
 * the back-event stack so that the back action closes the panel.
 */
using System.Collections.Generic;
using FrameWork;
using SimpleJson;
using UnityEngine;
using System.Text.RegularExpressions;

public class UIDonateView : MonoBehaviour {
    private UIInput m_nickName;
    private UIInput m_itemNums;
    private UILabel m_ItemName;
    private Transform m_transform;


    private Transform m_donateBtn;
    private Transform m_menghui;
    private Item m_item;
    private ItemTemplate m_itemTemp;
    /// <summary>
    /// Read once when the component is created; StringCondition compares the target nickname
    /// against this player.
    /// </summary>
    private FrameWork.Player player = Singleton<GameMgr>.Instance().Self;
    void Awake() {
        m_transform = transform;
        m_donateBtn = m_transform.FindChild("DonateBtn");
        m_menghui = m_transform.FindChild("Frame/Close");
        m_nickName = m_transform.FindChild("Frame/PlayerName/InputPlayerName").GetComponent<UIInput>();
        m_itemNums = m_transform.FindChild("Frame/ItemNums/InputItemNums").GetComponent<UIInput>();
        m_ItemName = m_transform.FindChild("Frame/ItemName/Label").GetComponent<UILabel>();
        // Both buttons go through Utils.OnClick, which also takes the button sound to use.
        Utils.OnClick(m_donateBtn, OnDonate, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_menghui, OnCloseView, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    private void OnDonate(object obj)
    {
        StringCondition();
    }

    private void StringCondition() {
        if (m_nickName.value.Length == 0)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("Please_NickName");
            return;
        }
        if (m_itemNums.value.Length == 0) {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("Please_Item_Nums");
            return;
        }

        // The target nickname must be 2 to 16 characters long, inclusive.
        if (m_nickName.value.Length < 2 || m_nickName.value.Length > 16)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("NickName_Lack");
            return;
        }

        // Donating to one's own nickname is rejected locally; the server's -6 code covers the same
        // case.
        if (m_nickName.value == player.NickName) {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("NICKNAME_SAME_NOWNAME");
            return;
        }
      
        // \D+ matches each run of non-digits, so any match means the amount is not purely digits.
        // "12a" yields "a", and "-5" yields "-", so negative amounts are rejected here too.
        MatchCollection mc =Regex.Matches(m_itemNums.value,@"\D+");
        IList<string> dataList = new List<string>();
        foreach (Match m in mc)
        {
            Debuger.Log(m.Value);
            dataList.Add(m.Value);
        }
        Debuger.Log(dataList.Count);
        if (dataList.Count>0)
        {
           Singleton<UIPopsMgr>.Instance().CreateNormalPop("Item_Nums_NotExit");
           return;
        }
        int num = System.Convert.ToInt32(m_itemNums.value);
        // Uses the template and item set by ShowItem. With a minimum of 5, typing 3 shows
        // "Item_Donate_MinNums" with "5" as its argument.
        if (num < m_itemTemp.MinDonateNums)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("Item_Donate_MinNums", m_itemTemp.MinDonateNums.ToString());
            return;
        }
        // Rejects amounts above what the player holds of this item.
        if (m_item.Num < num)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("Item_lack");
            return;
        }
        RequestDonate();
    }

    private void OnCloseView(object obj)
    {
        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Close_Donate_View, false);
    }

    public void ShowItem(Item item)
    {
        m_item = item;
        m_itemTemp = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[m_item.ItemTemplateId];
        // The label and default amount are filled only when a template was found.
        if (m_itemTemp == null) { return; }
        m_ItemName.text = m_itemTemp.Name;
        m_itemNums.value = m_itemTemp.MinDonateNums.ToString();
    }

    void OnEnable()
    {
        MonoSingleton<BackEventMgr>.Instance().PushStack(transform, OnCloseView);
    }

    private void RequestDonate() {
        JsonObject requestJsonObject = new JsonObject();
        JsonObject jsonObj = new JsonObject();
        requestJsonObject["nickName"] = m_nickName.value;
        string key = m_itemTemp.TemplateId.ToString();
        // The amount is parsed again from the input at send time; StringCondition has already
        // checked it is digits only.
        int value = System.Convert.ToInt32(m_itemNums.value);
        jsonObj.Add(key,value);
        requestJsonObject["itemList"] = jsonObj;
        Debuger.Log("向服务器发送奖励领取请求" + requestJsonObject);
        MonoSingleton<Net>.Instance().Request(
            RequestPro.donateByNickName,
            requestJsonObject,
            ResponseDonate,
           true,
           true,
           string.Empty,
             null,
             60f);
    }

    /// <summary>
    /// Results 0 and -1 to -10 each map to their own pop key, and any other value shows
    /// "Donate_Fail".
    /// </summary>
    private void ResponseDonate(JsonObject msg) {
        donateByNickName donateByNickName = new donateByNickName(msg);
        int error = donateByNickName.result;
        if (error == 0) {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("Donate_Sucess");
            Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Close_Donate_View, false);
            Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Response_Success, null);
        }else if(error == -1){
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("VIP_LEVEL_LIMIT");
        }else if (error == -2) {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("Item_Donate_NotEnough");
        }
        else if (error == -3) {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("Item_Not_Donate");
        }
        else if (error == -4)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("Item_lack");
        }
        else if (error == -5) {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("NICKNAME_NOT_EXIST");
        }
        else if (error == -6) {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("NICKNAME_SAME_NOWNAME");
        }else if (error == -7) {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_DONATE_VERSION_LOW");
        }
        else if (error == -8) {
            // For -8 and -10 the remaining quota is read from data.rest, defaulting to -1, and
            // formatted into the localized template.
            int shengyu = Utils.GetInt(Utils.GetJson(msg, "data"), "rest", -1);
            Singleton<UIPopsMgr>.Instance().CreateNormalPop(string.Format(Localization.Get("TEXT_DONATE_ITEM_NUM_LIMIT"), shengyu));
        }
        else if (error == -9) {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_DONATE_TIMES_LIMIT");
        }
        else if (error == -10) {
            int shengyu = Utils.GetInt(Utils.GetJson(msg, "data"), "rest", -1);
            Singleton<UIPopsMgr>.Instance().CreateNormalPop(string.Format(Localization.Get("TEXT_DONATE_ITEM_TOTAL_LIMIT"), shengyu));
        }
        else {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("Donate_Fail");
        }
    }
}
