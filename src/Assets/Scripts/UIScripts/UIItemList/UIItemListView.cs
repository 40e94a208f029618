/*
 * Builds the vertical list of prop buttons from the m_props prefabs and adds level-based guide
 * hints. InitView instantiates each non-null prefab under this transform, 80 units apart, or
 * reactivates the existing ones when the count already matches. AddIntoGuide runs on level-change
 * messages; the call from Awake passes null and returns at once. The guide code uses list entries
 * 0 to 2, so it depends on InitView having created them.
 */
using UnityEngine;
using System.Collections.Generic;
using FrameWork;
using SimpleJson;

[AddComponentMenu("Game/UIItemListView")]
public class UIItemListView : MonoBehaviour
{
    private Transform m_transform;
    private List<Transform> m_itemObjList = new List<Transform>();
    public Transform[] m_props;

    void Awake()
    {
        m_transform = transform;
        AddIntoGuide(null);

        Utils.Register(UIGameMsgType.UINotify_Change_level, this, AddIntoGuide);

    }

    public void InitView()
    {

        // Rebuilds whenever the list count differs from m_props.Length. Null prefabs are skipped,
        // so if any entry is null the counts differ and every call destroys and rebuilds the list.
        if (m_itemObjList.Count != m_props.Length)
        {
            if (m_itemObjList.Count > 0)
            {
                for (int i = 0; i < m_itemObjList.Count; i++)
                {
                    DestroyObject(m_itemObjList[i].gameObject);
                }
            }
            m_itemObjList.Clear();
            for (int i = 0; i < m_props.Length; i++)
            {
                // An exception while instantiating one prefab is caught and ignored, and that slot
                // is left out of the list.
                try
                {
                    if (m_props[i] != null)
                    {
                        Transform obj = Instantiate(m_props[i]);
                        obj.SetParent(m_transform);
                        // Slot i sits at y = 80 - 80i, so slots 0, 1 and 2 are at 80, 0 and -80.
                        obj.localPosition = new Vector3(0, 80 - i * 80, 0);
                        obj.localScale = Vector3.one;
                        m_itemObjList.Add(obj);
                    }
                }
                catch
                {
                }
            }
        }
        else if (m_itemObjList.Count > 0)
        {
            for (int i = 0; i < m_itemObjList.Count; i++)
            {
                Utils.SetActive(m_itemObjList[i],true);
            }
        }

        // The first slot is hidden only when the room ID is 1060; this line needs at least one
        // entry in the list.
        Utils.SetActive(m_itemObjList[0], Singleton<GameMgr>.Instance().RoomId != 1060);
    }

    private void AddIntoGuide(object obj)
    {
        if (obj == null)
        {
            return;
        }

        // The payload must be a boxed bool; false does nothing.
        if ((bool)obj)
        {
            int level = GameMgr.Instance().Self.Level;
            // At levels 6 to 10, a guide object is queued for slot 0, 1 or 2 when the bag holds
            // the matching item IDs; slot 0 accepts any of three IDs.
            if (level >= 6 && level <= 10)
            {
                if (Bag.Instance().GetItemNum(4020) > 0 ||
                    Bag.Instance().GetItemNum(4014) > 0 || 
                    Bag.Instance().GetItemNum(4021) > 0)
                {
                    Guide.Instance().AddGuideObject(new NotifyObject()
                    {
                        Instance = m_itemObjList[0].gameObject,
                        CallBack =
                            (o) =>
                            {
                                Singleton<UIPopsMgr>.Instance().CreateGuideArrow(m_itemObjList[0], "GUIDE_TIP_FULLSCREEN",
                                                                                 150, EN_POS.NONE, 3.5f);
                            }
                    }
                    );
                }
                if (Bag.Instance().GetItemNum(4012) > 0)
                {
                    Guide.Instance().AddGuideObject(new NotifyObject()
                        {
                        Instance = m_itemObjList[1].gameObject,
                        CallBack =
                            (o) => Singleton<UIPopsMgr>.Instance().CreateGuideArrow(m_itemObjList[1].transform, "GUIDE_TIP_ENERGY", 150, EN_POS.NONE, 3.5f)
                    }
                    );
                }
                if (Bag.Instance().GetItemNum(4013) > 0)
                {
                    Guide.Instance().AddGuideObject(new NotifyObject()
                        {
                        Instance = m_itemObjList[2].gameObject,
                        CallBack =
                            (o) => Singleton<UIPopsMgr>.Instance().CreateGuideArrow(m_itemObjList[2].transform, "GUIDE_TIP_FIXSCREEN", 150, EN_POS.NONE, 3.5f)
                    }
                    );
                }
            }

            // Separately, levels 3, 7 and 8 show an arrow straight away on slot 2, 1 and 0. Levels
            // 7 and 8 also fall in the queued range above.
            switch (GameMgr.Instance().Self.Level)
            {
                case 3:
                    Singleton<UIPopsMgr>.Instance().CreateGuideArrow(m_itemObjList[2], "GUIDE_TIP_FIXSCREEN", 150, EN_POS.NONE, 3.5f);
                    break;
                case 7:
                    Singleton<UIPopsMgr>.Instance().CreateGuideArrow(m_itemObjList[1], "GUIDE_TIP_ENERGY", 150, EN_POS.NONE, 3.5f);
                    break;
                case 8:
                    Singleton<UIPopsMgr>.Instance().CreateGuideArrow(m_itemObjList[0], "GUIDE_TIP_FULLSCREEN", 150, EN_POS.NONE, 3.5f);
                    break;
            }
        }
    }
}
