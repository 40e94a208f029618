/*
 * Base behaviour for one prop button in the item list. Subclasses call BaseAwake and BaseOnEnable
 * and can override the use, click and CD hooks. m_useItem must be set before BaseAwake, which
 * reads the icon and unlock rank from its template. The count or cost text comes from Bag and the
 * lock overlay from the player's level. m_isDisable and m_unUseTime block clicks until ClearCD
 * resets them.
 */
using UnityEngine;
using FrameWork;
using SimpleJson;

public class UIItem : MonoBehaviour
{
    protected int m_unlockLevel;//解锁等级，未达到等级时，道具上显示改等级点击时提示玩家未解锁
    protected float m_unUseTime;//道具剩余时间
    /// <summary>
    /// Set from GameMgr when the component object is constructed, which happens before Awake.
    /// </summary>
    protected Player m_player = GameMgr.Instance().Self;
    protected UISprite m_cd;//CD，在道具上方的遮罩置灰
    protected Transform m_unLockSprite;
    protected UILabel m_numLabel;
    protected UILabel m_costLabel;
    protected Transform m_unlockObj;//解锁提示

    protected bool m_isDisable;
    public UseItem m_useItem;
    /// <summary>
    /// Also registers the new-item, level-change, use-prop and clear-CD handlers, and sends clicks
    /// to the overridable ClickProp.
    /// </summary>
    protected void BaseAwake()
    {
        GetComponent<UISprite>().spriteName = this.m_useItem.itemTem.Icon;
        m_cd = this.transform.FindChild("CD").GetComponent<UISprite>();
        m_numLabel = this.transform.FindChild("Num").GetComponent<UILabel>();
        m_costLabel = this.transform.FindChild("Cost").GetComponent<UILabel>();
        m_unlockObj = this.transform.FindChild("Lock");
        m_unLockSprite = transform.FindChild("UnLockSprite");

        m_unlockLevel = m_useItem.itemTem.UnLockRank;

        m_isDisable = false;

        Utils.Register(UIGameMsgType.UINotify_New_Item, this, (o) => { this.ReFreshNum(); });
        Utils.Register(UIGameMsgType.UINotify_Change_level, this, this.ChangeLevel);
        Utils.Register(UIGameMsgType.UINotify_onUseProp, this, this.OnUseProps);
        Utils.Register(UIGameMsgType.UINotify_Clear_Item_CD, this, this.ClearCD);
        Utils.OnClick(this.transform, this.ClickProp, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    /// <summary>
    /// 清除道具使用CD
    /// </summary>
    /// <param name="o">占位参数</param>
    private void ClearCD(object o = null)
    {
        if (!this.gameObject.activeInHierarchy)
            return;
        // Allows clicks again by clearing m_isDisable, hiding the unlock flash, enabling the
        // collider and emptying the fill; the count is refreshed last.
        m_isDisable = false;

        Utils.SetActive(m_unLockSprite, false);
        this.GetComponent<BoxCollider>().enabled = true;
        m_cd.fillAmount = 0;

        ReFreshNum();
    }

    /// <summary>
    /// 当道具使用时
    /// </summary>
    /// <param name="obj">占位参数</param>
    protected virtual void OnUseProps(object obj)
    {

    }

    /// <summary>
    /// 当道具使用时
    /// </summary>
    protected virtual void UseItem()
    {
        
    }

    /// <summary>
    /// 背包物品变化时
    /// </summary>
    /// <param name="obj">占位参数</param>
    protected void BagHasChange(object obj)
    {
        this.ReFreshNum();
    }


    /// <summary>
    /// 当玩家等级发生变化时
    /// </summary>
    /// <param name="obj">占位参数</param>
    private void ChangeLevel(object obj)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        // Below the unlock rank, the lock shows over a full fill. At exactly the rank, the unlock
        // sprite's alpha tween replays. Above it, the lock just hides. For example, with rank 5
        // the replay happens only at level 5.
        if (this.m_player.Level < this.m_unlockLevel)
        {
            Utils.SetActive(m_unlockObj, true);
            m_cd.fillAmount = 1;
        }
        else if (this.m_player.Level == this.m_unlockLevel)
        {
            Utils.SetActive(m_unlockObj, false);
            m_cd.fillAmount = 0;
            Utils.SetActive(m_unLockSprite, true);
            m_unLockSprite.GetComponent<TweenAlpha>().Replay();
        }
        else
        {
            m_unlockObj.gameObject.SetActive(false);
            m_cd.fillAmount = 0;
        }
    }


    protected void BaseOnEnable()
    {
        ClearCD();

        // Both branches leave the fill at 0; only the lock's visibility depends on level, and a
        // null player hides the lock.
        if (m_player != null && m_player.Level < m_unlockLevel)
        {
            m_unlockObj.gameObject.SetActive(true);
            m_cd.fillAmount = 0;
        }
        else
        {
            m_unlockObj.gameObject.SetActive(false);
            m_cd.fillAmount = 0;
        }
    }

    /// <summary>
    /// 刷新物品显示数量
    /// </summary>
    protected void ReFreshNum()
    {
        // Shows the count by default; counts over 9999 show as 9999+.
        Utils.SetActive(m_numLabel, true);
        Utils.SetActive(m_costLabel, false);

        int num = Bag.Instance().GetItemNum(m_useItem.ItemId);


        m_numLabel.text = num>9999?"9999+":num.ToString();
        // A positive count enables the collider. At zero with a goods template, the count is
        // swapped for the purchase cost. At zero without one, the collider keeps its previous
        // state.
        if (num > 0)
        {
            transform.GetComponent<BoxCollider>().enabled = true;
        }
        else if(m_useItem.goodTem != null)
        {
            Utils.SetActive(m_numLabel, false);
            Utils.SetActive(m_costLabel, true);
            m_costLabel.text = m_useItem.goodTem.CostItemNums.ToString();
        }
    }

    /// <summary>
    /// 当OBJ隐藏时
    /// </summary>
    void OnDisable()
    {
        // Goes through CallOnComplete, so a subclass override also runs when the button is hidden.
        this.CallOnComplete();
    }

    /// <summary>
    /// 当点击道具时
    /// </summary>
    /// <param name="obj">占位参数</param>
    protected virtual void ClickProp(object obj)
    {     
        //道具CD时
        if (this.m_unUseTime > 0)
        {
            return;
        }
        //没使用过一个道具的缓冲时
        if (this.m_isDisable)
        {
            return;
        }

        // Reached only when m_unUseTime is not above 0 and m_isDisable, which CallOnUpdate sets,
        // is false. It removes the guide arrow and the unlock flash, asks m_useItem to start use,
        // then refreshes the count.
        MonoSingleton<UIMgr>.Instance().DestoryUI(EN_UI_TYPE.UIGUIDEARROW);
        Utils.SetActive(m_unLockSprite, false);
        //请求使用道具      

        m_useItem.StartUse();

        ReFreshNum();
    }

    /// <summary>
    /// 清除顶置相关物品的持续时间
    /// </summary>
    /// <param name="id">物品ID</param>
    /// <returns>剩余时间</returns>
    protected float ClearFishLastTime(int id)
    {
        // Returns the duration for the ID plus the 12-second outTime. ID 2 gives 70 + 12 = 82, ID
        // 3 gives 45 + 12 = 57, and any ID outside 1 to 11 gives 40 + 12 = 52.
        float st = 30f;
        float outTime = 12f;

        switch (id)
        {
            case 1:
                st = 50f;
                break;
            case 2:
                st = 50f + 20;
                break;
            case 3:
                st = 25f + 20;
                break;
            case 4:
                st = 50f;
                break;
            case 5:
                st = 30f;
                break;
            case 6:
                st = 50f;
                break;
            case 7:
                st = 50f;
                break;
            case 8:
                st = 50f + 5f;
                break;
            case 9:
                st = 50f;
                break;
            case 10:
                st = 30f + 1f;
                break;
            case 11:
                st = 40f + 20f;
                break;
            default:
                st = 40 + 0;
                break;
        }
        //客户端和服务器同时计时，故此处增加12秒延迟
        return st + outTime;
    }

    /// <summary>
    /// CD倒计时中
    /// </summary>
    /// <param name="t">当前剩余比例</param>
    protected virtual void CallOnUpdate(float t)
    {
        // Each update sets m_isDisable, so clicks stay blocked until CallOnComplete clears it
        // through ClearCD.
        m_cd.fillAmount = t;
        m_isDisable = true;
    }

    /// <summary>
    /// CD完成时
    /// </summary>
    protected virtual void CallOnComplete()
    {
        ClearCD();
    }
}
