/*
 * Left-side equipment button whose icon follows the player's current equipment; it refreshes once
 * on load and again on every gun-type change message.
 */
using UnityEngine;
using FrameWork;

/// <summary>
/// 8.	主界面左侧按钮：整体规范为配置按钮+开启和关闭部分
/// </summary>
public class UIEquipmentButton : UIOpenHelper
{
    UISprite m_equipmentIcon;

    #region mono

    protected override void Onload()
    {
        m_equipmentIcon = this.transform.FindChild("icon").GetComponent<UISprite>();

        Utils.Register(FrameWork.UIGameMsgType.UINotify_Change_GunType,this, OnChangeGunType);

        OnChangeGunType();
    }
    #endregion

    void OnChangeGunType(object obj = null)
    {
        InitItem(Singleton<GameMgr>.Instance().Self.Equipment);
    }

    void InitItem(Equipment equipment)
    {
        // With no equipment the previous icon stays; otherwise the item template's icon is set and
        // resized to 100×100.
        if (equipment != null)
        {
            ItemTemplate item = equipment.IemTemplate;
            m_equipmentIcon.spriteName = item.Icon;
            Utils.ResizeSprit(m_equipmentIcon, 100, 100);
        }
    }
}
