/*
 * Draws one rage skill slot in a list. Init looks up the template by type plus level and shows the
 * name, icon, stars and lock state. It plays an upgrade tween when upgrade items are available and
 * the level is below max. It also sets the toggle state and the flag that marks the player's
 * current skill. Clicking the slot, or calling Init on the current skill, sends the stored type,
 * level, energy, unlock and guide values to the parent UIRageSkill's ShowSkillMsg. A refresh
 * notification re-inits the slot whose type matches; other slots only update their upgrade tween.
 */
using UnityEngine;
using FrameWork;
using SimpleJson;

public class UIRageSingleSkill : MonoBehaviour {
    private EN_RAGESKILL_TYPE m_type = EN_RAGESKILL_TYPE.KUANG_NU_FEI_DAN;
    private int m_level = 1;

    #region UI
    [NguiBufFieldAttribute(0)]
    private Transform m_plag;
    [NguiBufFieldAttribute(1)]
    private UILabel m_skillName;
    [NguiBufFieldAttribute(2)]
    private UISprite m_icon;
    [NguiBufFieldAttribute(3)]
    private Transform m_stars;
    [NguiBufFieldAttribute(5)]
    private UILabel m_lockLabel;
    [NguiBufFieldAttribute(6)]
    private TweenPosition m_upStar;
    [NguiBufFieldAttribute(7)]
    private UIBetterToggle m_Sprite;
    [NguiBufFieldAttribute(8)]
    private Transform m_Slect;
    #endregion
    private Transform[] StarTF_1_4;
    private Transform starTf_5;
    private float m_energy;
    private bool m_unLock;
    private SinglRageSkill m_SelfSkill;
    private SinglRageSkill m_CurSkill;
    private bool m_ShowOff;
    private int m_UnLockLevel;
    private bool m_isGuide;
	// Use this for initialization
	void Awake () {
        NguiBuf.Instance.DeSerilize(this, gameObject);

        // All stars in the first group start hidden, because Init only ever switches stars on.
        StarTF_1_4 = new Transform[m_stars.GetChild(0).childCount];
        for (int i = 0; i < m_stars.GetChild(0).childCount; i++ ) {
            StarTF_1_4[i] = m_stars.GetChild(0).GetChild(i);
            Utils.SetActive<Transform>(StarTF_1_4[i],false);
        }

        starTf_5 = m_stars.GetChild(1);
        Utils.SetActive<Transform>(starTf_5, false);

        Utils.OnClick(m_Sprite.transform, GetSkillMsg, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        Utils.Register(UIGameMsgType.UINotify_Refresh_RageSkill, this, FreshSkill);
	}

    void FreshSkill(object obj) {
        // A null message skips the re-init. For an unlocked slot it only re-checks the upgrade
        // tween and then hides the flag.
        SinglRageSkill newSkillMsg = (obj == null) ? null : (SinglRageSkill)obj;
        if (newSkillMsg != null && newSkillMsg.type == m_type) {
            Init(newSkillMsg.type, newSkillMsg.level, newSkillMsg.energy, newSkillMsg.unLock, false, newSkillMsg.isSkipGuide);
        } else if(m_CurSkill.unLock) {
            // Template keys are the type value plus the level, the same lookup Init uses.
            RageSkillTemplate rt = FrameWork.TemplateMgr<RageSkillTemplateMgr,RageSkillTemplate>.Dic[(int)m_type + m_CurSkill.level];
            Utils.SetActive(m_upStar.transform, Singleton<RageSkillMgr>.Instance().CheckUpGradeItem(m_type, m_CurSkill.level) &&  m_CurSkill.level != rt.MaxLevel);
        }
        // The flag shows only when a message arrived and the player's current skill is this slot's
        // type.
        Utils.SetActive<Transform>(m_plag, (newSkillMsg != null && Singleton<GameMgr>.Instance().Self.CurRageSkill != null && Singleton<GameMgr>.Instance().Self.CurRageSkill.type == m_type));
    } 

    public void Init(EN_RAGESKILL_TYPE type = EN_RAGESKILL_TYPE.KUANG_NU_FEI_DAN, int level = 1, float energy = 0,  bool unLock = false, bool isFirstGuide = false, bool isSkipGuide = false)
    {
        Utils.SetActive(m_upStar, false);
        m_upStar.enabled = false;

        // m_CurSkill and the displayed fields come from different sources: m_CurSkill is the
        // manager's live skill, while the display comes from the template and the arguments.
        RageSkillTemplate skillTemplate = FrameWork.TemplateMgr<RageSkillTemplateMgr,RageSkillTemplate>.Dic[(int)type + level];
        m_CurSkill = Singleton<RageSkillMgr>.Instance().Get(type);
        if (skillTemplate != null)
        {
            m_skillName.text = skillTemplate.Name;
            m_icon.spriteName = skillTemplate.SkillIcon;
            if (!unLock) {
                Utils.SetActive<UILabel>(m_lockLabel, true);
                m_icon.color = Define.Gray;
            }
            else { 
                Utils.SetActive<UILabel>(m_lockLabel, false);
                m_icon.color = Color.white;
                if (Singleton<RageSkillMgr>.Instance().CheckUpGradeItem(type, level) && level != skillTemplate.MaxLevel)
                {
                    Utils.SetActive(m_upStar, true);
                    m_upStar.Replay();
                }
            }

            // Levels 1 to 4 light that many stars in the first group, which needs at least four
            // children. Level 5 and above hides the whole group and shows the single fifth star
            // instead.
            if (level < 5) {
                for (int i = 0; i < level; i++) {
                    Utils.SetActive<Transform>(StarTF_1_4[i],true);
                }
                Utils.SetActive<Transform>(m_stars.GetChild(0), true);
            }
            else
            {
                Utils.SetActive<Transform>(m_stars.GetChild(0), false);
                Utils.SetActive(starTf_5, true);
            }

            m_SelfSkill = Singleton<GameMgr>.Instance().Self.CurRageSkill;
            m_UnLockLevel = skillTemplate.UnlockLevel;
        }

        m_type = type;
        m_level = level;
        m_energy = energy;
        m_unLock = unLock;
        m_isGuide = isFirstGuide;

        Utils.SetActive<Transform>(m_plag, false);
        // There are three cases. If this is the player's current skill, the flag shows unless this
        // is the first guide, the slot is selected unless skip-guide is set, and its details are
        // pushed. With no current skill, the default KUANG_NU_FEI_DAN slot is selected. Any other
        // slot is unselected.
        if (m_SelfSkill != null && m_SelfSkill.type == type) {
            Utils.SetActive<Transform>(m_plag, !isFirstGuide);
            if (!isSkipGuide) {
                m_Sprite.state = EN_BETTER_TOGGLE_STATE.SELECT;
            }
            GetSkillMsg(null);
        } else if(m_SelfSkill == null && type == EN_RAGESKILL_TYPE.KUANG_NU_FEI_DAN) {
            m_Sprite.state = EN_BETTER_TOGGLE_STATE.SELECT;
        } else{
            m_Sprite.state = EN_BETTER_TOGGLE_STATE.UNSELECT;
        }

        // Skip-guide forces the slot to selected whichever case applied above.
        if (isSkipGuide)
        {
            m_Sprite.state = EN_BETTER_TOGGLE_STATE.SELECT;
        }
    }

    void GetSkillMsg(object obj) {
        // Needs a UIRageSkill ancestor in the hierarchy, and sends the values stored by the last
        // Init.
        NGUITools.FindInParents<UIRageSkill>(gameObject).ShowSkillMsg(m_type,m_level,m_energy,m_unLock,m_isGuide);
    }
}
