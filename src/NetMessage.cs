/*
 * Base for parsed server messages: each constructor stores the message name and JSON and, when
 * logging is on, writes them through NGUIDebug.Log. Subclasses call DoWhenAnalysisError on a parse
 * failure, which clears AnalysisDone and logs the payload in red.
 */
using SimpleJson;

public class NetMessage
{
    protected SimpleJson.JsonObject m_jsonObject;

    /// <summary>
    /// Starts true and is cleared only by DoWhenAnalysisError, telling a completed parse from one
    /// that threw.
    /// </summary>
    public bool AnalysisDone = true;

	protected string m_messageName = string.Empty;

	protected bool m_logNeeded = true;

	protected string m_logformat = "{0}:<color=darkblue>{1}</color>";

    public NetMessage(string name, SimpleJson.JsonObject js, string logformat ="{0}:<color=darkblue>{1}</color>")
    {
        m_messageName = name;
        m_jsonObject = js;
		m_logformat = logformat;
        if (m_logNeeded)
        {
            NGUIDebug.Log(string.Format(m_logformat, m_messageName, m_jsonObject.ToString()));
        }
    }

    public NetMessage(string name, SimpleJson.JsonObject js, bool logNeeded)
    {
        m_messageName = name;
        m_jsonObject = js;
		m_logNeeded = logNeeded;
        if (m_logNeeded)
        {
            NGUIDebug.Log(string.Format(m_logformat, m_messageName, m_jsonObject.ToString()));
        }
    }

	protected void DoWhenAnalysisError() {
		AnalysisDone = false;
		if (m_logNeeded) {
			NGUIDebug.Log(string.Format("{0}:<color=red>{1}</color>", m_messageName+" analysis error:", m_jsonObject.ToString()));
		}
	}
}
