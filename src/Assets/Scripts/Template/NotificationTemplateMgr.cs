/*
 * Its constructor calls the inherited Load with the key "notification".
 */
using FrameWork;

public class NotificationTemplateMgr : TemplateMgr<NotificationTemplateMgr,NotificationTemplate>
{
	public NotificationTemplateMgr()
	{
		Load ("notification");
	}
}
