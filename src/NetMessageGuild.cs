/*
 * Parses a guild message fetch reply: result defaults to -1, message comes from
 * GuildRequest.GetMessage, and only a zero result fills list from the data array.
 */
using System;
using System.Collections.Generic;
using SimpleJson;

public class GuildFetchMessage : NetMessage
{
	public int result = -1;
	public string message = string.Empty;
	public List<GuildMessage> list = new List<GuildMessage>();
    public GuildFetchMessage(SimpleJson.JsonObject js)
        : base("GuildFetchMessage", js)
    {
		try
		{
			result = Utils.GetInt(js, "result", -1);
			message = GuildRequest.GetMessage(js, "POPS_GUILD_OPERATE_SUCCESS");
				
			if (result == 0)
			{
				list = GuildMessage.CreateListFromJsonArray(Utils.GetArray(js, "data"));
			}
		}
		catch (Exception)
		{
			DoWhenAnalysisError();
		}
    }
}
