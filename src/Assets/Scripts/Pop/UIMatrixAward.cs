/*
 * Lays out a grid of reward icons. InitView tallies four item template ids, trims the shown icons
 * to at most 25 and spawns one pooled UIMatrixAwardItem per icon. It then sizes the grid to a
 * near-square and starts CheckNum. Each icon later flies away and deactivates itself. CheckNum
 * polls every 5 s and despawns this object to the LiLianChangEffect pool once no grid child is
 * active.
 */
using System.Collections;
using System.Collections.Generic;
using FrameWork;
using UnityEngine;
using System;
using Random = UnityEngine.Random;

public class UIMatrixAward : MonoBehaviour
{
    [NguiBufField(0)]
    UIGrid m_grid;
    [NguiBufField(1)]
    Transform m_tfMatrixAwardItem;
    [NguiBufField(2)]
    Transform m_tfGo;

    Utils.SimplePool<UIMatrixAwardItem> m_matrixAwardPool;

    private void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);
        m_matrixAwardPool = new Utils.SimplePool<UIMatrixAwardItem>(m_tfMatrixAwardItem);
        m_grid.sorting = UIGrid.Sorting.Custom;
        // The custom sort puts the grid children in SortMatrixAward order when the grid
        // repositions.
        m_grid.onCustomSort = SortMatrixAward;
    }

    /// <summary>
    /// Expects names of the form "&lt;id&gt;_&lt;k&gt;"; int.Parse throws on anything else. Larger
    /// ids come first, and k ascends within one id. For example: 4021_0, 4021_1, 4020_0, 4014_0,
    /// 2001_0.
    /// </summary>
    int SortMatrixAward(Transform a, Transform b)
    {
        string[] aStr = a.name.Split('_');
        string[] bStr = b.name.Split('_');
        if (int.Parse(aStr[0]) == int.Parse(bStr[0]))
        {
            return int.Parse(aStr[1]).CompareTo(int.Parse(bStr[1]));
        }
        else
        {
            return -int.Parse(aStr[0]).CompareTo(int.Parse(bStr[0]));
        }
    }

    /// <summary>
    /// Maps 4021, 4014, 4020 and 2001 to levels 1 to 4, and any other id to 5.
    /// </summary>
    int CheckLevel(int itemId)
    {
        switch (itemId)
        {
            case 4021:
                return 1;
            case 4014:
                return 2;
            case 4020:
                return 3;
            case 2001:
                return 4;
            default:
                return 5;
        }
    }

    /// <summary>
    /// Despite its name, allChildActive becomes true when any single child is still active.
    /// </summary>
    IEnumerator CheckNum()
    {
        yield return new WaitForSeconds(5);
        bool allChildActive = false;
        foreach (Transform child in m_grid.transform)
        {
            if (child.gameObject.activeInHierarchy)
            {
                allChildActive = true;
                break;
            }
        }
        // Re-runs itself as a fresh coroutine every 5 s until every child is inactive.
        if (allChildActive) StartCoroutine(CheckNum());
        else
        {
            PoolManager.Pools["LiLianChangEffect"].Despawn(transform);
        }
    }

    public void InitView(List<Item> itemList, Vector3 endPos)
    {
        //销毁背包对象
        m_matrixAwardPool.DestoryAll();
        // Slots 0 to 3 count ids 4021, 4014, 4020 and 2001. Items with other ids are ignored.
        int[] itemTypeReal = new int[4];
        int[] itemTypeShow = new int[4];

        foreach (var item in itemList)
        {
            switch (item.ItemTemplateId)
            {
                case 4021:
                    itemTypeReal[0] += item.Num;
                    break;
                case 4014:
                    itemTypeReal[1] += item.Num;
                    break;
                case 4020:
                    itemTypeReal[2] += item.Num;
                    break;
                case 2001:
                    itemTypeReal[3] += item.Num;
                    break;
            }
        }

        int itemSum = 0;

        Utils.ForEach(itemTypeReal.Length, i =>
        {
            itemTypeShow[i] = itemTypeReal[i];
            itemSum += itemTypeReal[i];
        });

        // Trims from slot 3 down to slot 0 and keeps at least one of each present type. At most
        // four slots keep one each, so the total always lands on exactly 25. For example,
        // [10,10,10,10] (conv 15): slot 3 drops to 1 (conv 6), slot 2 drops to 4, giving
        // [10,10,4,1].
        if (itemSum > 25)
        {
            int conv = itemSum - 25;//需要均衡的数值
            for (int j = 3; j >= 0; j--)
            {
                if (conv <= 0) break;
                if (itemTypeShow[j] <= 0) continue;
                if (itemTypeShow[j] - 1 - conv >= 0)
                {
                    itemTypeShow[j] = itemTypeShow[j] - conv;
                    conv = 0;
                }
                else
                {
                    conv = conv - (itemTypeShow[j] - 1);
                    // Zero slots are skipped above, so this always leaves 1.
                    itemTypeShow[j] = itemTypeShow[j] == 0 ? 0 : 1;
                }
            }
        }


        int itemShowSum = 0;

        Utils.ForEach(itemTypeShow.Length, i=> { itemShowSum += itemTypeShow[i]; });

        Utils.ForEach(itemTypeShow.Length, (i) =>
        {
            if (itemTypeShow[i] > 0)
            {
                int curId = 0;
                switch (i)
                {
                    case 0:
                        curId = 4021;
                        break;
                    case 1:
                        curId = 4014;
                        break;
                    case 2:
                        curId = 4020;
                        break;
                    case 3:
                        curId = 2001;
                        break;
                }
                // Every icon carries the real total, not the shown count. The label appears on the
                // middle icon, k = shown / 2.
                Utils.ForEach(itemTypeShow[i], k =>
                {
                    // Icons whose template id is missing are skipped, though itemShowSum still
                    // counts them.
                    if (!TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic.CheckID(curId)) return;
                    UIMatrixAwardItem matrixAwardItem = m_matrixAwardPool.Create(curId + "_" + k, m_grid.transform, Vector3.zero, curId + "_" + k);
                    matrixAwardItem.InitView(new Item(curId, itemTypeReal[i]), k == itemTypeShow[i] / 2, itemTypeReal[i], endPos);
                });
            }
        });

        // Uses ceil(sqrt(n)) per line when n > 2, otherwise one per line. For example, n = 25
        // gives 5 per line and a grid offset of (-200, 200).
        m_grid.maxPerLine = itemShowSum > 2 ? (int)(Math.Ceiling(Math.Sqrt(itemShowSum))) : 1;

        m_grid.transform.localPosition = new Vector3(-50 * (float)(Math.Ceiling(Math.Sqrt(itemShowSum)) - 1), (float)(50 * (itemShowSum > 2 ? ((int)(Math.Ceiling(Math.Sqrt(itemShowSum)))) : 1) - 50), 0);
        m_grid.Reposition();
        Utils.SetActive(m_tfGo, false);
        StartCoroutine(CheckNum());
    }
}
