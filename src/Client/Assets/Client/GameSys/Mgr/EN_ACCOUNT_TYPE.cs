/// <summary>
/// 帐号类型（本地保存的帐号类型，服务器 registerType）
/// </summary>
public enum EN_ACCOUNT_TYPE
{
    None = -1,      //没有记录
    DeviceId = 1,   //游客（设备号）
    NickName = 2,   //昵称
    Account = 3,    //帐号密码（更大的注册类型都按帐号处理）
    NONE = Account, //登录界面的帐号登录方式
}
