/*
 * Its constructor calls the inherited Load with the key "quickchat".
 */
using FrameWork;

public class QuickchatTemplateMgr : TemplateMgr<QuickchatTemplateMgr,QuickchatTemplate>
{
	public QuickchatTemplateMgr()
	{
		Load ("quickchat");
	}
}
