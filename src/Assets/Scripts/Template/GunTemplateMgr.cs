/*
 * Its constructor calls the inherited Load with the key "gun".
 */
using FrameWork;

public class GunTemplateMgr : TemplateMgr<GunTemplateMgr,GunTemplate>
{
	public GunTemplateMgr()
	{
		Load ("gun");
	}
}
