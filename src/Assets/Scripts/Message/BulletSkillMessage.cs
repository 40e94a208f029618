/*
 * Carries one bullet skill's state. Clear marks it empty by setting the id to -1 and the status to
 * NONE.
 */
using OrgLitJson;

public class BulletSkillMessage
{
	public int skillId;
	public int skillRate;
	public bool isGetFromBuy=false;
	internal void Clear ()
	{
		skillId = -1;
		curType = EN_SKILL_STATUS.NONE;
	}

	public EN_SKILL_STATUS curType;
}
