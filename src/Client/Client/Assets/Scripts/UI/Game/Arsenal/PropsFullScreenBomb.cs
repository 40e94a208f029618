/*
 * Handles item 4014, a full-screen bomb. With 5 or more in the bag, a click opens a selection bar
 * instead of using one. The bar closes on a second click or after 5 seconds. A broadcast use of
 * this item briefly locks the button when CheckUserPlayerChairId accepts the seat. Fish-formation
 * notifications lock it for a computed time.
 */
using UnityEngine;
using System.Collections;
using FrameWork;

public class PropsFullScreenBomb : UIItem
{
    TweenPosition m_BombBarTween;

    Transform m_tfBomb50;

    void Awake()
    {
        m_useItem = new UseItem(4014, 30027, UseItem);
        // Both lookups depend on the child paths "SelectBar" and "SelectBar/Grid/50" in the
        // prefab.
        m_BombBarTween = transform.FindChild("SelectBar").GetComponent<TweenPosition>();
        m_tfBomb50 = transform.FindChild("SelectBar/Grid/50");
        BaseAwake();
        GameMgr.Instance().Register(UIGameMsgType.UINotify_FishFormationComeType, this, ClearFishMsg);
    }

    void OnEnable()
    {
        // The lock time is reset before BaseOnEnable runs.
        m_unUseTime = 0;
        // The "50" choice in the bar is shown only in invite rooms and hidden everywhere else.
        Utils.SetActive(m_tfBomb50, GameMgr.Instance().RoomKindId == GameType.Inivite_Room);
        BaseOnEnable();
    }

    void ClearFishMsg(object obj)
    {
        Debuger.Log("道具接收到清场的消息" + obj.ToString());
        m_isDisable = true;
        m_unUseTime = ClearFishLastTime((int)obj);
        m_cd.fillAmount = 1;
        FlyTween.Stop(this.gameObject); //终止原有正在播放的动作
        FlyTween.Build(this.gameObject)
                .SetOnValueChange(1.0f, 0.0f, CallOnUpdate)
                .SetTotalTime(m_unUseTime)
                .SetOnComplete((g) =>
                {
                    CallOnComplete();
                    m_unUseTime = 0;
                })
                .Run();
    }

    override protected void UseItem()
    {
        // Nothing happens, not even the count refresh, when the button is inactive in the
        // hierarchy.
        if (!gameObject.activeInHierarchy)
            return;
        transform.GetComponent<BoxCollider>().enabled = false;

        FlyTween.Build(this.gameObject)
                .SetOnValueChange(1f, 0f, CallOnUpdate)
                .SetTotalTime(m_useItem.itemTem.ItemCD)
                .SetOnComplete((g) => { CallOnComplete(); })
                .Run();

        ReFreshNum();
    }

    protected sealed override void ClickProp(object obj)
    {
        if((m_player.Level < m_unlockLevel))
        {
            UIPopsMgr.Instance().CreateNormalPop("TEXT_PROP_GUIDE7");
            return;
        }

        // At 4 or fewer the click goes straight to the base use path; at 5 or more the bar opens.
        if (Bag.Instance().GetItemNum(m_useItem.ItemId) >= 5)
        {
            PopFullScreenBombBar();
            return;
        }
        base.ClickProp(this);
    }

    void PopFullScreenBombBar()
    {
        // Any position other than the open end, including mid-slide, counts as closed and opens
        // the bar.
        if (m_BombBarTween.transform.localPosition != m_BombBarTween.to)
        {
            m_BombBarTween.PlayForward();
            // Stopping by name before starting restarts the 5-second auto-close timer on each
            // opening, so an earlier timer does not close a newly reopened bar.
            StopCoroutine("CloseBombBar");
            StartCoroutine("CloseBombBar");
        }
        else
        {
            m_BombBarTween.PlayReverse();
        }
    }

    IEnumerator CloseBombBar()
    {
        yield return new WaitForSeconds(5f);
        m_BombBarTween.PlayReverse();
    }


    protected sealed override void OnUseProps(object obj)
    {
        SimpleJson.JsonObject josnObjs = (SimpleJson.JsonObject)obj;
        int chairID = System.Convert.ToInt32(josnObjs["chairID"]);
        int itemID = System.Convert.ToInt32(josnObjs["itemID"]);
        // Unlike the other props here, broadcasts from the player's own seat are not filtered out.
        if (itemID != m_useItem.ItemId)
            return;
        if (GameMgr.Instance().CheckUserPlayerChairId(chairID))
        {
            StartCoroutine(DelayUnenable());
        }
    }

    IEnumerator DelayUnenable()
    {
        m_isDisable = true;
        // The lock overlay is filled while m_isDisable holds for 2 seconds, then both are cleared.
        m_cd.GetComponent<UISprite>().fillAmount = 1;
        yield return new WaitForSeconds(2);
        m_isDisable = false;
        m_cd.GetComponent<UISprite>().fillAmount = 0;
    }
}
