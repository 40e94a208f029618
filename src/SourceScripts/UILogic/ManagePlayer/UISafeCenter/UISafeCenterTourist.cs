/*
 * Guest account binding form: the player enters a phone number, an SMS code, a new account name
 * and a password typed twice, then binds them to the current guest. Awake finds the inputs and the
 * two buttons under fixed child paths and binds their clicks. OnEnable clears the five inputs each
 * time the form is shown. The code button starts a cooldown and requests a code for the player's
 * Uid; the bind button validates all fields and then calls Main.OnBindPhone.
 */
using UnityEngine;
using System;
using FrameWork;

/// <summary>
/// Name : UISafeCenterTourist
/// Desc : 游客绑定账号
/// </summary>
public class UISafeCenterTourist : MonoBehaviour
{
    private Transform mGetIndentifyCode;// 获取验证码
    private UILabel mTimeLabel;
    private UISprite mTimeBg;

    private bool mPlayerBindphone = false;

    private UIInput mIndentifyCode;// 验证码
    private UIInput mPhoneNum;// 手机号
    private UIInput mAccount;//账号
    private UIInput mPassworld;//密码
    private UIInput mSurePassworld;//确认密码
    private Transform mBundingBtn;//绑定
    private UILabel mAccountLabel;    //账号
    private Transform mModifyPassWord;     //修改密码

    private int CD = 60;
    private string mPhoneNumStr = string.Empty;


    private void Awake()
    {
        mPhoneNum = transform.FindChild("MobileNum").GetComponent<UIInput>();
        mIndentifyCode = transform.FindChild("IdentifyCode").GetComponent<UIInput>();
        mGetIndentifyCode = transform.FindChild("IdentifyCode/getIndentifyCode");
        mTimeBg = transform.FindChild("IdentifyCode/getIndentifyCode").GetComponent<UISprite>();
        mTimeLabel = transform.FindChild("IdentifyCode/getIndentifyCode/Label").GetComponent<UILabel>();
        mAccount = transform.FindChild("Account").GetComponent<UIInput>();
        mPassworld = transform.FindChild("PassWord").GetComponent<UIInput>();
        mSurePassworld = transform.FindChild("IdentifyPassWord").GetComponent<UIInput>();
        mBundingBtn = transform.FindChild("Bunding");
        RegisterClick();
    }

    private void OnEnable()
    {
        mIndentifyCode.value = string.Empty;
        mPhoneNum.value = string.Empty;
        mAccount.value = string.Empty;
        mPassworld.value = string.Empty;
        mSurePassworld.value = string.Empty;
    }

    private void RegisterClick()
    {
        Utils.OnClick(mGetIndentifyCode, OngetCodeFormServer, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(mBundingBtn, OnBinding, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    //绑定手机
    private void OnBinding(object obj)
    {
        //检查手机号
        if (!SafeUtils.CheckPhone(mPhoneNum.value))
        {
            return;
        }

        //检查验证码
        if (!SafeUtils.CheckCode(mIndentifyCode))
        {
             return;
        }

        if(!AccountMgr.CheckAccount(mAccount.value,true))
        {
            return;
        }

        // 检查密码
        if (!SafeUtils.CheckPwd("", null, mPassworld, mSurePassworld))
        {
            return;
        }
        // The inputs are copied into locals, so the callbacks below use the submitted values even
        // if the fields are cleared or edited before the reply arrives.
        string Account = mAccount.value;
        string password = mPassworld.value;
        string phoneNum = mPhoneNum.value;
        string identifyCode = mIndentifyCode.value;
        MonoSingleton<Main>.Instance().OnBindPhone(EN_BINDTYPE.TOURISTBIND, Account, password, phoneNum, identifyCode,
            (b) =>
            {
                PopObj popobj = new PopObj();
                popobj.Type = FrameWork.PopType.Button1PopView;
                // The pop text is the localized CecurityCenter19 format with the new account name
                // inserted.
                popobj.TextKey = string.Format(Localization.Get("CecurityCenter19"), Account);
                popobj.CallBack = (o) =>
                {
                    // The account is saved with its phone, and the BindPhone message is sent, only
                    // once the player confirms the pop. When the result flag b is false, an extra
                    // BindingPhone01 notice follows.
                    Singleton<AccountMgr>.Instance().AddAccount(Account, "", EN_ACCOUNT_TYPE.Account, phoneNum, false);
                    GameMgr.Instance().Notify(UIGameMsgType.UINotify_Player_BindPhone, null);
                    if (!b)
                    {
                        Singleton<UIPopsMgr>.Instance().CreateNormalPop("BindingPhone01");
                    }
                };
                Singleton<UIPopsMgr>.Instance().CreatePop(popobj);
            }
            );
    }

    /// <summary>
    /// 获取验证码
    /// </summary>
    private void OngetCodeFormServer(object obj)
    {
        // 检查手机号
        if (!SafeUtils.CheckPhone(mPhoneNum.value))
        {
            return;
        }

        // CDTime starts at 60 and each tick shows one less. The collider stays off until the
        // finish callback restores it and the colors.
        int CDTime = CD;
        mGetIndentifyCode.GetComponent<BoxCollider>().enabled = false;
        mTimeLabel.color = Define.Dark;
        mTimeBg.color = Define.Gray;
        Clock.CreateClock(EN_CLOCK_TYPE.GETPHONECODE01, CD, p =>
        {
            CDTime--;
            mTimeLabel.text = string.Format(Localization.Get("TEXT_BIND_03"), CDTime);
            mTimeLabel.color = Define.Dark;
            mTimeBg.color = Define.Gray;
        }, p =>
        {
            mTimeLabel.color = Define.Brown;
            mTimeBg.color = Color.white;
            mTimeLabel.text = "TEXT_BIND_06";
            mGetIndentifyCode.GetComponent<BoxCollider>().enabled = true;
        });

        // The request carries the player's Uid as a string together with the typed number; the
        // trailing 0 is passed through unchanged.
        MonoSingleton<Main>.Instance().OnSendIdentifyCode(Singleton<GameMgr>.Instance().Self.Uid.ToString(), 
            mPhoneNum.GetComponent<UIInput>().value, 0);
    }
}
