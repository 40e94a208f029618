/*
 * Asks the server for the fifteen-mission progress and maps the result code onto the caller's
 * callback. Result 0 passes true with the progress dictionary. Result 1 only shows the server
 * message, and result 2 passes false with null. For any other code nothing happens and the
 * callback is never invoked.
 */
using System;
using System.Collections.Generic;
using FrameWork;
using SimpleJson;

public class FifteenFreeCostMgr : Singleton<NuclearWarMgr>
{
    public FifteenFreeCostMgr()
    {
        Singleton<GameMgr>.Instance().AddIntoLogoutDelegate(() => {});
    }

    public void GetFifteenHfMission(Action<bool, Dictionary<int, FifteenHfMissionProgress>> action)
    {
        JsonObject js = new JsonObject();
        MonoSingleton<Net>.Instance().Request(RequestPro.FifteenHfMission, js, 
            (JsonObject js1) => 
            {
                GetFifteenMission response = new GetFifteenMission(js1);
                if (response.result == 0)
                {
                    action(true,response.fifteenHfMissionProgressDic);
                }
                else if (response.result == 1)
                {
                    Singleton<UIPopsMgr>.Instance().CreateNormalPop(response.message);
                }
                else if (response.result == 2)
                {
                    action(false,null);
                }
            });
    }
}
