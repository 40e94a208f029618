/*
 * Mission button: it lights its 'new' mark when any achievement or daily mission is finished. When
 * voucher counts are shown and the rookie awards contain a voucher, it also shows a tip for
 * mission 21001 that hides after 10 seconds. The fields are filled by NguiBuf before listeners are
 * attached. Status messages re-run the enable logic and forward a refresh to the offers button.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using FrameWork;

/// <summary>
/// 主界面任务按钮
/// </summary>
public class UIMissionButton : MonoBehaviour
{
    /// <summary>
    /// Filled in Awake by NguiBuf.Instance.DeSerilize using the index in each attribute, not by
    /// FindChild.
    /// </summary>
    [NguiBufField(new int[] { 0 })]    Transform m_new;    //状态为可领取

	[NguiBufField(new int[] { 1 })]    Transform m_tip;

    [NguiBufField(new int[] { 2 })]    UILabel   m_label;

    

    #region mono

    void Awake()
    {
        // Must run before OnListener and before OnEnable reads m_new, m_tip and m_label.
        NguiBuf.Instance.DeSerilize(this, gameObject);
        OnListener();
    }

    /// <summary>
    /// 监听响应
    /// </summary>
    void OnListener()
    {
        Utils.OnClick(this.transform, OnOpenView,EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Fresh_Mission_Status, this, OnFreshProgress);
    }
    #endregion
    void OnFreshProgress(object obj)
    {
        if (!this.gameObject.activeInHierarchy)
            return;

        // Forwarded so the offers red dot, which also counts finished missions, updates along with
        // this button.
        Utils.Notify(UIGameMsgType.UINotify_Refresh_FreeIconButton, null);
        // OnEnable doubles as the refresh routine; the guard above skips the work while the button
        // is hidden.
        OnEnable();
    }

    void OnOpenView(GameObject bt)
    {
        //打开任务UI界面
        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Mission_View, true);
    }

    void OnEnable()
    {
        if (!this.gameObject.activeInHierarchy)
            return;

        Utils.SetActive(m_new, (Singleton<MissionMgr>.Instance().GetFinishedMissionNum(MissionType.ACHIEVE_MISSION, MissionType.DAILY_MISSION) > 0));

        if(Singleton<VersionSwitch>.Instance().ShowVoucherCount && Singleton<MissionMgr>.Instance().hasVouncherInXinShouAwards)
        {
            Mission it = Singleton<MissionMgr>.Instance().Get(21001);
            // INVALID is the fallback when mission 21001 is absent, and it hides the tip; VALID
            // and FINISHED each pick their own text.
            MissionStatus status = MissionStatus.INVALID;
            if (it != null)
            {
                status = it.Status;
            }
            switch (status)
            {
                case MissionStatus.VALID:
                    m_label.text = Localization.Get("TEXT_MAINVIEW_32");
                    break;
                case MissionStatus.FINISHED:
                    m_label.text = Localization.Get("TEXT_MAINVIEW_33");
                    break;
                // Other statuses leave the label text unchanged, and the next line hides the tip
                // for them.
                default:
                    break;
            }
            Utils.SetActive(m_tip, status == MissionStatus.VALID || status == MissionStatus.FINISHED);

            // Each refresh that leaves the tip visible starts another 10-second hide.
            if (m_tip.gameObject.activeInHierarchy)
            {
                StartCoroutine(HideTip());
            }
        }
        else
        {
            Utils.SetActive(m_tip, false);
        }
    }
    IEnumerator HideTip()
    {
        StopCoroutine(HideTip());
        yield return new WaitForSeconds(10);
        Utils.SetActive(m_tip, false);
    }
}
