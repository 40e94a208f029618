/*
 * Displays one gun equipment entry: its name, its level out of the maximum, its star count, an
 * ownership state button, its skill, a preview clone of the gun prefab, and a marker when the gun
 * can be levelled or forged. InitEquipment stores the Equipment and SetInfo draws it. SetInfo runs
 * again on OnEnable and on every UINotify_Change_Info message while the entry is active, but the
 * isInit flag limits star creation and the gun preview to the first call. The state button buys
 * the gun, equips it or opens the activity view depending on EquipmentState. Tapping the skill
 * info or the gun preview opens the forge view for this gun and closes the equipment list.
 */
using UnityEngine;
using FrameWork;

/// <summary>
/// 装备列表  单个装备
/// </summary>
public class UIEquipmentItem : MonoBehaviour {

    private Equipment m_equipment;

    /// <summary>
    /// Set at the end of the first SetInfo. After that, SetStar and SetGunPref return at once, so
    /// an entry keeps the stars and preview built for its first equipment.
    /// </summary>
    private bool isInit = false;

    private UIGrid m_stars;
    private UILabel m_name;
    private UILabel m_Level;
    private Transform m_button;
    private Transform m_equipped;
    private Transform m_gunParent;

    /// <summary>
    /// Prefab instantiated once for each missing star in SetStar.
    /// </summary>
    public GameObject m_starPref;

    private UISprite mUISpriteSkillInfo;
    //技能等级
    private UILabel mUILabelSkillLevel;

    private UISprite mUISpriteSkillIcon;

    private UISprite mUISpriteSkillLock;
    //技能消耗
    private UILabel mUILabelSkillRate;
    //私人技能名称
    private UILabel mUILabelSkillName;

    void Awake()
    {
        m_stars = transform.FindChild("Stars").GetComponent<UIGrid>();
        m_name = transform.FindChild("Name").GetComponent<UILabel>();
        m_gunParent = transform.FindChild("EquipmentPref");
        m_button = transform.FindChild("Button");
        m_equipped = transform.FindChild("Equipped");
        m_Level = transform.FindChild("Level").GetComponent<UILabel>();

        mUISpriteSkillInfo =  transform.FindChild("Skill/PriSkillInfo").GetComponent<UISprite>();
        mUILabelSkillLevel = transform.FindChild("Skill/PriSkillLevel").GetComponent<UILabel>();
        mUISpriteSkillIcon = transform.FindChild("Skill/PriSkillIcon").GetComponent<UISprite>();
        mUISpriteSkillLock = transform.FindChild("Skill/PriSkillIcon/PriSkillLock").GetComponent<UISprite>();
        mUILabelSkillRate = transform.FindChild("Skill/PriSkillRate").GetComponent<UILabel>();
        mUILabelSkillName = transform.FindChild("Skill/PriSkillName").GetComponent<UILabel>();
        mNew = transform.FindChild("Skill/PriSkillInfo/new");

        // The info-change message drives OnChangeInfo, which redraws from the stored equipment.
        Utils.Register(UIGameMsgType.UINotify_Change_Info,this,OnChangeInfo);
        Listener();
    }

    void OnEnable()
    {
        // Before InitEquipment has run, m_equipment is null and enabling draws nothing.
        if(m_equipment != null)
            SetInfo(m_equipment);
    }

	private void Listener()
	{
		// The state button is wired through UIEventListener directly, so unlike the skill info no
		// music type is attached to it.
		UIEventListener.Get(m_button.gameObject).onClick = OnOpration;
		Utils.OnClick(mUISpriteSkillInfo.transform, OpenEuqipDetail,EN_MUSIC_TYPE.MUSIC_001_BUTTON);
	}

    private void OnChangeInfo(System.Object obj)
    {

        // Refreshes only while the entry is visible in the hierarchy; OnEnable redraws it when it
        // becomes visible again.
        if (!transform.gameObject.activeInHierarchy)
            return;

        SetInfo(m_equipment);
    }

	private void OpenEuqipDetail(GameObject go)
	{
		//装备详情
		Utils.Notify(UIGameMsgType.UINotigy_Open_Forge_View,m_equipment.GunTemplate.ID);
		Utils.Notify(UIGameMsgType.UINotify_Equipment_View, false);
	}

    private void OnOpration(object bt)
    {

        // The NotHave state buys the gun, except that guns whose gunPrefId is 3 open the activity
        // view instead.
        if (m_equipment.EquipmentState == EquipmentState.NotHave)
        {

            if (m_equipment.GunTemplate.gunPrefId == 3)
            {
                Utils.Notify(UIGameMsgType.UINotify_OPen_Avtivity_View, null);
                return;
            }

            // The purchase callback's first argument is an int state value, cast back to
            // EquipmentState to update the button.
            Singleton<Equipments>.Instance().BuyEquipment(m_equipment.GunTemplate.ID, delegate(object[] st)
            {
                SetState((EquipmentState)((int)(st[0])));
            });
        }
        else if (m_equipment.EquipmentState == EquipmentState.AlreadyHava)
        {
            // An owned but unequipped gun is equipped. The Equipped state has no action.
            Singleton<Equipments>.Instance().ChangeEquipment(m_equipment.GunTemplate.ID);
        }
    }

