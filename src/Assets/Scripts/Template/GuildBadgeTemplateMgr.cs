/*
 * Its constructor calls the inherited Load with the key "guildBadge".
 */
using FrameWork;

public class GuildBadgeTemplateMgr : TemplateMgr<GuildBadgeTemplateMgr,GuildBadgeTemplate>
{
	public GuildBadgeTemplateMgr()
	{
		Load ("guildBadge");
	}
}
