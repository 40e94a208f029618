/*
 * Drives the account safety-center popup, whose child panels are found by fixed paths in Awake and
 * switched on and off by the click handlers: tourist, account, bind, unbind, password change
 * without a bound phone, password change with one, and retrieval. Init must run once after Awake
 * to register GameMgr notifications, fill the bind-reward grid and attach click handlers. Each
 * success path stores the account through AccountMgr and then sends a GameMgr notification, and
 * RegisterNotify routes those messages back to InitView. InitView clears the inputs and returns to
 * the tourist or account panel. Every read of the bound phone goes through the last-login account.
 */
using FrameWork;
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public class UISafeCenterView : UIPopView
{
	private enum EN_LABELTYPE
	{
		PHONENUM,
		IDENTIFYCODE,
		ACCOUNT,
		PASSWORD,
		SUREPASSWORD
	}

	/// <summary>
	/// Panel shown in place of the account panel when the last-login account has no bound phone and
	/// is a DeviceId account.
	/// </summary>
	private Transform mToutistTF;

	private Transform mAccountTF;

	private UILabel mAccountTFTitle;

	private Transform mAccountModifyWordBtn;

	private Transform mAccountPhoneBindBtn;

	private UILabel mAccountModifyLabel;

	private UILabel mAccountPhoneBindBLabel;

	private Transform mModifyPassWordTF;

	private Transform mRetrievePassword;

	private Transform mUnBindTF;

	private UILabel mUnBindTFTitle;

	private UIInput mUnBindTfIdentifyCode;

	private UILabel mUnBindDes;

	private Transform mUnBindCancel;

	private Transform mUnBindModify;

	private Transform mUnBindGetCode;

	private UILabel mUnBindTimeLb;

	private UISprite mUnBindTimeBg;

	private Transform mUnBindTFIdentifyCodebtn;

	private Transform mBindTF;

	private Transform mBindTFIdentifyCodebtn;

	private UIInput mBindTFIdentifyCode;

	private UIInput mBindTFMobileNum;

	private Transform mBindTFCancel;

	private Transform mBindTFModify;

	private UISprite mBindCodeBg;

	private UILabel mBindCodeLb;

	private Transform mUnPhoneTF;

	private UIInput mUnPhoneOldPW;

	private UIInput mUnPhoneNEWPW;

	private UIInput mUnPhoneSureNewPW;

	private Transform mUnPhoneCancel;

	private Transform mUnPhoneSure;

    public Transform itemIcon;

    private Transform mItemShow;

    /// <summary>
    /// Pool that creates copies of itemIcon for the bind-reward grid. It is built in Awake, so
    /// itemIcon must be set before Awake runs.
    /// </summary>
    private Utils.SimplePool<UIItemIcon> mpool;

    private UIGrid mItemGrid;

	private Transform mClose;

	/// <summary>
	/// Countdown length handed to each Clock, also used as the starting value of the displayed
	/// counter.
	/// </summary>
	private int CD = 60;

	private bool mPlayerBindphone;

	private UISafeCenterView.EN_LABELTYPE mCurLabelType;


	/// <summary>
	/// Resolves every panel and widget by hierarchy path. A renamed child makes FindChild return
	/// null and the chained GetComponent call throw, so these paths must match the prefab.
	/// </summary>
	private void Awake()
	{
        mToutistTF = transform.FindChild("Tourist");
		mpool = new Utils.SimplePool<UIItemIcon>(itemIcon);
		this.mAccountTF = base.transform.FindChild("Account");
		this.mAccountTFTitle = this.mAccountTF.FindChild("Title").GetComponent<UILabel>();
		this.mAccountModifyWordBtn = this.mAccountTF.FindChild("ModifyPassWord");
		this.mAccountPhoneBindBtn = this.mAccountTF.FindChild("PhoneNum");
		this.mAccountModifyLabel = this.mAccountModifyWordBtn.FindChild("Label").GetComponent<UILabel>();
		this.mAccountPhoneBindBLabel = this.mAccountPhoneBindBtn.FindChild("Label").GetComponent<UILabel>();
        this.mItemShow = this.mAccountTF.FindChild("Award");
		this.mItemGrid = this.mAccountTF.FindChild("Award/Sprite").GetComponent<UIGrid>();
		this.mUnBindTF = base.transform.FindChild("UnBind");
		this.mUnBindTFTitle = this.mUnBindTF.FindChild("Title").GetComponent<UILabel>();
		this.mUnBindTfIdentifyCode = this.mUnBindTF.FindChild("IdentifyCode").GetComponent<UIInput>();
		this.mUnBindDes = this.mUnBindTF.FindChild("Des").GetComponent<UILabel>();
		this.mUnBindModify = this.mUnBindTF.FindChild("Modify");
		this.mUnBindCancel = this.mUnBindTF.FindChild("Cancel");
		// The unbind countdown label and background sit under the unbind identify-code input, not
		// under the panel root.
		this.mUnBindTimeLb = this.mUnBindTfIdentifyCode.transform.FindChild("getIndentifyCode/Label").GetComponent<UILabel>();
		this.mUnBindTimeBg = this.mUnBindTfIdentifyCode.transform.FindChild("getIndentifyCode").GetComponent<UISprite>();
		this.mUnBindTFIdentifyCodebtn = this.mUnBindTfIdentifyCode.transform.FindChild("getIndentifyCode");
		this.mBindTF = base.transform.FindChild("Bind");
		this.mBindTFIdentifyCode = this.mBindTF.FindChild("IdentifyCode").GetComponent<UIInput>();
		this.mBindTFModify = this.mBindTF.FindChild("Modify");
		this.mBindTFCancel = this.mBindTF.FindChild("Cancel");
		this.mBindTFMobileNum = this.mBindTF.FindChild("MobileNum").GetComponent<UIInput>();
		this.mBindTFIdentifyCodebtn = this.mBindTF.FindChild("IdentifyCode/getIndentifyCode");
		this.mBindCodeBg = this.mBindTFIdentifyCodebtn.GetComponent<UISprite>();
		this.mBindCodeLb = this.mBindTFIdentifyCodebtn.FindChild("Label").GetComponent<UILabel>();
		this.mUnPhoneTF = base.transform.FindChild("UnPhoneModifyPassWord");
		this.mUnPhoneOldPW = base.transform.FindChild("UnPhoneModifyPassWord/OldPassWord").GetComponent<UIInput>();
		this.mUnPhoneNEWPW = base.transform.FindChild("UnPhoneModifyPassWord/PassWord").GetComponent<UIInput>();
		this.mUnPhoneSureNewPW = base.transform.FindChild("UnPhoneModifyPassWord/IdentifyPassWord").GetComponent<UIInput>();
		this.mUnPhoneCancel = base.transform.FindChild("UnPhoneModifyPassWord/Cancel");
		this.mUnPhoneSure = base.transform.FindChild("UnPhoneModifyPassWord/Modify");
		this.mModifyPassWordTF = base.transform.FindChild("ModifyPassWord");
		this.mRetrievePassword = base.transform.FindChild("RetrievePassword");
		this.mClose = base.transform.FindChild("Top/cancel");
	}

	/// <summary>
	/// Call once after Awake and before the buttons are used, because Awake only caches references
	/// and registers nothing.
	/// </summary>
	public void Init()
	{
		this.RegisterNotify();
		this.InitAwardItem();
		this.RegisterLisenter();
	}

	/// <summary>
	/// Separate entry that turns on the retrieval panel and hands the account name and phone to
	/// UIRetrievePassword. It binds the close button to hide this popup, the same handler
	/// RegisterLisenter attaches.
	/// </summary>
	public void InitRetrievePassWord(string accountName, string bindPhoneNum)
	{
		Utils.SetActive(this.mRetrievePassword, true, false, false);
		this.mRetrievePassword.GetComponent<UIRetrievePassword>().Init(accountName, bindPhoneNum);
		Utils.OnClick(this.mClose, delegate(GameObject o)
		{
			base.gameObject.SetActive(false);
		}, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
	}

	private void InitAwardItem()
	{
        
        // Reads the award template under key 0 and builds icons only when its KeyWords is
        // "bindPhone".
        AwardTemplate award = AwardTemplateMgr.Dic[0];

        if (award.KeyWords == "bindPhone")
		{
            award.items.ForEach(delegate(Item i)
			{
				// Items whose IsExist is false get no icon. Each icon is created under the grid,
				// named by its template id.
				if (i.IsExist)
				{
                    mpool.Create(i.ItemTemplateId.ToString(), mItemGrid.transform, Vector3.zero, null).Set(i, true);
				}
			});

			// Lays out the icons just added, which were all created at Vector3.zero.
			mItemGrid.Reposition();
		}
		
	}

	protected override void OnEnable()
	{
		base.OnEnable();

        // In the login scene the rebuild is skipped, leaving panel state to whatever opened the
        // popup, such as InitRetrievePassWord.
        if (Singleton<GameMgr>.Instance().CurScene == EN_SCENE_TYPE.LOGIN)
        {
            return;
        }

		this.InitView();
	}

	/// <summary>
	/// Wires each button to its handler. The bind and unbind code buttons follow the same request
	/// pattern, but each uses its own clock type and request type.
	/// </summary>
	private void RegisterLisenter()
	{
		Utils.OnClick(this.mClose, delegate(GameObject o)
		{
			base.gameObject.SetActive(false);
		}, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
		Utils.OnClick(this.mAccountModifyWordBtn, new UIEventListener.VoidDelegate(this.OnAccountModifyPW), EN_MUSIC_TYPE.MUSIC_001_BUTTON);
		Utils.OnClick(this.mAccountPhoneBindBtn, new UIEventListener.VoidDelegate(this.OnAccountPhoneBindOrUnBind), EN_MUSIC_TYPE.MUSIC_001_BUTTON);
		Utils.OnClick(this.mUnBindCancel, new UIEventListener.VoidDelegate(this.OnUnBindCancel), EN_MUSIC_TYPE.MUSIC_001_BUTTON);
		Utils.OnClick(this.mUnBindModify, new UIEventListener.VoidDelegate(this.OnUnBind), EN_MUSIC_TYPE.MUSIC_001_BUTTON);
		Utils.OnClick(this.mUnBindTFIdentifyCodebtn, new UIEventListener.VoidDelegate(this.OnUnBindCodeFormServer), EN_MUSIC_TYPE.MUSIC_001_BUTTON);
		Utils.OnClick(this.mBindTFCancel, new UIEventListener.VoidDelegate(this.OnBindCancel), EN_MUSIC_TYPE.MUSIC_001_BUTTON);
		Utils.OnClick(this.mBindTFModify, new UIEventListener.VoidDelegate(this.OnBindModify), EN_MUSIC_TYPE.MUSIC_001_BUTTON);
		Utils.OnClick(this.mBindTFIdentifyCodebtn, new UIEventListener.VoidDelegate(this.OngetCodeFormServer), EN_MUSIC_TYPE.MUSIC_001_BUTTON);
		Utils.OnClick(this.mUnPhoneCancel, new UIEventListener.VoidDelegate(this.UnPhoneCancel), EN_MUSIC_TYPE.MUSIC_001_BUTTON);
		Utils.OnClick(this.mUnPhoneSure, new UIEventListener.VoidDelegate(this.UnPhoneSure), EN_MUSIC_TYPE.MUSIC_001_BUTTON);
	}

	/// <summary>
	/// Requests a bind verification code for the typed number once CheckPhone passes. The button's
	/// collider stays disabled until the clock's second callback re-enables it, so it cannot be
	/// pressed again mid-countdown.
	/// </summary>
	private void OngetCodeFormServer(object obj)
	{
		if (!SafeUtils.CheckPhone(this.mBindTFMobileNum.value))
		{
			return;
		}
		// Local counter captured by the tick callback. With CD = 60, the first tick shows 59 and
		// each later tick one less.
		int CDTime = this.CD;
		this.mBindTFIdentifyCodebtn.GetComponent<BoxCollider>().enabled = false;
		this.mBindCodeLb.color = Define.Dark;
		this.mBindCodeBg.color = Define.Gray;
		// Each code button passes its own clock type: 02 here, 03 for unbind, and 04 in
		// UISelfModifyPassWorld.
		Clock.CreateClock(EN_CLOCK_TYPE.GETPHONECODE02, this.CD, delegate(Clock p)
		{
			CDTime--;
			this.mBindCodeLb.text = string.Format(Localization.Get("TEXT_BIND_03"), CDTime);
			this.mBindCodeLb.color = Define.Dark;
			this.mBindCodeBg.color = Define.Gray;
		}, delegate(Clock p)
		{
			this.mBindCodeLb.color = Define.Brown;
			this.mBindCodeBg.color = Color.white;
			this.mBindCodeLb.text = "TEXT_BIND_06";
			this.mBindTFIdentifyCodebtn.GetComponent<BoxCollider>().enabled = true;
		}, null);
		// Request type 0 is used for binding, while the unbind and self-modify requests pass 1 and
		// 2.
		MonoSingleton<Main>.Instance().OnSendIdentifyCode(Singleton<GameMgr>.Instance().Self.Uid.ToString(), this.mBindTFMobileNum.value, 0);
	}

	/// <summary>
	/// Same countdown pattern as OngetCodeFormServer, but the code goes to the phone already bound
	/// to the last-login account. CheckPhone therefore validates that stored number rather than any
	/// input.
	/// </summary>
	private void OnUnBindCodeFormServer(object obj)
	{
		if (!SafeUtils.CheckPhone(Singleton<AccountMgr>.Instance().GetAccoutInfo(Singleton<AccountMgr>.Instance().LastLoginAccount).BindPhone))
		{
			return;
		}
		int CDTime = this.CD;
		this.mUnBindTFIdentifyCodebtn.GetComponent<BoxCollider>().enabled = false;
		this.mUnBindTimeLb.color = Define.Dark;
		this.mUnBindTimeBg.color = Define.Gray;
		Clock.CreateClock(EN_CLOCK_TYPE.GETPHONECODE03, this.CD, delegate(Clock p)
		{
			CDTime--;
			this.mUnBindTimeLb.text = string.Format(Localization.Get("TEXT_BIND_03"), CDTime);
			this.mUnBindTimeLb.color = Define.Dark;
			this.mUnBindTimeBg.color = Define.Gray;
		}, delegate(Clock p)
		{
			this.mUnBindTimeLb.color = Define.Brown;
			this.mUnBindTimeBg.color = Color.white;
			this.mUnBindTimeLb.text = "TEXT_BIND_06";
			this.mUnBindTFIdentifyCodebtn.GetComponent<BoxCollider>().enabled = true;
		}, null);
		MonoSingleton<Main>.Instance().OnSendIdentifyCode(Singleton<GameMgr>.Instance().Self.Uid.ToString(), Singleton<AccountMgr>.Instance().GetAccoutInfo(Singleton<AccountMgr>.Instance().LastLoginAccount).BindPhone, 1);
	}

	/// <summary>
	/// Sends the bound phone and the entered code. CheckCode only rejects an empty code before the
	/// request.
	/// </summary>
	private void OnUnBind(object obj)
	{
		if (!SafeUtils.CheckCode(this.mUnBindTfIdentifyCode))
		{
			return;
		}
		string BindPhone = Singleton<AccountMgr>.Instance().GetAccoutInfo(Singleton<AccountMgr>.Instance().LastLoginAccount).BindPhone;
		string Code = this.mUnBindTfIdentifyCode.value;
		MonoSingleton<Main>.Instance().UNBindPhone(BindPhone, Code, delegate
		{
			Singleton<UIPopsMgr>.Instance().CreatePop(new PopObj
			{
				Type = PopType.Button1PopView,
				TextKey = "TEXT_SAFECENTERCODE_17",
				CallBack = delegate(object o)
				{
					// Re-saves the last-login account with its password and type, passing an empty
					// phone where OnBindModify passes the bound number. The notification then
					// reaches OnActionSuccess and rebuilds the view.
					Singleton<AccountMgr>.Instance().AddAccount(Singleton<AccountMgr>.Instance().LastLoginAccount, Singleton<AccountMgr>.Instance().LastLoginPwd, Singleton<AccountMgr>.Instance().LastLoginType, string.Empty, false);
					Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Player_UnBindPhone, null);
				}
			});
		});
	}

	/// <summary>
	/// With a bound phone, the password change opens the ModifyPassWord panel. Without one, it
	/// opens the UnPhoneModifyPassWord panel, whose confirm handler checks the old password.
	/// </summary>
	private void OnAccountModifyPW(object obj)
	{
		Utils.SetActive(this.mAccountTF, false, false, false);
		if (!string.IsNullOrEmpty(Singleton<AccountMgr>.Instance().GetAccoutInfo(Singleton<AccountMgr>.Instance().LastLoginAccount).BindPhone))
		{
			Utils.SetActive(this.mModifyPassWordTF, true, false, false);
		}
		else
		{
			Utils.SetActive(this.mUnPhoneTF, true, false, false);
		}
	}

	/// <summary>
	/// Opens the bind panel when no phone is bound; otherwise it opens the unbind panel, whose
	/// title and description are refilled on each open.
	/// </summary>
	private void OnAccountPhoneBindOrUnBind(object obj)
	{
		Utils.SetActive(this.mAccountTF, false, false, false);
		if (string.IsNullOrEmpty(Singleton<AccountMgr>.Instance().GetAccoutInfo(Singleton<AccountMgr>.Instance().LastLoginAccount).BindPhone))
		{
			Utils.SetActive(this.mBindTF, true, false, false);
		}
		else
		{
			Utils.SetActive(this.mUnBindTF, true, false, false);
			this.InitUnBindView();
		}
	}

	private void InitUnBindView()
	{
		// The title shows the masked bound number; for example, 12345678901 is displayed as
		// 123****8901.
		this.mUnBindTFTitle.text = string.Format(Localization.Get("CecurityCenter18", true), this.replacePhoneNum(Singleton<AccountMgr>.Instance().GetAccoutInfo(Singleton<AccountMgr>.Instance().LastLoginAccount).BindPhone));
		this.mUnBindDes.text = Localization.Get("CecurityCenter14", true);
	}

	private void OnUnBindCancel(object obj)
	{
		Utils.SetActive(this.mUnBindTF, false, false, false);
		Utils.SetActive(this.mAccountTF, true, false, false);
	}

	private void OnBindCancel(object obj)
	{
		Utils.SetActive(this.mBindTF, false, false, false);
		Utils.SetActive(this.mAccountTF, true, false, false);
	}

	private void UnPhoneCancel(object obj)
	{
		Utils.SetActive(this.mUnPhoneTF, false, false, false);
		Utils.SetActive(this.mAccountTF, true, false, false);
	}

    /// <summary>
    /// Only the phone format is checked locally. The code field is passed to OnBindPhone as typed.
    /// </summary>
    private void OnBindModify(object obj)
    {
        if (!SafeUtils.CheckPhone(this.mBindTFMobileNum.value))
        {
            return;
        }
        Utils.SetActive(this.mAccountTF, false, false, false);
        Utils.SetActive(this.mBindTF, true, false, false);
        string account = Singleton<AccountMgr>.Instance().LastLoginAccount;
        string pw = Singleton<AccountMgr>.Instance().LastLoginPwd;
        string phoneNum = this.mBindTFMobileNum.value;
        string identify = this.mBindTFIdentifyCode.value;
        // The callback receives a bool b and shows the confirmation popup whatever its value. Only
        // inside that popup's callback is the account saved with the new phone and the BindPhone
        // notification sent. A false b then adds a second popup.
        MonoSingleton<Main>.Instance().OnBindPhone(EN_BINDTYPE.HASACCOUNTBIND, account, pw, phoneNum, identify, delegate(bool b)
        {
            Singleton<UIPopsMgr>.Instance().CreatePop(new PopObj
            {
                Type = PopType.Button1PopView,
                TextKey = string.Format(Localization.Get("CecurityCenter19", true), account),
                CallBack = delegate(object o)
                {
                    Singleton<AccountMgr>.Instance().AddAccount(account, pw, EN_ACCOUNT_TYPE.Account, phoneNum, false);
                    Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Player_BindPhone, null);
                    if (!b)
                    {
                        Singleton<UIPopsMgr>.Instance().CreateNormalPop("BindingPhone01", new string[0]);
                    }
                }
            });
        });
    }

	/// <summary>
	/// Passes LastLoginPwd and a non-null old-password input, so both old-password rules in
	/// CheckPwd apply.
	/// </summary>
	private void UnPhoneSure(object obj)
	{
		if (!SafeUtils.CheckPwd(Singleton<AccountMgr>.Instance().LastLoginPwd, this.mUnPhoneOldPW, this.mUnPhoneNEWPW, this.mUnPhoneSureNewPW))
		{
			return;
		}
		string old = this.mUnPhoneOldPW.value;
		string newPW = this.mUnPhoneNEWPW.value;
		MonoSingleton<Main>.Instance().AccountResetPassWord(old, newPW, delegate
		{
			Singleton<UIPopsMgr>.Instance().CreatePop(new PopObj
			{
				Type = PopType.Button1PopView,
				TextKey = "TEXT_SAFECENTERCODE_18",
				CallBack = delegate(object o)
				{
					// Stores the account with an empty password and empty phone. The notification
					// also rebuilds the view through OnActionSuccess, and InitView empties these
					// inputs as well.
					Singleton<AccountMgr>.Instance().AddAccount(Singleton<AccountMgr>.Instance().LastLoginAccount, string.Empty, Singleton<AccountMgr>.Instance().LastLoginType, string.Empty, false);
					Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Player_ModifyPassWord, null);
					this.mUnPhoneSureNewPW.value = string.Empty;
					this.mUnPhoneNEWPW.value = string.Empty;
					this.mUnPhoneOldPW.value = string.Empty;
				}
			});
		});
	}

	/// <summary>
	/// All four messages lead to InitView, so a completed bind, unbind or password change, or a
	/// close from the password panel, resets this popup to its starting panel.
	/// </summary>
	private void RegisterNotify()
	{
		Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Player_BindPhone, this, new NotifyCallBack(this.OnActionSuccess));
		Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Player_ModifyPassWord, this, new NotifyCallBack(this.OnActionSuccess));
		Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Close_ModifyPassWord, this, new NotifyCallBack(this.OnActionSuccess));
		Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Player_UnBindPhone, this, new NotifyCallBack(this.OnActionSuccess));
	}

	/// <summary>
	/// Clears every input, then picks the starting panel. A DeviceId account without a bound phone
	/// gets the tourist panel, and every other account gets the account panel. The bind, unbind and
	/// both password-change panels are hidden.
	/// </summary>
	private void InitView()
	{
		this.mUnBindTfIdentifyCode.value = string.Empty;
		this.mBindTFIdentifyCode.value = string.Empty;
		this.mBindTFMobileNum.value = string.Empty;
		this.mUnPhoneOldPW.value = string.Empty;
		this.mUnPhoneNEWPW.value = string.Empty;
		this.mUnPhoneSureNewPW.value = string.Empty;
		string account = Singleton<AccountMgr>.Instance().LastLoginAccount;
		string password = Singleton<AccountMgr>.Instance().LastLoginPwd;
		string Phonenum = Singleton<AccountMgr>.Instance().GetAccoutInfo(account).BindPhone;
		if (string.IsNullOrEmpty(Phonenum))
		{
			if (Singleton<AccountMgr>.Instance().GetAccoutInfo(account).AccountType == EN_ACCOUNT_TYPE.DeviceId)
			{
                Utils.SetActive(this.mToutistTF, true, false, false);
				Utils.SetActive(this.mAccountTF, false, false, false);
			}
			else
			{
				Utils.SetActive(this.mToutistTF, false, false, false);
				Utils.SetActive(this.mAccountTF, true, false, false);
				this.SetAccountViewInfo();
			}
		}
		else
		{
			Utils.SetActive(this.mToutistTF, false, false, false);
			Utils.SetActive(this.mAccountTF, true, false, false);
			this.SetAccountViewInfo();
		}
		Utils.SetActive(this.mUnBindTF, false, false, false);
		Utils.SetActive(this.mBindTF, false, false, false);
		Utils.SetActive(this.mUnPhoneTF, false, false, false);
		Utils.SetActive(this.mModifyPassWordTF, false, false, false);
	}

	/// <summary>
	/// Title and phone-button text depend on whether a phone is bound. The reward strip is hidden
	/// whenever Main reports isEverBindPhone.
	/// </summary>
	private void SetAccountViewInfo()
	{
		if (!string.IsNullOrEmpty(Singleton<AccountMgr>.Instance().GetAccoutInfo(Singleton<AccountMgr>.Instance().LastLoginAccount).BindPhone))
		{
			this.mAccountTFTitle.text = string.Format(Localization.Get("CecurityCenter17", true), Singleton<GameMgr>.Instance().Self.NickName, this.replacePhoneNum(Singleton<AccountMgr>.Instance().GetAccoutInfo(Singleton<AccountMgr>.Instance().LastLoginAccount).BindPhone));
			this.mAccountPhoneBindBLabel.text = "TEXT_BIND_04";
		}
		else
		{
			this.mAccountTFTitle.text = string.Format(Localization.Get("CecurityCenter15", true), Singleton<GameMgr>.Instance().Self.NickName);
			this.mAccountPhoneBindBLabel.text = "TEXT_BIND_05";
		}
        Utils.SetActive(this.mItemShow, !MonoSingleton<Main>.Instance().isEverBindPhone);
	}

	private string replacePhoneNum(string num)
	{
		// Keeps the first three and last four digits of an 11-digit run and stars the middle four,
		// so 12345678901 becomes 123****8901. A string without 11 consecutive digits is returned
		// unchanged.
		return Regex.Replace(num, "(\\d{3})\\d{4}(\\d{4})", "$1****$2");
	}

	/// <summary>
	/// Handler for every message in RegisterNotify; the argument is ignored.
	/// </summary>
	private void OnActionSuccess(object obj)
	{
		this.InitView();
	}
}
