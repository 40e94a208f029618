/*
 * Turns a guild operation response into a localized message. For result 14 with a positive "time",
 * it formats POPS_GUILD_OPERATE_WAITING with the remaining seconds. Otherwise
 * Utils.GetResponseMessage builds the text from the result code, the POPS_GUILD_MESSAGE_ prefix
 * and the success key.
 */
using FrameWork;

using SimpleJson;


/// <summary>
/// 公会操控请求
/// </summary>
public class GuildRequest
{
	/// <summary>
	/// 转化公会信息
	/// </summary>
	/// <returns>转化后操作的信息</returns>
	/// <param name="json">请求返回的消息记录</param>
	/// <param name="success">操作成功后的消息ID</param>
	public static string GetMessage(JsonObject json, string success = "POPS_GUILD_OPERATE_SUCCESS")
	{
		var message = string.Empty;
		var result = Utils.GetInt(json, "result");
		if (result == 14)
		{
			// The time is divided by 1000 with integer truncation: 90500 gives 90 seconds, while
			// 800 gives 0 and falls through to the generic message.
			var seconds = (int)(Utils.GetLong(json, "time") / 1000);
			if (seconds > 0)
			{
				message = string.Format(Localization.Get("POPS_GUILD_OPERATE_WAITING"), Utils.FomatTime(seconds));
			}
		}
		if (message == string.Empty)
		{
			message = Utils.GetResponseMessage(result, "POPS_GUILD_MESSAGE_", success);
		}
		return message;
	}
}
