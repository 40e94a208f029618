/*
 * Handles item 4013, a bomb that fixes the screen. Each use, local or from another seat, shows a
 * short-lived banner naming the user. It also passes the cached effect time to FishPoolMngr.
 * Fish-formation notifications lock the button for a duration from ClearFishLastTime, replacing
 * any running cooldown tween.
 */
using UnityEngine;
using System;
using FrameWork;

public class PropsFixScreenBomb : UIItem
{
    public Transform m_fixScreenLabel;
    /// <summary>
    /// Holds the one live banner copy, so a new banner or OnDisable can destroy it.
    /// </summary>
    Transform m_fixScreenLabelInstantiateObj;
    /// <summary>
    /// Effect duration, read once from the item template in Awake and reused for local and remote
    /// uses.
    /// </summary>
    float m_lastTime;
    void Awake()
    {
        m_useItem = new UseItem(4013, 30020, UseItem);
        // m_useItem must exist before this line, since itemTem comes from it.
        m_lastTime = m_useItem.itemTem.EffectTime;
        BaseAwake();
        // Registered once in Awake, so formation notifications reach this item for its lifetime.
        GameMgr.Instance().Register(UIGameMsgType.UINotify_FishFormationComeType, this, ClearFishMsg);
    }
    void OnEnable()
    {
        BaseOnEnable();
        // The lock time is cleared on each enable so a lock from an earlier session is not carried
        // over.
        m_unUseTime = 0;
    }

    void UseItem()
    {
        CreateLabelObj(m_player.NickName);
        //定屏炸弹死亡通知Manager
        FishPoolMngr.Instance().ProsFixScreenBombDie(m_lastTime, Vector3.zero);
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
        if ((m_player.Level < m_unlockLevel))
        {
            UIPopsMgr.Instance().CreateNormalPop("TEXT_PROP_GUIDE7");
            return;
        }
        base.ClickProp(this);
    }

    void ClearFishMsg(object obj)
    {
        m_isDisable = true;
        // The notification payload must be an int; ClearFishLastTime turns it into the lock length
        // in seconds.
        m_unUseTime = ClearFishLastTime((int)obj);
        // A full overlay shows the button as locked from the start, matching the tween's 1.0 start
        // value.
        m_cd.fillAmount = 1;
        FlyTween.Stop(this.gameObject); //终止原有正在播放的动作
        FlyTween.Build(this.gameObject)
                .SetOnValueChange(1.0f, 0.0f, CallOnUpdate)
                .SetTotalTime(m_unUseTime)
                .SetOnComplete((g) =>
                {
                    CallOnComplete();
                    // Cleared after the lock ends, so a zero value later means no formation lock
                    // is active.
                    m_unUseTime = 0;
                })
                .Run();
    }

    void CreateLabelObj(string name)
    {
        // Removing the previous banner first keeps only one on screen when uses come close
        // together.
        if (m_fixScreenLabelInstantiateObj != null)
        {
            GameObject.DestroyObject(m_fixScreenLabelInstantiateObj.gameObject);
        }
        m_fixScreenLabelInstantiateObj = GameObject.Instantiate<Transform>(m_fixScreenLabel);
        // The root is looked up by name on every call, so the banner lands under whatever object
        // is currently named "UI Root".
        GameObject ui = GameObject.Find("UI Root");
        m_fixScreenLabelInstantiateObj.SetParent(ui.transform);
        // The banner sits 150 units above the root's centre at unit scale.
        m_fixScreenLabelInstantiateObj.localPosition = new Vector3(0, 150f, 0);
        m_fixScreenLabelInstantiateObj.localScale = Vector3.one;
        UILabel label = m_fixScreenLabelInstantiateObj.FindChild("Label").GetComponent<UILabel>();
        // The user's name fills the first placeholder of the localized TEXT_FIXSCREEN format
        // string.
        label.text = string.Format(Localization.Get("TEXT_FIXSCREEN"), name);
        // The banner removes itself after 3 seconds; a newer banner destroys it sooner through the
        // check above.
        GameObject.DestroyObject(m_fixScreenLabelInstantiateObj.gameObject, 3f);
    }

    protected sealed override void OnUseProps(object obj)
    {
        SimpleJson.JsonObject josnObjs = (SimpleJson.JsonObject)obj;
        int chairID = Convert.ToInt32(josnObjs["chairID"]);
        int itemID = Convert.ToInt32(josnObjs["itemID"]);
        //自己放的不处理
        if (chairID == m_player.ChairId)
            return;
        // Other props' broadcasts are ignored here.
        if (itemID != m_useItem.ItemId)
            return;
        CreateLabelObj(GameMgr.Instance().GetPlayer(chairID).NickName);
        // A remote use gets the same fish-pool effect and duration as a local use.
        FishPoolMngr.Instance().ProsFixScreenBombDie(m_lastTime, Vector3.zero);
    }

    void OnDisable()
    {
        // Any banner still showing goes away with the button.
        if (m_fixScreenLabelInstantiateObj != null)
            GameObject.DestroyObject(m_fixScreenLabelInstantiateObj.gameObject);
    }
}
