/*
 * Caches the last JsonObject returned for one Net request name and serves it again within
 * GuildConfig.CacheInterval seconds of the previous call. Request chooses between a fresh server
 * call and the cached data. ClearData empties the cache so the next Request goes to the server.
 */
using SimpleJson;


/// <summary>
/// 网络请求缓存
/// </summary>
public class NetCacheData
{
	private string m_request;

	/// <summary>
	/// -1 marks that no request has been made yet, and ClearData puts it back.
	/// </summary>
	private float m_lastTime = -1;
	private int m_interval;

	private JsonObject m_data;

	public NetCacheData(string request)
	{
		m_request = request;
	}
	/// <summary>
	/// 清空数据
	/// </summary>
	public void ClearData()
	{
		m_lastTime = -1;
		m_data = null;
	}
	/// <summary>
	/// 请求数据，缓存有效时直接返回缓存数据。
	/// </summary>
	/// <param name="message">请求参数</param>
	/// <param name="action">刷新消息记录</param>
	/// <param name="isCache">true:距上次请求未超过缓存间隔且有缓存时，直接返回缓存数据；
	/// false:总是向服务器请求</param>
	public void Request(JsonObject message, System.Action<JsonObject> action, bool isCache = true)
	{
		var now = UnityEngine.Time.time;
		try
		{
			// Example with CacheInterval 30: a call at 0 goes to Net. A call at 10 returns m_data
			// if the response has arrived and requests again if it has not. Because the finally
			// block also stamps cache hits, a call at 35 is only 25 after the previous one and is
			// still served from the cache.
			if (m_lastTime == -1 || !isCache || now - m_lastTime > GuildConfig.CacheInterval || m_data == null)
			{
				MonoSingleton<Net>.Instance().Request(m_request, message, (json) => 
                {
                    m_data = json;
                    if (action != null)
                    {
                        action(json);
                    }
                });
			}
			else if (action != null)
			{
				// A cache hit calls action synchronously, while a fresh request calls it later
				// from the Net callback.
				action(m_data);
			}
		}
		finally
		{
			// The time stamped is the moment of the call, not the moment the response arrives.
			m_lastTime = now;
		}
	}
}
