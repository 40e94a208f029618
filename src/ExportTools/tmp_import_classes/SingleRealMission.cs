/*
 * Drives the on-screen panel for the current real-time mission. InitMission fills in the name,
 * progress, award and target fish, starts the mission clock and replays the slide-in tween, and
 * the end of that tween announces that the mission has started. Clock ticks update the timer and
 * play the failure tween at zero, while a FINISHED status plays the success tween. Either tween
 * then flies the panel up and hides it, sending awards to the local player only when the mission
 * was finished. Fish-hit messages advance progress, and disabling the panel stops the mission
 * clock.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJson;

public class SingleRealMission : MonoBehaviour {

    UILabel m_name;
    UISprite m_awardIcon;
    UILabel m_awardNum;
    UILabel m_time;
    UILabel m_targetNum;
    UISprite m_target;
    TweenPosition m_mainTween;
    TweenScale m_failed;
    TweenScale m_succes;
    Transform m_warning;
    Mission m_mission;
    int m_timeLeft = 0;

    void Awake() {
        m_mainTween = transform.GetComponent<TweenPosition>();
        m_name = transform.FindChild("name").GetComponent<UILabel>();
        m_awardNum = transform.FindChild("awardNum").GetComponent<UILabel>();
        m_time = transform.FindChild("time").GetComponent<UILabel>();
        m_targetNum = transform.FindChild("progress").GetComponent<UILabel>();
        m_awardIcon = transform.FindChild("awardIcon").GetComponent<UISprite>();
        m_target = transform.FindChild("missionTarget").GetComponent<UISprite>();
        m_failed = transform.FindChild("Failed").GetComponent<TweenScale>();
        m_succes = transform.FindChild("Success").GetComponent<TweenScale>();
        m_mainTween.SetOnFinished(OnTweenEnd);
        m_failed.SetOnFinished(OnQuit);
        m_succes.SetOnFinished(OnQuit);
        m_warning = transform.FindChild("warning");
        // These handlers are registered once in Awake, and each one returns early while the object
        // is inactive, so messages that arrive while the panel is hidden are dropped.
        Utils.Register(FrameWork.UIGameMsgType.UINotify_Hit_To_Client, this, OnChangeprogress);
        Utils.Register(FrameWork.UIGameMsgType.UINotify_Change_Mission_Status, this, OnChangeStatus);
        Utils.Register(FrameWork.UIGameMsgType.UINotify_Player_Quit_Room, this, OnClose);
        Utils.Register(FrameWork.UIGameMsgType.UINotify_Fresh_Time, this, OnRefreshTime);
    }

    void OnRefreshTime(object obj) {
        if (!gameObject.activeInHierarchy) return;
        if (obj == null) return;
        var ck = (Clock)obj;
        if (ck.Key != EN_CLOCK_TYPE.MISSION) return;
        // From 10 seconds down the warning child is shown; OnEnable hides it again for the next
        // mission.
        if (ck.leftSecond <= 10) {
            m_warning.gameObject.SetActive(true);
        }
        m_time.text = Utils.FomatTime(ck.leftSecond);
        // At zero or below the failure tween plays and the mission clock is stopped; when the
        // tween finishes it calls OnQuit.
        if (ck.leftSecond <= 0) {
            m_failed.gameObject.SetActive(true);
            m_failed.Replay();
            Clock.StopClock(EN_CLOCK_TYPE.MISSION);
        }
    }

    void OnQuit() {
        // Moves the panel to local y 450 over 1.5 seconds, then OnUIClose hides it and hands out
        // awards if the mission was finished.
        FlyTween.Build(gameObject).FlyTweenSetType(FlyTweenType.LOCALPOSITON).SetEndPos(new Vector3(0.0f, 450.0f, 0.0f)).SetTotalTime(1.5f).SetOnComplete(OnUIClose).Run();
    }

    void OnEnable() {
        // Both result tweens are hidden and rewound so that a reused panel starts with no leftover
        // success or failure display.
        m_failed.gameObject.SetActive(false);
        m_failed.ResetToBeginning();
        m_failed.enabled = true;
        m_succes.gameObject.SetActive(false);
        m_succes.ResetToBeginning();
        m_succes.enabled = true;
        m_warning.gameObject.SetActive(false);
    }

    void OnDisable() {
        Clock.StopClock(EN_CLOCK_TYPE.MISSION);
    }

    void OnChangeStatus(object obj) {
        if (!gameObject.activeInHierarchy) return;
        if (obj == null) return;
        // Only updates for the mission this panel shows are taken, so m_mission must already have
        // been set by InitMission.
        if (m_mission.Id != ((Mission)obj).Id) return;
        m_mission = (Mission)obj;
        if (m_mission.Status == MissionStatus.FINISHED) {
            Clock.StopClock(EN_CLOCK_TYPE.MISSION);
            m_succes.gameObject.SetActive(true);
            m_succes.Replay();
        }
    }

    void OnChangeprogress(object obj) {
        if (!gameObject.activeInHierarchy) return;
        if (obj == null) return;
        // Progress stops counting once it reaches the template target; for example, at 5/5 further
        // hits are ignored.
        if (m_mission.Progress >= m_mission.Template.Progress) return;
        // A hit counts only when the fish type matches the template's and the player at the fish's
        // ChairId is flagged IsPlayer; the label then shows the new count, e.g. 3/5.
        if (m_mission.Template.FishType == (int)((Fish)obj).FishType &&
            Singleton<GameMgr>.Instance().GetPlayer(((Fish)obj).ChairId).IsPlayer) {
                m_mission.Progress++;
                m_targetNum.text = string.Format("{0}/{1}",m_mission.Progress,m_mission.Template.Progress);
        }
    }

    public void InitMission() {
        m_mission = Singleton<MissionMgr>.Instance().CurRealTimeMission;
        m_name.text = m_mission.Template.Name;
        m_targetNum.text = string.Format("{0}/{1}" ,m_mission.Progress ,m_mission.Template.Progress);
        Clock.CreateClock(EN_CLOCK_TYPE.MISSION, m_mission.Template.Time);
        m_time.text = Utils.FomatTime(m_mission.Template.Time);
        m_timeLeft = m_mission.Template.Time;
        // Each award overwrites the same icon and count, so with several awards only the last one
        // is shown.
        foreach (Item item in m_mission.Template.Awards) {
            Utils.SetIcon(m_awardIcon,item);
            Utils.ResizeSprit(m_awardIcon,36,36);
            m_awardNum.text = item.Num.ToString();
        }
        var template = FrameWork.TemplateMgr<FishTemplateMgr, FishTemplate>.Dic[m_mission.Template.FishType];
        // Without a fish template the panel closes at once, after the clock has already been
        // created and without replaying the slide-in tween.
        if (template == null) {
            OnUIClose(null);
            return;
        }
        this.m_mainTween.Replay();
        m_target.spriteName = template.FishIcon;
        Utils.ResizeSprit(m_target,80,80);
    }

    void OnTweenEnd() {
        Utils.Notify(FrameWork.UIGameMsgType.UINotify_Start_Real_Time_Mission, true);
    }

    void OnUIClose(GameObject o) {
        OnClose();
        // Sends false on the same message that OnTweenEnd sent true, marking the mission display
        // as over.
        NotifyMgr.Instance().NotifyMsg(FrameWork.UIGameMsgType.UINotify_Start_Real_Time_Mission, false);
        // Awards fly from local y 280 to the local player's chair only for a FINISHED mission; a
        // mission that timed out closes with nothing.
        if (m_mission != null && m_mission.Status == MissionStatus.FINISHED) {
            List<Item> items = m_mission.Template.Awards;
            foreach (Item item in items) {
                EffectMngr.Instance().RoundFlyToPlayer(item, Singleton<GameMgr>.Instance().Self.ChairId, 
                                                       new Vector3(0.0f, 280.0f, 0.0f), 0, 0, true);
            }
        }
    }

    void OnClose(object o = null) {
        gameObject.SetActive(false);
    }
}
