/*
 * Fills four labels that describe one fish king, using the king template and the fish template
 * looked up by the same fish type id.
 */
using FrameWork;
using UnityEngine;

public class UIFishKingInfo : MonoBehaviour
{
	[NguiBufField(new int[] { 0 })]
	private UILabel m_award;

	[NguiBufField(new int[] { 1 })]
	private UILabel m_rate;

	[NguiBufField(new int[] { 2 })]
	private UILabel m_time;

	[NguiBufField(new int[] { 3 })]
	private UILabel m_room;

	public void InitView(int fishType)
	{
		NguiBuf.Instance.DeSerilize(this, base.gameObject);
		FishKingTemplate fishKingTemplate = TemplateMgr<FishKingTemplateMgr, FishKingTemplate>.Dic[fishType];
		FishTemplate fishTemplate = TemplateMgr<FishTemplateMgr, FishTemplate>.Dic[fishType];
		m_award.text = fishKingTemplate.RankDes;
		// Shows the fish template's minimum and maximum multiplier as a range.
		m_rate.text = $"倍率{fishTemplate.FishExpMin}~{fishTemplate.FishExpMax}倍！";
		// AppearTime is the minute past each hour when the king appears, 24 rounds a day.
		m_time.text = $"每日每个整点{fishKingTemplate.AppearTime}分出现\n每日出现24轮";
		m_room.text = fishKingTemplate.RoomsName;
	}
}
