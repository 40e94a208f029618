/*
 * Shows a popup for a newly earned achievement, animated with FlyTween. initView stops any
 * leftover iTween and resets scales, shows itself, marks the achievement tipped, and fills the
 * medal and name. The frame then spins and moves to (0,90,-80) over 1 s; particles replay when the
 * spin ends. The frame shrinks from 2.2 s, and the dark banner shrinks from 2.3 s and then closes
 * the popup with OnClose(0).
 */
using UnityEngine;

[AddComponentMenu("Game/UINewAchieveTip")]
public class UINewAchieveTip : UIPopBase
{
    Transform m_frame;
    Transform m_name;
    Transform m_dark;
    Transform m_SingleAchieve;
    int m_achieveId;
    ParticleLayer mPar;

	void Awake ()
    {
        m_frame = transform.FindChild("Frame");
        m_dark = transform.FindChild("dark");
        m_name = transform.FindChild("dark/name");
        mPar = transform.FindChild("Frame/Particle").GetComponent<ParticleLayer>();
        m_SingleAchieve = transform.FindChild("Frame/singleAchieve");
	}

    public void initView(int achieveId)
    {
        // Sets the inherited isPlaying flag before the popup is shown.
        isPlaying = true;
        iTween.Stop(m_frame.gameObject);
        iTween.Stop(m_dark.gameObject);
        // Scales go back to one because the previous run left the frame at 0.1 and the banner at
        // 0.01.
        m_frame.localScale = Vector3.one;
        m_dark.localScale = Vector3.one;

        this.gameObject.SetActive(true);
        m_achieveId = achieveId;
        Singleton<AchieveMgr>.Instance().newAchieveTipped(m_achieveId);

        m_SingleAchieve.GetComponent<SingleAchieveAni>().initView(achieveId);
        m_name.GetComponent<UILabel>().text = FrameWork.TemplateMgr<AchieveTemplateMgr, AchieveTemplate>.Dic[m_achieveId].Name;



        // An end rotation of 1080*2 = 2160 degrees about Y is six full turns, so the frame stops
        // facing forward again.
        FlyTween.Build(m_frame.gameObject).FlyTweenSetType(FlyTweenType.LOCALROTATION).SetEndPos(new Vector3(0, 1080 * 2, 0)).SetTotalTime(1).SetPercentToValue(FlyTween.EaseInQuad).SetOnComplete(g =>
            {
                mPar.Replay();
            }).Run();
        FlyTween.Build(m_frame.gameObject).FlyTweenSetType(FlyTweenType.LOCALPOSITON).SetEndPos(new Vector3(0, 90, -80)).SetPercentToValue(FlyTween.EaseOutCubic).SetTotalTime(1).Run();
        FlyTween.Build(m_frame.gameObject).FlyTweenSetType(FlyTweenType.SCALE).SetEndPos(Vector3.one * 0.1f).SetPercentToValue(FlyTween.EaseOutQuad).SetTotalTime(0.5f).SetDelay(2.2f).Run();
        // Ending at 2.8 s, this is the last tween, so its completion closes the popup.
        FlyTween.Build(m_dark.gameObject).FlyTweenSetType(FlyTweenType.SCALE).SetEndPos(Vector3.one * 0.01f).SetPercentToValue(FlyTween.EaseOutQuad).SetTotalTime(0.5f).SetDelay(2.3f).SetOnComplete(g =>
        {
            this.OnClose(0);
        }).Run();;
    }
}
