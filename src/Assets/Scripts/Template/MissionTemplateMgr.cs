/*
 * Its constructor calls the inherited Load with the key "mission".
 */
using FrameWork;

public class MissionTemplateMgr : TemplateMgr<MissionTemplateMgr,MissionTemplate>
{
	public MissionTemplateMgr()
	{
		Load ("mission");
	}
}
