/*
 * Shows chat bubbles per seat. The first message for a chair id clones the ChatBox template under
 * this object, and later messages for that chair reuse the same bubble.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIActionPop : MonoBehaviour
{
    private Transform m_tfChatBox;
    private Dictionary<int, UIChatBox> m_listChatBox = new Dictionary<int, UIChatBox>();

	private void Awake ()
    {
        m_tfChatBox = transform.FindChild("GO/ChatBox");
	}

    public void Init(int chairId, string message)
    {
        if (!m_listChatBox.ContainsKey(chairId))
        {
            // The clone is cached by chair id, so each chair keeps exactly one bubble.
            m_listChatBox.Add(chairId, ((Transform)Instantiate(m_tfChatBox)).GetComponent<UIChatBox>());
            m_listChatBox[chairId].gameObject.transform.parent = transform;
            m_listChatBox[chairId].gameObject.transform.localScale = Vector3.one;
        }

        m_listChatBox[chairId].InitView(chairId, message);
    }
}
