/*
 * Its constructor calls the inherited Load with the key "onLine".
 */
using FrameWork;

public class OnLineTemplateMgr : TemplateMgr<OnLineTemplateMgr,OnLineTemplate>
{
	public OnLineTemplateMgr()
	{
		Load ("onLine");
	}
}
