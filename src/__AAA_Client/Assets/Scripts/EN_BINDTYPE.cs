/// <summary>
/// 绑定手机的方式（bindPhoneWithType 的 bindType）
/// </summary>
public enum EN_BINDTYPE
{
    TOURISTBIND = 1,        //游客绑定
    HASACCOUNTBIND = 2,     //已有帐号绑定
}
