/*
 * On construction, calls the TemplateMgr base Load with the "Skill" key.
 */
using SimpleJson;
using FrameWork;

public class SkillTemplateMgr : TemplateMgr<SkillTemplateMgr,SkillTemplate>
{
	public SkillTemplateMgr ()
	{
		Load ("Skill");
	}
}
