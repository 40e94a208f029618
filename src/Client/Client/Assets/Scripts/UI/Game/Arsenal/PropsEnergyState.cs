/*
 * Handles item 4012 for both the local player and other seats. On local use, it puts the player's
 * own UI into energy state for the template's EffectTime, then locks the button for the item
 * cooldown. On other players' use broadcasts, it applies the same energy state to that seat's UI.
 * A seat only gets that state when the game manager has a player there.
 */
using System;
using FrameWork;
using UnityEngine;


public class PropsEnergyState : UIItem
{
    /// <summary>
    /// 锁定时间
    /// </summary>
    float m_lockLastTime;
    void Awake()
    {
        m_useItem = new UseItem(4012, 30015, UseItem);
        BaseAwake();
    }
    void OnEnable()
    {
        BaseOnEnable();
    }

    void UseItem()
    {
        // The dictionary key is the literal 4012, the same ID passed to UseItem in Awake.
        ItemTemplate itemTemplate = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[4012];
        Debuger.Log("接收到服务器发来的使用能量炮消息,持续时间");
        // The HasPlayer guard keeps the UIPlayerList lookup to seats that hold a player.
        if (GameMgr.Instance().HasPlayer(m_player.ChairId))
        {
            GameMgr.Instance().UIPlayerList[m_player.ChairId].EnergySkill.SetEnergyState(m_player.ChairId, itemTemplate.EffectTime);
        }
        transform.GetComponent<BoxCollider>().enabled = false;

        FlyTween.Build(this.gameObject)
                .SetOnValueChange(1.0f, 0.0f, CallOnUpdate)
                .SetTotalTime(m_useItem.itemTem.ItemCD)
                .SetOnComplete((g) => { CallOnComplete(); })
                .Run();

        ReFreshNum();
    }

    protected sealed override void ClickProp(object obj)
    {
        if (m_player.Level < m_unlockLevel)
        {
            UIPopsMgr.Instance().CreateNormalPop("TEXT_PROP_GUIDE3");
            return;
        }
        base.ClickProp(this);
    }

    protected sealed override void OnUseProps(object obj)
    {
        SimpleJson.JsonObject josnObjs = (SimpleJson.JsonObject)obj;
        int chairID = Convert.ToInt32(josnObjs["chairID"]);
        int itemID = Convert.ToInt32(josnObjs["itemID"]);
        //自己放的不处理
        if (chairID == m_player.ChairId)
            return;
        // Broadcasts for other props arrive here too and are dropped by this ID check.
        if (itemID != m_useItem.ItemId)
            return;
        // Only seats for which CheckUserPlayerChairId returns false get the remote energy state.
        if (!GameMgr.Instance().CheckUserPlayerChairId(chairID))
        {
            ItemTemplate itemTemplate = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[4012];
            m_lockLastTime = itemTemplate.EffectTime;
            if (GameMgr.Instance().HasPlayer(chairID))
            {
                GameMgr.Instance().UIPlayerList[chairID].EnergySkill.SetEnergyState(chairID, itemTemplate.EffectTime);
            }
        }

    }
}
