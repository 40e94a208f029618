/*
 * Describes a prize-match room on top of Room, including registration, timing, limit and award
 * data. Rooms are ordered by PrizeRankValue through IComparable.
 */
using OrgLitJson;
using System.Collections;
using SimpleJson;
using System;

public class PrizeRoom : Room,IComparable
{
	/** 排序权值 */
	public int PrizeRankValue;
	public string RoomName;
	public int TabId;
	public int ChairCount;
	public PrizeMatchType Type;
	/**比赛用时*/
	public float MatchTime ;
	public float RemainTime;
	public string OpenTime;
	public string IconId;
	public int Token;
	public int RemainRegistrationTime;
	public int RestrationNum;
	public int MaxPlayers;

	public int Status;
	/** 比赛的报名信息：0  未报名  1 进行中  2 保名成功 3  审核中   4  停止报名  5 报名结束*/
	public int IsRegistration;

	public PrizeRoomDetail detail;

	/// <summary>
	/// Both lists start empty rather than null.
	/// </summary>
	public ArrayList AwardList = new ArrayList ();
	public ArrayList LimitList =new ArrayList();
	public int maxRank;
	public int maxScore;

	/// <summary>
	/// Sorts in ascending order: comparing 3 with 5 gives -1, so the smaller PrizeRankValue comes
	/// first in a sort, and equal values give 0.
	/// </summary>
	public int CompareTo (object obj)
	{
		int ret = 0;
		try
		{
			PrizeRoom tempVal = (PrizeRoom)obj;
			if (PrizeRankValue > tempVal.PrizeRankValue)
			{
				ret = 1;
			}
			else if (PrizeRankValue < tempVal.PrizeRankValue)
			{
				ret = -1;
			}
		}
		catch (Exception e)
		{
			// A null or non-PrizeRoom argument fails inside the try block and ends up here,
			// surfacing as a plain Exception.
			throw new Exception ("比较异常", e.InnerException);
		}

		return ret;
	}

}
