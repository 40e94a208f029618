/*
 * Shows an achievement notice. InitView sets the label to the achievement name plus a localized
 * suffix and plays an extra UI sound for one specific name; OnFinished destroys the whole notice
 * object.
 */
using UnityEngine;
using FrameWork;

[AddComponentMenu("Game/UINBAchieveComeView")]
public class UINBAchieveComeView : MonoBehaviour
{
    private Transform m_transform;
    private UILabel m_tipContent;	//描述

    void Awake()
    {
        m_transform = transform;
        m_tipContent = m_transform.FindChild("Content").GetComponent<UILabel>();
    }

    //设置描述
    public void InitView(string achieveName)
    {
        // This is an exact string match, so only this name plays the sound.
        if (achieveName == "众神之王")
        {
            Debuger.Log("===============众神之王出现音效================");
            MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_035_MANEYKINGWILLSIT, false);
        }
        m_tipContent.text = achieveName + Localization.Get("JangLin");
    }

    public void OnFinished()
    {
        GameObject.DestroyObject(this.gameObject);
    }
}
