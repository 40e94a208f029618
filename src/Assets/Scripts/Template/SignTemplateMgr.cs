/*
 * On construction, calls the TemplateMgr base Load with the "signAward" key.
 */
using SimpleJson;
using FrameWork;

public class SignTemplateMgr : TemplateMgr<SignTemplateMgr,SignTemplate>
{
	public SignTemplateMgr()
	{
		Load ("signAward");
	}
}
