/*
 * Its constructor calls the inherited Load with the table key "goods".
 */
using FrameWork;

public class GoodsTemplateMgr : TemplateMgr<GoodsTemplateMgr,GoodsTemplate>
{
	public GoodsTemplateMgr()
	{
		Load ("goods");
	}
}
