/*
 * Plain holder for one account's name, password, account type, bound phone and auth time; the
 * constructor defaults the phone to an empty string and the auth time to zero when they are not
 * passed.
 */
using UnityEngine;


/// <summary>
/// 定义单个账号信息内容
/// </summary>
public class AccountInfo
{

    public AccountInfo(string account, string password, EN_ACCOUNT_TYPE type, string PhoneNum = "", int authenTime = 0)
    {
        Account = account;
        Password = password;
        AccountType = type;
        BindPhone = PhoneNum;
        AuthenTime = authenTime;
    }

    /// <summary>
    /// 账号类型
    /// </summary>
    public EN_ACCOUNT_TYPE AccountType { get; set; }
    /// <summary>
    /// 账号
    /// </summary>
    public string Account { get; set; }
    /// <summary>
    /// 时间认证
    /// </summary>
    public int AuthenTime { get; set; }
    /// <summary>
    /// 密码
    /// </summary>
    public string Password { get; set; }
    /// <summary>
    /// 绑定手机
    /// </summary>
    public string BindPhone { get; set; }

    public override string ToString()
    {
        // AuthenTime is not included in this text.
        return "Account:" + Account + " Password:" + Password + " BindPhone:" + BindPhone + " AccountType:" + AccountType;
    }

}
