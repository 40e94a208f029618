/*
 * Drives one consumable prop button (item 4001). Using it notifies the game manager with the item
 * ID, locks the button and runs a 1-to-0 cooldown tween over the template's ItemCD. Clicks below
 * the unlock level show a pop-up instead.
 */
using FrameWork;
using UnityEngine;

public class PropsDoubleExp : UIItem
{
    // Use this for initialization

    void Awake()
    {
        // Assigned before BaseAwake so m_useItem is already set when the base setup runs.
        m_useItem = new UseItem(4001, 30001, UseItem);
        BaseAwake();
    }

    void OnEnable()
    {
        BaseOnEnable();
    }

    //双倍经验炮
    void UseItem()
    {
        // The collider stays off while the cooldown tween runs, so the button takes no clicks
        // until CallOnComplete.
        transform.GetComponent<BoxCollider>().enabled = false;
        GameMgr.Instance().Notify(UIGameMsgType.UINotify_Use_Item, m_useItem.ItemId);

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
            // The pop-up text is the unlock level followed by a fixed phrase, e.g. 20 gives
            // "20level to unlock"; base click handling is skipped.
            UIPopsMgr.Instance().CreateNormalPop(m_unlockLevel + "level to unlock");
            return;
        }
        base.ClickProp(this);
    }

}
