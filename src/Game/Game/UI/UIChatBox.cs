/*
 * Shows a chat bubble at a seated player's position and hides it after three seconds. A message
 * starting with "/" shows the emoji sprite named by the rest of the text; any other message goes
 * to the label.
 */
using UnityEngine;
using FrameWork;

/// <summary>
/// 同桌玩家的聊天气泡：文字或表情("/表情名")，显示在该座位上，几秒后隐藏
/// </summary>
public class UIChatBox : MonoBehaviour
{
    private UILabel m_label;
    private UISprite m_emoji;

    private void Awake()
    {
        m_label = transform.FindChild("Label").GetComponent<UILabel>();
        m_emoji = transform.FindChild("Emoji").GetComponent<UISprite>();
    }

    public void InitView(int chairId, string message)
    {
        gameObject.SetActive(true);
        // Cancelling the pending Hide lets a new message restart the full three seconds.
        CancelInvoke("Hide");

        UIPlayer player;
        // If the chair has no player, the bubble stays where it last was.
        if (Singleton<GameMgr>.Instance().UIPlayerList.TryGetValue(chairId, out player) && player != null)
        {
            transform.position = player.transform.position;
        }

        bool isEmoji = message.StartsWith("/");
        Utils.SetActive(m_emoji, isEmoji);
        Utils.SetActive(m_label, !isEmoji);
        if (isEmoji)
        {
            m_emoji.spriteName = message.Substring(1);
        }
        else
        {
            m_label.text = message;
        }

        Invoke("Hide", 3f);
    }

    private void Hide()
    {
        gameObject.SetActive(false);
    }
}
