/*
 * Its constructor calls the inherited Load with the key "lottery".
 */
using FrameWork;

public class LotteryTemplateMgr : TemplateMgr<LotteryTemplateMgr,LotteryTemplate>
{
	public LotteryTemplateMgr()
	{
		Load ("lottery");
	}
}
