/// <summary>
/// 渠道包 AndroidManifest 中 meta-data 的键名
/// </summary>
public enum SDKMetaDataKey
{
    /// <summary>
    /// Members have no explicit values, so they number from 0 in declaration order; inserting one
    /// shifts every later value.
    /// </summary>
    WM_GAME_TD_ID,
    WM_GAME_TD_NAME,
    WM_GAME_CDN_URL,
    WM_GAME_SERVER_NAME,
    WM_GAME_SERVER_ID,
    WM_GAME_HAS_SELF_ACCOUT,
    WM_GAME_HAS_AUTHEN,
    WM_GAME_CHANNEL_SDK_ID,
    WM_GAME_LOGIN_URL,
    WM_GAME_LOGIN_PAY_URL,
    WM_GAME_ORDER_URL,
    WM_GAME_CALLBACK_URL,
    WM_GAME_HAS_LOGIN,
    WM_GAME_HAS_LOGOUT,
    WM_GAME_HAS_EXIT,
    WM_GAME_HAS_REPORT,
    SDK_OPEN_REPORT,
    WM_GAME_SDK_PLATFORM,
    WM_GAME_SDK_PAY_TYPE,
    WM_GAME_SDK_QUICKLOGIN_TYPE,
}

/// <summary>
/// 安卓 SDK 接口的方法名
/// </summary>
public enum SDKAndroidFunction
{
    /// <summary>
    /// Also numbered from 0 in declaration order, with no explicit values.
    /// </summary>
    getAppName,
    getVersionCode,
    getMetaData,
    getMacAddress,
    getManufacturer,
    getModel,
    getIMEI,
    doInit,
    doLogin,
    doLogout,
    doPay,
    doExit,
    doReport,
    doCopy,
    doToast,
    setScreenShotData,
}

/// <summary>
/// 下单时的商品支付类型（goodsType）
/// </summary>
public enum PayType
{
    /// <summary>
    /// Explicitly 0 and the only member, so it is also the default value of PayType.
    /// </summary>
    ingost = 0,     //游戏内购买
}
