/*
 * Shows the current rage skill's name, icon and cooldown. OnRefresh, registered for
 * UINotify_Change_Rage_Skill, fills the Main panel from a RageSkillTemplate payload or hides it on
 * null. Update then drains the cooldown fill each frame from the CurRageSkill of GameMgr's Self
 * player.
 */
using FrameWork;
using UnityEngine;

public class UIRageSkillIcon : MonoBehaviour
{
    private UILabel m_skillName;
    private UISprite m_skillIcon;

    private Transform m_main;

    private UISprite m_cd;

    private void Awake()
    {
        m_main = transform.FindChild("Main");
        m_skillName = transform.FindChild("Main/Label").GetComponent<UILabel>();
        m_skillIcon = transform.FindChild("Main/icon").GetComponent<UISprite>();
        m_cd = transform.FindChild("Main/cd").GetComponent<UISprite>();
        Utils.Register(UIGameMsgType.UINotify_Change_Rage_Skill, this, OnRefresh);
    }

    private void OnRefresh(object o)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        if (o == null)
        {
            Utils.SetActive(m_main, false);
        }
        else
        {
            var rageSkillTemplate = o as RageSkillTemplate;
            m_skillName.text = rageSkillTemplate.Name;
            m_skillIcon.spriteName = rageSkillTemplate.SkillIcon;
            Utils.SetActive(m_main, true);
        }
    }

    private void Update()
    {
        if (!m_main.gameObject.activeInHierarchy)
        {
            return;
        }
        if (Singleton<GameMgr>.Instance().Self.CurRageSkill == null)
        {
            return;
        }
        if (Singleton<GameMgr>.Instance().Self.CurRageSkill.isValid)
        {
            return;
        }
       // While the skill is not valid the fill is 1 minus its percent, so a percent of 0.25 gives
       // 0.75; once it is valid the fill is left as it was.
       m_cd.fillAmount = 1 - Singleton<GameMgr>.Instance().Self.CurRageSkill.percent;
    }
}
