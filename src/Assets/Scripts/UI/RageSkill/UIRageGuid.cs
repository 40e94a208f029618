/*
 * Shows a rage-skill guide pop in one of three steps, picked by the "times" field given to Init.
 * Step 1 centres the pop and shows a skill icon and name. Step 2 moves it to a given world
 * position and adds a clickable box. Step 3 moves it to a given position, with an optional panel
 * depth. Update closes steps 2 and 3 by notification once 10 seconds pass after Init. Clicking
 * m_Box closes the guide and opens the rage skill view: either with the current type, the first
 * time this uid sees the guide for KUANG_NU_FEI_DAN, or by flagging the skill to skip the guide
 * and refreshing it.
 */
using UnityEngine;
using SimpleJson;

public class UIRageGuid : UIPopBase
{
    #region UI
    [NguiBufFieldAttribute(0)]
    private Transform m_Box;
    [NguiBufFieldAttribute(1)]
    private UISprite m_Icon;
    [NguiBufFieldAttribute(2)]
    private UILabel m_Label;
    [NguiBufFieldAttribute(3)]
    private Transform m_FirstGuide;
    [NguiBufFieldAttribute(4)]
    private Transform m_SecondGuide;
    [NguiBufFieldAttribute(5)]
    private Transform m_SecondBox;
    [NguiBufFieldAttribute(6)]
    private Transform m_ThirdGuide;
    #endregion
    /// <summary>
    /// Holds Time.time from when step 2 or 3 was shown; step 1 never sets it.
    /// </summary>
    private float lastTime;

    /// <summary>
    /// 1：第一个引导
    /// 2：房间界面第二个引导点击装备弹出界面
    /// 3：玩家可操作界面第三个引导点击装备
    /// </summary>
    private int m_time;

    private EN_RAGESKILL_TYPE m_Type;

    void Awake()
    {
        // Fills the NguiBufField-tagged fields by index, so this must run before the click handler
        // below uses m_Box.
        NguiBuf.Instance.DeSerilize(this, gameObject);

        Utils.OnClick(m_Box, (GameObject o) => 
        {
            Utils.Notify(FrameWork.UIGameMsgType.UINotify_Close_RageGuide, null);
            var tag = "rageGuide_UI";
            // CheckAcount returning false means this tag has not been recorded for this uid.
            // SetGuideData records it, so this branch runs only once per uid.
            if (! Singleton<RageGuideMgr>.Instance().CheckAcount(tag, Singleton<GameMgr>.Instance().Self.Uid) && m_Type == EN_RAGESKILL_TYPE.KUANG_NU_FEI_DAN)
            {
                Utils.Notify(FrameWork.UIGameMsgType.UINotify_Open_RageSkill_View, m_Type); 
                Singleton<RageGuideMgr>.Instance().SetGuideData(tag, Singleton<GameMgr>.Instance().Self.Uid);
            }
            else 
            {
                Utils.Notify(FrameWork.UIGameMsgType.UINotify_Open_RageSkill_View, null);
                SinglRageSkill skillmsg = Singleton<RageSkillMgr>.Instance().Get(m_Type);
                // Setting isSkipGuide makes UIRageSingleSkill.FreshSkill re-init its matching slot
                // with the toggle forced to selected.
                skillmsg.isSkipGuide = true;
                Utils.Notify(FrameWork.UIGameMsgType.UINotify_Refresh_RageSkill, skillmsg);
            }

            OnClose(0f);
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    void Update() {
        // Step 1 is left out, so it stays until clicked. Steps 2 and 3 send the close message on
        // every frame once 10 seconds have passed since lastTime.
        if (gameObject.activeInHierarchy && m_time != 1 && Time.time - lastTime > 10.0f) {
            Utils.Notify(FrameWork.UIGameMsgType.UINotify_Close_RageGuide, null);
        }
    }

    public void Init(JsonObject json)
    {
        // Defaults to the player's current skill type; step 1 overrides it from the json "ID".
        m_Type = Singleton<GameMgr>.Instance().Self.CurRageSkill.type;

        m_time = Utils.GetInt(json, "times", -1);
        if (m_time == 1)
        {
            transform.localPosition = new Vector3(0, 0, 0);
            Utils.SetActive(m_FirstGuide, true);
            Utils.SetActive(m_SecondGuide, false);
            Utils.SetActive(m_ThirdGuide, false);

            var id = Utils.GetInt(json, "ID", -1);
            // The type is the id times 1000, and template keys are the type plus the level. For
            // example, ID 3 gives type 3000, and its level-1 template is 3001.
            m_Type = (EN_RAGESKILL_TYPE)(id * 1000);
            RageSkillTemplate rageTemplate = FrameWork.TemplateMgr<RageSkillTemplateMgr,RageSkillTemplate>.Dic[id * 1000 + 1];
            if (rageTemplate != null)
            {
                m_Icon.spriteName = rageTemplate.SkillIcon;
                m_Label.text = string.Format(Localization.Get("TEXT_RAGEGUIDE_007"), rageTemplate.Name);
            }
        }
        else if (m_time == 2)
        {
            lastTime = Time.time;
            Utils.SetActive(m_FirstGuide, false);
            Utils.SetActive(m_SecondGuide, true);
            Utils.SetActive(m_ThirdGuide, false);
			transform.position = new Vector3(Utils.GetFloat(json, "x", 0), Utils.GetFloat(json, "y", 0), Utils.GetFloat(json, "z", 0));

            Utils.OnClick(m_SecondBox, (GameObject o) => {
                // Clicks within the first 3 seconds of step 2 are ignored.
                if (Time.time - lastTime < 3){
                    return;
                }
                Utils.Notify(FrameWork.UIGameMsgType.UINotify_Close_RageGuide, null);
            }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        }
        else if (m_time == 3)
        {
			var depth = Utils.GetInt(json, "depth", -1);
			// -1 means no depth was given. Otherwise the panel sits 2 above the given depth.
			if( depth != -1 )
			{
                transform.GetComponent<UIPanel>().depth = depth + 2;
			}
			
            lastTime = Time.time;
            Utils.SetActive(m_FirstGuide, false);
            Utils.SetActive(m_SecondGuide, false);
            Utils.SetActive(m_ThirdGuide, true);
			transform.position = new Vector3(Utils.GetFloat(json, "x", 0), Utils.GetFloat(json, "y", 0), Utils.GetFloat(json, "z", 0));
        }
    }
}
