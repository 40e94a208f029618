using OrgLitJson;
using SimpleJson;
using FrameWork;

/// <summary>
/// Base class of BossRoom and PrizeRoom. Its KindID is a GameType, not the int KindID of GameKind.
/// </summary>
public class Room
{
	// <summary>
	/// 房间ID
	/// </summary>
	public int RoomID;
	public GameType KindID;
	
}
