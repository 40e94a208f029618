/*
 * In-match overlay for the nuclear race that shows the score, the remaining bullets, a 3-2-1 start
 * countdown and an end notice when bullets run out. InitView starts a round: it refreshes both
 * labels, marks the game as running and plays the countdown while the full-screen collider stays
 * on. Chip changes update the bullet count and end the round once it reaches zero during play.
 * After that, a tap on the collider while no tip is showing asks MatchRoomMgr to check the room
 * status. The continue notice only hides the tip.
 */
using FrameWork;
using UnityEngine;

public class UINuclearMatchInfo : MonoBehaviour
{
    [NguiBufField(0)]
    UILabel m_labScore;

    [NguiBufField(1)]
    UILabel m_labBullet;

    [NguiBufField(2)]
    Transform m_tfCollider;

    [NguiBufField(3)]
    Transform m_tfGameTips;

    [NguiBufField(4)]
    TweenScale m_tweenScale;

    [NguiBufField(5)]
    TweenAlpha m_tweenAlpha;

    [NguiBufField(6)]
    UILabel m_labGameTips;
	
    /// <summary>
    /// This is true from InitView until bullets run out, which keeps ShowGameEnd to one call per
    /// round and gates the collider tap.
    /// </summary>
    bool m_isGaming;

	void Awake ()
	{
	    NguiBuf.Instance.DeSerilize(this, gameObject);
        Utils.Register(UIGameMsgType.UINotify_Change_Chips, this, UpdateBullet);
        Utils.Register(UIGameMsgType.UINotify_Calculate_Score, this, UpdateScore);
        Utils.Register(UIGameMsgType.UINotify_On_NuclearRaceContinue, this, OnGameContinue);
        Utils.OnClick(m_tfCollider, delegate(GameObject go)
        {
            // Taps during play, or while a tip is on screen, are ignored.
            if (!m_isGaming && !m_tfGameTips.gameObject.activeInHierarchy)
            {
                MatchRoomMgr.Instance().CheckRoomStatus();
            }
        });
	}

    public void InitView()
    {
        UpdateScore();
        UpdateBullet();
        Utils.SetActive(m_tfGameTips, false);
        Utils.SetActive(m_tfCollider, true);
        m_isGaming = true;
        // Stopping earlier coroutines keeps a previous countdown from overlapping the new one.
        StopAllCoroutines();
        StartCoroutine(ShowGameStart());
    }

    void UpdateScore(object obj = null)
    {
        m_labScore.text = GameMgr.Instance().Self.Score.ToString();
    }

    void UpdateBullet(object obj = null)
    {
        int bulletsNum = GameMgr.Instance().Self.Chips;
        m_labBullet.text = bulletsNum.ToString();
        // The collider is on whenever bullets are zero or fewer, before the round ends and after
        // it.
        Utils.SetActive(m_tfCollider, bulletsNum <= 0);
        if (m_isGaming && bulletsNum <= 0)
        {
            ShowGameEnd();
        }
    }

    void OnGameContinue(object obj = null)
    {
        Utils.SetActive(m_tfGameTips, false);
    }

    System.Collections.IEnumerator ShowGameStart()
    {
        // The countdown takes about 4.1 seconds in all: a 1 s pause, three 0.7 s steps, then the
        // start text for 1 s before the tip and collider are hidden.
        yield return new WaitForSeconds(1f);
        Utils.SetActive(m_tfGameTips, true);
        ShowTips("3");
        yield return new WaitForSeconds(0.7f);
        ShowTips("2");
        yield return new WaitForSeconds(0.7f);
        ShowTips("1");
        yield return new WaitForSeconds(0.7f);
        ShowTips("TEXT_MATCHROOM_TIPS_START");
        yield return new WaitForSeconds(1f);
        Utils.SetActive(m_tfGameTips, false);
        Utils.SetActive(m_tfCollider, false);
    }

    void ShowGameEnd()
    {
        Utils.SetActive(m_tfCollider, true);
        Utils.SetActive(m_tfGameTips, true);
        m_isGaming = false;
        ShowTips("TEXT_MATCHROOM_TIPS_END");
        // The local player's seat index selects its UIPlayer, so auto fire is switched off and
        // fish locking is cleared for that player when the round ends.
        UIPlayer uiPlayer = GameMgr.Instance().UIPlayerList[GameMgr.Instance().Self.ChairId];
        if (uiPlayer.IsAuto)
        {
            GameMgr.Instance().Notify(UIGameMsgType.UINotify_AutoFire, false);
        }
        uiPlayer.LockFishSkill.isLockState = false;
    }

    void ShowTips(string tips)
    {
        m_labGameTips.text = Localization.Get(tips);
        // Resetting both tweens before playing restarts the pop animation for each new text.
        m_tweenScale.ResetToBeginning();
        m_tweenAlpha.ResetToBeginning();
        m_tweenScale.PlayForward();
        m_tweenAlpha.PlayForward();
    }
}
