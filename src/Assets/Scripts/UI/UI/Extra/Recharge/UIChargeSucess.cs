/*
 * Fills in the charge-success popup from a ChargePop. Awake caches the labels and icon and wires
 * the confirm button to close. SetDiamondNums must then run to fill the price line, the reward
 * line and the icon, which are chosen by the item type.
 */
using UnityEngine;
using SimpleJson;

/// <summary>
/// 充值成功弹框
/// </summary>
public class UIChargeSucess : UIPopBase
{
	private UILabel m_labRmb;
	private UILabel m_labItem;
	private Transform m_sure;
	private ChargePop m_pop;
	private UISprite m_icon;

	void Awake()
	{
		m_labRmb = transform.FindChild ("Labs/TopLab/Label2").GetComponent<UILabel> ();
        m_labItem = transform.FindChild("Labs/TopLab/Label4").GetComponent<UILabel>();
		m_sure = transform.FindChild ("SureButton");
        m_icon = transform.FindChild("IconShow/Icon").GetComponent<UISprite>();

        Utils.OnClick(m_sure.transform, delegate(GameObject g)
        {
            OnClose();
        }
        , EN_MUSIC_TYPE.MUSIC_001_BUTTON);
	}

	/// <summary>
	/// Marks the popup as playing and plays the sign sound. It then formats the paid price and
	/// picks the reward text and icon by itemType. Type 3 shows the amount through
	/// SwitchMoneyNumbers. Types 5 and 6 have their own texts. Every other type falls through to
	/// the diamond text and icon.
	/// </summary>
	public void SetDiamondNums(ChargePop pop)
	{
        isPlaying = true;
        MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_004_SIGN);
		m_pop = pop;
        m_labRmb.text = string.Format(Localization.Get("TEXT_CHARGESUCCESS_05"), m_pop.itemPrice);
        if (m_pop.itemType == 3)
        {
            m_labItem.text = string.Format(Localization.Get("TEXT_CHARGESUCCESS_06"), Utils.SwitchMoneyNumbers(m_pop.itemNums));
            m_icon.spriteName = "JinBi4";
        }
        else if (m_pop.itemType == 5)
        {
            m_labItem.text = string.Format(Localization.Get("TEXT_CHARGESUCCESS_07"), m_pop.itemNums);
            m_icon.spriteName = "JinBi4";
            m_icon.spriteName = "icon_Noble";
        }
        else if (m_pop.itemType == 6)
        {
            m_labItem.text = Localization.Get("TEXT_CHARGESUCCESS_08");
            m_icon.spriteName = "BaoXiang_8";
        }
        else
        {
            m_labItem.text = string.Format(Localization.Get("TEXT_CHARGESUCCESS_09"), m_pop.itemNums);
            m_icon.spriteName = "ZuanShi4";
        }
        // Resizes the sprite to fit whichever icon was just assigned.
        m_icon.MakePixelPerfect();
	}
}
