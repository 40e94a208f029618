/*
 * Shows the VIP popup: the player's progress toward the next level and a browsable card of
 * descriptions and awards for one level at a time. vipShowNow is the key into the VipTemplate
 * dictionary for the browsed card; OnEnable sets it just above the player's level and the arrow
 * buttons step it within 1 to Count-1. InitVipMessage fills the progress labels and slider from
 * VIP and VipExp, then redraws the card for vipShowNow, and reruns on recharge success, level-up
 * and experience change. Card rows and award icons come from two pools cleared with DestoryAll
 * before each redraw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SimpleJson;
using FrameWork;
public class UIVipShowView : UIPopView
{
    FrameWork.Player m_player = Singleton<GameMgr>.Instance().Self;
    UILabel m_vipNow1;
    UILabel m_vipNext;
    UILabel m_needMoney;
    UISlider m_slider;
    Transform m_OpenRechargeButton;
    Transform m_upVipLevelButton;
    Transform m_downVipLevelButton;
    Transform m_RechargeContent;
    Transform m_close;
    Transform m_gloryShowBtn;
    /// <summary>
    /// Key of the browsed card in the VipTemplate dictionary, kept within 1 to Count-1 by OnEnable
    /// and the arrow buttons.
    /// </summary>
    int vipShowNow = 0;

    Transform m_VipCard;
    Transform m_rBgFrame;
    Transform m_lBgFrame;
    UIScrollView m_desScroll;
    UILabel vipTipLeft;

    /// <summary>
    /// Prefabs for award icons and description rows; the two pools in Awake are built from them.
    /// </summary>
    public Transform m_awardPrefab;
    public Transform m_labPrefab;
    Transform m_awardFrame;
    UIGrid m_desGrid;
    Vector3 m_desPos;
    Utils.SimplePool<Transform> poolDes;
    Utils.SimplePool<Transform> awardDes;


    private void Awake()
    {
        m_vipNow1 = transform.FindChild("VipPart/VipShowView/VipShow/Label").GetComponent<UILabel>();
        m_vipNext = transform.FindChild("VipPart/VipShowView/progress/nextLabel").GetComponent<UILabel>();
        m_slider = transform.FindChild("VipPart/VipShowView/progress").GetComponent<UISlider>();
        m_needMoney = transform.FindChild("VipPart/VipShowView/progress/Label").GetComponent<UILabel>();
        m_RechargeContent = transform.FindChild("VipPart/VipShowView/RechargeContent");
        m_OpenRechargeButton = transform.FindChild("VipPart/VipShowView/VipRight");
        m_downVipLevelButton = transform.FindChild("VipPart/MidFrame/Left");
        m_upVipLevelButton = transform.FindChild("VipPart/MidFrame/Right");
        m_close = transform.FindChild("BgFrame/BackButton");
        m_gloryShowBtn = transform.FindChild("VipPart/GloryShow");
        Utils.OnClick(m_gloryShowBtn, OnShowGlory);
        Utils.OnClick(m_close, OnBackEvent);
        Utils.OnClick(m_OpenRechargeButton, OnOpenRechargeView);
        Utils.OnClick(m_upVipLevelButton, UpVipLevel);
        Utils.OnClick(m_downVipLevelButton, DownVipLevel);

        Utils.Register(UIGameMsgType.UINotify_Recharge_Sucess, this, InitVipMessage);
        Utils.Register(UIGameMsgType.UINotify_VIP_LevelUp, this, InitVipMessage);
        Utils.Register(UIGameMsgType.UINotify_Change_VIPExp, this, InitVipMessage);

        m_VipCard = transform.FindChild("VipPart/VipCard");
        m_rBgFrame = m_VipCard.FindChild("RightFrame");
        m_awardFrame = m_VipCard.FindChild("RightFrame/AwadFrame");
        m_lBgFrame = m_VipCard.FindChild("LeftFrame");
        m_desGrid = m_lBgFrame.FindChild("ContainerScroll/Grid").GetComponent<UIGrid>();
        vipTipLeft = m_VipCard.FindChild("LeftFrame/Label").GetComponent<UILabel>();
        m_desScroll = m_VipCard.FindChild("LeftFrame/ContainerScroll").GetComponent<UIScrollView>();
        poolDes = new Utils.SimplePool<Transform>(m_labPrefab);
        awardDes = new Utils.SimplePool<Transform>(m_awardPrefab);



        // Rows are ordered by the number parsed from their names, larger first, and each
        // reposition resets the scroll view position.
        m_desGrid.sorting = UIGrid.Sorting.Custom;
        m_desGrid.onCustomSort = SortByNameID;
        m_desGrid.onReposition = () => { m_desScroll.ResetPosition(); };

        // The recharge content link is shown only when VersionSwitch allows it.
        Utils.SetActive(m_RechargeContent, Singleton<VersionSwitch>.Instance().ShowRechargeContent);
        Utils.OnClick(m_RechargeContent, MonoSingleton<RechargeCommonApi>.Instance().ShowRechargeConent);
    }

    void OnShowGlory(GameObject go)
    {
        // Plays for the browsed level, not the player's own, two depths above the current top
        // panel.
        Singleton<GloryMgr>.Instance().PlayGloryByVipLevel(vipShowNow, UIPanelControllor.GetTopDepth() + 2);
    }

    void InitVipCard(VipTemplate template)//设置贵族描述
    {
        // Skipped while hidden; OnEnable redraws the card when the view opens again.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        InitAwardCard(template);
        InitDes(template);


        vipTipLeft.text = template.VipLevel.ToString();
        Utils.SetActive(m_gloryShowBtn, !string.IsNullOrEmpty(template.VipIcon));
    }


    private void InitDes(VipTemplate template)// 设置优惠描述项
    {
        poolDes.DestoryAll();
        int index = 0;
        foreach (string item in template.StringArryList)
        {
            // The first argument takes the index before the increment and the last one after it,
            // e.g. the first row gets 0 and 1.
            Transform trans = poolDes.Create((index++).ToString(), m_desGrid.transform, Vector3.zero, index.ToString());

            trans.FindChild("Label").GetComponent<UILabel>().text = item.Replace("[vipenter]", string.Empty);

            // A [vipenter] marker is stripped from the text and instead turns on the row sprite
            // showing the template's VipIcon.
            bool haveSprite = item.Contains("[vipenter]");

            Utils.SetActive(trans.FindChild("Sprite"), haveSprite);

            if (haveSprite)
            {
                UISprite vipItemSprite = trans.FindChild("Sprite").GetComponent<UISprite>();
                vipItemSprite.spriteName = template.VipIcon;
                vipItemSprite.MakePixelPerfect();

            }
        }//end for each

        m_desGrid.Reposition();

    }

    void InitAwardCard(VipTemplate template)
    {
        awardDes.DestoryAll();



        for (int i = 0; i < template.AwardList.Count; i++)
        {
            Transform awardItem = awardDes.Create(i.ToString(), m_awardFrame, Vector3.zero);
            InitAward(awardItem, template.AwardList, i);
            InitPostion(template.AwardList.Count, awardItem, i);
        }
    }

    /// <summary>
    /// Fixed layouts for one to four awards; other counts get no position here. For three, integer
    /// division puts index 0 at (0, 50) and indices 1 and 2 at (75, -100) and (-75, -100); four
    /// form a 2x2 grid from (-75, 50) to (75, -100).
    /// </summary>
    void InitPostion(int count, Transform awardItem, int index)
    {
        if (count == 1)
        {
            awardItem.localPosition = new Vector3(0, -25, 0);
        }
        else if (count == 2)
        {
            awardItem.localPosition = new Vector3(-75 + index * 150, -25, 0);
        }
        else if (count == 3)
        {
            awardItem.localPosition = new Vector3((index + 1) / 2 * 75 - 150 * (index / 2), 50 - (index + 1) / 2 * 150, 0);
        }
        else if (count == 4)
        {
            awardItem.localPosition = new Vector3(-75 + index % 2 * 150, -150 * (index / 2) + 50, 0);
        }

    }

    void InitAward(Transform awardItem, List<Item> m_awradList, int index)
    {
        Item item = m_awradList[index];

        UISprite itemIcon = awardItem.FindChild("Icon").GetComponent<UISprite>();
        UILabel itemNum = awardItem.FindChild("Num").GetComponent<UILabel>();
        Utils.SetIcon(itemIcon, item,96);
        itemNum.text = Utils.FormartGoldNum(item.Num);
    }

    int SortByNameID(Transform a, Transform b)
    {
        return Utils.TryParseInt(b.name).CompareTo(Utils.TryParseInt(a.name));
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Starts one level above the player's, clamped to 1..Count-1, e.g. with 11 templates and
        // VIP 10 it stays at 10; the indexing assumes keys run without gaps up to Count-1.
        vipShowNow = Mathf.Clamp(m_player.VIP + 1, 1, TemplateMgr<VipTemplateMgr, VipTemplate>.Dic.Count - 1);  // VIP 等级字典表
        InitVipMessage();
        ResertVipCenterOnChild();
    }

    void DownVipLevel(GameObject go)
    {
        if (vipShowNow <= 1)
            return;

        // The bound is checked before the pre-decrement, so vipShowNow never drops below 1.
        VipTemplate template = TemplateMgr<VipTemplateMgr, VipTemplate>.Dic[--vipShowNow];

        ResertVipCenterOnChild();
        InitVipCard(template);
    }

    void UpVipLevel(GameObject go)
    {
        if (vipShowNow >= TemplateMgr<VipTemplateMgr, VipTemplate>.Dic.Count - 1)
            return;

        // The bound is checked before the pre-increment, so vipShowNow never passes Count-1.
        VipTemplate template = TemplateMgr<VipTemplateMgr, VipTemplate>.Dic[++vipShowNow];

        ResertVipCenterOnChild();
        InitVipCard(template);
    }

    void ResertVipCenterOnChild()
    {
        // Level 1 hides the down arrow, the last level hides the up arrow, and any level between
        // shows both.
        if (vipShowNow == 1)
        {
            m_upVipLevelButton.gameObject.SetActive(true);
            m_downVipLevelButton.gameObject.SetActive(false);
        }
        else if (vipShowNow == TemplateMgr<VipTemplateMgr, VipTemplate>.Dic.Count - 1)
        {
            m_upVipLevelButton.gameObject.SetActive(false);
            m_downVipLevelButton.gameObject.SetActive(true);
        }
        else
        {
            m_upVipLevelButton.gameObject.SetActive(true);
            m_downVipLevelButton.gameObject.SetActive(true);
        }
    }

    void OnOpenRechargeView(GameObject go)
    {
        // Hides this view before asking for the recharge view on its Gold tab.
        gameObject.SetActive(false);

        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Open_RechargeView, CHARGE_TYPE.Gold);
    }

    void InitVipMessage(object o = null)
    {
        if (!gameObject.activeInHierarchy)
            return;

        // At the last template level progress is shown full, with both labels at the current
        // level.
        if (m_player.VIP == TemplateMgr<VipTemplateMgr, VipTemplate>.Dic.Count - 1)
        {
            m_vipNow1.text = m_player.VIP.ToString();
            m_vipNext.text = m_player.VIP.ToString();
            m_needMoney.text = "TEXT_VIPSHOW_03";
            m_slider.value = 1;
        }
        else
        {
            m_vipNow1.text = (m_player.VIP + 1).ToString();
            m_vipNext.text = string.Format(Localization.Get("TEXT_CHARGESUCCESS_10"), m_player.VIP + 1);
            VipTemplate vt = TemplateMgr<VipTemplateMgr, VipTemplate>.Dic[m_player.VIP + 1];
            // Progress toward the next level, e.g. VipRmb 100 and VipExp 30 give a needed amount
            // of 70 and a slider value of (100 - 70) / 100 = 0.3.
            int needMoney = vt.VipRmb - m_player.VipExp;
            m_needMoney.text = string.Format(Localization.Get("TEXT_VIPSHOW_04"), needMoney);
            float num = Convert.ToSingle(vt.VipRmb - needMoney);
            m_slider.value = num / vt.VipRmb;
        }

        // The card follows vipShowNow rather than the player's level, so a progress refresh keeps
        // the level being browsed.
        VipTemplate template = TemplateMgr<VipTemplateMgr, VipTemplate>.Dic[vipShowNow];
        InitVipCard(template);
    }
}
