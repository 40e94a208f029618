/*
 * Guild mission reward box with three states held in _boxStatus: 0 not yet reached, 1 ready to
 * claim, 2 claimed. InitView loads the box template by ID and derives the state from the server
 * status and the player's guild experience. ChangeView then shows only the matching status object.
 * Clicks are routed by state: 0 opens a tip that lists the rewards as pooled UIGUildeBoxTipItem
 * entries, 1 requests the reward, and 2 shows an already-claimed notice.
 */
using System;
using FrameWork;
using UnityEngine;

// 在线领取宝箱
public class UIGuildBoxItem : MonoBehaviour
{
    #region UI变量

    [NguiBufField(0)]
    Transform m_tfboxStatus0;
    [NguiBufField(1)]
    Transform m_tfboxStatus1;
    [NguiBufField(2)]
    Transform m_tfboxStatus2;
    [NguiBufField(3)]
    Transform m_tfboxBtn;
    [NguiBufField(4)]
    Transform m_tfTip;
    [NguiBufField(5)]
    UIGrid m_TipAwardGrid;
    [NguiBufField(6)]
    Transform m_tfBoxTipAwardItem;
    [NguiBufField(7)]
    Transform m_tfTipCancel;
    #endregion
    #region 本地数据
    private int _boxStatus;
    private int m_playerGuildExp;
    /// <summary>
    /// Status objects indexed by the _boxStatus value, filled in Awake.
    /// </summary>
    private Transform[] m_tfboxStatus;
    private TaskBoxTemplate m_itTaskBox;

    private Utils.SimplePool<UIGUildeBoxTipItem> m_awardPool;
    #endregion

    #region 脚本周期函数

    public void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);
        Utils.OnClick(transform, OnBoxBtn, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        m_tfboxStatus = new Transform[3];
        m_tfboxStatus[0] = m_tfboxStatus0;
        m_tfboxStatus[1] = m_tfboxStatus1;
        m_tfboxStatus[2] = m_tfboxStatus2;

        m_awardPool = new Utils.SimplePool<UIGUildeBoxTipItem>(m_tfBoxTipAwardItem);
    }
    #endregion

    #region UI方法

    void OnCloseTip(UnityEngine.Object obj)
    {
        Utils.SetActive(m_tfTip, false);
    }

    public void InitAward()
    {
        m_awardPool.DestoryAll();
        // The cancel handler is attached each time the tip opens; reward entries are keyed by item
        // template ID.
        Utils.OnClick(m_tfTipCancel, OnCloseTip);
        foreach (Item item in m_itTaskBox.Awards)
        {
            UIGUildeBoxTipItem award = m_awardPool.Create(item.ItemTemplateId.ToString(), m_TipAwardGrid.transform, Vector3.zero, item.ItemTemplateId.ToString());
            award.InitView(item);
        }
        m_TipAwardGrid.Reposition();
    }

    private void OnGetBoxAward()
    {
        // 防止重复领取
        GetComponent<BoxCollider>().enabled = false;
        Singleton<GuildMgr>.Instance().GetMissionBoxAward(m_itTaskBox.TemplateId, (IsGetBoxAward) =>
        {
            // A successful claim moves the box to state 2, updates the view and shows the box's
            // rewards.
            if (IsGetBoxAward)
            {
                _boxStatus = 2;
                ChangeView();
                Singleton<UIPopsMgr>.Instance().CreateAwardPop(m_itTaskBox.Awards, null);
            }
        });
    }

    private void OnBoxBtn(object obj)
    {
        switch (_boxStatus)
        {
            case 0:
                Utils.SetActive(m_tfTip, true);
                InitAward();
                break;
            case 1:
                OnGetBoxAward();
                break;
            case 2:
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("POPS_GUILD_BOXGAINED");
                break;
            default:
                break;
        }
    }

    public void InitView(int id, int _status, ulong playerExp)
    {
        // playerExp is narrowed to int before it is compared with the template's Exp.
        m_playerGuildExp = (int)playerExp;
        m_itTaskBox = TemplateMgr<TaskBoxTemplateMgr, TaskBoxTemplate>.Dic[id];
        getIndex(_status);
    }

    private void getIndex(int curStatus)
    {
        // A server status of 1 means already claimed and takes priority over experience;
        // otherwise, reaching the box's Exp makes it claimable. Example: box Exp 500, player 600,
        // status 0 gives state 1, while player 400 gives state 0.
        if (curStatus == 1)
        {
            _boxStatus = 2;
        }
        else if (m_playerGuildExp >= m_itTaskBox.Exp)
        {
            _boxStatus = 1;
        }
        else
        {
            _boxStatus = 0;
        }
        ChangeView();
    }

    private void ChangeView()
    {
        for (int i = 0; i < m_tfboxStatus.Length; i++)
        {
            if (i == _boxStatus)
            {
                Utils.SetActive(m_tfboxStatus[i], true);
            }
            else
            {
                Utils.SetActive(m_tfboxStatus[i], false);
            }
            // Every state change also closes the reward tip and writes the box's required Exp into
            // the Label under each status object.
            Utils.SetActive(m_tfTip, false);
            m_tfboxStatus[i].FindChild("Label").GetComponent<UILabel>().text = m_itTaskBox.Exp.ToString();
        }
    }
    #endregion
}
