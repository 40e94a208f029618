/*
 * Runs a bomb prop button whose item id and per-click count both come from its GameObject name,
 * parsed as a number. Clicks are refused while locked, below the unlock level, or when the bag
 * holds fewer of item 4014 than the count. Counts below 5 go through UseItem one at a time, while
 * larger counts send one batch request to NetMgr and run the cooldown tween locally. Formation
 * notifications lock the button for a time from ClearFishLastTime, and a use broadcast for this
 * item from the local player's chair locks it for 2 seconds.
 */
using SimpleJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FrameWork;




public class FullScreenBomb : UIItem
{

    void Awake()
    {

        int index = Utils.TryParseInt(transform.name);
        int itemId = ChoiceItemID(index);
        // Only item 30027 gets UseOneItem as its callback; the other ids are built with null.
        if (itemId == 30027)
        {
            m_useItem = new UseItem(4014, itemId, UseOneItem);
        }
        else
        {
            m_useItem = new UseItem(4014, itemId, null);
        }
        m_cd = transform.FindChild("CD").GetComponent<UISprite>();
        m_isDisable = false;
        m_unlockLevel = m_useItem.itemTem.UnLockRank;

        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_FishFormationComeType, this, ClearFishMsg);
        Utils.Register(UIGameMsgType.UINotify_onUseProp, this, OnUseProps);
        Utils.OnClick(transform, ClickProp);
    }

    private void ClearFishMsg(object obj)
    {
        Debuger.Log("道具接收到清场的消息" + obj.ToString());
        m_isDisable = true;
        // The payload is unboxed straight to int; the running tween is stopped first so only this
        // lockout drives the fill from 1 down to 0.
        m_unUseTime = ClearFishLastTime((int)obj);
        m_cd.fillAmount = 1;
        FlyTween.Stop(gameObject);
        FlyTween.Build(gameObject).SetOnValueChange(1, 0, CallOnUpdate).SetTotalTime(m_unUseTime).SetOnComplete(
            (GameObject g)=>
            {
                CallOnComplete();
                m_unUseTime = 0;
            }).Run();
    }

    private void UseOneItem()
    {
        if (!gameObject.activeInHierarchy) return;

        // Skipped while the button is inactive in the hierarchy, so no cooldown runs then.
        FlyTween.Build(gameObject).SetOnValueChange(1, 0, CallOnUpdate).SetTotalTime(m_useItem.itemTem.ItemCD).SetOnComplete((GameObject g)=> { CallOnComplete(); }).Run();
    }

    protected override void CallOnComplete()
    {
        // Re-enables the collider that ClickProp disabled, clears the fill and lifts the lock.
        GetComponent<BoxCollider>().enabled = true; ;
        m_cd.fillAmount = 0;
        m_isDisable = false;
    }

    int ChoiceItemID(int transFormID)
    {
        // Name 1 maps to 30027, 5 to 30028, 10 to 30029; any other parsed value falls back to
        // 30027.
        switch (transFormID)
        {
            case 1:
                return 30027;
            case 5:
                return 30028;
            case 10:
                return 30029;
            default:
                return 30027;
        }
    }

    protected sealed override void ClickProp(object obj)
    {
        if (m_isDisable)
        {
            return;
        }

        if (m_player.Level < m_unlockLevel)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_PROP_GUIDE7");
            return;
        }

        // The count comes from the GameObject name with a default of 1 and is kept on EffectMngr,
        // e.g. name 10 with 7 of item 4014 in the bag shows the shortage popup.
        EffectMngr.Instance().LastFullScreenBombCount = Utils.TryParseIntDefault(transform.name, 1);

        if (EffectMngr.Instance().LastFullScreenBombCount > Singleton<Bag>.Instance().GetItemNum(4014))
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("炸弹数量不足");
            return;
        }

        // Counts below 5 are reset to 1 and used locally; 5 or more send a single NetMgr request
        // with the parsed name and start the cooldown tween here.
        if (EffectMngr.Instance().LastFullScreenBombCount < 5)
        {
            EffectMngr.Instance().LastFullScreenBombCount = 1;
            GetComponent<BoxCollider>().enabled = false;
            m_useItem.StartUse(null, true, 1);
        }
        else
        {
            MonoSingleton<NetMgr>.Instance().OnUseMoreThanOneProps(m_useItem.ItemId, Utils.TryParseInt(transform.name));
            GetComponent<BoxCollider>().enabled = false;
            FlyTween.Build(gameObject).SetOnValueChange(1, 0, CallOnUpdate).SetTotalTime(m_useItem.itemTem.ItemCD).SetOnComplete((GameObject g) => { CallOnComplete(); }).Run();
        }
    }

    protected sealed override void OnUseProps(object obj)
    {
        JsonObject json = (JsonObject)obj;
        int chairID_Json = Convert.ToInt32(json["chairID"]);
        int itemID_Json = Convert.ToInt32(json["itemID"]);

        if (itemID_Json != m_useItem.ItemId)
            return;


        // Only uses of this item from the local player's chair trigger the 2-second lock.
        if (Singleton<GameMgr>.Instance().CheckUserPlayerChairId(chairID_Json))
        {
            StartCoroutine(DelayUnenable());
        }



    }
    /// <summary>
    /// Sets and resets only the lock flag and fill; the collider state is left as it was.
    /// </summary>
    IEnumerator DelayUnenable()
    {
        m_isDisable = true;
        m_cd.fillAmount = 1;
        yield return new WaitForSeconds(2);
        m_isDisable = false;
        m_cd.fillAmount = 0;
    }
}
