/*
 * Its constructor calls the inherited Load with the key "guildLevel".
 */
using FrameWork;

public class GuildLevelTemplateMgr : TemplateMgr<GuildLevelTemplateMgr,GuildLevelTemplate>
{
	public GuildLevelTemplateMgr()
	{
		Load ("guildLevel");
	}
}
