/*
 * Shows a popup listing one or more reward items. InitAward resets the pooled icons and the
 * caption, then builds one icon per item from the list. InitSingleAward wraps a single item in a
 * list and can attach a callback. The confirm button closes the popup and then runs that callback,
 * if one is set.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class UIGetMuchItemView : UIPopBase
{
    Transform m_transform;
    public Transform m_ItemCrad;
    UIGrid m_Item;
    Transform m_sure;
    int m_itemNums;
    UILabel m_lable;
    //背景闪灵的物体
    Transform m_mainView;
    //光珠背景尺寸
    Transform m_menghui;
    //光珠粒子效果
    ParticleLayer mplwithGold;
    Utils.SimplePool<UIItemIcon> m_itemPool;

    System.Action m_Action;
    
    void Awake()
    {
        m_itemPool = new Utils.SimplePool<UIItemIcon>(this.m_ItemCrad);
        m_transform = transform;
        m_Item = m_transform.FindChild("Award/Items").GetComponent<UIGrid>();
        m_sure = m_transform.FindChild("SureBtn");
        m_lable = m_transform.FindChild("Label").GetComponent<UILabel>();
        m_menghui = m_transform.FindChild("Menghui");
        mplwithGold = m_transform.FindChild("Stras").GetComponent<ParticleLayer>();
        Utils.OnClick(m_sure.transform, delegate(GameObject data)
        {
            OnClose();
            if (m_Action != null)
            {
                m_Action();
            }
        }
        , EN_MUSIC_TYPE.MUSIC_001_BUTTON);


    }

    /// <summary>
    /// 打开获得奖提示栏时，播放音效
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_004_SIGN);
    }

    //服务器过来的奖励统计
    public void InitAward(List<Item> awrdList, string type = null)
    {
        // Clears any callback left over from an earlier use, so a plain InitAward call never
        // triggers an old action on close.
        m_Action = null;
        isPlaying = true;
        mplwithGold.Replay();
        MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_004_SIGN);
        //子物件空对象初始化;
        m_itemPool.DestoryAll();

        // The caption is shown only when a non-empty type string is passed; otherwise the label is
        // hidden.
        if (!String.IsNullOrEmpty(type))
        {
            m_lable.gameObject.SetActive(true);
            m_lable.text = type;
        }
        else
        {
            m_lable.gameObject.SetActive(false);
        }

        m_Item.maxPerLine = 1;
        // Each pooled icon is named by its list index, so the second item is named "1". Reposition
        // runs once after all icons exist.
        Utils.ForEach(awrdList.Count, delegate(int i)
        {            
            m_itemPool.Create(i.ToString(), m_Item.transform, Vector3.zero).Set(awrdList[i]);
        }
        );
        m_Item.Reposition();
    }

    /// <summary>
    /// 获奖 区分id和数量
    /// </summary>
    public void InitSingleAward(int itemId, int itemNums, string type = null, System.Action action = null)
    {
        List<Item> awrdList = new List<Item>();
        awrdList.Add(new Item(itemId, itemNums));

        InitAward(awrdList, type);
        // Assigned after InitAward because InitAward resets m_Action to null.
        m_Action = action;
    }
}
