/*
 * Queues achievement and title broadcast messages and shows them as pops one at a time. AddQuery
 * starts processing only when idle. Each CheckQuery call shows one message, so the next appears
 * only when CheckQuery is called again, and an empty queue returns the manager to idle. Title
 * messages also record each uid's kind array, and when the local player's uid appears, the
 * SBDTitleSatus flags 1 and 2 are set once. Logout resets all of this state.
 */
using System.Collections.Generic;
using SimpleJson;
using FrameWork;

public class TitleOnlineQueryMgr : Singleton<TitleOnlineQueryMgr>
{
    public Queue<JsonObject> AchieveTitleQuery;
    public Dictionary<int, bool> SBDTitleSatus;
    public JsonArray SBDAchie;//自己的成就ID集合{1 | 2}
    private bool IsPlay;
    private Dictionary<int, JsonArray> CurSBDAchieve;
    public bool PauseCheckSelf;

    public TitleOnlineQueryMgr()
    {
        AchieveTitleQuery = new Queue<JsonObject>();
        SBDTitleSatus = new Dictionary<int, bool>();
        CurSBDAchieve = new Dictionary<int, JsonArray>();
        SBDAchie = new JsonArray();
        SBDTitleSatus.Add(1, false);
        SBDTitleSatus.Add(2, false);
        PauseCheckSelf = false;
        IsPlay = false;
        Singleton<GameMgr>.Instance().AddIntoLogoutDelegate(() =>
        {
            CurSBDAchieve = new Dictionary<int, JsonArray>();
            SBDTitleSatus = new Dictionary<int, bool>();
            SBDTitleSatus.Add(1, false);
            SBDTitleSatus.Add(2, false);
            SBDAchie = new JsonArray();
            AchieveTitleQuery = new Queue<JsonObject>();
            PauseCheckSelf = false;
            IsPlay = false;
        });
    }

    public void CheckSBDTitleSatus()
    {
        if (Singleton<GameMgr>.Instance().Self != null && !PauseCheckSelf && CurSBDAchieve.ContainsKey(Singleton<GameMgr>.Instance().Self.Uid))
        {
            // Set before the update so the self check runs only once until logout resets it.
            PauseCheckSelf = true;
            SBDAchie = CurSBDAchieve[Singleton<GameMgr>.Instance().Self.Uid];
            // Two kinds set both flags; otherwise the first element picks one. Example: [2] gives
            // flag 1 false and flag 2 true.
            SBDTitleSatus[1] = SBDAchie.Count == 2 || Utils.TryParseInt(SBDAchie[0]) == 1;
            SBDTitleSatus[2] = SBDAchie.Count == 2 || Utils.TryParseInt(SBDAchie[0]) == 2;
            Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_RefreshSBDAchieveBroadCastPop);
        }
    }

    public void AddQuery(JsonObject json)
    {
        AchieveTitleQuery.Enqueue(json);
        if (!IsPlay)
        {
            IsPlay = true;
            CheckQuery();
        }
    }

    public void CheckQuery()
    {
        if (AchieveTitleQuery.Count > 0)
        {
            JsonObject json = AchieveTitleQuery.Dequeue();
            if (json.ContainsKey("achievementID"))//成就
            {
                Singleton<UIPopsMgr>.Instance().CreateAchieveBroadCastPop(json);
            }
            else
            {
                // Only the first message for each uid is stored, and none are stored once the self
                // check has run.
                if (!PauseCheckSelf && !CurSBDAchieve.ContainsKey(Utils.GetInt(json, "uid", -1)))
                {
                    CurSBDAchieve.Add(Utils.GetInt(json, "uid", -1), Utils.GetArray(json, "kind"));
                    CheckSBDTitleSatus();
                }
                Singleton<UIPopsMgr>.Instance().CreateSBDAchieveBroadCastPop(json);
            }
            
        }
        else
        {
            IsPlay = false;
        }
    }
}
