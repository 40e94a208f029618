/*
 * Parses hall replies into NetMessage objects, each reading a status from "result" or "code" with
 * -1 when the key is missing. Several messages expose only that status; the fifteen mission, limit
 * energy, nuclear gun and zone messages also read nested data. GetLimitEnergyMessage folds several
 * server codes into 0 or -1 and, on code 2, clears OpenLimitEnergy on the NuclearWarMgr singleton.
 * Parse exceptions go to DoWhenAnalysisError in every class here.
 */
using System;
using System.Collections.Generic;
using SimpleJson;

public class GetFifteenMission : NetMessage
{
    public int result;
    public Dictionary<int, FifteenHfMissionProgress> fifteenHfMissionProgressDic;
    public string message = string.Empty;

    public GetFifteenMission(SimpleJson.JsonObject jo)
        : base("GetFifteenMission", jo)
    {
        try
        {
            result = Utils.GetInt(jo, "result", -1);
            if (result == 0)
            {
                // The dictionary made here is replaced right after by the one CreateListFromJson
                // returns.
                if (fifteenHfMissionProgressDic == null)
                {
                    fifteenHfMissionProgressDic = new Dictionary<int, FifteenHfMissionProgress>();
                }
                fifteenHfMissionProgressDic = FifteenHfMissionProgress.CreateListFromJson(Utils.GetJson(jo, "missions"));
            }
            else if (result == 1)
            {
                // Result 1 gets a fixed failure text; other nonzero codes leave message empty.
                message = "获取15元话费信息失败";
            }
        }
        catch (Exception)
        {
            DoWhenAnalysisError();
        }
    }
}

public class GetFifteenHf : NetMessage
{
    public int result;
    public string message = string.Empty;

    public GetFifteenHf(SimpleJson.JsonObject jo)
        : base("GetFifteenHf", jo)
    {
        try
        {
            result = Utils.GetInt(jo, "result", -1);
        }
        catch (Exception)
        {
            DoWhenAnalysisError();
        }
    }
}

public class GetNuclearWarConvert : NetMessage
{
    public int result;
    public string message = string.Empty;

    public GetNuclearWarConvert(SimpleJson.JsonObject jo)
        : base("GetNuclearWarConvert", jo)
    {
        try
        {
            result = Utils.GetInt(jo, "result", -1);
        }
        catch (Exception)
        {
            DoWhenAnalysisError();
        }
    }
}

public class GetLimitEnergyMessage : NetMessage
{
    public int result;
    public LimitEnergyMessage limitEnergyMessage;
    public string message = string.Empty;

    public GetLimitEnergyMessage(SimpleJson.JsonObject jo)
        : base("GetLimitEnergyMessage", jo)
    {
        try
        {
            // This reply's status sits under "code", not "result".
            result = Utils.GetInt(jo, "code", -1);
            // Codes 0, 1, 3 and 4 are all reported as 0, so the server's code is lost after this
            // branch.
            if (result == 0 || result == 1 || result == 3 || result == 4)
            {
                result = 0;
                if (limitEnergyMessage == null)
                {
                    limitEnergyMessage = new LimitEnergyMessage();
                }
                // The placeholder created above is replaced by the parsed object.
                limitEnergyMessage = LimitEnergyMessage.CreateFromJsonObject(Utils.GetJson(jo, "data"));
                // 1 已经操作了
            }
            else if (result == -1 || result == 2)
            {
                // Code 2 also switches limit energy off in the shared NuclearWarMgr state before
                // both codes become -1; any other code is left as received.
                if (result == 2)
                {
                    Singleton<NuclearWarMgr>.Instance().OpenLimitEnergy = false;
                }
                result = -1;
            }
        }
        catch (Exception)
        {
            DoWhenAnalysisError();
        }
    }
}

public class GetLimitEnergyResult : NetMessage
{
    public int result;
    public Item award;
    public Item rawItem;
    public Item outLineItem;
    public string message = string.Empty;

    public GetLimitEnergyResult(SimpleJson.JsonObject jo)
        : base("GetLimitEnergyResult", jo)
    {
        try
        {
            result = Utils.GetInt(jo, "code", -1);
            if (result == 0)
            {
                award = Item.CreateItemFromJson(Utils.GetJson(Utils.GetJson(jo, "data"), "award"));
                // A missing currentRawItem or key gives an Item built with id -1 and count -1
                // rather than null; the same holds for currentOutItem.
                rawItem = new Item(Utils.GetInt(Utils.GetJson(Utils.GetJson(jo, "data"), "currentRawItem"), "itemId", -1)
                    , Utils.GetInt(Utils.GetJson(Utils.GetJson(jo, "data"), "currentRawItem"), "num", -1));
                outLineItem = new Item(Utils.GetInt(Utils.GetJson(Utils.GetJson(jo, "data"), "currentOutItem"), "itemId", -1), 
                    Utils.GetInt(Utils.GetJson(Utils.GetJson(jo, "data"), "currentOutItem"), "num", -1));
            }
            else 
            {
                // Codes -1, 1 and 4 map to text keys; any other failure code leaves message empty.
                switch (result)
                {
                    case -1:
                        message = "TEXT_LIMITENERGY_TIP_3";
                        break;
                    case 1:
                        message = "TEXT_LIMITENERGY_TIP_4";
                        break;
                    case 4:
                        message = "TEXT_LIMITENERGY_TIP_5";
                        break;
                }
            }
        }
        catch (Exception)
        {
            DoWhenAnalysisError();
        }
    }
}

public class GetNuclearWarUpdate : NetMessage
{
    public int result;
    public int curNuclearGunLevel;
    public string message = string.Empty;

    public GetNuclearWarUpdate(SimpleJson.JsonObject jo)
        : base("GetNuclearWarUpdate", jo)
    {
        try
        {
            result = Utils.GetInt(jo, "result", -1);
            if (result == 0)
            {
                // Reads only the level under key "6601" of the nuclearGun object, -1 if absent.
                curNuclearGunLevel = Utils.GetInt(Utils.GetJson(jo, "nuclearGun"), "6601", -1);
            }
        }
        catch (Exception)
        {
            DoWhenAnalysisError();
        }
    }
}

public class GetRandZone : NetMessage
{
    public int result;
    public string message = string.Empty;
    public int zoneId = -1;

    public GetRandZone(SimpleJson.JsonObject jo)
        : base("GetRandZone", jo)
    {
        try
        {
            result = Utils.GetInt(jo, "result", -1);
            // zoneId is read whatever result is, defaulting to -1.
            zoneId = Utils.GetInt(jo, "zoneID", -1);
        }
        catch (Exception)
        {
            DoWhenAnalysisError();
        }
    }
}

public class NuclearCompose : NetMessage
{
    public int result;
    public string message = string.Empty;

    public NuclearCompose(SimpleJson.JsonObject jo)
        : base("NuclearCompose", jo)
    {
        try
        {
            result = Utils.GetInt(jo, "result", -1);
            // The text key depends only on whether result is zero.
            message = (result == 0) ? "TEXT_NUCLEARCOMPOSE_MESSAGE_03" : "TEXT_NUCLEARCOMPOSE_MESSAGE_04";
        }
        catch (Exception)
        {
            DoWhenAnalysisError();
        }
    }
}
