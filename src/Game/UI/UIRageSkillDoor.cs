/*
 * Shows the equipped rage skill on a small entry widget and opens the rage-skill view when its
 * button is clicked. InitSkill redraws the name, icon, stars and upgrade marker from the player's
 * current skill. It runs on every enable and on each rage-skill refresh message, so the widget
 * follows equips and upgrades made in the popup.
 */
using UnityEngine;
using Holoville.HOTween;
using FrameWork;

public class UIRageSkillDoor : MonoBehaviour
{
    [NguiBufField(0)]
    private UILabel m_SkillName;
    [NguiBufField(1)]
    private Transform m_Button;
    [NguiBufField(2)]
    private UISprite m_icon;
    [NguiBufField(3)]
    private Transform m_Stars;
    [NguiBufField(4)]
    private Transform m_new;

    [NguiBufField(5)]
    private Transform m_UnEquipIcon;


    private Transform[] m_starsTF;
    private void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, this.gameObject);
        // Star widgets are the children of m_Stars' first child, cached once here for InitSkill.
        m_starsTF = new Transform[m_Stars.GetChild(0).childCount];
        for (int i = 0; i < m_Stars.GetChild(0).childCount; i++)
        {
            m_starsTF[i] = m_Stars.GetChild(0).GetChild(i);
        }
        Utils.OnClick(m_Button, o => { Utils.Notify(UIGameMsgType.UINotify_Open_RageSkill_View, null); },EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        Utils.Register(UIGameMsgType.UINotify_Refresh_RageSkill, this, FreshSkill);
    }
  
    private void OnEnable()
    {
        InitSkill();
    }

    private void FreshSkill(object obj)
    {
      
        InitSkill();
    }

    private void InitSkill()
    {
        // Stars are cleared before each redraw, so a lower level does not keep stars from an
        // earlier one.
        for (int i = 0; i < m_Stars.GetChild(0).childCount; i++)
        {
            Utils.SetActive(m_starsTF[i], false);
        }

        SinglRageSkill skill = Singleton<GameMgr>.Instance().Self.CurRageSkill;
        if (skill != null)
        {
            // The key follows the popup's rule: the type's enum value plus the level.
            RageSkillTemplate template = FrameWork.TemplateMgr<RageSkillTemplateMgr, RageSkillTemplate>.Dic[(int)skill.type + skill.level];
            if (template != null)
            {
                Utils.SetActive(m_icon, true);
                // The marker shows whenever RageSkillMgr reports an upgrade state.
                Utils.SetActive(m_new, Singleton<RageSkillMgr>.Instance().CheckUpGradeState());
                Utils.SetActive(m_Stars, true);
                Utils.SetActive(m_UnEquipIcon, false);
                m_SkillName.text = template.Name;
                m_icon.spriteName = template.SkillIcon;
                for (int i = 0; i < template.level; i++)
                {
                    Utils.SetActive(m_starsTF[i], true);
                }
            }
        }
        else
        {
            // With no equipped skill, the name shows a fixed "not equipped" text and the icon,
            // stars and marker are hidden.
            m_SkillName.text = "未装备";
            Utils.SetActive(m_icon, false);
            Utils.SetActive(m_new, false);
            Utils.SetActive(m_Stars, false);
            Utils.SetActive(m_UnEquipIcon, true);
        }
    }
}
