/*
 * Its constructor calls the inherited Load with the key "level".
 */
namespace FrameWork
{
	public class LevelTemplateMgr : TemplateMgr<LevelTemplateMgr,LevelTemplate>
	{
		public LevelTemplateMgr()
		{
			Load ("level");
		}
	}
}
