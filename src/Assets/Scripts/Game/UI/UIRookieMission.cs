/*
 * Shows a popup card for the current rookie mission and keeps its progress label in step with
 * mission-status notifications. InitMission reads the mission from MissionMgr, fills the name,
 * progress, up to two rewards, a target icon and a type label, then replays the entry tweens. When
 * the entry tween ends, the card notifies that the real-time mission has started. If the mission
 * is already finished by then, or finishes later through OnChangeStatus, the success tween plays.
 * When that tween ends, the card flies off upward and closes, and OnUIClose requests the mission
 * award.
 */
using UnityEngine;
using System.Collections.Generic;
using FrameWork;

public class UIRookieMission : MonoBehaviour
{
    /// <summary>
    /// Fields are bound by NguiBuf.DeSerilize in Awake using these indices; m_tp and m_ts share
    /// index 5, so both tweens come from the same bound object and run together.
    /// </summary>
    [NguiBufField(new int[] { 0 })]
    UILabel m_name;

    [NguiBufField(new int[] { 1 })]
    UISprite m_awardIcon;

    [NguiBufField(new int[] { 2 })]
    UILabel m_awardNum;

    [NguiBufField(new int[] { 3 })]
    UISprite m_target;

    [NguiBufField(new int[] { 4 })]
    UILabel m_targetNum;

    [NguiBufField(new int[] { 5 })]
    TweenPosition m_tp;

    [NguiBufField(new int[] { 5 })]
    TweenScale m_ts;

    [NguiBufField(new int[] { 6 })]
    UILabel m_typeLabel;

    [NguiBufField(new int[] { 7 })]
    TweenScale m_successTween;

    [NguiBufField(new int[] { 8 })]
    UISprite m_awardIcon1;

    [NguiBufField(new int[] { 9 })]
    UILabel m_awardNum1;

    /// <summary>
    /// Set by InitMission from MissionMgr and replaced by OnChangeStatus; OnChangeStatus and
    /// OnTweenEnd read it, so InitMission must run first.
    /// </summary>
    Mission m_mission;

