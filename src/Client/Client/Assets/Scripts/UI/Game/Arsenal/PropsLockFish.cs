/*
 * Handles item 4011, a fish lock, and tracks a lock countdown for each of four seats. A local use
 * or a remote status-0 broadcast starts that seat's countdown at the template's EffectTime and
 * forwards the state to the seat's UI. Update counts each seat down and, at expiry, sends a
 * status-2 notification and UI update. Status 1 is forwarded without restarting the countdown.
 */
using System;
using FrameWork;
using UnityEngine;

public class PropsLockFish : UIItem
{
    /// <summary>
    /// Indexed by chair ID, so valid seats are 0 to 3; a value above 0 means that seat's lock is
    /// running.
    /// </summary>
    float[] m_playerLockCount = new float[4];
    void Awake()
    {
        m_useItem = new UseItem(4011, 30008, UseItem);
        BaseAwake();
    }
    void OnEnable()
    {
        BaseOnEnable();
        ReFreshNum();
    }

    void UseItem()
    {
        SimpleJson.JsonObject josnObjs = new SimpleJson.JsonObject();
        // The status goes as the string "0" and is read back with Convert.ToInt32 in OnUseProps.
        josnObjs["status"] = "0";
        josnObjs["chairID"] = m_player.ChairId;
        josnObjs["itemID"] = m_useItem.ItemId;
        ItemTemplate itemTemplate = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[m_useItem.ItemId];
        // Starting the local countdown here lets Update end the player's own lock like any other
        // seat's.
        m_playerLockCount[m_player.ChairId] = itemTemplate.EffectTime;
        GameMgr.Instance().UIPlayerList[m_player.ChairId].LockFishSkill.SetLockState(josnObjs);
        transform.GetComponent<BoxCollider>().enabled = false;
        FlyTween.Build(this.gameObject)
            .SetOnValueChange(1.0f, 0.0f, CallOnUpdate)
            .SetTotalTime(m_useItem.itemTem.ItemCD)
            .SetOnComplete((g) => { CallOnComplete(); })
            .Run();

        ReFreshNum();
    }

    void Update()
    {
        for (int i = 0; i < m_playerLockCount.Length; i++)
        {
            if (m_playerLockCount[i] > 0)
            {
                // Seconds left shrink by frame time, e.g. EffectTime 10 at about 0.0167 s per
                // frame reaches 0 after about 600 frames.
                m_playerLockCount[i] -= Time.deltaTime * 1f;
                // The expiry branch runs once per lock, because a value at or below 0 fails the
                // outer check on the next frame.
                if (m_playerLockCount[i] <= 0)
                {
                    SimpleJson.JsonObject josnObjs = new SimpleJson.JsonObject();
                    // Status "2" marks the end of a lock, for both the notification and the seat
                    // UI.
                    josnObjs["status"] = "2";
                    josnObjs["chairID"] = i;
                    josnObjs["itemID"] = m_useItem.ItemId;
                    GameMgr.Instance().Notify(UIGameMsgType.UINotify_onUseProp, josnObjs);

                    GameMgr.Instance().UIPlayerList[i].LockFishSkill.SetLockState(josnObjs);
                }
            }
        }
    }

    protected sealed override void ClickProp(object obj)
    {
        if (m_player.Level < m_unlockLevel)
        {
            UIPopsMgr.Instance().CreateNormalPop("TEXT_PROP_GUIDE4");
            return;
        }
        base.ClickProp(this);
    }


    protected sealed override void OnUseProps(object obj)
    {
        SimpleJson.JsonObject josnObjs = (SimpleJson.JsonObject)obj;
        int chairID = Convert.ToInt32(josnObjs["chairID"]);
        int itemID = Convert.ToInt32(josnObjs["itemID"]);
        int status = Convert.ToInt32(josnObjs["status"]);
        // The player's own broadcasts are skipped because the local use already started the
        // countdown and set the UI.
        if (chairID == m_player.ChairId)
            return;
        if (itemID != m_useItem.ItemId)
            return;
        if (status == 0 || status == 1)
        {
            ItemTemplate itemTemplate = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[m_useItem.ItemId];
            // Only status 0 restarts the countdown; status 1 only refreshes the seat UI.
            if (status == 0)
                m_playerLockCount[chairID] = itemTemplate.EffectTime;

            if (m_player.ChairId != chairID)
            {
                if (GameMgr.Instance().HasPlayer(chairID))
                    GameMgr.Instance().UIPlayerList[chairID].LockFishSkill.SetLockState(josnObjs);
            }
        }
    }
}
