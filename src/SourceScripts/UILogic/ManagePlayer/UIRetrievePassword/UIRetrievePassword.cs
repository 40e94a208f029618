/*
 * Password recovery form: the player enters the bound phone number, requests an SMS code, then
 * submits the code with a new password typed twice. Awake fills the widget fields from NguiBuf by
 * the indexes in their attributes and binds the two buttons. OnEnable clears the inputs each time
 * the form is shown. Init must supply the account name and bound phone first, since both requests
 * read them.
 */
using UnityEngine;
using System;
using FrameWork;

/// <summary>
/// Name : UIRetrievePassword
/// Desc : 找回密码
/// </summary>
public class UIRetrievePassword : MonoBehaviour
{
    [NguiBufField(new int[] { 0 })]
    UIInput mPhoneNum;// 手机号
    [NguiBufField(new int[] { 1 })]
    UIInput mIdentifyCode;// 验证码
    [NguiBufField(new int[] { 2 })]
    UIInput mNewPassword;// 新密码
    [NguiBufField(new int[] { 3 })]
    UIInput mNewPasswordCheck;// 再次输入密码 
    [NguiBufField(new int[] { 4 })]
    Transform mConfirm; // 确认按钮
    [NguiBufField(new int[] { 5 })]
    Transform mGetIndentifyCode;// 获取验证码
    [NguiBufField(new int[] { 5 })]
    UISprite mGetIndentifyCodeBg;// 获取验证码
    [NguiBufField(new int[] { 6 })]
    private UILabel mGetIndentifyCodeLabel;

    private int CD = 60;
    private string mAccountName = string.Empty;
    private string mBindPhoneNum = string.Empty;


    private void Awake()
    {
        // Must run before the click bindings, because it is what assigns mGetIndentifyCode and
        // mConfirm.
        NguiBuf.Instance.DeSerilize(this, gameObject);
        Utils.OnClick(mGetIndentifyCode, GetIndentifyCode, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(mConfirm, ResetPassWord, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    private void OnEnable()
    {
        mPhoneNum.value = string.Empty;
        mIdentifyCode.value = string.Empty;
        mNewPassword.value = string.Empty;
        mNewPasswordCheck.value = string.Empty;
    }

    private void OnDisable()
    {
    }

    public void Init(string accountName, string bindPhoneNum)
    {
        mAccountName = accountName;
        mBindPhoneNum = bindPhoneNum;
    }

    /// <summary>
    /// 获取验证码
    /// </summary>
    /// <param name="obj"></param>
    private void GetIndentifyCode(object obj)
    {
        // 检查手机号
        if (!SafeUtils.CheckPhone(mPhoneNum.value))
        {
            return;
        }

        // Only the number passed to Init is accepted. Before Init that number is empty, so any
        // typed number fails here.
        if (mPhoneNum.value != mBindPhoneNum)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_ERRO_PHONE");
            return;
        }

        // Both callbacks capture CDTime. Starting from CD = 60, the first tick shows 59, then 58,
        // and so on. The collider stays off until the finish callback re-enables it and restores
        // the colors.
        int CDTime = CD;
        mGetIndentifyCode.GetComponent<BoxCollider>().enabled = false;
        mGetIndentifyCodeLabel.color = Define.Dark;
        mGetIndentifyCodeBg.color = Define.Gray;
        Clock.CreateClock(EN_CLOCK_TYPE.GETPHONECODE04, CD, p =>
        {
            CDTime--;
            mGetIndentifyCodeLabel.color = Define.Dark;
            mGetIndentifyCodeBg.color = Define.Gray;
            mGetIndentifyCodeLabel.text = string.Format( Localization.Get("TEXT_BIND_03"), CDTime);
        }, p =>
        {
            mGetIndentifyCodeLabel.color = Define.Brown;
            mGetIndentifyCodeBg.color = Color.white;
            mGetIndentifyCodeLabel.text = "TEXT_BIND_06";
            mGetIndentifyCode.GetComponent<BoxCollider>().enabled = true;
        });

        // The code request is keyed by the account name from Init, not by the typed number; the 3
        // is passed through unchanged.
        MonoSingleton<Main>.Instance().SmsServiceNew(mAccountName, 3);
    }

    private void ResetPassWord(object obj)
    {
        
        
        // 检查验证码
        if (!SafeUtils.CheckCode(mIdentifyCode))
        {
            return;
        }

        // 检查密码
        if (!SafeUtils.CheckPwd("", null, mNewPassword, mNewPasswordCheck))
        {
            return;
        }

        // On success, the callback hides this form's parent and shows a one-button pop. Confirming
        // that pop calls AddAccount for the last login account, with empty strings in its other
        // text arguments.
        MonoSingleton<Main>.Instance().ForgetPassword(mAccountName, mNewPassword.value, mIdentifyCode.value,
            () => {

                Utils.SetActive(base.transform.parent, false);

                PopObj popobj = new PopObj();
                popobj.Type = FrameWork.PopType.Button1PopView;
                popobj.TextKey = "TEXT_SAFECENTERCODE_16";
                popobj.CallBack = (o) =>
                {
                    Singleton<AccountMgr>.Instance().AddAccount(Singleton<AccountMgr>.Instance().LastLoginAccount, "", EN_ACCOUNT_TYPE.Account, "", false);
                };
                Singleton<UIPopsMgr>.Instance().CreatePop(popobj);
            });
    }
}
