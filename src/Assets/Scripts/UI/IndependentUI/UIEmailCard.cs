/*
 * Shows one mail entry built from an EmailMessage and its EmailTemplate, and on each frame asks
 * for the mail to be deleted once less than a minute remains.
 */
using UnityEngine;

public class UIEmailCard : MonoBehaviour
{
    private UILabel m_iconLabel;
    private UISprite m_mailIcon;
    private UILabel m_titleLab;
    private UILabel m_tsLab;
    private EmailMessage m_Em;

    private void Awake()
    {
        m_iconLabel = transform.FindChild("IconLabel").GetComponent<UILabel>();
        m_titleLab = transform.FindChild("TitleLab").GetComponent<UILabel>();
        m_mailIcon = transform.FindChild("Mail").GetComponent<UISprite>();
        m_tsLab = transform.FindChild("Days").GetComponent<UILabel>();

    }

    public void ExchangeTemplateFromServ(EmailMessage mail)
    {
        EmailTemplate emailT = FrameWork.TemplateMgr<EmailTemplateMgr, EmailTemplate>.Dic[mail.typeId];
        m_Em = mail;
        m_tsLab.text = Utils.EmailFomatTime(mail.leftSeconds);
        m_iconLabel.text = emailT.Name;
        string _rank = mail.rank.ToString();
        // "number" in the template name becomes the rank and "gameName" becomes the room name,
        // giving the title; the icon label keeps the plain name.
        string tempname = emailT.Name.Replace("number", _rank);
        string roomName = mail.roomName;
        string titlename = tempname.Replace("gameName", roomName);
        m_titleLab.text = titlename;
    }

    void Update()
    {
        // Update runs every frame, so this notify repeats each frame while under 60 seconds are
        // left; the payload is the card's name parsed as an int.
        if (m_Em.leftSeconds < 60)
            Singleton<GameMgr>.Instance().Notify(FrameWork.UIGameMsgType.UINotify_Force_DeleteEmail, Utils.TryParseInt(gameObject.name));
    }
}
