/*
 * Its constructor calls the inherited Load with the key "monthCard".
 */
using FrameWork;

public class MonthCardTemplateMgr : TemplateMgr<MonthCardTemplateMgr,MonthCardTemplate>
{
	public MonthCardTemplateMgr()
	{
		Load ("monthCard");
	}
}
