/*
 * Item icon cell showing an item's sprite and formatted count, with a background that can be made
 * nearly transparent and a press handler that opens or closes an item detail popup.
 */
using UnityEngine;
using FrameWork;

public class PopItemIcon : MonoBehaviour
{
	private UIPart self;
	private UISprite m_icon;
	private UILabel m_Nums;
	private Transform m_Bg;
	private UISprite m_BGSPi;
	private int m_itemId;
	
	private void Awake()
	{
		self = GetComponent<UIPart>();
		m_icon = self.Get<UISprite>(0);
		m_Nums = self.Get<UILabel>(1);
		m_Bg = self.Get(2);
		m_BGSPi = self.Get<UISprite>(2);
	}
	
	/// <summary>
	/// A press opens the detail popup only for ids found in the item templates; a release always
	/// destroys it.
	/// </summary>
	private void ShowTips(GameObject go, bool b)
	{
		if (b)
		{
			if (TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic.CheckID(m_itemId))
			{
				MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UIITEMPOP).GetComponent<UIItemPop>().Set(m_itemId);
			}
		}
		else
		{
			MonoSingleton<UIMgr>.Instance().DestoryUI(EN_UI_TYPE.UIITEMPOP);
		}
	}
	
	public void Set(Item item, bool showBg = true)
	{
		Utils.SetIcon(m_icon, item, 90);
		m_itemId = item.ItemTemplateId;
		m_Nums.text = "X" + Utils.SwitchMoneyNumbers(item.Num, 100000);
		// When hidden, the background keeps a tiny alpha rather than being disabled.
		m_BGSPi.color = showBg ? Color.white : new Color(1, 1, 1, 0.003921569f);
	}
	
	public void Set(int itemId, int num = 1, bool showBg = true)
	{
		Set(new Item(itemId, num), showBg);
	}
}