    void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, this.gameObject);
        Utils.Register(UIGameMsgType.UINotify_Player_Quit_Room, this, OnClose);
        Utils.Register(UIGameMsgType.UINotify_Change_Mission_Status, this, OnChangeStatus);
        // The entry tween's end starts the real-time mission; the success tween's end starts the
        // fly-out and close sequence.
        m_tp.SetOnFinished(() =>
        {
            OnTweenEnd();
        });

        m_successTween.SetOnFinished(()=>
        {
            OnQuit();
        });
    }

    /// <summary>
    /// Moves the card to local position (0, 450) over one second, then calls OnUIClose; the
    /// optional object parameter is not read.
    /// </summary>
    void OnQuit(object obj = null)
    {
        FlyTween.Build(gameObject).FlyTweenSetType(FlyTweenType.LOCALPOSITON).SetEndPos(new Vector3(0, 450)).SetTotalTime(1).SetOnComplete(OnUIClose).Run();
    }

    /// <summary>
    /// Ignores updates while the card is hidden, null payloads, and missions with a different Id,
    /// so only the displayed mission refreshes the label.
    /// </summary>
    void OnChangeStatus(object obj)
    {
        if (!gameObject.activeInHierarchy)
            return;

        if (obj == null)
            return;

        if (m_mission.Id != (((Mission)obj).Id)) {
            return;
        }

        m_mission = (Mission)obj;
        // A finished mission shows target/target, e.g. "10/10" for a target of 10, rather than the
        // raw progress value.
        if (m_mission.Status == MissionStatus.FINISHED)
        {
            m_targetNum.text = string.Format("{0}/{1}",
                m_mission.Template.Progress,
                 m_mission.Template.Progress);

            Utils.SetActive(m_successTween, true);
            m_successTween.Replay();
        }
        else
        {
            m_targetNum.text = string.Format("{0}/{1}",
                 m_mission.Progress,
                  m_mission.Template.Progress);
        }
    }

    /// <summary>
    /// Resets the success tween to hidden and to its start before any early return, so a reused
    /// card never shows the previous mission's success state.
    /// </summary>
    public void InitMission()
    {
        Utils.SetActive(m_successTween, false);
        m_successTween.ResetToBeginning();

        m_mission = Singleton<MissionMgr>.Instance().CurRookieMission;

        // With no current rookie mission, the card flies straight out through the same close path.
        if (m_mission == null) {
            OnQuit();
            return;
        }

        m_name.text = m_mission.Template.Name;

        m_targetNum.text = string.Format("{0}/{1}",
            m_mission.Progress,
            m_mission.Template.Progress);

        List<Item> items = m_mission.Template.Awards;

        // The first reward slot is active for one or more rewards and the second for two or more;
        // icons and counts are filled only when there are exactly one or two.
        Utils.SetActive(m_awardIcon, items.Count >= 1);
        Utils.SetActive(m_awardNum, items.Count >= 1);

        Utils.SetActive(m_awardIcon1, items.Count >= 2);
        Utils.SetActive(m_awardNum1, items.Count >= 2);

        if (items.Count == 1) {  
            Utils.SetIcon(m_awardIcon, items[0]);
            Utils.ResizeSprit(m_awardIcon, 36, 36);
            m_awardNum.text = items[0].Num.ToString();
        }
        else  if (items.Count == 2)
        {
            Utils.SetIcon(m_awardIcon, items[0]);
            Utils.ResizeSprit(m_awardIcon, 36, 36);
            m_awardNum.text = items[0].Num.ToString();

            Utils.SetIcon(m_awardIcon1, items[1]);
            Utils.ResizeSprit(m_awardIcon1, 36, 36);
            m_awardNum1.text = items[1].Num.ToString();     
        }

        // The target icon stays hidden unless a template below is found. A fish template found
        // after an item template replaces the item icon's sprite and resizes it to 80x80.
        Utils.SetActive(m_target, false);

        ItemTemplate itemTemplate = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[m_mission.Template.useItemId];

        // Type 5 always shows the item template with id 3001 instead of the mission's useItemId.
        if (m_mission.Template.RookieMissionType == 5)
        {
            itemTemplate = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[3001];
        }

        if (itemTemplate != null) {
            Utils.SetActive(m_target, true);
            Utils.SetIcon(m_target, itemTemplate.TemplateId, 1);
            Utils.ResizeSprit(m_target, 50, 50);
        }

        FishTemplate fishTemplate = TemplateMgr<FishTemplateMgr, FishTemplate>.Dic[m_mission.Template.FishType];

        if (fishTemplate != null) {
            Utils.SetActive(m_target, true);
            m_target.spriteName = fishTemplate.FishIcon;
            Utils.ResizeSprit(m_target, 80, 80);
        }

        switch (m_mission.Template.RookieMissionType) {
            case 1:
                // These keys are assigned as literal text to the label; types outside 1–5 keep the
                // previous text.
                m_typeLabel.text = "TEXT_ROOKIE_MISSION_TYPE1";
                break;
            case 2:
                m_typeLabel.text = "TEXT_ROOKIE_MISSION_TYPE2";
                break;
            case 3:
                m_typeLabel.text = "TEXT_ROOKIE_MISSION_TYPE3";
                break;
            case 4:
                m_typeLabel.text = "TEXT_ROOKIE_MISSION_TYPE4";
                break;
            case 5:
                m_typeLabel.text = "TEXT_ROOKIE_MISSION_TYPE5";
                break;
        }

        m_tp.Replay();

        m_ts.Replay();
    }

    /// <summary>
    /// Sends true to start the real-time mission. The success tween is replayed here as well, in
    /// case the mission was finished before the entry animation ended.
    /// </summary>
    void OnTweenEnd()
    {
        Utils.Notify(UIGameMsgType.UINotify_Start_Real_Time_Mission, true);
        if (m_mission.Status == MissionStatus.FINISHED)
        {
            Utils.SetActive(m_successTween, true);
            m_successTween.Replay();
        }
    }

    /// <summary>
    /// Order: hide the card, notify that the real-time mission stopped, then request the current
    /// rookie mission award.
    /// </summary>
    void OnUIClose(GameObject o)
    {
        OnClose();
        Utils.Notify(UIGameMsgType.UINotify_Start_Real_Time_Mission, false);
        Singleton<MissionMgr>.Instance().GetCurRookieMisionAward();
    }

    void OnClose(object o = null)
    {
        gameObject.SetActive(false);
    }
}
