/*
 * Shows a banner announcing that a player earned an achievement. Init reads achievementID and
 * nickName from JSON and replaces any earlier achievement icon with a fresh clone. It then writes
 * a name line from the achievement template, picks a background color by id and restarts the scale
 * and alpha tweens. When the scale tween finishes, iTween holds the banner for two seconds,
 * shrinks it to zero and then calls CloseEnd, which asks TitleOnlineQueryMgr to check its queue.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJson;
using FrameWork;

public class UIAchieveBroadcast : MonoBehaviour
{
    public Transform m_singleAchive;
    private Queue<JsonObject> m_quene = new Queue<JsonObject>();

    private Transform m_transform;
    private Transform m_tween;
    private TweenScale m_tweenScale;
    private TweenAlpha m_tweenAlpha;
    private Transform m_red;
    private Transform m_green;
    private Transform m_blue;
    private UILabel m_label1;
    private Transform m_achieveParent;
    private bool m_isPlay;

    private void Awake()
    {
        m_transform = transform;
        m_tween = m_transform.Find("Tween");

        m_red = m_tween.Find("SpecialSprite/Red");

        m_green = m_tween.Find("SpecialSprite/Green");

        m_blue = m_tween.Find("SpecialSprite/Blue");

        m_label1 = m_tween.Find("Label1").GetComponent<UILabel>();

        m_achieveParent = m_tween.Find("achieveParent");

        m_tweenScale = m_tween.GetComponent<TweenScale>();

        m_tweenScale.AddOnFinished(OnFinished);

        m_tweenAlpha = m_transform.Find("Texture").GetComponent<TweenAlpha>();
    }

    public void Init(JsonObject json)
    {
        // The same id drives the icon, the template name line and the background color.
        int id = Convert.ToInt32(json["achievementID"]);
        string nickName = json["nickName"].ToString();
        // Clearing first keeps exactly one achievement icon under the parent across repeated
        // broadcasts.
        m_achieveParent.DestoryAllChild();
        Transform singleAchive = Instantiate(m_singleAchive) as Transform;		
        singleAchive.parent = m_achieveParent;
        singleAchive.localScale = Vector3.one;
        singleAchive.localPosition = Vector3.zero;
        singleAchive.GetComponent<SingleAchieveView>().JustShow(id);

        AchieveTemplate template = TemplateMgr<AchieveTemplateMgr, AchieveTemplate>.Dic[id];
        // For example, nickName X and a template named Gold give 【X】Gold.
        m_label1.text = string.Format("【{0}】{1}", nickName, template.Name);

        ShowBGColor(id);

        // Resetting before Replay restarts both tweens from their first frame, even if an earlier
        // broadcast was still playing.
        m_tweenScale.ResetToBeginning();
        m_tweenScale.Replay();

        m_tweenAlpha.ResetToBeginning();
        m_tweenAlpha.Replay();
    }

    private void ShowBGColor(int templateId)
    {
        // Ids 1 and 3 show red, 2 and 4 show green and 5 shows blue; any other id hides the whole
        // banner instead of choosing a color.
        switch (templateId)
        {
            case 1:
            case 3:
                m_red.gameObject.SetActive(true);
                m_green.gameObject.SetActive(false);
                m_blue.gameObject.SetActive(false);
                break;

            case 2:
            case 4:
                m_red.gameObject.SetActive(false);
                m_green.gameObject.SetActive(true);
                m_blue.gameObject.SetActive(false);
                break;
            case 5:
                m_red.gameObject.SetActive(false);
                m_green.gameObject.SetActive(false);
                m_blue.gameObject.SetActive(true);
                break;
            default:
                gameObject.SetActive(false);
                break;
        }
    }

    private void OnFinished()
    {
        // The shrink starts two seconds after the pop-in finishes and lasts half a second.
        // CloseEnd is found by name on this GameObject, so renaming that method breaks the
        // completion call.
        iTween.ScaleTo(m_tween.gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f, "delay", 2f, "oncomplete", "CloseEnd", "oncompletetarget", this.gameObject));
    }

    private void CloseEnd()
    {
        Singleton<TitleOnlineQueryMgr>.Instance().CheckQuery();
    }
}
