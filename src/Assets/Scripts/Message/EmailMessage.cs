/*
 * Holds one mail's data and derives how many seconds of its lifetime remain.
 */
using System;
using OrgLitJson;
using SimpleJson;

public struct EmailMessage
{
	public int mailId;
	public int haveGoods;
	public int typeId;
	public string[] args;
	public int rank;
	public string roomName;
	public string nickName;
	public string propName;
	public string propNums;
	public string desc;
	public int effectiveDays;
	/// <summary>
	/// Adds effectiveDays in seconds to args[1] read as an integer, then subtracts the current
	/// clock. With 1 day, "1000" and a clock of 50000, the result is 86400+1000-50000 = 37400. args
	/// needs at least two elements.
	/// </summary>
	public int leftSeconds
	{
		get{
			int tempTime1 = effectiveDays * 24 * 3600;
			int tempTime2 = System.Convert.ToInt32( args[1]);
			int tempTime = tempTime1 + tempTime2 - (int)Clock.GetCurrenSeconds;
			return tempTime;
		}
	}
	public string achievementName;
	public ulong score;
	public string code;
	public ulong totalFishScore;
	public string rate;
	public JsonObject goodsObj;

}
