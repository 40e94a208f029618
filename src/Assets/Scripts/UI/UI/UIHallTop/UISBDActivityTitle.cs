/*
 * Shows two activity title badges, a spear and a shield, greyed out while their title status is
 * not set, each with a tip shown while it is pressed. Awake binds the fields through NguiBuf,
 * subscribes to the refresh broadcast, asks TitleOnlineQueryMgr to check the statuses and paints
 * the stored state at once. In every method, slot 1 of SBDTitleSatus drives the spear and slot 2
 * drives the shield.
 */
using FrameWork;
using UnityEngine;

public class UISBDActivityTitle : MonoBehaviour
{
    [NguiBufField(0)]
    UISprite m_spSpear;

    [NguiBufField(1)]
    UISprite m_spShield;

    [NguiBufField(2)]
    Transform m_tfSpeark;

    [NguiBufField(3)]
    Transform m_tfShield;

    [NguiBufField(4)]
    UILabel m_labSpeark;

    [NguiBufField(5)]
    UILabel m_labShield;

    public void Awake()
    {
        // This fills the NguiBufField-tagged fields by their indices, and every later line uses
        // these references.
        NguiBuf.Instance.DeSerilize(this, gameObject);

        GameMgr.Instance().Register(FrameWork.UIGameMsgType.UINotify_RefreshSBDAchieveBroadCastPop, this, InitView);

        // The check starts before the first InitView, so that call draws whatever statuses are
        // already stored.
        TitleOnlineQueryMgr.Instance().CheckSBDTitleSatus();

        UIEventListener.Get(m_spSpear.transform.gameObject).onPress = ShowSpearkTip;
        UIEventListener.Get(m_spShield.transform.gameObject).onPress = ShowShieldTip;

        InitView();
    }

    void InitView(object obj = null)
    {
        if (!TitleOnlineQueryMgr.Instance().SBDTitleSatus[1])
        {
            m_spSpear.color = Define.Gray;
        }
        else
        {
            // Opaque white shows the sprite in its own colours.
            m_spSpear.color = new Color(1f, 1f, 1f, 1f);
        }
        if (!TitleOnlineQueryMgr.Instance().SBDTitleSatus[2])
        {
            m_spShield.color = Define.Gray;
        }
        else
        {
            m_spShield.color = new Color(1f, 1f, 1f, 1f);
        }
    }

    void ShowSpearkTip(GameObject bt, bool b)
    {
        if (TitleOnlineQueryMgr.Instance().SBDTitleSatus[1])
        {
            // Each badge uses one format string, and only the inserted text changes with the
            // status.
            m_labSpeark.text = string.Format(Localization.Get("TEXT_MAINVIEW_39"), Localization.Get("TEXT_MAINVIEW_41"));
        }
        else
        {
            m_labSpeark.text = string.Format(Localization.Get("TEXT_MAINVIEW_39"), Localization.Get("TEXT_MAINVIEW_42"));
        }
        // onPress passes true on press and false on release, so the tip is visible only while the
        // badge is held.
        Utils.SetActive(m_tfSpeark, b);
    }

    void ShowShieldTip(GameObject bt, bool b)
    {
        if (TitleOnlineQueryMgr.Instance().SBDTitleSatus[2])
        {
            m_labShield.text = string.Format(Localization.Get("TEXT_MAINVIEW_40"), Localization.Get("TEXT_MAINVIEW_41"));
        }
        else
        {
            m_labShield.text = string.Format(Localization.Get("TEXT_MAINVIEW_40"), Localization.Get("TEXT_MAINVIEW_42"));
        }
        Utils.SetActive(m_tfShield, b);
    }
}
