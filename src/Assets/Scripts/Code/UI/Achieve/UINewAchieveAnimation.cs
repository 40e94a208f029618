/*
 * Plays the reveal of a newly earned achievement. It marks the achievement tipped, fills the medal
 * and name, then queues three iTween moves on the frame. The frame rises to y=90 over 1 s, then
 * settles to y=70 between 1 s and 1.5 s; at that point CloseEnd1 shrinks the dark name banner and
 * shows the tips. From 2.5 s it flies to destPos, and CloseEnd then enables the "guangbo" child,
 * waits 5 s and hides the object. Hiding triggers OnDisable, which broadcasts the change and asks
 * AchieveMgr to check for more new achievements.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Game/UINewAchieveAnimation")]
public class UINewAchieveAnimation : MonoBehaviour 
{
    Transform m_frame;
    Transform m_name;
    Transform m_SingleAchieve;
    Transform m_tips;
    int m_achieveId;

    void Awake()
    {
        m_frame = transform.FindChild("Frame");
        m_name = transform.FindChild("dark/name");
        m_SingleAchieve = transform.FindChild("Frame/singleAchieve");
        m_tips = transform.FindChild("Frame/Tips");
    }

	public void initAnimation(int achieveId, Vector3 destPos)
	{
        // Tips stay hidden until CloseEnd1 runs after the second move.
        Utils.SetActive(m_tips, false);
        MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_032_ACHIEVEMENTAWARD, false);

        m_achieveId = achieveId;
        // Marking the achievement tipped happens before the medal view is built.
        Singleton<AchieveMgr>.Instance().newAchieveTipped(m_achieveId);
        
        m_SingleAchieve.GetComponent<SingleAchieveAni>().initView(achieveId);
        m_name.GetComponent<UILabel>().text = FrameWork.TemplateMgr<AchieveTemplateMgr, AchieveTemplate>.Dic[m_achieveId].Name;

		iTween.MoveTo(m_frame.gameObject, iTween.Hash("position", new Vector3(0, 90, 0), 
            "islocal", true, 
            "time", 1f, 
            "easetype", iTween.EaseType.easeOutCubic));
        iTween.MoveTo(m_frame.gameObject, iTween.Hash("position", new Vector3(0, 70, 0), 
            "islocal", true, 
            "time", 0.5f, 
            "delay", 1f, 
            "easetype", iTween.EaseType.easeOutQuad,
            "oncomplete", "CloseEnd1",
            "oncompletetarget", this.gameObject));
		// The 2.5 s delay starts this move after the 1 s rise and the 0.5 s settle have finished.
		iTween.MoveTo(m_frame.gameObject, iTween.Hash(
            "position", destPos,
            "islocal", true, 
            "time", 1f, 
            "delay", 2.5f, 
            "easetype", iTween.EaseType.easeOutQuad,
            "oncomplete", "CloseEnd",
            "oncompletetarget", this.gameObject));
        
	}

    IEnumerator CloseEnd()
    {
        m_SingleAchieve.FindChild("guangbo").gameObject.SetActive(true);
        yield return new WaitForSeconds(5f);
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs on every deactivation, whether from CloseEnd or any other cause. The broadcast id lets
    /// SingleAchieveView cells refresh.
    /// </summary>
    void OnDisable()
    {
        Singleton<GameMgr>.Instance().Notify(FrameWork.UIGameMsgType.UINotify_SingleAchieveDataChanged, m_achieveId);
        Singleton<AchieveMgr>.Instance().checkNewAchieve();
    }

    void CloseEnd1()
    {
        iTween.ScaleTo(transform.FindChild("dark").gameObject, iTween.Hash("scale", Vector3.one * 0.01f,
            "time", 0.3f,
            "delay", 0.2f));
        Utils.SetActive(m_tips, true);
    }
}
