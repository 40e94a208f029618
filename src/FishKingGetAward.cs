/*
 * Parses a reply whose numeric "code" becomes result (default -1); only codes 0 and 1 build award
 * from data.award, and any parse exception marks the message failed.
 */
using System;
using SimpleJson;

public class FishKingGetAward : NetMessage
{
    public Item award;
    public int result = -1;
    public string message = string.Empty;

    public FishKingGetAward(SimpleJson.JsonObject js)
        : base("FishKingGetAward", js)
    {
        try {
            result = Utils.GetInt(js, "code", -1);
            if (result == 0 || result == 1) {
                award = Item.CreateItemFromJson(Utils.GetJson(Utils.GetJson(js, "data"), "award"));
            }
        }
        catch (Exception) {
            DoWhenAnalysisError();
        }
    }
}
