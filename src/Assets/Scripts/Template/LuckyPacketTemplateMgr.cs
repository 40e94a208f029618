/*
 * Its constructor calls the inherited Load with the key "luckyPacket".
 */
using FrameWork;

public class LuckyPacketTemplateMgr : TemplateMgr<LuckyPacketTemplateMgr,LuckyPacketTemplate>
{
	public LuckyPacketTemplateMgr()
	{
		Load ("luckyPacket");
	}
}
