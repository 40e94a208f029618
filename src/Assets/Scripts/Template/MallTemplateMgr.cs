/*
 * Its constructor calls the inherited Load with the key "mall".
 */
using FrameWork;

public class MallTemplateMgr : TemplateMgr<MallTemplateMgr,MallTemplate>
{
	public MallTemplateMgr()
	{
		Load ("mall");
	}
}
