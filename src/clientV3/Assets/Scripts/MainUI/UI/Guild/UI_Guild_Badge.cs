/*
 * Badge picker pop-up. It builds one pooled entry per badge template, tracks the clicked badge ID,
 * and on confirm passes that ID to the caller's callback and closes. InitView can run on every
 * opening: the entries are built only the first time, and each call resets the selection and
 * callback and switches on the toggle of the matching badge.
 */
using FrameWork;
using System;
using UnityEngine;

/// <summary>
/// 徽章选择界面
/// </summary>
public class UIGuildBadge : UIPopView
{
    #region ui变量
    [NguiBufField(0)]
    Transform m_tfClose;
    [NguiBufField(1)]
    UIScrollView m_scrollview;
    [NguiBufField(2)]
    UIGrid m_grid;
    [NguiBufField(3)]
    Transform m_tfConfirm;
    [NguiBufField(4)]
    Transform m_tfBadgeItem;
    #endregion
    #region 对象池
    Utils.SimplePool<Transform> m_pool;
    #endregion

    #region 本地数据

    Action<int> m_action;
    int SelectedBadgeID;

    #endregion

    #region 脚本周期函数

    void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);
        Utils.OnClick(m_tfClose, OnClose, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_tfConfirm, go =>
        {
            if (m_action != null)
                m_action(SelectedBadgeID);
            OnClose(null);
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        m_pool = new Utils.SimplePool<Transform>(m_tfBadgeItem);
    }

    #endregion

    #region UI方法

    public void InitView(int originalId=1, Action<int> action = null)
    {
        SelectedBadgeID = originalId;
        m_action = action;
        // The grid is filled only while it has no children, so later openings reuse the existing
        // entries and their click handlers.
        if (m_grid.transform.childCount <= 0)
        {
            foreach (var item in TemplateMgr<GuildBadgeTemplateMgr, GuildBadgeTemplate>.Dic.GetTotalDic)
            {
                Transform tf = m_pool.Create(item.ID.ToString(), m_grid.transform, Vector3.zero, item.ID.ToString());
                tf.Find("Icon").GetComponent<UISprite>().spriteName = item.SpriteName;
                Utils.OnClick(tf,go =>
                {
                    // The clicked entry's name is parsed as the badge ID; a name that fails to
                    // parse falls back to ID 1.
                    SelectedBadgeID = Utils.TryParseIntDefault(go.name,1);
                });
            }
            m_grid.Reposition();
        }

        //匹配当前徽章
        foreach (var kvp in m_pool.Dic)
        {
            if (kvp.Key.ToString().Equals(SelectedBadgeID.ToString()))
            {
                kvp.Value.GetComponent<UIToggle>().value = true;
            }
        }
    }

    void OnClose(GameObject go)
    {
        Utils.SetActive(transform, false);
    }
    #endregion

    #region 事件监听

    void OnSelectedBadge(GameObject go)
    {
        SelectedBadgeID = Utils.TryParseIntDefault(go.name, 1);
    }
    #endregion
}
