/*
 * Drives the rage-skill popup: a grid of pooled skill entries, a detail panel for the selected
 * skill, and upgrade and equip buttons. Awake binds the serialized widgets, builds the star array
 * and subscribes FreshSkill to the refresh message. Init then fills the grid through CreatSkill
 * and can start a three-step guide first. ShowSkillMsg is the central renderer: it looks up the
 * template for a type and level and stores it in m_rageSkill, and Install, UpStar and the material
 * tooltip all work from that stored state. Guide progress is kept in GuideIndex and GuideLastTime,
 * and one-time tutorials are recorded through RageGuideMgr under the player's uid.
 */
using UnityEngine;
using Holoville.HOTween;
using System;
using System.Collections.Generic;
using SimpleJson;
using FrameWork;

public class UIRageSkill : UIPopView
{

    /// <summary>
    /// Pool of per-skill grid entries cloned from m_RageSingleSkill; CreatSkill uses the skill
    /// type's string name as the key both to create an entry and to look it up again.
    /// </summary>
    private Utils.SimplePool<UIRageSingleSkill> m_pool_RageSingleSkill;

    /// <summary>
    /// Each NguiBufField index selects the slot that NguiBuf.DeSerilize assigns to the field in
    /// Awake.
    /// </summary>
    [NguiBufField(0)]
    private UILabel m_firstTitle;

    [NguiBufField(1)]
    private UIGrid m_skillShowGrid;

    [NguiBufField(2)]
    private UILabel m_skillName;


    [NguiBufField(3)]
    private Transform m_Stars;

    [NguiBufField(4)]
    private UISprite m_MaterialIcon;

    [NguiBufField(5)]
    private UISlider m_slider;

    [NguiBufField(6)]
    private UISprite m_UpButton;
    [NguiBufField(7)]
    private UILabel m_PropLabel;
    [NguiBufField(8)]
    private UILabel m_EnergyLabel;


    [NguiBufField(9)]
    private Transform m_Buttons;
    [NguiBufField(10)]
    private Transform m_Button1;
    [NguiBufField(11)]
    private Transform m_Button2;
    [NguiBufField(12)]
    private UILabel m_Button3;
    [NguiBufField(13)]
    private UILabel m_SkillDes;
    [NguiBufField(14)]
    private Transform m_BackButton;
    [NguiBufField(15)]
    private Transform m_RageSingleSkill;
    [NguiBufField(16)]
    private UILabel m_SliderLabel;
    [NguiBufField(17)]
    private UILabel m_upLabel;
    [NguiBufField(18)]
    private UISprite m_SkillIcon;
    [NguiBufField(19)]
    private UILabel m_RangeLabel;
    [NguiBufField(20)]
    private UILabel m_LastTimeLabel;
    [NguiBufField(21)]
    private Transform m_Effect;
    [NguiBufField(22)]
    private Transform m_desButton;
    [NguiBufField(23)]
    private Transform m_DesView;
    [NguiBufField(24)]
    private Transform m_DesViewCancel;
    [NguiBufField(25)]
    private UILabel m_DesLabel;
    [NguiBufField(26)]
    private Transform m_Guide;
    [NguiBufField(27)]
    private Transform m_GuideHint1;
    [NguiBufField(28)]
    private Transform m_GuideHint2;
    [NguiBufField(29)]
    private Transform m_GuideHint3;
    [NguiBufField(30)]
    private Transform m_GuideBox;
    //升星引导
    [NguiBufField(31)]
	private Transform m_UpStarGuide;

    /// <summary>
    /// Star widgets are the children of m_Stars' first child; ShowSkillMsg lights the first level
    /// of them.
    /// </summary>
    private Transform[] m_starsTF;

    /// <summary>
    /// Template shown in the detail panel. It is null until ShowSkillMsg finds one; while it is
    /// null, Install does nothing and UpStar shows a notice.
    /// </summary>
    private RageSkillTemplate m_rageSkill;

    private EN_RAGESKILL_TYPE m_type;

    private int m_level;

    private int m_energy;

