/*
 * Feedback popup that checks the typed text and sends it to the server as a bug report, with a
 * character count label refreshed in Update.
 */
using UnityEngine;
public class UIUserFeedback : UIPopView
{
	[NguiBufField(0)]
	Transform m_tfClose;
	[NguiBufField(1)]
	Transform m_tfCommit;
	[NguiBufField(2)]
	UIInput m_iptContent;
	[NguiBufField(3)]
	UILabel m_labTotalChar;
	/// <summary>
	/// Starts at -1, a length no string has, so the first Update always writes the label.
	/// </summary>
	int m_iCharCount = -1;

	void Awake()
	{
		// Fills the NguiBufField-tagged fields from the gameObject; it must run before the OnClick
		// calls below, which read those fields.
		NguiBuf.Instance.DeSerilize( this, gameObject );
		Utils.OnClick(m_tfClose, OnClose,EN_MUSIC_TYPE.MUSIC_001_BUTTON);
		Utils.OnClick(m_tfCommit, OnCommit,EN_MUSIC_TYPE.MUSIC_001_BUTTON);
	}

	void OnClose(GameObject go)
	{
		m_iptContent.value = string.Empty;
		gameObject.SetActive(false);
	}

	void OnCommit(GameObject go)
	{
		// Three outcomes: empty text shows a tip; text caught by the sensitive word check is
		// cleared with a tip; anything else is sent and the popup closes.
		if (m_iptContent.value == string.Empty)
		{
			Singleton<UIPopsMgr>.Instance().CreateNormalPop("CommitBugTip-1");			
		}
		else if (Singleton<SensitiveWordMgr>.Instance().CheckString(m_iptContent.value))
		{
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_KEYWORDS");
            m_iptContent.value = string.Empty;
		}
        else
        {
            MonoSingleton<NetMgr>.Instance().RequestCommitBug(m_iptContent.value);
            OnClose(null);
        }
	}

	void Update()
	{
		if (m_iptContent.value.Length != m_iCharCount)
		{
            m_labTotalChar.text = string.Format(Localization.Get("TEXT_UISET_BUG_WORD"), m_iptContent.value.Length);
			m_iCharCount = m_iptContent.value.Length;
		}
	}
}
