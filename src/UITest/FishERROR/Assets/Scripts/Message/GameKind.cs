using OrgLitJson;
using SimpleJson;

/// <summary>
/// isOpen defaults to false until assigned, and icon and uiRank stay null until set.
/// </summary>
public class GameKind
{
	// <summary>
	/// 类型ID ，0是普通房，其他是 奖金赛ID,
	/// </summary>
	public int KindID;
	// <summary>
	/// 名称
	/// </summary>
	public string Name;

	public string icon ;
	public string uiRank;

	/** 是否开放 */
	public bool isOpen ;

}
