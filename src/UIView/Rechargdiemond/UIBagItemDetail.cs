/*
 * Fills a detail panel for the selected bag item and runs its use or present action.
 * ShowItemDetail sets m_item and m_itemTemp, which OnUseItem and OnPresent then read, so a
 * selection must come before either button works. Each button is shown only when its label text is
 * non-empty, which ties its visibility to the same rules that pick the action.
 */
using UnityEngine;
using FrameWork;

public class UIBagItemDetail : MonoBehaviour
{
    [NguiBufFieldAttribute(0)]
    private UISprite m_itemicon;
    [NguiBufFieldAttribute(1)]
    private UILabel m_name;
    [NguiBufFieldAttribute(2)]
    private UILabel m_desc;
    [NguiBufFieldAttribute(3)]
    private Transform m_presented;
    [NguiBufFieldAttribute(4)]
    private UILabel m_presetntedLabel;
    [NguiBufFieldAttribute(5)]
    private Transform m_btnUseItem;
    [NguiBufFieldAttribute(6)]
    private UILabel m_labUseItem;

    private string m_defaulticon;
    private Item m_item;
    private ItemTemplate m_itemTemp;
    private Player player=Singleton<GameMgr>.Instance().Self;
    void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);
        // The prefab's icon is kept so it can be restored when an item has no template.
        m_defaulticon = m_itemicon.spriteName;
        Utils.OnClick(m_presented, OnPresent, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_btnUseItem, OnUseItem, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    private void OnUseItem(GameObject go)
    {
        // Only these two ids have use actions, matching the two ids for which ShowItemDetail sets
        // a label and so shows the button.
        switch (m_item.ItemTemplateId)
        {
            case ItemTemplateConst.STATE_OF_ACTIVATION:
                Singleton<InviteRoomMgr>.Instance().CheckRoomExist(true);
                break;
            case ItemTemplateConst.CHIP:
                Utils.Notify(UIGameMsgType.UINotify_Switch_NuclearCompose, true);
                break;
            default:
                break;
        }
    }

    private void OnPresent(GameObject go)
    {
        switch (m_itemTemp.JumpingType)
        {
            case 1:
                Utils.Notify(UIGameMsgType.UINotify_Open_RechargeView, 6);
                break;
            default:
                // This is the VIP tier the player is currently at.
                var donate = TemplateMgr<VipTemplateMgr, VipTemplate>.Dic[player.VIP];
                var totals = TemplateMgr<VipTemplateMgr, VipTemplate>.Dic.GetTotalDic;
                int vipLevel = 0;   // VIP等级
                // This finds the first tier, in GetTotalDic order, that allows donating, so the
                // popup can name the level required. It stays 0 if no tier allows it.
                foreach (var temp in totals)
                {
                    if (temp.IsDonate)
                    {
                        vipLevel = temp.VipLevel;
                        break;
                    }
                }
                // 判断是否可以赠送
                if (!donate.IsDonate)
                {
                    Singleton<UIPopsMgr>.Instance().CreateNormalPop("Item_Donate_VipLevel", vipLevel.ToString());
                }
                else
                {
                    if (m_itemTemp.MinDonateNums <= 0)   
                    {
                        Singleton<UIPopsMgr>.Instance().CreateNormalPop("Item_Not_Donate");
                    }
                    else
                    {
                        if (m_itemTemp.MinDonateNums > m_item.Num)  // 如果道具数量小于最低赠送数量
                        {
                            Singleton<UIPopsMgr>.Instance().CreateNormalPop("Item_Donate_MinNums", m_itemTemp.MinDonateNums.ToString());
                        }
                        else
                        {
                            Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Open_Donate_View, m_item);
                        }
                    }
                }
                break;
        }
    }

    public void ShowItemDetail(Item item)
    {
        // Calls are ignored while the panel is hidden, so the previous item stays bound.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        m_item = item;
        m_itemTemp = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[m_item.ItemTemplateId];
        // With no template, the panel shows the default icon and empty texts, and both buttons
        // keep whatever visibility they had.
        if (m_itemTemp == null)
        {
            m_itemicon.spriteName = m_defaulticon;
            m_desc.text = string.Empty;
            m_name.text = string.Empty;
        }
        else
        {
            m_itemicon.spriteName = m_itemTemp.Icon;
            Utils.ResizeSprit(m_itemicon, 120, 120);
            m_desc.text = m_itemTemp.Disc;
            m_name.text = m_itemTemp.Name;

            switch (m_item.ItemTemplateId)
            {
                case ItemTemplateConst.STATE_OF_ACTIVATION:
                    m_labUseItem.text = "TEXT_PLAYERMSG_BAG_USE";
                    break;
                case ItemTemplateConst.CHIP:
                    m_labUseItem.text = "TEXT_PLAYERMSG_BAG_COMPOSE";
                    break;
                default:
                    m_labUseItem.text = string.Empty;
                    break;
            }
            Utils.SetActive(m_btnUseItem, !string.IsNullOrEmpty(m_labUseItem.text));

            m_presetntedLabel.text = string.Empty;
            switch (m_itemTemp.JumpingType)
            {
                // JumpingType 1 shows a present label only when the OpenItemexchange switch is on.
                case 1:
                    if (Singleton<VersionSwitch>.Instance().OpenItemexchange)
                    {
                        m_presetntedLabel.text = "TEXT_PLAYERMSG_BAG_JMUP1";
                    }
                    break;
                default:
                    // Any other type needs the server and version present switches both on, VIP at
                    // least 4 when OpenPresentLimitVIP is on, and MinDonateNums above 0.
                    if (Singleton<ServerSwitch>.Instance().OpenPresentProp && Singleton<VersionSwitch>.Instance().OpenPresent)
                    {
                        if (!Singleton<VersionSwitch>.Instance().OpenPresentLimitVIP||player.VIP>=4)
                        {
                            if (m_itemTemp.MinDonateNums > 0)
                            {
                                m_presetntedLabel.text = "TEXT_PLAYERMSG_BAG_SEND";
                            }
                        }
                    }
                    break;
            }

            Utils.SetActive(m_presented, !string.IsNullOrEmpty(m_presetntedLabel.text));
        }
    }
}
