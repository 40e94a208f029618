/*
 * Manager for EmailTemplate entries; its constructor passes Mail to Load.
 */
using FrameWork;
using Debuger = FrameWork.Debuger;

/// <summary>
///   邮件管理器
/// </summary>
public class EmailTemplateMgr : TemplateMgr<EmailTemplateMgr, EmailTemplate>
{
    public EmailTemplateMgr()
    {
        Load("Mail");
    }
}
