/*
 * Lets the player pick an avatar icon. Awake builds the grid with one clone of m_icon per
 * PlayerIconTemplate entry. Each clone is named by its TemplateId and sorted numerically by that
 * name. Clicking an icon stores its id, and ensure sends a change-info request that carries only
 * the icon. The reply arrives as the same UINotify_Change_Info_Result that UIChangeInfo handles.
 * On success it announces the new icon id, and any result closes the panel. Disabling the panel
 * clears every toggle.
 */
using System.Collections;
using FrameWork;
using UnityEngine;

[AddComponentMenu("Game/UIPlayerIconList")]
public class UIPlayerIconList : MonoBehaviour {
    private Transform m_transform;
    private UIGrid m_grid;
    public Transform m_icon;
    private ArrayList m_iconlist = new ArrayList();
    /// <summary>
    /// Selected icon id; it starts at 1 and is the fallback when a selection lies outside 1..Count.
    /// </summary>
    private int m_changeId = 1;

    private Transform m_cancel;
    private Transform m_ensure;
    void Awake()
    {
        m_transform = transform;
        m_grid = m_transform.FindChild("Icons/Grid").GetComponent<UIGrid>();
        m_cancel = m_transform.FindChild("cancel");
        m_ensure = m_transform.FindChild("ensure");

        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Change_Info_Result, this, OnTipResult);

        InitView();
    }

    private void OnTipResult(object obj) {
        if (!gameObject.activeInHierarchy) {
            return;
        }

        if (obj == null) {
            return;
        }
        int result = (int)obj;

        if (result == 0 || result == 1) {
            Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Change_Player_Icon, m_changeId);
            Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Change_Info, null);
        }

        string popMsgKey = "ChangeInfoTip" + result.ToString();
        Singleton<UIPopsMgr>.Instance().CreateNormalPop(popMsgKey);

        // The panel closes on every result, not only on success.
        m_transform.gameObject.SetActive(false);
    }

    static int SortByID(Transform a, Transform b)
    {
        // Names are compared as numbers, so "10" sorts after "9" rather than after "1"; a child
        // name that isn't an integer makes int.Parse throw.
        return int.Parse(a.name).CompareTo(int.Parse(b.name));
    }

    private void InitView()
    {
        var iconDic = TemplateMgr<PlayerIconTemplateMgr, PlayerIconTemplate>.Dic.GetTotalDic;
        if (iconDic.Count <= 0)
        {
            return;
        }
        m_grid.sorting = UIGrid.Sorting.Custom;
        m_grid.onCustomSort = SortByID;
        // Entries are read by index from 0 to Count-1, one clone each.
        for (int index = 0; index < iconDic.Count; index++)
        {
            GameObject temp = (GameObject)Instantiate(m_icon.gameObject, Vector3.zero, Quaternion.identity);
            Transform iconClone = temp.transform;
            iconClone.parent = m_grid.transform;
            iconClone.localPosition = Vector3.zero;
            iconClone.localScale = Vector3.one;
            iconClone.GetComponent<UISprite>().spriteName = iconDic[index].Icon;
            // The name is the template id, which both SortByID and OnSelectIcon parse back to an
            // int.
            iconClone.name = iconDic[index].TemplateId.ToString();
            UIEventListener.Get(iconClone.gameObject).onClick = OnSelectIcon;
            m_iconlist.Add(iconClone);
        }
        m_grid.Reposition();

        UIEventListener.Get(m_cancel.gameObject).onClick = OnCencel;
        UIEventListener.Get(m_ensure.gameObject).onClick = OnChange;
    }

    void OnSelectIcon(GameObject icon)
    {
        m_changeId = int.Parse(icon.name);
    }

    private void OnCencel(GameObject bt)
    {
        m_transform.gameObject.SetActive(false);
    }

    private void OnChange(GameObject bt)
    {

        // Choosing the current icon just closes the panel without a request.
        if (m_changeId == Singleton<GameMgr>.Instance().Self.Icon) {
            m_transform.gameObject.SetActive(false);
        }
        else {
            var iconDic = TemplateMgr<PlayerIconTemplateMgr, PlayerIconTemplate>.Dic.GetTotalDic;
            // Ids outside 1..Count become 1. With 8 icons, an id of 9 is sent as 1.
            if (m_changeId <= 0 || m_changeId > iconDic.Count)
            {
                m_changeId = 1;
            }
            // An empty name and -1 for sex leave those fields unchanged, so only the icon is
            // requested.
            MonoSingleton<NetMgr>.Instance().RequestChangeInfo(string.Empty, -1, m_changeId);
        }
        
    }

    private void ResetView()
    {
        foreach (Transform item in m_iconlist)
        {
            // Clears the toggles so the next opening shows no selection, though m_changeId keeps
            // its last value.
            item.GetComponent<UIToggle>().value = false;
        }
    }

    private void OnDisable()
    {
        ResetView();
    }
}
