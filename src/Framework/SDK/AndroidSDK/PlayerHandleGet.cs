/*
 * Reports a player action to the Android side as JSON through SDKManager.CallAndroid; test and QA
 * builds send nothing, and other builds send only when the game has its own reporting and
 * VersionSwitch enables it.
 */
using FrameWork;
using SimpleJson;

/// <summary>
/// Collect the player input information
/// </summary>
public class PlayerHandleGet : MonoSingleton<PlayerHandleGet>
{

    public void UpLoad(EN_PLAYER_HANDLE_TYPE type,string keyWord)
    {

        if (MonoSingleton<SDKManager>.Instance().IsTest || MonoSingleton<SDKManager>.Instance().IsQA)
        {
            return;
        }

        if (MonoSingleton<SDKManager>.Instance().GAME_HAS_OWN_REPORT && Singleton<VersionSwitch>.Instance().GetHandle)
        {
            JsonObject js = new JsonObject();
            js["type"] = type.ToString();
            // Uses uid 1000 when GameMgr has no Self player.
            js["uid"] = Singleton<GameMgr>.Instance().Self == null ? 1000 : Singleton<GameMgr>.Instance().Self.Uid;
            js["data"] = keyWord;
            js["curscene"] = Singleton<GameMgr>.Instance().CurScene.ToString();
            MonoSingleton<SDKManager>.Instance().CallAndroid("doReporterSend",js.ToString());
        }         
    }
}
