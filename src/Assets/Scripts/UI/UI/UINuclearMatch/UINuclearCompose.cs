/*
 * Pop-up for choosing how many units of item 4021 to compose, at 10 of item 4022 per unit. The
 * count resets to zero on every enable and changes through the minus, plus and max buttons, each
 * of which redraws the count and cost through CalculateCost. Plus and max keep the count within
 * both the item 4022 held and the holding cap of item 4021. Confirm closes the pop-up and passes
 * the count to MatchRoomMgr.
 */
using FrameWork;
using UnityEngine;

public class UINuclearCompose : UIPopView
{
    [NguiBufField(0)]
    Transform m_btnCancel;

    [NguiBufField(1)]
    UILabel m_labNumber;

    [NguiBufField(2)]
    Transform m_btnReduce;

    [NguiBufField(3)]
    Transform m_btnPlus;

    [NguiBufField(4)]
    Transform m_btnMax;

    [NguiBufField(5)]
    UILabel m_labCost;

    [NguiBufField(6)]
    Transform m_btnConfirm;

    int m_composeNumber;
    int m_composeTopLimit;

    void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);
        Utils.OnClick(m_btnCancel, OnBackEvent);
        Utils.OnClick(m_btnConfirm, OnConfirm);
        Utils.OnClick(m_btnReduce, DoReduce);
        Utils.OnClick(m_btnPlus, DoPlus);
        Utils.OnClick(m_btnMax, DoPlusToMax);
        // The holding cap of item 4021 comes from its template, with 2000 used when no template is
        // found.
        ItemTemplate template = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[4021];
        if (template != null)
        {
            m_composeTopLimit = template.TopLimit;
        }
        else
        {
            m_composeTopLimit = 2000;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        m_composeNumber = 0;
        CalculateCost();
    }

    void CalculateCost()
    {
        m_labNumber.text = m_composeNumber.ToString();
        // Cost is ten per unit, so 3 units show 30.
        m_labCost.text = (m_composeNumber * 10).ToString();
    }

    void DoReduce(GameObject go)
    {
        // The count is decremented first and then clamped, so it never drops below zero.
        if (--m_composeNumber <= 0)
        {
            m_composeNumber = 0;
        }
        CalculateCost();
    }

    void DoPlus(GameObject go)
    {
        int afterComposeNumber = m_composeNumber + 1;
        // This refuses a step the material cannot pay for, so with 25 of item 4022 a third unit
        // costing 30 is refused.
        if (afterComposeNumber * 10 > Bag.Instance().GetItemNum(4022))
        {
            UIPopsMgr.Instance().CreateNormalPop("TEXT_NUCLEARCOMPOSE_MESSAGE_01");
            return;
        }
        // This refuses a step that would push the held amount of item 4021 past the cap.
        if (afterComposeNumber + Bag.Instance().GetItemNum(4021) > m_composeTopLimit)
        {
            UIPopsMgr.Instance().CreateNormalPop("TEXT_NUCLEARCOMPOSE_MESSAGE_02", m_composeTopLimit.ToString());
            return;
        }
        m_composeNumber++;
        CalculateCost();
        return;
    }

    void DoPlusToMax(GameObject go)
    {
        // Integer division gives the units the material can pay for, so 35 of item 4022 allows 3.
        // The cap can lower that, since a cap of 2000 with 1999 held leaves 1.
        m_composeNumber = Bag.Instance().GetItemNum(4022) / 10;
        int canComposeNumByMax = m_composeTopLimit - Bag.Instance().GetItemNum(4021);
        if (canComposeNumByMax < m_composeNumber)
        {
            m_composeNumber = canComposeNumByMax;
        }
        CalculateCost();
    }

    void OnConfirm(GameObject go)
    {
        // A count of zero shows a message and sends no request.
        if (m_composeNumber <= 0)
        {
            UIPopsMgr.Instance().CreateNormalPop("TEXT_NUCLEARCOMPOSE_MESSAGE_05");
            return;
        }
        // The view closes before the request is sent, and the count is still read afterwards
        // because it resets only on the next OnEnable.
        OnBackEvent(null);
        MatchRoomMgr.Instance().NuclearCompose(m_composeNumber);
    }
}
