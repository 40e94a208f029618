/*
 * A two-way converter between the bullet item 4021 and nuclear energy. A toggle chooses the
 * direction, and the two panels swap sides to match it. The energy unit is read from a localized
 * string and multiplied by 10000 for both the balance check and the reward amount. While enabled,
 * a coroutine fades the arrow sprites in a repeating four-step pattern. Energy-change
 * notifications refresh the energy label, but only while the view is active.
 */
using UnityEngine;
using System.Collections;
using FrameWork;

public class UINuclearEnergyConvert : UIPopView
{
    [NguiBufField(new int[] { 0 })]
    Transform m_tfClose;
    [NguiBufField(new int[] { 1 })]
    Transform m_tfConvert;
    [NguiBufField(new int[] { 2 })]
    Transform m_tfBullet;
    [NguiBufField(new int[] { 3 })]
    Transform m_tfEnergy;
    [NguiBufField(new int[] { 4 })]
    Transform m_tfBulletBtn;
    [NguiBufField(new int[] { 5 })]
    Transform m_tfOneTitle;
    [NguiBufField(new int[] { 6 })]
    UIToggle m_tfEnergyBtn;
    [NguiBufField(new int[] { 7 })]
    UILabel m_labBulletNum;
    [NguiBufField(new int[] { 8 })]
    UILabel m_labEnergyNum;
    [NguiBufField(new int[] { 9 })]
    UILabel m_labTip;
    [NguiBufField(new int[] { 10 })]
    Transform m_tfArrow;
    [NguiBufField(new int[] { 11 })]
    Transform m_tfTwoTitle;
    [NguiBufField(new int[] { 12 })]
    UILabel m_labEnergyUnit;

    UISprite[] m_spArrow;

    /// <summary>
    /// Number of ten-thousands, parsed from localized text; shown with the 万 suffix and multiplied
    /// by 10000 wherever a real amount is needed.
    /// </summary>
    private int m_EnergyUnit;

