/*
 * On construction, calls the TemplateMgr base Load with the "share" key.
 */
using FrameWork;
using OrgLitJson;
using SimpleJson;

public class ShareTemplateMgr : TemplateMgr<ShareTemplateMgr,ShareTemplate>
{
	public ShareTemplateMgr()
	{
		Load ("share");
	}
}
