/*
 * Banner announcing a player's achievement. Init fills the name and activity and replays the scale
 * and alpha tweens. When the scale tween finishes, the banner shrinks after 2 seconds, then
 * TitleOnlineQueryMgr is asked to check its queue.
 */
using UnityEngine;
using SimpleJson;
using FrameWork;

public class UISBDAchieveBroadcast : MonoBehaviour
{
    [NguiBufField(new int[] { 0 })]
    private UILabel m_labPlayerName;

    [NguiBufField(new int[] { 1 })]
    private Transform m_tfTwoName;

    [NguiBufField(new int[] { 2 })]
    private UILabel m_labActivityName;

    [NguiBufField(new int[] { 3 })]
    private UISprite m_spActivityIcon;

    [NguiBufField(new int[] { 4 })]
    private Transform m_tween;

    [NguiBufField(new int[] { 5 })]
    private TweenScale m_tweenScale;

    [NguiBufField(new int[] { 6 })]
    private TweenAlpha m_tweenAlpha;

    void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);
        // The handler is registered once, so each replay in Init fires OnFinished again.
        m_tweenScale.AddOnFinished(OnFinished);
    }

    /// <summary>
    /// Expects "nickName" and "kind". Two kinds show m_tfTwoName, and one kind shows that title's
    /// name and icon. Any other count hides both.
    /// </summary>
    public void Init(JsonObject json)
    {
        var nickName = json["nickName"].ToString();
        m_labPlayerName.text = string.Format("【{0}】", nickName);
        var arry = Utils.GetArray(json, "kind");
        Utils.SetActive(m_tfTwoName, arry.Count == 2);
        Utils.SetActive(m_labActivityName.transform.parent, arry.Count == 1);
        int kind = 0;
        if (arry.Count == 1)
        {
            kind = System.Convert.ToInt32(arry[0]);
            m_labActivityName.text = TemplateMgr<ActivityTitleTemplateMgr, ActivityTitleTemplate>.Dic[kind].Name;
            m_spActivityIcon.spriteName = TemplateMgr<ActivityTitleTemplateMgr, ActivityTitleTemplate>.Dic[kind].Icon;
        }
        m_tweenScale.ResetToBeginning();
        m_tweenScale.Replay();
        m_tweenAlpha.ResetToBeginning();
        m_tweenAlpha.Replay();
    }

    private void OnFinished()
    {
        iTween.ScaleTo(m_tween.gameObject, iTween.Hash(
            "scale", Vector3.zero,
            "time", 0.5f,
            "delay", 2f,
            "oncomplete", "CloseEnd",
            "oncompletetarget", this.gameObject));
    }

    /// <summary>
    /// Does not hide or destroy the banner. It only asks the query manager to check again.
    /// </summary>
    private void CloseEnd()
    {
        Singleton<TitleOnlineQueryMgr>.Instance().CheckQuery();
    }
}
