/*
 * Fills one row of a guild exchange record: the names of the given and received items, a month/day
 * date, and which side the local player was on. Awake binds the labels, so InitView has to run
 * after it.
 */
using UnityEngine;
using FrameWork;
using SimpleJson;

public class UIExchangeRecordItem : MonoBehaviour
{
	[NguiBufField(0)]
	private UILabel m_labConsumeName;
	[NguiBufField(1)]
	private UILabel m_labConsumeItemName;
	[NguiBufField(2)]
	private UILabel m_labIncomeName;
	[NguiBufField(3)]
	private UILabel m_labIncomeItemName;
	[NguiBufField(4)]
	private UILabel m_labDate;

	public string m_recDate;

	void Awake()
	{
		NguiBuf.Instance.DeSerilize(this, gameObject);
	}

	public void InitView(GuildExchangeRecord ExRecord, JsonObject PlayerList, int SelfUid)
	{
		ItemTemplate itemtemp = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[ExRecord.Consume.ItemTemplateId];
		m_labConsumeItemName.text = "用" + itemtemp.Name + "x1成功交换";

		itemtemp = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[ExRecord.Income.ItemTemplateId];
		m_labIncomeItemName.text = itemtemp.Name + "x1";

		// For a yyyy-MM-dd string, characters 5–6 and 8–9 give MM/dd. m_recDate keeps the shown
		// text for outside use.
		m_labDate.text = ExRecord.Date.Substring(5, 2) + "/" + ExRecord.Date.Substring(8, 2);
		m_recDate = m_labDate.text;

		// When the record's Uid differs from SelfUid, the local player is shown as the consumer
		// and the nickname under Uid as the receiver. Otherwise the sides swap and the nickname
		// under Customer is used. A missing nickname shows as empty.
		if (ExRecord.Uid != SelfUid)
		{
			m_labConsumeName.text = "我";
			m_labIncomeName.text = Utils.GetString(Utils.GetJson(PlayerList, ExRecord.Uid.ToString()), "nickName", "");
		}
		else
		{
			m_labIncomeName.text = "我";
			m_labConsumeName.text = Utils.GetString(Utils.GetJson(PlayerList, ExRecord.Customer.ToString()), "nickName", "");
		}
	}
}
