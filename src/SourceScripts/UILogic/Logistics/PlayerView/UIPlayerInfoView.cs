/*
 * Shows the local player's profile panel (avatar, nickname, sex, ID, currencies, fatigue, level
 * progress, VIP badge and title icon) and wires the buttons that open other UI. Awake looks up the
 * widgets under the Left, Right and Pops children, registers for three GameMgr messages, binds the
 * fixed buttons through Listener and fills the panel once. OnEnable refills the panel whenever it
 * is shown again. Every value shown is read from m_Player, and the message handlers return early
 * while the panel is inactive, leaving the refresh to OnEnable.
 */
using UnityEngine;
using FrameWork;

/// <summary>
/// 玩家信息
/// </summary>
[AddComponentMenu("Game/UIPlayerInfoView")]
public class UIPlayerInfoView : MonoBehaviour 
{
    private Transform m_left;
    private Transform m_right;
    private Transform m_pops;

    private UISprite m_icon;                    //头像
    private GameObject m_changeIcon;            //更改头像
    private UILabel m_name;                     //名字
    private Transform m_sex;                    //性别
    private UILabel m_sexName;                  //性别名称
    private UILabel m_uidLabel;                 //ID编号
    private Transform m_copyUidBtn;             //复制到剪切版

    private Transform m_level;              //等级
    private Transform m_vip;                //vip
    private UILabel m_money;                //金币
    private UILabel m_diamod;               //钻石
    private UILabel m_exchagePoint;         //奖券
    private UISlider m_fatigue;             //疲劳度
    private UILabel m_PressLeft;
    private Transform m_logout;             //退出
    private Transform m_changeName;         //改名字
    private Transform m_buyVIP;             //充值
    private Transform m_inviteBtn;          //邀请好友
    private Transform m_Authentication;     //实名认证
    private UILabel m_AuthenticationLabel;     //实名认证状态
    private Transform m_iconList;             //图标列表
    private Transform m_changeinfoView;       //更改昵称界面
    private Transform m_buy;           //充值
    private Transform m_buy_;

    private Transform m_safeCenter;          //安全中心

    private UISprite m_acheiveFaceId;        //成就的图片

    /// <summary>
    /// Captured once by the field initializer, before Awake runs. InitPlayerInfo, InitLevel,
    /// InitVIP and InitAchieve read through this reference, while OnResetIcon writes through
    /// GameMgr.Instance().Self directly.
    /// </summary>
    private Player m_Player = GameMgr.Instance().Self;

    private void Awake()
    {
        m_left = transform.FindChild("Left");
        m_right = transform.FindChild("Right");
        m_pops = transform.FindChild("Pops");

        //基本信息
        m_icon = m_left.FindChild("icon").GetComponent<UISprite>() as UISprite;
        m_iconList = m_pops.FindChild("IconList");
        m_changeinfoView = m_pops.FindChild("ChangeName");
        m_acheiveFaceId = m_left.FindChild("VipBg").GetComponent<UISprite>() as UISprite;

        
        m_name = m_right.FindChild("Name/name").GetComponent<UILabel>() as UILabel;
        m_changeName = m_right.FindChild("Name/changeName");
        m_sex = m_right.FindChild("Sex");
        m_sexName = m_sex.FindChild("SexName").GetComponent<UILabel>() as UILabel;
        m_uidLabel = m_right.Find("ID/Content").GetComponent<UILabel>() as UILabel;
        m_copyUidBtn = m_right.Find("ID/CopyBtn");
        m_Authentication = m_right.FindChild("Name/Authentication");
        m_AuthenticationLabel = m_Authentication.FindChild("Label").GetComponent<UILabel>() as UILabel;

        m_level = m_right.FindChild("Level");
        m_vip = m_right.FindChild("VIP");
        m_buyVIP = m_level.FindChild("BuyVIP");
        
        m_money = m_right.FindChild("Money/Num").GetComponent<UILabel>() as UILabel;
        m_diamod = m_right.FindChild("Diamod/Num").GetComponent<UILabel>() as UILabel;
        m_exchagePoint = m_right.FindChild("Exchange Points/Num").GetComponent<UILabel>() as UILabel;
        m_fatigue = m_right.FindChild("Fatigue/Press").GetComponent<UISlider>() as UISlider;
        m_PressLeft = m_fatigue.transform.FindChild("Thumb/Label").GetComponent<UILabel>() as UILabel;
        m_logout = m_right.FindChild("Logout");
        m_inviteBtn = m_right.FindChild("InviteFriends");
        m_buy = m_right.FindChild("Money/Buy");
        m_buy_ = m_right.FindChild("Diamod/Buy");
        m_safeCenter = m_right.FindChild("Safecenter");

        // The safe center button is visible only when the SDK reports GAME_HAS_SELF_ACCOUT and
        // OpenAppraisal is off.
        Utils.SetActive(m_safeCenter, (MonoSingleton<SDKManager>.Instance().GAME_HAS_SELF_ACCOUT && !Singleton<VersionSwitch>.Instance().OpenAppraisal));

        // The three handlers registered here each check activeInHierarchy first and do nothing
        // while the panel is hidden.
        GameMgr.Instance().Register(UIGameMsgType.UINotify_Change_Player_Icon, this, ChangeIcon);
        GameMgr.Instance().Register(UIGameMsgType.UINotify_Change_Info, this, OnChangeInfo);
        GameMgr.Instance().Register(UIGameMsgType.UINotify_Change_Authentication_Status, this, ChangeAuthenticationStatus);
        // Listener binds the buttons whose handlers are fixed. The copy, gold and diamond buttons
        // are bound inside InitPlayerInfo instead, so they are bound again on every refresh.
        Listener();
        InitPlayerInfo();
        // These visibility switches are applied after InitPlayerInfo and are driven only by the
        // version and server switches.
        m_Authentication.gameObject.SetActive(Singleton<VersionSwitch>.Instance().OpenAuthentication);
        Utils.SetActive(m_changeName, Singleton<ServerSwitch>.Instance().OpenNicknameModify);
    }

