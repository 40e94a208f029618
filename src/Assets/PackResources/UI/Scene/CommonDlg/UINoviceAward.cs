/*
 * Novice reward popup. Start fills five item icons from the player's money and bag counts. The
 * quick-start button runs a coroutine that flies those icons toward the main view's bag, hides the
 * popup and opens a voucher popup, whose callback broadcasts a quick-start message. Fields tagged
 * NguiBufField are bound by NguiBuf in Awake and are unusable before then.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FrameWork;
public class UINoviceAward : UIPopView
{
    /// <summary>
    /// 新手大礼包物品
    /// </summary>
    public UIItemIcon[] m_items;

    /// <summary>
    /// 代金卷数量
    /// </summary>
    [NguiBufField(0)]
    UILabel m_voucherNumLabel;

    /// <summary>
    /// 物品排列
    /// </summary>
    [NguiBufField(1)]
    UIGrid m_awardGrid;

    [NguiBufField(2)]
    Transform m_quickStart;

    /// <summary>
    /// 代金卷边框
    /// </summary>
    [NguiBufField(3)]
    Transform m_frame;

    /// <summary>
    /// 代金卷数量
    /// </summary>
    int m_voucherNum;

    void Awake()
    {
        // This must run before the click registration, because m_quickStart is one of the fields
        // it fills.
        NguiBuf.Instance.DeSerilize(this, gameObject);
        //获取道具
        Utils.OnClick(m_quickStart, (go) =>
        {
            StartCoroutine(MoveAwardToBag());
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    void Start()
    {
        InitAwardList();
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    void InitAwardList()
    {
        m_voucherNum = Singleton<Bag>.Instance().GetItemNum(8201);
        // The format receives the voucher count and that count divided by ten; for example, 25
        // vouchers give 25 and 2.5.
        m_voucherNumLabel.text = string.Format(Localization.Get("TEXT_NOVICEAWARD_003"), m_voucherNum, m_voucherNum / 10.0f);
        // m_items must hold at least five icons: slot 0 shows money cast to int, and the rest show
        // bag counts for fixed item ids.
        m_items[0].Set(new Item(1001, (int)Singleton<GameMgr>.Instance().Self.Money));
        m_items[1].Set(new Item(4011, Singleton<Bag>.Instance().GetItemNum(4011)));
        m_items[2].Set(new Item(4012, Singleton<Bag>.Instance().GetItemNum(4012)));
        m_items[3].Set(new Item(6001, Singleton<Bag>.Instance().GetItemNum(6001)));
        m_items[4].Set(new Item(8201, Singleton<Bag>.Instance().GetItemNum(8201)));

        //重新排列
        m_awardGrid.Reposition();
    }

    /// <summary>
    /// 移动到背包里
    /// </summary>
    IEnumerator MoveAwardToBag()
    {
        //关闭代金卷边框
        Utils.SetActive(m_frame, false);

        foreach (var item in m_items)
        {
            MoveAndScaleTo(item.transform.gameObject);
        }

        // The 1.5 second wait covers the 0.5 second tween delay plus the 1 second move, so the
        // icons arrive before the popup is hidden.
        yield return new WaitForSeconds(1.5f);
        gameObject.SetActive(false);

        //弹出转动的代金卷
        Singleton<UIPopsMgr>.Instance().CreateVoucherPop(UIVoucherPop.OpenType.NOVICE_AWARD, m_voucherNum, () =>
        {
            //发送开始游戏的消息
            Utils.Notify(UIGameMsgType.UINotify_Room_Quickstart, true);
        });
    }

    /// <summary>
    /// 移动缩放操作
    /// </summary>
    void MoveAndScaleTo(GameObject go)
    {
        // Each icon eases in toward the main view's bag position and shrinks to 0.4 scale with the
        // same delay and duration.
        iTween.MoveTo(go, iTween.Hash("position", UIMgr.Instance().GetLoad(EN_UI_TYPE.MAINVIEW).transform.GetComponent<UIMainView>().BagPostion.position, "time", 1f, "easetype", iTween.EaseType.easeInCubic, "delay", 0.5f));
        iTween.ScaleTo(go, iTween.Hash("scale", Vector3.one * 0.4f, "time", 1f, "easetype", iTween.EaseType.easeInCubic, "delay", 0.5f));
    }
}
