/*
 * A row in the guild message list that carries a room invitation. InitView shows the sender's
 * portrait, frame, post badge, name and message text. A click on the row opens the room-number
 * input with the message's token. InitView must run before the row is clicked, because the click
 * handler reads m_message.
 */
using UnityEngine;
using FrameWork;

public class UIGuildInviteMessage : MonoBehaviour
{
    #region Nguibuf 属性绑定
    [NguiBufFieldAttribute(0)]
    UISprite m_spHeadPortrait;

    [NguiBufFieldAttribute(1)]
    UISprite m_spHeadFrame;

    [NguiBufFieldAttribute(2)]
    Transform m_tfPresident;

    [NguiBufFieldAttribute(3)]
    Transform m_tfAdmin;

    [NguiBufFieldAttribute(4)]
    UILabel m_labNickName;

    [NguiBufFieldAttribute(5)]
    UILabel m_labContent;
    #endregion

	void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);
        Utils.OnClick(transform, delegate (GameObject go)
        {
            MonoSingleton<UIMgr>.Instance().OpenInviteRoomInputNo(m_message.Token);
        },EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    GuildMessage m_message;

    public void InitView(GuildMessage message)
    {
        m_message = message;

        m_spHeadPortrait.spriteName = message.HeadPortrait;
        m_spHeadFrame.spriteName = message.HeadFrame;

        Utils.SetActive(m_tfPresident, message.Post == GuildPost.President);
        Utils.SetActive(m_tfAdmin, message.Post == GuildPost.Admin);

        m_labNickName.text = message.NickName;
        m_labContent.text = message.Content;
    }
}
