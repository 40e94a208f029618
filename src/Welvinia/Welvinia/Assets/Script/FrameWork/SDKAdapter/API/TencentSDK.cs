/*
 * Starts a login by storing the requested type in CurType and sending it as a JSON string under
 * loginType to the Android doLoginEx call.
 */
using UnityEngine;
using FrameWork;
using SimpleJson;

public class TencentSDK : Singleton<TencentSDK>
{
    public TencentLoginType CurType = TencentLoginType.None;
    public void Login(TencentLoginType type)
    {
        SimpleJson.JsonObject js=new SimpleJson.JsonObject();
        js["loginType"]=(int)type;
        CurType = type;
        MonoSingleton<SDKManager>.Instance().CallAndroid("doLoginEx",new object[] { js.ToString() });
    }
}
