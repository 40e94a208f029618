/*
 * Its constructor calls the inherited Load with the key "nuclearGun".
 */
using FrameWork;

public class NuclearGunTemplateMgr : TemplateMgr<NuclearGunTemplateMgr,NuclearGunTemplate>
{
	public NuclearGunTemplateMgr()
	{
		Load ("nuclearGun");
	}
}