    private void OnChangeInfo(object obj)
    {
        // Skipping while hidden loses nothing, because OnEnable calls InitPlayerInfo when the
        // panel is shown again.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        InitPlayerInfo();
    }

    private void ChangeIcon(object obj)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        if (obj == null)
        {
            return;
        }
        // The payload must be a boxed int face id. Any other type makes this unboxing cast throw
        // InvalidCastException.
        int faceId = (int)obj;
        OnResetIcon(faceId);
    }

    private void OnResetIcon(int id) 
    {
        // Looks up the icon template by face id. If the entry is null, both the player's Icon and
        // the sprite stay unchanged.
        PlayerIconTemplate pit = TemplateMgr<PlayerIconTemplateMgr, PlayerIconTemplate>.Dic[id];
        if (pit == null)
        {
            return;
        }
        // Writes the shared Self record before the sprite. A later InitPlayerInfo then shows the
        // same face through Utils.GetFaceId(m_Player.Icon), provided m_Player is that same object.
        GameMgr.Instance().Self.Icon = id;
        m_icon.spriteName = pit.Icon;
    }

    private void OnEnable()
    {
        InitPlayerInfo();
    }

    public void InitPlayerInfo()
    {
        m_icon.spriteName = Utils.GetFaceId(m_Player.Icon);
        m_name.text = m_Player.NickName;
        // A Sex of 0 selects the key TEXT_MALE; any other value, such as 1, selects TEXT_FEMALE.
        m_sexName.text = m_Player.Sex == 0 ? "TEXT_MALE" : "TEXT_FEMALE";
        m_uidLabel.text = m_Player.Uid.ToString();
        // The copy button copies whatever the ID label shows when clicked, which is the Uid string
        // written just above.
        Utils.OnClick(m_copyUidBtn, (go)=>{
            MonoSingleton<SDKManager>.Instance().CopyTextMsg(m_uidLabel.text);
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        m_money.text = Utils.FormartGoldNum(m_Player.Money);
        m_diamod.text = Utils.FormartGoldNum(m_Player.Diamond);
        m_exchagePoint.text = m_Player.ExchangePoint.ToString();
        Utils.OnClick(m_buy, OnBuyMoney, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_buy_, OnBuy, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        // Fatigue is scaled against 999. For example, 333 gives a slider value of about 0.333 and
        // a label of "333/999".
        m_fatigue.value = m_Player.Fatigue / 999f;
        m_PressLeft.text = string.Format("{0}/{1}", m_Player.Fatigue, 999);

        // Only the adult and kid authentication types count as authenticated; every other type
        // picks the not-authenticated key.
        m_AuthenticationLabel.text = Singleton<AccountMgr>.Instance().AuthenType == AccountMgr.Authen_Type.adult || Singleton<AccountMgr>.Instance().AuthenType == AccountMgr.Authen_Type.kid ? "TEXT_PLAYERMSG_ISAUTHEN" : "TEXT_PLAYERMSG_NOTAUTHEN";

        // Level, VIP and achievement widgets are looked up and filled on each refresh.
        InitLevel();
        InitVIP();
        InitAchieve();
    }

    private void InitVIP() 
    {
        int vip = m_Player.VIP;
        // Only a VIP above 0 shows and fills the badge. This method never deactivates it, so a VIP
        // of 0 leaves m_vip as it already was.
        if (vip > 0)
        {
            m_vip.gameObject.SetActive(true);
            m_vip.FindChild("VipLevel/level").GetComponent<UILabel>().text = vip.ToString();
        }
    }

    private void InitLevel()
    {
        int level = m_Player.Level;
        ulong Exp = m_Player.Exp;
        long LevelExp = 1;      //因为有可能0级所以这边的经验条直接出来的数据就是错误的
        // The template for the current level supplies the experience total used as the bar's
        // denominator.
        LevelTemplate levelTemp = TemplateMgr<LevelTemplateMgr, LevelTemplate>.Dic[level];

        UILabel curLevel = m_level.FindChild("CurLevel/level").GetComponent<UILabel>();
        UILabel nextLevel = m_level.FindChild("NextLevel/level").GetComponent<UILabel>();
        UISlider slider = m_level.FindChild("Press").GetComponent<UISlider>();

        curLevel.text = level.ToString();
        nextLevel.text = (level + 1).ToString();


        // Progress is current Exp over the template's Exp, with the float cast keeping the
        // fraction. For example, Exp 250 against template Exp 1000 gives 0.25. Without a template
        // the slider keeps its previous value.
        if (levelTemp != null)
        {
            LevelExp = levelTemp.Exp;
            float value = (float)Exp / LevelExp;
            slider.value = value;
        }
    }

    private void InitAchieve() 
    {
        // Looks up the achievement template by the player's Title. The title sprite is shown with
        // its FaceIcon when one exists and hidden otherwise.
        AchieveTemplate achieveTemp = TemplateMgr<AchieveTemplateMgr, AchieveTemplate>.Dic[m_Player.Title];
        if (achieveTemp != null)
        {
            Utils.SetActive(m_acheiveFaceId, true);
            m_acheiveFaceId.spriteName = achieveTemp.FaceIcon;
        }
        else 
        {
            Utils.SetActive(m_acheiveFaceId, false);
        }
    }

    private void Listener()
    {
        // Clicking the avatar activates the icon list popup under Pops.
        Utils.OnClick(m_icon.gameObject.transform, OnChageIcon, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_logout, (o) =>
        {
            GameMgr.Instance().InstantiateLogOutGameUI();
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        Utils.OnClick(m_changeName, OnChangeName, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_safeCenter, (o) =>
        {
            // Creates the safe center UI and calls Init on its UISafeCenterView straight after
            // creation.
            MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UISAFECENTER).GetComponent<UISafeCenterView>().Init();
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        // The VIP buy button reuses the diamond recharge handler, the same one as the diamond Buy
        // button.
        Utils.OnClick(m_buyVIP, OnBuy, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        Utils.OnClick(m_Authentication, OnAuthentication, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        
    }

    private void OnAuthentication(GameObject go)
    {
        // An adult or kid status gets a notice pop instead of the authentication UI.
        if (Singleton<AccountMgr>.Instance().AuthenType == AccountMgr.Authen_Type.adult || Singleton<AccountMgr>.Instance().AuthenType == AccountMgr.Authen_Type.kid)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_PLAYERMSG_ALREADY_AUTHEN");
            return;
        }

        MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UIAUTHENTICATION);
    }


    private void ChangeAuthenticationStatus(object o)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        if (o == null)
        {
            return;
        }
        // Reuses the click path. If the status is now adult or kid, this shows the
        // already-authenticated notice; otherwise it opens the authentication UI again. The
        // payload only has to be non-null, and its value is never read.
        OnAuthentication(null);
    }

    private void OnBuyMoney(GameObject bt)
    {
        // Gold and diamond purchases differ only in the BuyType passed with the
        // UINotify_Open_RechargeView message.
        GameMgr.Instance().Notify(FrameWork.UIGameMsgType.UINotify_Open_RechargeView, FrameWork.BuyType.Gold);
    }

    private void OnBuy(GameObject bt)
    {
        GameMgr.Instance().Notify(FrameWork.UIGameMsgType.UINotify_Open_RechargeView, FrameWork.BuyType.Diamod);
    }

    private void OnChangeName(GameObject bt) 
    {
        // Sends the current nickname to NetMgr.CheckPlayer. In the callback, the change-name popup
        // is activated before UIChangeInfo.InitView receives the result o.
        NetMgr.Instance().CheckPlayer(m_Player.NickName, (o)=>{
            m_changeinfoView.gameObject.SetActive(true);
            m_changeinfoView.GetComponent<UIChangeInfo>().InitView(o);
        });
    }

    private void OnChageIcon(GameObject bt)
    {
        m_iconList.gameObject.SetActive(true);
    }
}
