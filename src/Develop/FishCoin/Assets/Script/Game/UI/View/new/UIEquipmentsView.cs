/*
 * Lists every equipment held by Equipments as a pooled UIEquipmentItem in a grid. Entries are
 * created once in Start, keyed by gun template id and named by template order, and the custom sort
 * orders them by that numeric name in descending order. UINotify_Equipment_State messages that
 * carry an Equipment reinitialise the matching entry through its pool key. Disabling the view
 * broadcasts UINotify_Change_Info so the entries redraw.
 */
using UnityEngine;
using FrameWork;
using System;

/// <summary>
/// 装备列表
/// scroll_View      多psale时滚动剧
/// grid       加载炮台列表
/// tabButton            
///  EquipmentList      装备元素  EquipmentPrefab
///  加载装备列表   UIEquipmentItem
/// </summary>
public class UIEquipmentsView : UIPopView
{

    private Transform m_transform;

    private Transform m_container;
    private Transform m_cancel;

    private UIScrollView m_scrollview;

    private UIGrid m_grid;

    public GameObject m_equipmentPref;

    private Utils.SimplePool<UIEquipmentItem> m_pool;

    void Awake()
    {
        m_transform = transform;
        m_pool = new Utils.SimplePool<UIEquipmentItem>(m_equipmentPref.transform);
        m_container = m_transform.FindChild("EquipmentList");

        m_cancel = m_transform.FindChild("Frame/Cancel");

        m_scrollview = m_container.FindChild("View").GetComponent<UIScrollView>();
        m_grid = m_container.FindChild("View/Grid").GetComponent<UIGrid>();

        // The custom sort must be set before the first reposition so entries are ordered by name
        // from the start.
        m_grid.sorting = UIGrid.Sorting.Custom;
        m_grid.onCustomSort = this.SortingByLevel;

        Listner();
    }
    void Start()
    {
        Instantiate();
    }
    private void Listner()
    {
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Equipment_State, this, OnFreshState);
        Utils.OnClick(m_cancel, OnBackEvent, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }
	
    private void OnFreshState(System.Object obj)
    {
        if(!gameObject.activeInHierarchy)
            return;
        if (obj == null)
        {
            return;
        }
        Equipment equipment = (Equipment)obj;
        // The pool key is the gun template id, the same key used in Instantiate.
        m_pool[equipment.GunTemplate.ID.ToString()].InitEquipment(equipment);
    }
    protected override void OnEnable()
    {
        base.OnEnable();
        // The list is scrolled back to its start on every opening.
        m_scrollview.ResetPosition();
    }


    protected override void OnDisable()
    {
        base.OnDisable();
        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Change_Info, null);
    }

    protected override void OnBackEvent(System.Object obj)
    {
        base.OnBackEvent(obj);
    }

	/// <summary>
	/// Compares entry names as integers and negates the result, giving descending order: names "2"
	/// and "7" put 7 first. int.Parse throws if a name is not an integer.
	/// </summary>
	private int SortingByLevel(Transform a,Transform b)
	{
		return -int.Parse(a.name.ToString()).CompareTo(int.Parse(b.name.ToString()));
	}

    private void Instantiate()
    {
        foreach (Equipment temp in Singleton<Equipments>.Instance().Data.Values)
        {
            // The key is the template ID, used for state updates, and the name is the template
            // order, used for sorting.
            m_pool.Create(temp.GunTemplate.ID.ToString(), m_grid.transform, Vector3.zero, temp.GunTemplate.order.ToString()).InitEquipment(temp);

        }
        // Layout is requested once after all entries exist, and then the scroll view is reset.
        this.m_grid.repositionNow = true;
        m_scrollview.ResetPosition();
    }
}
