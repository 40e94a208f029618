/*
 * Its constructor calls the inherited Load with the key "rookiePackage".
 */
using FrameWork;

public class RookiePackageTemplateMgr : TemplateMgr<RookiePackageTemplateMgr,RookiePackageTemplate>
{
	public RookiePackageTemplateMgr()
	{
		Load ("rookiePackage");
	}
}