    public void InitEquipment(Equipment eq)
    {
        // A null equipment destroys this entry's GameObject immediately instead of drawing it.
        if (eq == null)
        {
            DestroyImmediate(gameObject);
            return;
        }
        m_equipment = eq;
        SetInfo(eq);
    }

    private void SetInfo(Equipment eq)
    {
        m_name.text = eq.IemTemplate.Name;
		
		// Shows the current and maximum level, e.g. level 3 of 10 reads "3/10".
		m_Level.text = eq.EquipmentLevel.ToString()+"/"+eq.GunTemplate.maxLevel;
        SetStar(eq.GunTemplate.star);
        SetState(eq.EquipmentState);
        SetSkill(eq);
        SetGunPref(eq.GunTemplate.gunPath);
        setNews(eq);
        isInit = true;
    }
    private Transform mNew = null;
    private void setNews(Equipment eq)
    {
        // The marker is hidden only when the result is NOT_LEVELUPANDFORGE and shown for any other
        // result.
        if (Singleton<Equipments>.Instance().EuipmentCanLevelUpOrForge(eq) == EquipmentStates.NOT_LEVELUPANDFORGE)
            Utils.SetActive(mNew, false);
        else
            Utils.SetActive(mNew, true);
    }
    private void SetSkill(Equipment eq)
    {
        mUILabelSkillLevel.text = eq.SKill.level.ToString();
        mUISpriteSkillIcon.spriteName = eq.SKill.skillIcon;
        // The lock shows while the skill's unlockLevel is above the equipment level. With
        // unlockLevel 5, level 3 shows it and level 5 hides it.
        Utils.SetActive(mUISpriteSkillLock, eq.SKill.unlockLevel > eq.EquipmentLevel);
        mUILabelSkillRate.text = eq.SKill.skillBet.ToString();//cost
        mUILabelSkillName.text = eq.SKill.name;
    }

    private void SetGunPref(string path)
    {
        if (isInit)
            return;
        // Clones the prefab at path under m_gunParent. The UIBarrel component is destroyed at
        // once, and the plus and minus children and any rage slider are hidden, leaving only the
        // gun shown and clickable.
        Transform temp = Utils.Clone<Transform>(ResLoadManager<EN_PREFAB_TYPE, Transform>.Create(path), m_gunParent, Vector3.zero);
        DestroyImmediate(temp.GetComponent<UIBarrel>());
		Utils.OnClick(temp.transform, OpenEuqipDetail,EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        temp.localScale = Vector3.one * 0.9f;
        Utils.SetActive(temp, true);
        Utils.SetActive(temp.FindChild("PlussGun"), false);
        Utils.SetActive(temp.FindChild("RedusGun"), false);
        // Not every gun prefab has a rage slider, so it is hidden only if one is found.
        if (temp.GetComponentInChildren<UIRageSkillSlider>())
        {
            Utils.SetActive(temp.GetComponentInChildren<UIRageSkillSlider>(), false);
        }
    }

    private void SetState(EquipmentState state)
    {
        // The Equipped marker is tied directly to the state.
        m_equipped.gameObject.SetActive(state == EquipmentState.Equipped);

        // Walks every enum value from NotHave through Equipped. It expects a child under m_button
        // named after each value, and only the child matching the current state stays active.
        for (EquipmentState st = EquipmentState.NotHave; st <= EquipmentState.Equipped; st++)
        {
            if (st == state)
            {
                Transform child = m_button.FindChild(st.ToString());

                child.gameObject.SetActive(true);
                if (state == EquipmentState.Equipped)
                {
                    // Equipped and AlreadyHava show their localized state name; NotHave shows the
                    // template's approach text instead.
                    child.FindChild("State").GetComponent<UILabel>().text = Localization.Get(state.ToString());
                }
                else if (state == EquipmentState.AlreadyHava)
                {
                    child.FindChild("State").GetComponent<UILabel>().text = Localization.Get(state.ToString());
                }
                else
                {
                    child.FindChild("State").GetComponent<UILabel>().text = m_equipment.GunTemplate.approach;
                }
            }
            else
            {
                m_button.FindChild(st.ToString()).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 设置星级数量
    /// </summary>
    /// <param name="level"></param>
    private void SetStar(int level)
    {
        if (isInit)
            return;
        // The loop starts from the existing child count, so only missing stars are added. Two
        // existing stars with level 5 adds three, and extra stars are never removed.
        for (int i = m_stars.GetChildList().Count; i < level; i++)
        {
            GameObject obj = GameObject.Instantiate(m_starPref) as GameObject;
            obj.transform.parent = m_stars.transform;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
        }
        // The grid lays out the new stars on its next update.
        m_stars.repositionNow = true;
    }

}
