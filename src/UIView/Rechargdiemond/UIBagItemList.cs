/*
 * Builds the bag grid from pooled UIBagItem slots each time the list is enabled, and again on
 * response-success or exchange-item notifications while visible. The fixed items are always
 * created, even with a count of zero. Other bag items follow only if they have a template, are
 * marked for bag display and have a positive count. After rebuilding, the first fixed item is
 * selected and its details are shown.
 */
using UnityEngine;
using System.Collections.Generic;
using FrameWork;

public class UIBagItemList : MonoBehaviour
{
    private UIScrollView m_scrollView;
    private UIGrid m_grid;
    public Transform m_item;

    private Utils.SimplePool<UIBagItem> m_itemPool;
    public static List<int> FixedItem = new List<int>()
    {
        ItemTemplateConst.LUCKSTAR,ItemTemplateConst.DONG,ItemTemplateConst.KING,ItemTemplateConst.HORN,ItemTemplateConst.CHIP
    };

    void Awake()
    {
        m_itemPool = new Utils.SimplePool<UIBagItem>(m_item);
        m_scrollView = transform.GetComponent<UIScrollView>();
        m_grid = transform.FindChild("Grid").GetComponent<UIGrid>();
        m_grid.sorting = UIGrid.Sorting.Custom;
        m_grid.onCustomSort = OnSortyByName;
        Utils.Register(UIGameMsgType.UINotify_Response_Success, this, OnResponSuccess);
        Utils.Register(UIGameMsgType.UINotify_Update_ExchangeItem, this, OnResponSuccess);
    }

    /// <summary>
    /// Every object name must parse as an integer. Fixed items are named by their position in
    /// FixedItem, from 0 to 4, and other items by their template id.
    /// </summary>
    int OnSortyByName(Transform a, Transform b)
    {
        return int.Parse(a.name).CompareTo(int.Parse(b.name));
    }

    void OnEnable()
    {
        InitItemList();
    }

    void InitItemList()
    {
        // The pool is emptied first so that a repeated refresh does not duplicate slots.
        m_itemPool.DestoryAll();
        for (int i = 0; i < FixedItem.Count; i++ )
        {
            InitItem(i.ToString(), new Item(FixedItem[i],Singleton<Bag>.Instance().GetItemNum(FixedItem[i])));//在列表上
        }
        foreach (var curItem in Singleton<Bag>.Instance().Data.Values)
        {
            //排除固定道具
            if (FixedItem.Exists(i => i == curItem.ItemTemplateId))
            {
                continue;
            }
            //不在背包显示的道具去掉
            ItemTemplate temp = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[curItem.ItemTemplateId];
            if (temp == null)
            {
                continue;
            }
            if (!temp.isBagShow)
            {
                continue;
            }
            //已经用完了
            if (curItem.Num <= 0)
            {
                continue;
            }
            //生成Item
            InitItem(curItem.ItemTemplateId.ToString(), curItem);

        }
        m_grid.Reposition();
        m_scrollView.ResetPosition();
        // The pool is keyed by template id. FixedItem[0] is always created by the first loop, so
        // this selection always finds its slot.
        m_itemPool.Dic[FixedItem[0].ToString()].GetComponent<UIToggle>().value = true;
        m_itemPool.Dic[FixedItem[0].ToString()].OnShowItemDetail(null);
    }

    void InitItem(string name, Item item)
    {
        // The template id is the pool key, and name becomes the object name that the custom sort
        // parses.
        UIBagItem bagItem = m_itemPool.Create(item.ItemTemplateId.ToString(), m_grid.transform, Vector3.zero, name);
        bagItem.InitItem(item);
    }

    void OnResponSuccess(object obj)
    {
        if (!gameObject.activeInHierarchy)
            return;
        InitItemList();
    }
}
