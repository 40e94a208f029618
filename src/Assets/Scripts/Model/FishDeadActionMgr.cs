/*
 * Keeps per-action data returned by the server after a fish dies, keyed by action type, and clears
 * it on logout and at the start of every Refresh. Refresh reads the "actions" array and acts only
 * on entries equal to 1001: it requests that action's data through GetActionData, then opens the
 * precious UI with the returned info and sends the auto-fire notify with false. GetActionData and
 * GetActionResult send the same dealLateAction request and differ only in the type field, 1 or 2.
 * Only GetActionData handles the reply.
 */
using System;
using SimpleJson;
using FrameWork;

public class FishDeadActionMgr : GameData<FishDeadActionMgr, EN_FISH_DEAD_ACTION, SimpleJson.JsonObject>
{
    public FishDeadActionMgr()
    {
        Singleton<GameMgr>.Instance().AddIntoLogoutDelegate(() => { DeleteAll(); });
    }

    public override void Refresh(JsonObject js)
    {
        // Clearing first means actions missing from the new array do not survive from an earlier
        // refresh.
        DeleteAll();
        Utils.GetArray(js, "actions").ForEach((a) =>
        {
            if (Utils.TryParseInt(a) == 1001)
            {
                GetActionData((EN_FISH_DEAD_ACTION)Utils.TryParseInt(a), (json) =>
                {
                    MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UIPRECIOUS).GetComponent<UIPrecious>().Init(json);
                    Utils.Notify(UIGameMsgType.UINotify_AutoFire, false);
                });
            }
        });
    }

    public void GetActionData(EN_FISH_DEAD_ACTION type, Action<JsonObject> cb)
    {
        JsonObject json = new JsonObject();
        json["actionId"] = (int)type;
        json["type"] = 1;
        json["roomID"] = Singleton<GameMgr>.Instance().RoomId;
        json["tableID"] = Singleton<GameMgr>.Instance().TableId;
        json["chairID"] = Singleton<GameMgr>.Instance().Self.ChairId;
        MonoSingleton<Net>.Instance().Request(RequestPro.dealLateAction, json, (js) =>
        {
            if (Utils.GetInt(js, "code", -1) == 0)
            {
                // The stored key comes from the reply's actionId, not from the requested type, and
                // a missing actionId gives -1.
                Add((EN_FISH_DEAD_ACTION)Utils.GetInt(js, "actionId", -1), Utils.GetJson(js, "info"));
                if (cb != null)
                {
                    cb(Utils.GetJson(js, "info"));
                }
            }
            else
            {
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_DATA_ERROR");
            }
        }, false);
    }

    public void GetActionResult(EN_FISH_DEAD_ACTION type, Action<JsonObject> cb)
    {
        JsonObject json = new JsonObject();
        json["actionId"] = (int)type;
        json["type"] = 2;
        json["roomID"] = Singleton<GameMgr>.Instance().RoomId;
        json["tableID"] = Singleton<GameMgr>.Instance().TableId;
        json["chairID"] = Singleton<GameMgr>.Instance().Self.ChairId;
        // No callback is passed, so the reply to this request is not handled here.
        MonoSingleton<Net>.Instance().Request(RequestPro.dealLateAction, json, null, true);
    }
}
