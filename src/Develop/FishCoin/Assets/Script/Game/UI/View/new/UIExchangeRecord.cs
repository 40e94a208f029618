/*
 * Lists past exchanges as stacked labels in a scroll view. Display clears the pool, then takes
 * each record whose mall template exists and whose cost and goods items resolve. It creates a
 * title label for it and, for types 2 and 3, an info label with the phone, or with the name, phone
 * and address. Each label is placed at a running vertical offset, and at the end the scroll view
 * is reset.
 */
using UnityEngine;
using System.Collections.Generic;
using FrameWork;



public class UIExchangeRecord : UIPopView
{
    private Transform m_Grid;
    private Transform m_CellT;
    private Utils.SimplePool<UILabel> m_pool;

    void Awake()
    {
        Utils.OnClick(transform.FindChild("Container/ESC"), OnBackEvent, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        m_Grid = transform.FindChild("Container/Scroll View/Grid");
        m_CellT = transform.FindChild("Container/GO/Cell");
        m_pool = new Utils.SimplePool<UILabel>(m_CellT);
    }

    public void Display(List<ExchangeRecord> records)
    {
        m_pool.DestoryAll();
        // Running y offset that only decreases. Each label is placed at the current offset, which
        // then drops by the label height, plus 10 after each record. A 30-high title and a 40-high
        // info label put the title at 0, the info at -30 and the next record at -80.
        int totalHeight = 0;
        UILabel tempLab = null;
        for (int i = 0; i < records.Count; i++)
        {
            ExchangeRecord rocord = records[i];
            MallTemplate template = null;
            // Records whose id has no mall template are skipped and take no space.
            if(TemplateMgr<MallTemplateMgr,MallTemplate>.Dic.CheckAndGet(rocord.id,ref template))
            {
                ItemTemplate item2 = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[template.CostItemId];
                ItemTemplate item1 = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[template.GoodsItemId];
                if (item1 != null && item2 != null)
                {
                    // Keys combine the record index with "title" or "info", so the two labels of
                    // one record get separate pool entries.
                    tempLab = m_pool.Create(i.ToString()+"title", m_Grid.transform, new Vector3(0, totalHeight, 0));
                    tempLab.text = string.Format(Localization.Get("EXCHANGEPHONERECORD"),
                        rocord.time,
                        item2.Name,
                        template.CostItemNums,
                        item1.Name,
                        template.GoodsItemNums);

                    if (template.Type == 2)
                    {
                        totalHeight -= tempLab.height;
                        tempLab = m_pool.Create(i.ToString()+"info", m_Grid.transform, new Vector3(0, totalHeight, 0)).GetComponent<UILabel>();
                        tempLab.text = string.Format(Localization.Get("EXCHANGEPHONERECORD_001"), rocord.phone);
                        totalHeight -= tempLab.height + 10;
                    }
                    else if (template.Type == 3)
                    {
                        totalHeight -= tempLab.height;
                        tempLab = m_pool.Create(i.ToString()+"info", m_Grid.transform, new Vector3(0, totalHeight, 0)).GetComponent<UILabel>();
                        tempLab.text = string.Format(Localization.Get("EXCHANGEPHONERECORD_002"), rocord.name, rocord.phone, rocord.address);
                        totalHeight -= tempLab.height + 10;
                    }
                    else
                    {
                        // Records of other types get only a title, followed by the same 10-unit
                        // gap.
                        totalHeight -= tempLab.height + 10;
                    }
                }
            }
        }
        // The grid's parent scroll view is reset after all labels are placed.
        m_Grid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
    }
}
