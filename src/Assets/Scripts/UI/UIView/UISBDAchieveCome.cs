/*
 * Shows a banner naming one or two activity titles. With null input it reads the title query
 * manager's SBDAchie list, and otherwise it reads a message's "kind" array. Messages that arrive
 * while a banner is playing are queued. OnFinished clears the playing flag and re-sends one queued
 * message through the TipSBDAchieveCome notify, or destroys the object once the queue is empty.
 * The scale and alpha tweens restart on every message-path call.
 */
using SimpleJson;
using System.Collections.Generic;
using UnityEngine;

public class UISBDAchieveCome : MonoBehaviour {
    [NguiBufField(0)]
    Transform m_tfTwoName;
    [NguiBufField(1)]
    UILabel m_labActivityName;
    [NguiBufField(2)]
    UISprite m_spActivityIcon;

    [NguiBufField(3)]
    TweenAlpha m_tweenAlpha;

    Queue<JsonObject> m_quene = new Queue<JsonObject>();

    private bool m_isPlay = false;

    #region awakd
    public void InitView(JsonObject json) {
        NguiBuf.Instance.DeSerilize(this, gameObject);
        // The null path ignores the queue and m_isPlay, and it returns before the tweens restart.
        if (json == null) {
            Utils.SetActive(m_tfTwoName, Singleton<TitleOnlineQueryMgr>.Instance().SBDAchie.Count == 2);
            Utils.SetActive(m_labActivityName.transform.parent, Singleton<TitleOnlineQueryMgr>.Instance().SBDAchie.Count == 1);
            int nIndex = 0;
            if (Singleton<TitleOnlineQueryMgr>.Instance().SBDAchie.Count == 1) {
                // Name and icon are filled only for a single title. With two titles only the
                // two-name node is shown, and its contents are not set here.
                nIndex = Utils.TryParseInt(Singleton<TitleOnlineQueryMgr>.Instance().SBDAchie[0]);
                m_labActivityName.text = (FrameWork.TemplateMgr<ActivityTitleTemplateMgr, ActivityTitleTemplate>.Dic[nIndex].Name);
                m_spActivityIcon.spriteName = FrameWork.TemplateMgr<ActivityTitleTemplateMgr, ActivityTitleTemplate>.Dic[nIndex].Icon;
            }
            return;
        }

        if (m_isPlay)
            m_quene.Enqueue(json);
        else
        {
            m_isPlay = true;
            JsonArray array = Utils.GetArray(json, "kind");
            Utils.SetActive(m_tfTwoName, array.Count == 2);
            Utils.SetActive(m_labActivityName.transform.parent, array.Count == 1);
            int nIndex = 0;
            if (array.Count == 1) {
                nIndex = Utils.TryParseInt(array[0]);
                m_labActivityName.text = (FrameWork.TemplateMgr<ActivityTitleTemplateMgr, ActivityTitleTemplate>.Dic[nIndex].Name);
                m_spActivityIcon.spriteName = FrameWork.TemplateMgr<ActivityTitleTemplateMgr, ActivityTitleTemplate>.Dic[nIndex].Icon;
            }
        }
        Utils.GetAllComponents<TweenScale>(transform, null)[0].ResetToBeginning();
        Utils.GetAllComponents<TweenScale>(transform, null)[0].Replay();
        m_tweenAlpha.ResetToBeginning();
        m_tweenAlpha.Replay();
    }

    public void OnFinished() {
        m_isPlay = false;
        if (m_quene.Count > 0)
            Singleton<GameMgr>.Instance().Notify(FrameWork.UIGameMsgType.UINotify_TipSBDAchieveCome,m_quene.Dequeue());
        else {
            Destroy(gameObject);
        }
    }

    #endregion
}