    private SinglRageSkill m_SelfSkill;
    /// <summary>
    /// True when Init received a non-null argument; it is passed to every grid entry and makes
    /// OnBackEvent try the in-room rage guide.
    /// </summary>
    private bool m_isGuide;
    /// <summary>
    /// Time of the last guide step, which PlayGuide uses to ignore taps less than 0.5 seconds
    /// apart.
    /// </summary>
    private float GuideLastTime;
    /// <summary>
    /// Item template id of the upgrade material, read by ShowTips when the material icon is
    /// pressed.
    /// </summary>
    private int m_itemId;
    private void Awake()
    {
        // Binding runs first because every later line in Awake reads the deserialized fields.
        NguiBuf.Instance.DeSerilize(this, this.gameObject);
        m_pool_RageSingleSkill = new Utils.SimplePool<UIRageSingleSkill>(m_RageSingleSkill);

        m_starsTF = new Transform[m_Stars.GetChild(0).childCount];
        for (int i = 0; i < m_Stars.GetChild(0).childCount; i++)
        {
            m_starsTF[i] = m_Stars.GetChild(0).GetChild(i);
            Utils.SetActive(m_starsTF[i], false);
        }
        UIListener();
        // Any refresh broadcast that carries a SinglRageSkill redraws the detail panel through
        // FreshSkill.
        Utils.Register(UIGameMsgType.UINotify_Refresh_RageSkill, this, FreshSkill);

        // Both guides start hidden; within this class only Guide and UpstarGuide show them again.
        Utils.SetActive(m_Guide, false);
        Utils.SetActive(m_UpStarGuide, false);
    }

    public void Init(object obj)
    {
        // Any non-null argument turns on guide mode, and it must be a boxed int, because Guide
        // unboxes it to int before casting to EN_RAGESKILL_TYPE.
        m_isGuide = obj != null ? true : false;

        Utils.SetActive(m_Effect, false);
        if (m_isGuide)
        {
            // Guide runs before CreatSkill, so it can only place the hint against grid children
            // that already exist at this moment.
            Guide((EN_RAGESKILL_TYPE)((int)obj));
        }
        CreatSkill();
    }

    private void UIListener()
    {
        Utils.OnClick(m_UpButton.transform, UpStar);

        Utils.OnClick(m_Button1, Install);

        Utils.OnClick(m_BackButton, OnBackEvent);

        Utils.OnClick(m_desButton, DesView);

        Utils.OnClick(m_DesViewCancel, (o) => { Utils.SetActive(m_DesView, false); });

        Utils.OnClick(m_GuideBox, (o) =>
        {
            PlayGuide(GuideIndex);
        });

        // Press shows the item tooltip and release removes it, so the tooltip stays up only while
        // the icon is held.
        UIEventListener.Get(m_MaterialIcon.gameObject).onPress = ShowTips;
    }

