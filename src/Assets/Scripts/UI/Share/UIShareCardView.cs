/*
 * Fills one share card from a ShareTemplate and the player's share progress JSON. Awake caches the
 * child widgets and wires the confirm button, and InitShareCard stores the template, which OnShare
 * later reads. A click asks the ShareSDK helper to share the template's description as an image to
 * the template's platform.
 */
using System;
using UnityEngine;
using SimpleJson;
using cn.sharesdk.unity3d;

/// <summary>
/// 分享界面中的一张分享卡：平台、描述、奖励、进度，点击分享
/// </summary>
public class UIShareCardView : MonoBehaviour
{
    private UILabel m_name;
    private UISprite m_icon;
    private UILabel m_desc;
    private UISprite m_awardIcon;
    private UILabel m_awardNum;
    private UILabel m_count;
    /// <summary>
    /// Set by InitShareCard; OnShare reads its platform and description, so InitShareCard must run
    /// before the button is pressed.
    /// </summary>
    private ShareTemplate m_template;

    void Awake()
    {
        m_name = transform.FindChild("Name").GetComponent<UILabel>();
        m_icon = transform.FindChild("Icon").GetComponent<UISprite>();
        m_desc = transform.FindChild("Desc").GetComponent<UILabel>();
        m_awardIcon = transform.FindChild("Award/Icon").GetComponent<UISprite>();
        m_awardNum = transform.FindChild("Award/Num").GetComponent<UILabel>();
        m_count = transform.FindChild("Sure/Label").GetComponent<UILabel>();
        Utils.OnClick(transform.FindChild("Sure"), OnShare, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    public void InitShareCard(ShareTemplate template, JsonObject shareJson)
    {
        m_template = template;
        m_name.text = template.Name;
        m_icon.spriteName = template.Icon;
        m_desc.text = template.Desc;

        // The award row is hidden when the template has no awards; otherwise only the first award
        // is shown, as its icon and "x" plus its Num.
        Utils.SetActive(m_awardIcon.transform.parent, template.AwardList.Count > 0);
        if (template.AwardList.Count > 0)
        {
            Utils.SetIcon(m_awardIcon, template.AwardList[0]);
            m_awardNum.text = "x" + template.AwardList[0].Num;
        }

        int progress = 0;
        // Progress entries are keyed by the template id as a string; a template with no entry
        // shows 0 progress out of template.Count.
        string key = Convert.ToString(template.TemplateId);
        if (shareJson.ContainsKey(key))
        {
            progress = Convert.ToInt32((shareJson[key] as JsonObject)["progress"]);
        }
        m_count.text = string.Format(Localization.Get("TEXT_LABLE_SHARE"), progress, template.Count);
    }

    private void OnShare(GameObject go)
    {
        MonoSingleton<ShareSdkUtils>.Instance().SharePlatform((PlatformType)m_template.PlatformType, m_template.Desc, ContentType.IMAGE);
    }
}
