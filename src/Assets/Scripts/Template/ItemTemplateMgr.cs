/*
 * Its constructor calls the inherited Load with the key "item".
 */
using FrameWork;

public class ItemTemplateMgr : TemplateMgr<ItemTemplateMgr,ItemTemplate>
{
	public ItemTemplateMgr()
	{
		Load ("item");
	}
}
