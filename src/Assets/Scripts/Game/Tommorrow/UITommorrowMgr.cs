/*
 * Holds the next-day welfare award data for the session. GetData fetches it for the current user
 * and replaces mTommorrowAward, and logout clears it back to null.
 */
using UnityEngine;

public class UITommorrowMgr : Singleton<UITommorrowMgr>
{
    /// <summary>
    /// True only when data is loaded, flagged to show and not yet collected.
    /// </summary>
    public bool hasTommorrowAward
    {
        get
        {
            return mTommorrowAward != null && mTommorrowAward.IsShow&&mTommorrowAward.AwardStatus!=FrameWork.WelFareAwardStatus.HASGET;
        }
    }

    bool _hasTommorrowAward;
    /// <summary>
    /// 领取福利数据
    /// </summary>
    public GetWelFare mTommorrowAward;

    public UITommorrowMgr()
    {
        Singleton<GameMgr>.Instance().AddIntoLogoutDelegate(() =>
        {
            mTommorrowAward = null;
        });
    }
    public void GetData(System.Action action = null)
    {
        SimpleJson.JsonObject request = new SimpleJson.JsonObject();
        request["msg"] = Singleton<GameMgr>.Instance().Self.Uid;

        MonoSingleton<Net>.Instance().Request(RequestPro.getWelfareAwardData, request, p =>
        {
            // The callback runs after the data is stored, so it can read mTommorrowAward.
            mTommorrowAward = new GetWelFare(p);
            if (action != null) action();
        }, false, true, string.Empty, null, 60f);
    }
}
