/*
 * Changes the password using a verification code sent to a typed phone number. The code button
 * validates the number, starts a countdown of CD steps and requests the code. The modify button
 * validates phone, passwords and code before calling PhoneResetPassWord. Success and cancel are
 * reported only through the GameMgr messages ModifyPassWord and Close_ModifyPassWord, which
 * UISafeCenterView answers by calling InitView. Inputs are cleared each time the object is
 * enabled.
 */
using FrameWork;
using System;
using UnityEngine;

public class UISelfModifyPassWorld : MonoBehaviour
{
	private Transform mGetIndentifyCode;

	private UILabel mTimeLabel;

	private UISprite mTimeBg;

	private int CD = 60;

	private bool mPlayerBindphone;

	private UIInput mIndentifyCode;

	private UIInput mPhoneNum;

	private UIInput mPassworld;

	private UIInput mSurePassworld;

	private Transform mBundingBtn;

	private string mPhoneNumStr = string.Empty;

	private UIInput mOldPassWord;

	private Transform mModifyPassWord;

	private Transform mBindOrUnBindPhone;

	private Transform mCancel;

	/// <summary>
	/// Click handlers are attached here, so this component needs no separate Init call.
	/// </summary>
	private void Awake()
	{
		this.mPhoneNum = base.transform.FindChild("MobileNum").GetComponent<UIInput>();
		this.mIndentifyCode = base.transform.FindChild("IdentifyCode").GetComponent<UIInput>();
		this.mGetIndentifyCode = base.transform.FindChild("IdentifyCode/getIndentifyCode");
		this.mTimeBg = base.transform.FindChild("IdentifyCode/getIndentifyCode").GetComponent<UISprite>();
		this.mTimeLabel = base.transform.FindChild("IdentifyCode/getIndentifyCode/Label").GetComponent<UILabel>();
		this.mPassworld = base.transform.FindChild("PassWord").GetComponent<UIInput>();
		this.mSurePassworld = base.transform.FindChild("IdentifyPassWord").GetComponent<UIInput>();
		this.mBundingBtn = base.transform.FindChild("Modify");
		this.mOldPassWord = base.transform.FindChild("OldPassWord").GetComponent<UIInput>();
		this.mCancel = base.transform.FindChild("Cancel");
		this.RegisterClick();
	}

	private void OnEnable()
	{
		this.mPhoneNum.value = string.Empty;
		this.mPassworld.value = string.Empty;
		this.mSurePassworld.value = string.Empty;
		this.mOldPassWord.value = string.Empty;
		this.mIndentifyCode.value = string.Empty;
	}

	private void RegisterClick()
	{
		Utils.OnClick(this.mGetIndentifyCode, new UIEventListener.VoidDelegate(this.OngetCodeFormServer), EN_MUSIC_TYPE.MUSIC_001_BUTTON);
		Utils.OnClick(this.mBundingBtn, new UIEventListener.VoidDelegate(this.OnBinding), EN_MUSIC_TYPE.MUSIC_001_BUTTON);
		Utils.OnClick(this.mCancel, new UIEventListener.VoidDelegate(this.OnCanelRestPW), EN_MUSIC_TYPE.MUSIC_001_BUTTON);
	}

	/// <summary>
	/// Checks run in the order phone, passwords, code, and the first failure stops with its own
	/// popup. The old-password entry is required because a non-null old input is passed to
	/// CheckPwd.
	/// </summary>
	private void OnBinding(object obj)
	{
		if (!SafeUtils.CheckPhone(this.mPhoneNum.value))
		{
			return;
		}
		if (!SafeUtils.CheckPwd(Singleton<AccountMgr>.Instance().LastLoginPwd, this.mOldPassWord, this.mPassworld, this.mSurePassworld))
		{
			return;
		}
		if (!SafeUtils.CheckCode(this.mIndentifyCode))
		{
			return;
		}
		string password = this.mPassworld.value;
		string phone = this.mPhoneNum.value;
		string code = this.mIndentifyCode.value;
		string p = this.mOldPassWord.value;
		// Old password, new password, phone and code are sent together. The success popup's
		// callback stores the account with an empty password and this phone, then sends
		// ModifyPassWord.
		MonoSingleton<Main>.Instance().PhoneResetPassWord(p, password, phone, code, delegate
		{
			Singleton<UIPopsMgr>.Instance().CreatePop(new PopObj
			{
				Type = PopType.Button1PopView,
				TextKey = "TEXT_SAFECENTERCODE_18",
				CallBack = delegate(object o)
				{
					Singleton<AccountMgr>.Instance().AddAccount(Singleton<AccountMgr>.Instance().LastLoginAccount, string.Empty, EN_ACCOUNT_TYPE.Account, phone, false);
					Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Player_ModifyPassWord, null);
				}
			});
		});
	}

	private void OngetCodeFormServer(object obj)
	{
		if (!SafeUtils.CheckPhone(this.mPhoneNum.value))
		{
			return;
		}
		// Same countdown pattern as UISafeCenterView. The collider stays off until the clock's
		// second callback, and the label shows CD minus the ticks so far.
		int CDTime = this.CD;
		this.mGetIndentifyCode.GetComponent<BoxCollider>().enabled = false;
		this.mTimeLabel.color = Define.Dark;
		this.mTimeBg.color = Define.Gray;
		Clock.CreateClock(EN_CLOCK_TYPE.GETPHONECODE04, this.CD, delegate(Clock p)
		{
			CDTime--;
			this.mTimeLabel.color = Define.Dark;
			this.mTimeBg.color = Define.Gray;
			this.mTimeLabel.text = string.Format(Localization.Get("TEXT_BIND_03"), CDTime);
		}, delegate(Clock p)
		{
			this.mTimeLabel.color = Define.Brown;
			this.mTimeBg.color = Color.white;
			this.mTimeLabel.text = "TEXT_BIND_06";
			this.mGetIndentifyCode.GetComponent<BoxCollider>().enabled = true;
		}, null);
		// Request type 2, distinct from the bind request (0) and the unbind request (1).
		MonoSingleton<Main>.Instance().OnSendIdentifyCode(Singleton<GameMgr>.Instance().Self.Uid.ToString(), this.mPhoneNum.value, 2);
	}

	private void OnCanelRestPW(object obj)
	{
		// Hides nothing itself. UISafeCenterView handles this message by calling InitView, which
		// hides the password panels.
		Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Close_ModifyPassWord, null);
	}
}