    private void ShowTips(GameObject go, bool b)
    {
        if (b)
        {
            // The tooltip opens only for an id found in the item templates, while release destroys
            // the popup in every case.
            if (FrameWork.TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic.CheckID(m_itemId))
            {
                MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UIITEMPOP).GetComponent<UIItemPop>().Set(m_itemId);
            }
        }
        else
        {
            MonoSingleton<UIMgr>.Instance().DestoryUI(EN_UI_TYPE.UIITEMPOP);
        }
    }

    private void FreshSkill(object obj)
    {
        // A null payload leaves the panel unchanged; the guide's last step sends the equipped
        // skill, which can be null.
        SinglRageSkill skill = obj == null ? null : (SinglRageSkill)obj;
        if (skill != null)
        {
            // isFirstGuide stays false here, so an equipped skill gets the equipped-state button.
            ShowSkillMsg(skill.type, skill.level, skill.energy, skill.unLock);
        }
    }

    private void Install(GameObject go)
    {
        if (m_rageSkill != null)
        {
            Singleton<RageSkillMgr>.Instance().ChangeSkill(m_rageSkill.Type, m_rageSkill.level, null);
        }
    }
    private void UpStar(GameObject go)
    {
        if (m_rageSkill != null)
        {
            // When the manager invokes the callback, every particle system under m_Effect is
            // played, the forge popup opens for this template, and the up-star hint is hidden if
            // it is showing.
            Singleton<RageSkillMgr>.Instance().UpgradeSkill(m_rageSkill.Type, m_rageSkill.level,
                () =>
                {
                    Utils.SetActive(m_Effect, true);

                    // EffectList is rebuilt from m_Effect on each upgrade, so it always matches
                    // the current children.
                    EffectList = Utils.GetAllComponents<ParticleSystem>(m_Effect);
                    EffectList.ForEach((e) => { e.Play(); });

                    GameObject forge = MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.FORGEPOP);
                    forge.GetComponent<ForgePopView>().InitRageView(m_rageSkill);
                    if (m_UpStarGuide.gameObject.activeInHierarchy)
                    {
                        Utils.SetActive(m_UpStarGuide, false);
                    }
                });
        }
        else
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_RAGESKILL_016");
        }
    }

    private void DesView(GameObject go)
    {
        Utils.SetActive(m_DesView, true);
        m_DesLabel.text = Localization.Get("Skill_Rankexplain_Content001");

        // Resetting the parent scroll view puts the newly assigned text back at its start.
        m_DesLabel.parent.GetComponent<UIScrollView>().ResetPosition();
    }

    private void CreatSkill()
    {
        // Renders the default type at level 1 as locked before any grid entry is created.
        ShowSkillMsg(EN_RAGESKILL_TYPE.KUANG_NU_FEI_DAN);
       
        foreach (EN_RAGESKILL_TYPE type in Singleton<RageSkillMgr>.Instance().rageSkills)
        {
            SinglRageSkill skill = Singleton<RageSkillMgr>.Instance().Get(type);

            if (skill != null)
            {
                // Entries are created only for types the manager returns a skill for; the type
                // string is the pool key used again in the second pass.
                m_pool_RageSingleSkill.Create(skill.type.ToString(), m_skillShowGrid.transform, new Vector3(0, 0, 0), skill.type.ToString());
            }
        }
        // Layout and toggle refresh run after all entries exist, so both include every new entry
        // before the entries are initialized.
        m_skillShowGrid.Reposition();

        m_skillShowGrid.GetComponent<UIBetterToggleGroup>().RefreshToggle();

        foreach (EN_RAGESKILL_TYPE type in Singleton<RageSkillMgr>.Instance().rageSkills)
        {
            SinglRageSkill skill = Singleton<RageSkillMgr>.Instance().Get(type);
            if (skill != null)
            {
                // The same null check as the first pass guarantees every key looked up here was
                // created above.
                m_pool_RageSingleSkill[skill.type.ToString()].Init(skill.type, skill.level, skill.energy, skill.unLock,m_isGuide,false);
            }
        }
    }

    /// <summary>
    /// Draws the detail panel for one type and level and stores the template for the action
    /// buttons; if no template exists for the key, nothing on the panel changes.
    /// </summary>
    public void ShowSkillMsg(EN_RAGESKILL_TYPE type = EN_RAGESKILL_TYPE.KUANG_NU_FEI_DAN, int level = 1, float energy = 0, bool unLock = false,bool isFirstGuide = false)
    {
        // The template key is the type's enum value plus the level; for example, a type valued 100
        // at level 2 reads entry 102.
        m_rageSkill = FrameWork.TemplateMgr<RageSkillTemplateMgr, RageSkillTemplate>.Dic[(int)type + level];
        if (m_rageSkill != null)
        {
            m_skillName.text = m_rageSkill.Name;

            // All stars are cleared first, so moving to a lower level does not keep stars from a
            // higher one.
            for (int i = 0; i < m_Stars.GetChild(0).childCount; i++)
            {
                Utils.SetActive(m_starsTF[i], false);
            }
            for (int i = 0; i < level; i++)
            {
                Utils.SetActive(m_starsTF[i], true);
            }


            m_SkillIcon.spriteName = m_rageSkill.SkillIcon;
            // Below the max level the slider compares the owned amount with the required material;
            // at max level the slider is full and the max-level text is shown.
            if (level != m_rageSkill.MaxLevel)
            {
                int num;
                // Consume id 1001 reads the player's Money and 2001 the Diamond balance; any other
                // id counts items in the bag.
                if (m_rageSkill.UpGradeConsume.ItemTemplateId == 1001.TryParseInt())
                {
                    num = (int)Singleton<GameMgr>.Instance().Self.Money;
                }
                else if (m_rageSkill.UpGradeConsume.ItemTemplateId == 2001.TryParseInt())
                {
                    num = (int)Singleton<GameMgr>.Instance().Self.Diamond;
                }
                else
                {
                    num = Singleton<Bag>.Instance().GetItemNum(m_rageSkill.UpGradeConsume.ItemTemplateId);
                }
                // Fill is owned over required: owning 30 of a required 60 gives 0.5 and the label
                // "30/60".
                m_slider.value = (float)num / (float)m_rageSkill.UpGradeConsume.Num;
                m_SliderLabel.text = string.Format("{0}/{1}", num, m_rageSkill.UpGradeConsume.Num);
                m_itemId = m_rageSkill.UpGradeConsume.ItemTemplateId;
                m_upLabel.text = "TEXT_RAGESKILL_008";
                // When the player is short of the material, the up label and button turn gray;
                // otherwise they take the active colors and the one-time up-star guide may appear.
                if (num < m_rageSkill.UpGradeConsume.Num)
                {
                    Utils.SetActive(m_MaterialIcon, true);
                    Utils.SetIcon(m_MaterialIcon, m_rageSkill.UpGradeConsume);
                    m_upLabel.color = Define.Gray;
                    m_UpButton.color = Define.Gray;
                }
                else
                {
                    Utils.SetActive(m_MaterialIcon, true);
                    Utils.SetIcon(m_MaterialIcon, m_rageSkill.UpGradeConsume);
                    m_upLabel.color = new Color32(1, 99, 30, 255);
                    m_UpButton.color = Color.white;
                    UpstarGuide();
                }
            }
            else
            {
                Utils.SetActive(m_MaterialIcon, false);
                m_slider.value = 1;
                m_SliderLabel.text = "TEXT_RAGESKILL_017";
                m_upLabel.text = "TEXT_RAGESKILL_017";
            }
            m_PropLabel.text = m_rageSkill.SkillParam.TryParsePerCent();
            // The property row is hidden when SkillParam is zero.
            Utils.SetActive(m_PropLabel.transform.parent, m_rageSkill.SkillParam != 0);
            m_EnergyLabel.text = m_rageSkill.Energy.ToString();
            m_RangeLabel.text = m_rageSkill.BulletRange.ToString();
            m_LastTimeLabel.text = m_rageSkill.SkillLastTime.ToString();
            m_SkillDes.text = m_rageSkill.SkillDes;

            m_SelfSkill = Singleton<GameMgr>.Instance().Self.CurRageSkill;
            if (unLock)
            {
                Utils.SetActive(m_Buttons, true);
                // The equipped type shows m_Button2 unless isFirstGuide forces m_Button1, the
                // install button; every other unlocked type gets m_Button1.
                if (m_SelfSkill != null && m_SelfSkill.type == type && !isFirstGuide)
                {

                    ShowButton(m_Button2);
                }
                else
                {
                    ShowButton(m_Button1);
                }
            }
            else
            {
                // Locked skills hide the button group and show m_Button3, filled with the
                // template's unlock level.
                Utils.SetActive(m_Buttons, false);
                ShowButton(m_Button3.transform);
                m_Button3.text = string.Format(Localization.Get("TEXT_RAGESKILL_009"), m_rageSkill.UnlockLevel);
            }
        }
    }

    private void ShowButton(Transform button)
    {
        // All three are hidden before one is shown, and every caller passes one of them, so
        // exactly one action button is visible afterwards.
        Utils.SetActive(m_Button1, false);
        Utils.SetActive(m_Button2, false);
        Utils.SetActive(m_Button3, false);

        Utils.SetActive(button, true);
    }

    protected override void OnBackEvent(object obj)
    {
        // In guide mode, closing the view may start the in-room rage guide before the normal back
        // handling runs.
        if (m_isGuide)
        {
            PlayRageGuide();
        }
        base.OnBackEvent(obj);
    }

    /// <summary>
    /// 25次怒气引导
    /// </summary>
    private void PlayRageGuide()
    {
        // Runs only while the player is in a regular room, is playing, and has a skill equipped.
        if (Singleton<GameMgr>.Instance().IsInRegularRooms && Singleton<GameMgr>.Instance().IsPlaying && Singleton<GameMgr>.Instance().Self.CurRageSkill != null)
        {
            string guideName = "rageGuide_scenes";
            int uid = Singleton<GameMgr>.Instance().Self.Uid;
            int charid = Singleton<GameMgr>.Instance().Self.ChairId;
           
            if (!Singleton<RageGuideMgr>.Instance().CheckAcount(guideName, uid))//账户没有数据，可以开始引导
            {
                Utils.Notify(UIGameMsgType.UINotify_Close_Forge_View, true);//是否退回到怒气装备墙界面

                Vector3 tar = Singleton<GameMgr>.Instance().UIPlayerList[charid].Gunscript.transform.position;//炮台的坐标
                
                JsonObject json = new JsonObject();
                //写入引导次数
                json["times"] = 2;
                //写入点坐标
                json["x"] = tar.x;
                json["y"] = tar.y;
                json["z"] = tar.z;

                //写入深度
                json["depth"] = NGUITools.FindInParents<UIPanel>(base.transform).depth;

                //播放25次怒气引导
                Utils.Notify(UIGameMsgType.UINotify_Open_RageGuide, json);

                //设置账户引导已读信息
                Singleton<RageGuideMgr>.Instance().SetGuideData(guideName, uid);
            }
        }
    }

    /// <summary>
    /// 怒气引导
    /// </summary>
    private void Guide(EN_RAGESKILL_TYPE type)
    {
        // The parent is activated first, because m_Guide cannot be visible in the hierarchy under
        // an inactive parent.
        if (!m_Guide.parent.gameObject.activeInHierarchy)
        {
            Utils.SetActive(m_Guide.parent, true);
        }
        Utils.SetActive(m_Guide, true);

        // The first hint is placed 10 units above the grid child named after the type; if no such
        // child exists, it keeps its last position.
        Transform position = m_skillShowGrid.transform.FindChild(type.ToString());
        if (position != null)
        {
            m_GuideHint1.localPosition = new Vector3(0, 10f, 0) + position.localPosition;
        }

        Utils.SetActive(m_GuideHint1, true);
        Utils.SetActive(m_GuideHint2, false);
        Utils.SetActive(m_GuideHint3, false);
        // Starts the 0.5-second tap gate, so the guide box cannot advance at once.
        GuideLastTime = Time.time;
    }

    private List<ParticleSystem> EffectList = new List<ParticleSystem>();

    /// <summary>
    /// Current guide step, from 1 to 3; it goes back to 1 after the last step.
    /// </summary>
    private int GuideIndex = 1;
    private void PlayGuide(int index)
    {
        // A tap at 10.3s after a step at 10.0s is dropped, because only 0.3 seconds have passed.
        if (Time.time - GuideLastTime < 0.5f)
        {
            return;
        }
        GuideLastTime = Time.time;
        switch (index)
        {
            case 1:
                Utils.SetActive(m_GuideHint1, false);
                Utils.SetActive(m_GuideHint2, true);
                Utils.SetActive(m_GuideHint3, false);
                GuideIndex++;
                break;
            case 2:
                Utils.SetActive(m_GuideHint1, false);
                Utils.SetActive(m_GuideHint2, false);
                Utils.SetActive(m_GuideHint3, true);
                GuideIndex++;
                break;
            case 3:
                // The final step hides the guide and broadcasts the equipped skill, so this panel
                // and any other listener redraw for it.
                Utils.SetActive(m_Guide, false);
                GuideIndex = 1;
                Utils.Notify(UIGameMsgType.UINotify_Refresh_RageSkill, Singleton<GameMgr>.Instance().Self.CurRageSkill);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 强化引导
    /// </summary>
    private void UpstarGuide()
    {
        // Called from ShowSkillMsg only when the upgrade cost is covered; UpStar hides the hint
        // again after an upgrade.
        string guideName = string.Empty;
        guideName = "rageGuideUpStar_UI";
        if (!Singleton<RageGuideMgr>.Instance().CheckAcount(guideName, Singleton<GameMgr>.Instance().Self.Uid))//账户没有数据，可以开始引导
        {
            
            Utils.SetActive(m_UpStarGuide, true);//播放动画

            //设置账户引导已读信息
            Singleton<RageGuideMgr>.Instance().SetGuideData(guideName, Singleton<GameMgr>.Instance().Self.Uid);
        }
    }
}
