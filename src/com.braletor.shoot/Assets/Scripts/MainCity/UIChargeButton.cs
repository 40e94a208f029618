/*
 * Drives the charge button: it reads the local player's VIP level and FirstAcitivity flag, picks a
 * CHARGEBTN_TYPE, and swaps the button's sprite and localized label to match. This runs in Awake,
 * on every enable and on each UINotify_ChangeVipLevel message. Clicking opens the gold charge
 * selection view, except in Cptest builds, where the click does nothing.
 */
using UnityEngine;

using FrameWork;

public class UIChargeButton : MonoBehaviour 
{
    Transform m_transform;

    Transform m_newMark;

    UISprite m_icon;

    UILabel m_lab;

    CHARGEBTN_TYPE m_type;

    /// <summary>
    /// Captured once in Awake as the larger of the icon's width and height, so every sprite swap is
    /// resized to the same square; e.g. an 80×60 icon gives 80×80.
    /// </summary>
    int curSize = 0;  //图片的高宽

    Player player;
    #region mono
    void Awake()
    {
        m_transform = transform;
        m_newMark   = m_transform.FindChild("New");
        m_icon      = this.GetComponent<UISprite>();
        m_lab       = m_transform.FindChild("Name").GetComponent<UILabel>();
        
        curSize = Mathf.Max(m_icon.width, m_icon.height);
        
        player = Singleton<GameMgr>.Instance().Self;

        OnListener();
        // Unity also calls OnEnable right after Awake on an active object, so the first refresh
        // runs twice; the argument is ignored either way.
        OnShowChargeBtn(true);
    }
    #endregion

    #region private functional function

    void OnListener()
    {
        Utils.OnClick(m_transform, OnActivityCharge, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_ChangeVipLevel, this, OnShowChargeBtn);
    }
    #endregion

    public void SelectBtnType(CHARGEBTN_TYPE type)
    {
        // These null checks let SelectBtnType work even when it is called before Awake has cached
        // the components.
        if (m_icon == null) m_icon = transform.GetComponent<UISprite>();
        if (m_lab == null) m_lab = transform.FindChild("Name").GetComponent<UILabel>();

        m_type = type;
  
        switch (type)
        {
            case CHARGEBTN_TYPE.QuickCharge:
                SetSelectBtn("FFYD_icon01", Localization.Get("TEXT_FISRTCHARGE"));
                break;
            case CHARGEBTN_TYPE.OnlyBattery:
            case CHARGEBTN_TYPE.Crit:
            case CHARGEBTN_TYPE.Default:
            // Only QuickCharge gets its own sprite and text; OnlyBattery, Crit, Default and any
            // other value share the plain charge look.
            default:
                SetSelectBtn("FFYD_icon05", Localization.Get("TEXT_CHARGE"));
                break;
        }
		
		Utils.ResizeSprit(m_icon, m_icon.width, m_icon.height);
    }

    /// <summary>
    /// 选择按钮的类型
    /// </summary>
    void SetSelectBtn(string spriteName, string labelName)
    {
        m_icon.spriteName = spriteName;
        m_lab.text = labelName;
		Utils.ResizeSprit(m_icon, curSize, curSize);
    }

    void OnActivityCharge(GameObject bt)
    {
        if(Define.VERSION_TYPE == VersionType.Cptest)
        {
            return;
        }

        MonoSingleton<RechargeCommonApi>.Instance().SetChargeSelectView(FrameWork.CHARGE_TYPE.Gold);
    }
    void OnEnable()
    {
        OnShowChargeBtn(null);
    }
    /// <summary>
    /// The parameter is unused, so the same method serves as both the message handler and a direct
    /// call.
    /// </summary>
    void OnShowChargeBtn(object obj)
    {
        CHARGEBTN_TYPE type = CHARGEBTN_TYPE.Default;
        // A VIP of 0 or an unset FirstAcitivity flag wins over the level checks below; e.g. a VIP
        // 2 player whose flag is false still gets QuickCharge.
        if(player.VIP == 0 || !player.FirstAcitivity)
        {
            type = CHARGEBTN_TYPE.QuickCharge;
        }
        else if (player.VIP == 1)
        {
            type = CHARGEBTN_TYPE.OnlyBattery;
        }
        else if (player.VIP == 2)
        {
            type = CHARGEBTN_TYPE.Crit;
        }
        else
        {
            type = CHARGEBTN_TYPE.Default;
        }
        this.gameObject.GetComponent<UIChargeButton>().SelectBtnType(type);
    }

}
