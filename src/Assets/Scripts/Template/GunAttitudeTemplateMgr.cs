/*
 * Its constructor calls the inherited Load with the key "gunAttitude".
 */
using FrameWork;

public class GunAttitudeTemplateMgr : TemplateMgr<GunAttitudeTemplateMgr,GunAttitudeTemplate>
{
	public GunAttitudeTemplateMgr()
	{
		Load ("gunAttitude");
	}
}
