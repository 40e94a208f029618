/*
 * On construction, calls the TemplateMgr base Load with the "vip" key.
 */
using FrameWork;
using OrgLitJson;
using SimpleJson;

public class VipTemplateMgr : TemplateMgr<VipTemplateMgr,VipTemplate>
{
	public VipTemplateMgr()
	{
		Load ("vip");
	}
}
