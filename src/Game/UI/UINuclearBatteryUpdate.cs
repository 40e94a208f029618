/*
 * Lists every nuclear gun level as an upgrade item in a scrolling grid and shows the count of item
 * 4206. Each time the view is enabled, InitView rebuilds the pool of UIBatteryUpdateItem entries
 * and scrolls so the current gun level is near view. A level-up notification refreshes only the
 * count label. The go-to-war button closes the view while already playing, and otherwise asks
 * NuclearWarMgr to sit down.
 */
using System;
using UnityEngine;
using FrameWork;

public class UINuclearBatteryUpdate : UIPopView
{
    [NguiBufField(new int[] { 0 })]
    UILabel m_labStoneNum;
    [NguiBufField(new int[] { 1 })]
    Transform m_tfGoWar;
    [NguiBufField(new int[] { 2 })]
    private UIGrid m_paoGrid;
    [NguiBufField(new int[] { 3 })]
    private Transform m_tfPaoItem;
    [NguiBufField(new int[] { 4 })]
    Transform m_tfClose;
    [NguiBufField(new int[] { 5 })]
    private UIScrollView m_Scrollview;

    Utils.SimplePool<UIBatteryUpdateItem> m_NuclearUpdatePool;
    void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);

        // m_tfPaoItem is the template the pool clones for each grid entry.
        m_NuclearUpdatePool = new Utils.SimplePool<UIBatteryUpdateItem>(m_tfPaoItem);

        // The entries are named by level number, so the custom sort compares names as integers:
        // "10" comes after "9" instead of between "1" and "2".
        m_paoGrid.sorting = UIGrid.Sorting.Custom;
        m_paoGrid.onCustomSort = SortNuclearUpdateRank;

        Utils.OnClick(m_tfClose, (go) =>
        {
            gameObject.SetActive(false);
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        Utils.OnClick(m_tfGoWar, OnGoNuclearRoom, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.Register(UIGameMsgType.UINotify_On_NuclearGunLevelUp, this, OnChange);
    }

    int SortNuclearUpdateRank(Transform a, Transform b)
    {
        return Utils.TryParseInt(a.name).CompareTo(Utils.TryParseInt(b.name));
    }

    void OnChange(object obj)
    {
        m_labStoneNum.text = Singleton<Bag>.Instance().GetItemNum(4206).ToString();
    }

    private void OnGoNuclearRoom(UnityEngine.Object obj)
    {
        if (Singleton<GameMgr>.Instance().IsPlaying)//如果在核弹场 则只是关闭
        {
            gameObject.SetActive(false);
            return;
        }

        Singleton<NuclearWarMgr>.Instance().RequestSitdown();
    }


    protected override void OnEnable()
    {
        base.OnEnable();
        m_Scrollview.ResetPosition();
        InitView();
    }

    public void InitView()
    { 
        m_labStoneNum.text = Singleton<Bag>.Instance().GetItemNum(4206).ToString();


        // Clears earlier entries before recreating one per template, so re-enabling does not
        // duplicate rows.
        m_NuclearUpdatePool.DestoryAll();

        // Levels are treated as 1-based template ids from 1 to the dictionary count inclusive.
        for (int i = 1; i < TemplateMgr<NuclearGunTemplateMgr, NuclearGunTemplate>.Dic.GetTotalDic.Count+1; i++)
        {
            UIBatteryUpdateItem obj = m_NuclearUpdatePool.Create(i + "", m_paoGrid.transform, Vector3.zero, i + "");
            NuclearGunTemplate template = TemplateMgr<NuclearGunTemplateMgr, NuclearGunTemplate>.Dic[i];
            obj.InitView(template, i > Singleton<NuclearWarMgr>.Instance().GunLevel ? NuclearPaoStatus.Locked : NuclearPaoStatus.UnLock);
        }

        m_paoGrid.Reposition();
        m_Scrollview.ResetPosition();
        // Above level 2, the scroll view content shifts left by 195 per level past the first,
        // capped at level 24; clipOffset shifts the same amount the other way to keep the clip
        // area in place. Level 5 gives -780 and 780; level 30 gives -4485 and 4485.
        m_Scrollview.transform.localPosition = new Vector3(Singleton<NuclearWarMgr>.Instance().GunLevel >2 ? -195 * ((Singleton<NuclearWarMgr>.Instance().GunLevel > 24 ? 24 : Singleton<NuclearWarMgr>.Instance().GunLevel) - 1) : 0, -26, 0);

        m_Scrollview.panel.clipOffset = new Vector3(Singleton<NuclearWarMgr>.Instance().GunLevel > 2 ? 195 * ((Singleton<NuclearWarMgr>.Instance().GunLevel > 24 ? 24 : Singleton<NuclearWarMgr>.Instance().GunLevel) - 1) : 0, 0, 0);
    }

}
