/*
 * One row of the gun upgrade list. It shows a level's power multiplier and either the stones
 * needed or a locked panel. Clicking an upgradable row adds up the item 4206 cost of every level
 * from the current gun level up to this row. If the bag holds too few it shows a notice; otherwise
 * it asks for confirmation and sends the upgrade request through NuclearWarMgr. Every row also
 * refreshes itself on gun level-up notifications.
 */
using UnityEngine;
using FrameWork;

public class UIBatteryUpdateItem : MonoBehaviour
{
    [NguiBufField(new int[] { 0 })]
    private UILabel m_labPowerRage;
    [NguiBufField(new int[] { 1 })]
    private UILabel m_labStoneNum;
    [NguiBufField(new int[] { 2 })]
    private Transform m_tfUnLock;
    [NguiBufField(new int[] { 3 })]
    private Transform m_tfLocked;

    private NuclearPaoStatus curStatus;
    private NuclearGunTemplate curNuclearGunTemplate;
    private void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);
        Utils.Register(UIGameMsgType.UINotify_On_NuclearGunLevelUp, this, ChangeView);
    }

    /// <summary>
    /// Stores the template that ChangeView and OnUpdataPao read; this must run before any level-up
    /// notification reaches the row.
    /// </summary>
    public void InitView(NuclearGunTemplate nuclearGun, NuclearPaoStatus status = NuclearPaoStatus.UnLock)
    {
        curNuclearGunTemplate = nuclearGun;
        m_labPowerRage.text = curNuclearGunTemplate.PowerMultiply.ToString();
        ChangeView();
    }

    public void ChangeView(object obj = null)
    {
        // Levels at or below the current gun level, and levels with no stone cost, get the Locked
        // status. Only the other rows show a stone count and respond to clicks.
        if (curNuclearGunTemplate.TemplateId <= Singleton<NuclearWarMgr>.Instance().GunLevel || curNuclearGunTemplate.StrongStoneNum == 0)
        {
            curStatus = NuclearPaoStatus.Locked;
        }
        else
        {
            curStatus = NuclearPaoStatus.UnLock;
            m_labStoneNum.text = curNuclearGunTemplate.StrongStoneNum.ToString();
        }

        Utils.SetActive(m_tfUnLock, curStatus == NuclearPaoStatus.UnLock);
        Utils.SetActive(m_tfLocked, curStatus == NuclearPaoStatus.Locked);
        // The click handler is set again on every refresh, not only once in Awake.
        Utils.OnClickNoScale(transform, OnUpdataPao, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    /// <summary>
    /// Adds StrongStoneNum for levels nsmall+1 through nLarge. From level 3 to level 5, it adds the
    /// costs of levels 4 and 5. It returns 0 when nLarge ≤ nsmall.
    /// </summary>
    public int GetNeedStoneNum(int nsmall, int nLarge)
    {
        int large = nsmall;
        int small = nLarge;
        int nStoneNum = 0;
        for (int i = large + 1; i <= small; i++)
        {
            nStoneNum += TemplateMgr<NuclearGunTemplateMgr, NuclearGunTemplate>.Dic[i].StrongStoneNum;
        }
        return nStoneNum;
    }


    void OnUpdataPao(UnityEngine.Object obj)
    {
        if (curStatus == NuclearPaoStatus.UnLock)
        { 
            // The cost covers every level between the current gun level and this row, so clicking
            // a row several levels ahead upgrades straight to it.
            int _curNeedNum = GetNeedStoneNum(Singleton<NuclearWarMgr>.Instance().GunLevel, curNuclearGunTemplate.TemplateId);
            if (Singleton<Bag>.Instance().GetItemNum(4206) < _curNeedNum)
            {
                PopObj pop = new PopObj();
                pop.Type = PopType.Button1PopView;
                pop.TextKey = "TEXT_NUCLEARWAR_TIP_7";
                Singleton<UIPopsMgr>.Instance().CreatePop(pop);
            }
            else
            {
                PopObj pop = new PopObj();
                pop.Type = PopType.Button2PopView;
                pop.TextKey = string.Format(Localization.Get("TEXT_NUCLEARWAR_TIP_5"), _curNeedNum, curNuclearGunTemplate.PowerMultiply);
                pop.CallBack = (o) =>
                    {
                        // The request body maps item id 4206 (as a string key) to the number of
                        // stones spent.
                        SimpleJson.JsonObject json = new SimpleJson.JsonObject();
                        json[4206 + ""] = _curNeedNum;
                        Singleton<NuclearWarMgr>.Instance().NuclearWarUpdate(Singleton<NuclearWarMgr>.Instance().GunLevel, curNuclearGunTemplate.TemplateId, json, (isSuc) =>
                        {
                            Singleton<UIPopsMgr>.Instance().CreateNormalPop(string.Format(Localization.Get("TEXT_NUCLEARWAR_TIP_6"), curNuclearGunTemplate.PowerMultiply));
                            // The row then shows the upgrade notice and redraws itself as Locked.
                            curStatus = NuclearPaoStatus.Locked;
                            ChangeView();
                        });
                    };
                Singleton<UIPopsMgr>.Instance().CreatePop(pop);
            }
        }
    }
}
