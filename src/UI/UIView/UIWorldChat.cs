/*
 * World chat input panel. Typed text is filtered for sensitive words, stripped of colour tags and
 * newlines, wrapped in the chosen colour tag with the player's nickname, and sent by using an item
 * through UseItem. Awake builds one colour swatch per VIP template. Swatches above the player's
 * VIP level are locked, and clicking one offers a recharge popup. After a send, the button overlay
 * counts down over the item's cooldown and further sends are refused. The item count, or the cost
 * when none are owned, refreshes on enable, after use and after the cooldown.
 */
using UnityEngine;
using System.Collections.Generic;
using FrameWork;
using SimpleJson;


public class UIWorldChat : MonoBehaviour {
    private UIPart self;
    private Transform mCancel;
    private Transform mCommit;
    private UIInput mInput;
    private UILabel mNums;
    private UILabel mBuy;
    private Dictionary<GameObject, int> mColorDic = new Dictionary<GameObject, int>();
    private UseItem mUseItem;
    private UIGrid mColorPar;
    private UISprite mButtonFront;
    private Transform mColorSingle;
    /// <summary>
    /// Six hex digits without '#', matching the chat tag and stringToColor. RefreshVipLevel
    /// overwrites it in Awake.
    /// </summary>
    private string curColor = "FFFFFF";
    /// <summary>
    /// False while the cooldown tween runs. WorldChat refuses to send until CallOnComplete sets it
    /// back.
    /// </summary>
    private bool mcanUse = true;
    void Awake()
    {
        self = GetComponent<UIPart>();
        mCancel = self.Get(0);
        mCommit = self.Get(1);
        mInput = self.Get<UIInput>(2);
        mNums = self.Get<UILabel>(3);
        mBuy = self.Get<UILabel>(4);
        mColorSingle = self.Get(5);
        mColorPar = self.Get<UIGrid>(6);
        mButtonFront = self.Get<UISprite>(7);
        mUseItem = new UseItem(3101, 30037, AfterUse);
        Utils.OnClick(mCommit, WorldChat, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(mCancel, OnClose, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        CreateColorIndex();
        RefreshVipLevel();
        // The overlay starts empty. AfterUse animates it from full to empty.
        mButtonFront.fillAmount = 0;
    }

    void Start()
    {
        // Layout runs in Start, after Awake has added every swatch to the grid.
        mColorPar.Reposition();
    }

    private void AfterUse()
    {
        mcanUse = false;
        // CallOnUpdate receives a value falling linearly from 1 to 0 over the item's cooldown, and
        // then CallOnComplete re-enables sending.
        iTween.ValueTo(gameObject,
                    iTween.Hash("from", 1f, "to", 0f, "time", mUseItem.itemTem.ItemCD, "easetype", iTween.EaseType.linear,
                    "onupdate", "CallOnUpdate",
                    "oncomplete", "CallOnComplete"));
        RefreshNum();
    }

    private void CallOnUpdate(float f)
    {
        mButtonFront.fillAmount = f;
    }

    private void CallOnComplete()
    {
        RefreshNum();
        mcanUse = true;
    }

    void OnEnable()
    {
        MonoSingleton<BackEventMgr>.Instance().PushStack(transform, (o) => { OnClose(null); });
        RefreshNum();
        RefreshVipLevel();
    }

    private void CreateColorIndex()
    {
        // The loop reads Dic by keys 0 to Count−1, so the VIP templates must be keyed by
        // consecutive levels from 0. Swatch i stands for level i.
        for (int i = 0; i < TemplateMgr<VipTemplateMgr, VipTemplate>.Dic.Count; i++)
        {
            UISprite s = Instantiate(mColorSingle).GetComponent<UISprite>();
            s.transform.parent = mColorPar.transform;
            s.transform.localScale = Vector3.one;
            Utils.SetActive(s.transform.FindChild("Lock"), false);
            Utils.SetActive(s.transform.FindChild("Select"), false);
            s.color = stringToColor(TemplateMgr<VipTemplateMgr, VipTemplate>.Dic[i].TalkColor);
            mColorDic.Add(s.gameObject, i);
            Utils.OnClick(s.transform, SecletColor, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        }
    }

    private void RefreshVipLevel()
    {
        int level = Singleton<GameMgr>.Instance().Self.VIP;
        Utils.ForEach(mColorDic, (k, v) =>
           {
               // The player's own level is marked selected on every refresh, so the chosen colour
               // reverts to it each time the panel is enabled.
               Utils.SetActive(k.transform.FindChild("Lock"), level < v);
               Utils.SetActive(k.transform.FindChild("Select"), level == v);
           });
        curColor = TemplateMgr<VipTemplateMgr, VipTemplate>.Dic[level].TalkColor;
    }

    private string ColorToHx16(Color c)
    {
        int rgba = 0;

        rgba |= Mathf.RoundToInt(c.r * 0xff) << 24;
        rgba |= Mathf.RoundToInt(c.g * 0xff) << 16;
        rgba |= Mathf.RoundToInt(c.b * 0xff) << 8;
        int rgb = ((0x00ffffff) & (rgba >> 8));
        return NGUIMath.DecimalToHex(rgb);

    }

    /// <summary>
    /// Reads the first six characters as RR, GG and BB hex pairs into an opaque colour. For
    /// example, "FF8000" gives (255, 128, 0, 255). A pair that fails to parse stays 0, and a string
    /// shorter than six characters makes Substring throw.
    /// </summary>
    private Color stringToColor(string s)
    {
        byte R = 0, G = 0, B = 0;
        byte.TryParse(s.Substring(0, 2), System.Globalization.NumberStyles.HexNumber, null, out R);
        byte.TryParse(s.Substring(2, 2), System.Globalization.NumberStyles.HexNumber, null, out G);
        byte.TryParse(s.Substring(4, 2), System.Globalization.NumberStyles.HexNumber, null, out B);
        return new Color32(R, G, B, byte.MaxValue);
    }

    private void SecletColor(GameObject go)
    {
        // Swatch objects are the dictionary keys, so the clicked object maps straight back to its
        // VIP level.
        int selectLevel = mColorDic[go];
        if (Singleton<GameMgr>.Instance().Self.VIP < selectLevel)
        {
            PopObj tPop = new PopObj();
            tPop.TextKey = string.Format(Localization.Get("TEXT_RECHARGE_VIP"), Singleton<GameMgr>.Instance().Self.VIP, selectLevel);
            tPop.Type = PopType.Button2PopView;
            tPop.CallBack = (o) =>
            {
                // Accepting opens the VIP recharge view and closes both the chat UI and this
                // panel.
                Utils.Notify(UIGameMsgType.UINotify_Open_RechargeView, CHARGE_TYPE.Vip);
                MonoSingleton<UIMgr>.Instance().DestoryUI(EN_UI_TYPE.UICHAT);
                OnClose(null);
            };
            Singleton<UIPopsMgr>.Instance().CreatePop(tPop);
        }
        else
        {
            curColor = TemplateMgr<VipTemplateMgr, VipTemplate>.Dic[selectLevel].TalkColor;

            // Only the Select markers change here. Lock markers keep the state RefreshVipLevel
            // gave them.
            Utils.ForEach(mColorDic, (k, v) =>
           {
               Utils.SetActive(k.transform.FindChild("Select"), (selectLevel == v));
           });
        }
    }

    private void WorldChat(GameObject go)
    {
       if(mcanUse)
       {
        if (!string.IsNullOrEmpty(mInput.value))
            {
            JsonObject json = new JsonObject();
            // Cleaning applies only to the typed text, because the colour and nickname are added
            // afterwards. With curColor FF8000, nickname Player1 and text hi, the message is
            // [FF8000]Player1:hi[-].
            string ss = Singleton<SensitiveWordMgr>.Instance().Filter(mInput.value);
            ss = ClearColor(ss);
            ss = ss.Replace("\n", string.Empty);
            json["chatMsg"] = string.Format("[{0}]{1}:{2}[-]", curColor, Singleton<GameMgr>.Instance().Self.NickName, ss);
            mUseItem.StartUse(json);
            }
            else
            {
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_ITEM_ERROR_09");
            }
            // The panel closes after any send attempt, including an empty input that only raised
            // an error popup.
            OnClose(null);
        }
        else
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_ITEM_ERROR_10");
        }
    }

    //去除输入框内的颜色标签
    private string ClearColor(string s)
    {
        // Collects every eight-character run that has '[' with ']' seven places later, whatever
        // lies between. In "a[FF0000]b[-]" the run at index 1 is collected, and the scan resumes
        // at index 8.
        List<string> mTagList = new List<string>();
        for (int i = 0; i < s.Length; i++)
        {
            if (s[i] == '[' && ((i + 7) < s.Length) && s[i + 7] == ']')
            {//找到颜色标签的格式
                mTagList.Add(s.Substring(i, 8));
                i = i + 6;
            }
        }
        mTagList.ForEach(ss =>
        {
            s = s.Replace(ss, string.Empty);
        });
        // Closing [-] tags are removed only when an opening tag was found, so a lone typed [-]
        // survives. Each collected tag text is removed everywhere in the string.
        if (mTagList.Count > 0)
        {
            s = s.Replace("[-]", string.Empty);
        }
        return s;
    }

    private void OnClose(GameObject go)
    {
        gameObject.SetActive(false);
    }

    private void RefreshNum()
    {
        // Shows the owned count when the bag holds item 3101. Otherwise it shows the goods
        // template's cost count.
        int num = Singleton<Bag>.Instance().GetItemNum(3101);
        Utils.SetActive(mNums, num > 0);
        Utils.SetActive(mBuy, num <= 0);
        if (num > 0)
        {
            mNums.text = "X" + num.ToString();
        }
        else
        {
            mBuy.text = "X" + mUseItem.goodTem.CostItemNums.ToString();
        }
    }
}
