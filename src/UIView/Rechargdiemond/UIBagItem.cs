/*
 * Shows one bag slot. Awake fills the tagged fields from NguiBuf by their indexes. InitItem binds
 * an Item, sets a 90x90 icon and the count, and clears the toggle. A click on the slot forwards
 * the item to the UIBagItemDetail found under the enclosing UIBagView.
 */
using UnityEngine;
using FrameWork;

[AddComponentMenu("Game/UIBagItem")]
public class UIBagItem : MonoBehaviour
{
    [NguiBufFieldAttribute(0)]
    private UIToggle m_isSelect;
    [NguiBufFieldAttribute(1)]
    private UILabel m_num;
    [NguiBufFieldAttribute(2)]
    private UISprite m_icon;
    [NguiBufFieldAttribute(3)]
    private UISprite m_bgSp;

    private int m_id;
    private Item m_item;
    private UIBagItemDetail m_itemDetails;

    void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);
    }

    public void InitItem(Item item)
    {
        m_item = item;
        // This lookup needs a UIBagView ancestor. If it finds no detail panel, clicks do nothing.
        m_itemDetails = NGUITools.FindInParents<UIBagView>(gameObject).transform.GetComponentInChildren<UIBagItemDetail>();
        m_id = m_item.ItemTemplateId;
        m_icon.spriteName = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[m_item.ItemTemplateId].Icon;
        Utils.ResizeSprit(m_icon, 90, 90);
        m_num.text = m_item.Num.ToString();
        m_isSelect.value = false;
        // The background sprite appears only for ids in UIBagItemList.FixedItem.
        Utils.SetActive(m_bgSp, UIBagItemList.FixedItem.Contains(m_id));
        Utils.OnClick(transform, OnShowItemDetail,EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    public void OnShowItemDetail(GameObject go)
    {
        if (m_itemDetails != null)
        {
            m_itemDetails.ShowItemDetail(m_item);
        }
    }
}