	// Use this for initialization
	void Awake () {
        NguiBuf.Instance.DeSerilize(this, gameObject);
        m_EnergyUnit = Utils.TryParseInt(Localization.Get("TEXT_NUCLEARWAR_CONVERT_LABEL2"));
        m_labEnergyUnit.text = m_EnergyUnit + "万";

        Utils.OnClick(m_tfClose, OnClose, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        Utils.OnClickNoScale(m_tfBulletBtn, g => OnChange(false), EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        Utils.OnClickNoScale(m_tfEnergyBtn.transform, g => OnChange(true), EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        Utils.OnClick(m_tfConvert.transform, OnConvert, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        m_spArrow = m_tfArrow.GetComponentsInChildren<UISprite>();

        // Exactly one of the two title nodes is shown, depending on whether the version switch
        // enables bullet conversion.
        Utils.SetActive(m_tfOneTitle, !Singleton<VersionSwitch>.Instance().ShowNuclearWarBulletConvert);
        Utils.SetActive(m_tfTwoTitle, Singleton<VersionSwitch>.Instance().ShowNuclearWarBulletConvert);
        Utils.Register(UIGameMsgType.UINotify_Change_NuclearEnergy, this,OnChangeNuclearEnergy);
	}

    /// <summary>
    /// Resets the toggle to energy and restores the default layout before hiding, so the next open
    /// starts in the same state OnEnable sets up.
    /// </summary>
    public void OnClose(UnityEngine.Object obj)
    { 
        m_tfEnergyBtn.value= true;
        OnChange(true);
        Utils.SetActive(transform, false);
    }

    /// <summary>
    /// true puts the bullet panel on the left (-197) and energy on the right (197). The label gets
    /// a localization key as literal text.
    /// </summary>
    public void OnChange(bool IsBulletLeft)
    {
        m_tfBullet.localPosition = new Vector3(IsBulletLeft ? -197 : 197, 0);
        m_tfEnergy.localPosition = new Vector3(IsBulletLeft ? 197 : -197, 0);
        m_labTip.text = IsBulletLeft? "TEXT_NUCLEARWAR_TIP_2" : "TEXT_NUCLEARWAR_TIP_1";
    }

    /// <summary>
    /// The bullet-shortage case passes true and shows TIP_3; the energy-shortage case passes false
    /// and shows TIP_4.
    /// </summary>
    public void Create1Pop(bool IsBulletLeft)
    {
        PopObj pop = new PopObj();
        pop.Type = PopType.Button1PopView;
      
        pop.TextKey = IsBulletLeft ? "TEXT_NUCLEARWAR_TIP_3" : "TEXT_NUCLEARWAR_TIP_4";
        Singleton<UIPopsMgr>.Instance().CreatePop(pop);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        OnChange(true);
        OnChangeBulletAndEnergyNum();
        // Started on each enable. It ends when the GameObject is deactivated, which OnClose does.
        StartCoroutine(LoopArrow());
    }

    IEnumerator LoopArrow()
    {
        int index = 0;
        while (true)
        {
            // index cycles 0–3. Sprite 0 is skipped. Each other sprite s gets step (s - index)
            // wrapped by adding 4, and alpha (123 + 44*step)/255. With index 1, sprite 1 gets step
            // 0 (123/255) and sprite 4 gets step 3 (255/255), so the brightest arrow moves one
            // place every 0.2 s.
            index = index == 4? 0: index;
            Utils.ForEach(m_spArrow.Length, (s) =>
            {
                if (s == 0) { return; }
                int curTemp = s - index < 0 ? s + 4 - index : s - index;
                m_spArrow[s].color = new Color(1, 1, 1, (123 + 44 * curTemp) / 255f);
            });

            ++index;
            yield return new WaitForSeconds(0.2f);
        }
    }

    public void OnConvert(UnityEngine.Object obj)
     {
        OnChangeBulletAndEnergyNum();
        // Bullet-to-energy is the only path when the switch hides bullet conversion; otherwise the
        // toggle picks it. Needs at least one item 4021.
        if (!Singleton<VersionSwitch>.Instance().ShowNuclearWarBulletConvert || m_tfEnergyBtn.value)
        {
            if (Singleton<Bag>.Instance().GetItemNum(4021) < 1)
            {
                Create1Pop(true);
                return;
            }

            Singleton<NuclearWarMgr>.Instance().NuclearWarConvert(NuclearWarMgr.ConvertType.BulletToEnergy, (isConvertSuc) =>
            {
                if (isConvertSuc)
                {
                    OnChangeBulletAndEnergyNum();
                    System.Collections.Generic.List<Item> items = new System.Collections.Generic.List<Item>();
                    // The award popup shows item 1002 with the full amount, e.g. a unit of 5 shows
                    // 50000.
                    items.Add(new Item(1002, (int)(m_EnergyUnit * 10000)));
                    Singleton<UIPopsMgr>.Instance().CreateAwardPop(items);
                }
            });
        }
        else
        {
            // Energy-to-bullet needs at least unit*10000 energy; the cast to ulong matches the
            // type of NuclearEnergy.
            if (Singleton<GameMgr>.Instance().Self.NuclearEnergy < (ulong)(m_EnergyUnit * 10000L))
            {
                Create1Pop(false);
                return;
            }
            Singleton<NuclearWarMgr>.Instance().NuclearWarConvert(NuclearWarMgr.ConvertType.EnergyToBullet, (isConvertSuc) =>
            {
                if (isConvertSuc)
                {
                    OnChangeBulletAndEnergyNum();
                    System.Collections.Generic.List<Item> items = new System.Collections.Generic.List<Item>();
                    items.Add(new Item(4021, 1));
                    Singleton<UIPopsMgr>.Instance().CreateAwardPop(items);
                }
            });
        }
    }

    void OnChangeBulletAndEnergyNum()
    {
        m_labBulletNum.text = Singleton<Bag>.Instance().GetItemNum(4021).ToString();
        OnChangeNuclearEnergy();
    }

    void OnChangeNuclearEnergy(object obj = null)
    {
        if (!transform.gameObject.activeInHierarchy)
            return;
        // Energy above 9999999999 is shown as 9999999999.
        m_labEnergyNum.text = Singleton<GameMgr>.Instance().Self.NuclearEnergy > 9999999999 ? Utils.FormartGoldNum(9999999999).ToString() : Utils.FormartGoldNum(Singleton<GameMgr>.Instance().Self.NuclearEnergy)+"";
    }
}
