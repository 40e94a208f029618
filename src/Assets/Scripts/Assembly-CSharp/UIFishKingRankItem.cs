/*
 * Fills one fish-king leaderboard row from a RankItem: rank display, avatar, VIP, name, score and
 * award, plus a reward-rate column on the gold board. The same component also draws the player's
 * own row, where an index below 1 means unranked.
 */
using FrameWork;
using UnityEngine;

public class UIFishKingRankItem : MonoBehaviour
{
	[NguiBufField(new int[] { 0 })]
	private UILabel m_labOrder;

	[NguiBufField(new int[] { 1 })]
	private UILabel m_labOrderSp;

	[NguiBufField(new int[] { 2 })]
	private UISprite m_spOrder;

	[NguiBufField(new int[] { 3 })]
	private UISprite m_spHeadPortait;

	[NguiBufField(new int[] { 4 })]
	private UISprite m_spHeadFrame;

	[NguiBufField(new int[] { 5 })]
	private UILabel m_labVipLevel;

	[NguiBufField(new int[] { 6 })]
	private UILabel m_labName;

	[NguiBufField(new int[] { 7 })]
	private UILabel m_labScore;

	[NguiBufField(new int[] { 8 })]
	private UILabel m_labGold;

	[NguiBufField(new int[] { 9 })]
	private UILabel m_labRate;

	[NguiBufField(new int[] { 10 })]
	private UISprite m_spProp;

	[NguiBufField(new int[] { 11 })]
	private UILabel m_labNum;

	[NguiBufField(new int[] { 12 })]
	private UILabel m_labDiamond;

	public void InitView(RankItem item, int index, bool isGoldRank)
	{
		NguiBuf.Instance.DeSerilize(this, base.gameObject);
		// Index is the 1-based rank, and zero or a negative value shows the localized not-on-list
		// text.
		m_labOrder.text = ((index < 1) ? Localization.Get("Not_on_the_list") : index.ToString());
		m_labOrderSp.text = m_labOrder.text;
		// Ranks 1 to 3 use the styled label plus a PHB_Zi sprite, and every other value uses the
		// plain label.
		Utils.SetActive(m_labOrder, index < 1 || index > 3);
		Utils.SetActive(m_labOrderSp, index > 0 && index < 4);
		if (index > 0 && index < 4)
		{
			m_spOrder.spriteName = "PHB_Zi" + index;
		}
		m_spHeadPortait.spriteName = Utils.GetFaceId(item.Icon);
		m_spHeadFrame.spriteName = Utils.GetHeadFrame(item.Title);
		m_labVipLevel.text = string.Format(Localization.Get("TEXT_CHARGESUCCESS_10"), item.Vip);
		m_labName.text = item.Name;
		m_labScore.text = Utils.NumberNormalize(item.ItemNum);
		Utils.SetActive(m_labRate.transform, isGoldRank);
		if (item.Award != null && item.Award.Num > 0)
		{
			// Template id 1001 shows in the gold label and 2001 in the diamond label. Any other id
			// shows as an item icon with a count.
			Utils.SetActive(m_labGold.transform, item.Award.ItemTemplateId == 1001);
			Utils.SetActive(m_labDiamond.transform, item.Award.ItemTemplateId == 2001);
			Utils.SetActive(m_spProp.transform, item.Award.ItemTemplateId != 1001 && item.Award.ItemTemplateId != 2001);
			if (isGoldRank)
			{
				// On the gold board only ranks 1 to 3 get a rate from template 1009. For example,
				// an AwardRate["2-2"] of 0.25 shows "25%" for rank 2, ranks 4 to 10 compute 0 and
				// show empty, and rank 11 or more shows empty.
				CaiJinTemplate caiJinTemplate = TemplateMgr<CaiJinTemplateMgr, CaiJinTemplate>.Dic[1009];
				if (caiJinTemplate != null && index < 11)
				{
					float num = 0f;
					num = ((index == 1) ? (caiJinTemplate.AwardRate["1-1"] * 100f) : ((index == 2) ? (caiJinTemplate.AwardRate["2-2"] * 100f) : ((index != 3) ? 0f : (caiJinTemplate.AwardRate["3-3"] * 100f))));
					m_labRate.text = ((num == 0f) ? string.Empty : $"{num}%");
				}
				else
				{
					m_labRate.text = string.Empty;
				}
			}
			switch (item.Award.ItemTemplateId)
			{
			case 1001:
				m_labGold.text = ((item.Award.Num <= 0) ? "-" : Utils.FormartGoldNum(item.Award.Num));
				break;
			case 2001:
				m_labDiamond.text = ((item.Award.Num > 0) ? item.Award.Num.ToString() : "-");
				break;
			default:
			{
				ItemTemplate itemTemplate = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[item.Award.ItemTemplateId];
				if (itemTemplate != null)
				{
					m_spProp.spriteName = itemTemplate.Icon;
				}
				// Item icons are resized to 60 by 60 whatever their source size.
				Utils.ResizeSprit(m_spProp, 60, 60);
				m_labNum.text = item.Award.Num.ToString();
				break;
			}
			}
		}
		else
		{
			// With no award or a zero count, all three award displays are hidden.
			Utils.SetActive(m_labGold.transform, false);
			Utils.SetActive(m_spProp.transform, false);
			Utils.SetActive(m_labDiamond.transform, false);
		}
	}
}
