/*
 * Its constructor calls the inherited Load with the key "room".
 */
using FrameWork;

public class RoomTemplateMgr : TemplateMgr<RoomTemplateMgr,RoomTemplate>
{
	public RoomTemplateMgr()
	{
		Load ("room");
	}
}
