/*
 * Handles item 4020, a torpedo; the UseItem entry passes -1 as its second number. Using it runs
 * only the cooldown tween. A broadcast of this item locks the button for 2 seconds when
 * CheckUserPlayerChairId accepts the seat. Fish-formation notifications lock it for a time from
 * ClearFishLastTime.
 */
using UnityEngine;
using System.Collections;
using FrameWork;

public class PropsTorpedo : UIItem
{
    void Awake()
    {
        m_useItem = new UseItem(4020, -1, UseItem);
        BaseAwake();
        Utils.Register(UIGameMsgType.UINotify_FishFormationComeType, this, ClearFishMsg);
    }

    void OnEnable()
    {
        BaseOnEnable();
    }

    override protected void UseItem()
    {
        // The tween is skipped entirely while the button is inactive in the hierarchy.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        FlyTween.Build(this.gameObject)
            .SetOnValueChange(1.0f, 0.0f, CallOnUpdate)
            .SetTotalTime(m_useItem.itemTem.ItemCD)
            .SetOnComplete((g) => { CallOnComplete(); })
            .Run();
    }

    void ClearFishMsg(object obj)
    {
        m_isDisable = true;
        m_unUseTime = ClearFishLastTime((int)obj);
        m_cd.fillAmount = 1;
        // The running tween is stopped before the lock tween starts, so only one drives the
        // overlay.
        FlyTween.Stop(this.gameObject); //终止原有正在播放的动作
        FlyTween.Build(this.gameObject)
                .SetOnValueChange(1.0f, 0.0f, CallOnUpdate)
                .SetTotalTime(m_unUseTime)
                .SetOnComplete((g) =>
                {
                    CallOnComplete();
                    // Zero again after the lock, marking no formation lock in progress.
                    m_unUseTime = 0;
                })
                .Run();
    }

    protected sealed override void ClickProp(object obj)
    {
        if ((m_player.Level < m_unlockLevel))
        {
            UIPopsMgr.Instance().CreateNormalPop("TEXT_PROP_GUIDE7");
            return;
        }
        base.ClickProp(this);
    }


    protected sealed override void OnUseProps(object obj)
    {
        SimpleJson.JsonObject josnObjs = (SimpleJson.JsonObject)obj;
        // Missing keys become -1, so malformed broadcasts fail the item check below.
        int chairID = Utils.GetInt(josnObjs, "chairID", -1);
        int itemID = Utils.GetInt(josnObjs, "itemID", -1);
        if (itemID != m_useItem.ItemId)
            return;
        if (GameMgr.Instance().CheckUserPlayerChairId(chairID))
        {
            StartCoroutine(DelayUnenable());
        }
    }



    IEnumerator DelayUnenable()
    {
        // The overlay is full and m_isDisable stays set for 2 seconds before both reset.
        m_isDisable = true;
        m_cd.fillAmount = 1;
        yield return new WaitForSeconds(2);
        m_isDisable = false;
        m_cd.fillAmount = 0;
    }
}
