/*
 * Drives the single-bomb prop button for items 4014 and 30027, adding a level gate, a
 * formation-driven lockout and a 2-second lock after the player's own use on top of UIItem's base
 * click and enable handling.
 */
using SimpleJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FrameWork;





public class PropsBomb : UIItem
{

    void Awake()
    {
        m_useItem = new UseItem(4014, 30027, UseItem);
        base.BaseAwake();
        Utils.Register(UIGameMsgType.UINotify_FishFormationComeType, this, ClearFishMsg);
    }

    private void OnEnable()
    {
        BaseOnEnable();
    }

    /// <summary>
    /// Cooldown tween over the template's ItemCD, skipped while the button is inactive in the
    /// hierarchy.
    /// </summary>
    protected override void UseItem()
    {
        if (!gameObject.activeInHierarchy) return;

        FlyTween.Build(gameObject).SetOnValueChange(1, 0, CallOnUpdate).SetTotalTime(m_useItem.itemTem.ItemCD).SetOnComplete((GameObject g) => { CallOnComplete(); }).Run();
    }

    private void ClearFishMsg(object obj)
    {
        m_isDisable = true;
        // The payload is unboxed as an int; the existing tween is stopped so the lockout fill
        // restarts at 1.
        m_unUseTime = ClearFishLastTime((int)obj);
        m_cd.fillAmount = 1;
        FlyTween.Stop(gameObject);
        FlyTween.Build(gameObject).SetOnValueChange(1, 0, CallOnUpdate).SetTotalTime(m_unUseTime).SetOnComplete(
            (GameObject g) =>
            {
                CallOnComplete();
                m_unUseTime = 0;
            }).Run();
    }



    protected sealed override void ClickProp(object obj)
    {
        // Below the unlock level only the guide popup shows; otherwise the base ClickProp handles
        // the use.
        if (m_player.Level < m_unlockLevel)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_PROP_GUIDE7");
            return;
        }
        base.ClickProp(this);
    }
    protected sealed override void OnUseProps(object obj)
    {
        JsonObject json = (JsonObject)obj;
        // Missing keys read as -1, so the item match fails unless an item id is -1.
        int chairID_Json = Utils.GetInt(json, "chairID", -1);
        int itemID_Json = Utils.GetInt(json, "itemID", -1);

        if (itemID_Json != m_useItem.ItemId)
            return;

        if (Singleton<GameMgr>.Instance().CheckUserPlayerChairId(chairID_Json))
        {
            StartCoroutine(DelayUnenable());
        }
    }
    IEnumerator DelayUnenable()
    {
        m_isDisable = true;
        m_cd.fillAmount = 1;
        yield return new WaitForSeconds(2);
        m_isDisable = false;
        m_cd.fillAmount = 0;
    }

}
