/*
 * Drives a panel of labels and three flashing covers: credit, total win, total bet, a
 * remaining-times counter and a win amount. Awake caches the child references by path and blanks
 * the labels, so children with those names must exist. SetInitValue sets the three totals
 * outright, while ChangeUIMaryData adds to them; both refresh the labels. StartHighLight and
 * StopHighLight start and stop a repeating toggle of one cover's visibility.
 */
using UnityEngine;
using System.Collections;
using FrameWork;

public class UIMary : MonoBehaviour
{
    private UILabel mWinLabel;
    private UILabel mTimes;

    /// <summary>
    /// These defaults are replaced by SetInitValue. The labels stay blank until one of the two
    /// update methods runs.
    /// </summary>
    public ulong mCredit = 1000;
    public ulong mTotalWin = 2000;
    public ulong mTotalBet = 3000;
    private UILabel mCreditLb;
    private UILabel mTotalWinLb;
    private UILabel mTotalBetLb;
    private UISprite mTopSprite;

    private Transform mLeftCover;
    private Transform mMidCover;
    private Transform mRightCover;

    private void Awake()
    {
        mWinLabel = transform.FindChild("Win_Label").GetComponent<UILabel>();
        mCreditLb = transform.FindChild("Credit").GetComponent<UILabel>();
        mTimes = transform.FindChild("TIMES").GetComponent<UILabel>();
        mTotalWinLb = transform.FindChild("TOTALWIN").GetComponent<UILabel>();
        mTotalBetLb = transform.FindChild("TOTALBET").GetComponent<UILabel>();
        mTopSprite = transform.FindChild("TOPBG").GetComponent<UISprite>();
        mLeftCover = transform.FindChild("Cover/left").transform;
        mMidCover = transform.FindChild("Cover/mid").transform;
        mRightCover = transform.FindChild("Cover/right").transform;
        mCreditLb.text = string.Empty;
        mTotalWinLb.text = string.Empty;
        mTimes.text = string.Empty;
        mTotalBetLb.text = string.Empty;
    }

    /// <summary>
    /// Hides the win label each time the panel is enabled, so an earlier win does not show when the
    /// panel reopens.
    /// </summary>
    private void OnEnable()
    {
        mWinLabel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Coroutine to be run with StartCoroutine. The displayed amount is the given score plus
    /// WinGold from MajorGameMgr. The win sound plays, and the optional callback runs after 3
    /// seconds.
    /// </summary>
    public IEnumerator OnShowWin(ulong score, System.Action action = null)
    {
        if (score < 0)
        {
            if (action != null)
            {
                action();
            }
            yield break;
        }

        mWinLabel.gameObject.SetActive(true);
        mWinLabel.text = (score + MonoSingletonDes<MajorGameMgr>.Instance().WinGold).ToString();
        // 胜利
        MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_BIGWIN_FRONT, false);


        yield return new WaitForSeconds(3f);
        if (action != null)
        {
            action();
        }
    }

    public void restMaryValue(int Times)
    {
        mTimes.text = Times.ToString();
    }


    /// <summary>
    /// Shows totaltime minus curTimes and yields one frame. If curTimes exceeds totaltime, the
    /// label shows a negative number.
    /// </summary>
    public IEnumerator reduceTime(int totaltime ,int curTimes)
    {
        Debuger.Log("totaltime - curTimes========================" + (totaltime - curTimes));
        mTimes.text = (totaltime - curTimes).ToString();
        yield return null;
    }

    public void SetInitValue(ulong credit = 0, ulong totalWin = 0, ulong totalBet = 0)
    {
        mCredit = credit;
        mTotalWin = totalWin;
        mTotalBet = totalBet;
        mCreditLb.text = mCredit.ToString();
        mTotalWinLb.text = mTotalWin.ToString();
        mTotalBetLb.text = mTotalBet.ToString();
    }

    /// <summary>
    /// Adds deltas to the running totals; because the parameters are unsigned, this method can only
    /// increase them.
    /// </summary>
    public void ChangeUIMaryData(ulong credit = 0, ulong totalWin = 0, ulong totalBet = 0)
    {
        mCredit += credit;
        mTotalWin += totalWin;
        mTotalBet += totalBet;
        mCreditLb.text = mCredit.ToString();
        mTotalWinLb.text = mTotalWin.ToString();
        mTotalBetLb.text = mTotalBet.ToString();
    }


    /// <summary>
    /// The toggle starts immediately and repeats every 0.5 s, scheduled by method name; NULL does
    /// nothing. Starting the same side twice adds a second repeating toggle, and StopHighLight
    /// cancels every call of that name at once.
    /// </summary>
    public void StartHighLight(EN_FLASH_TYPE type)
    {
        if (type == EN_FLASH_TYPE.LEFT)
        {
             InvokeRepeating("LeftShow", 0f, 0.5f);
        }
        else if (type == EN_FLASH_TYPE.MID)
        {
             InvokeRepeating("MidShow", 0f, 0.5f);
        }
        else if (type == EN_FLASH_TYPE.RIGHT)
        {
             InvokeRepeating("RightShow", 0f, 0.5f);
        }
        else if (type == EN_FLASH_TYPE.NULL)
        {
        }

    }

    /// <summary>
    /// After cancelling, the cover keeps whatever visibility the last toggle left.
    /// </summary>
    public void StopHighLight(EN_FLASH_TYPE type)
    {
        if (type == EN_FLASH_TYPE.LEFT)
        {
            CancelInvoke("LeftShow");
        }
        else if (type == EN_FLASH_TYPE.MID)
        {
            CancelInvoke("MidShow");

        }
        else if (type == EN_FLASH_TYPE.RIGHT)
        {
            CancelInvoke("RightShow");
        }
        else if (type == EN_FLASH_TYPE.NULL)
        {
        }
    }
    /// <summary>
    /// activeInHierarchy is also false when a parent is inactive, and in that case the else branch
    /// calls SetActive(true).
    /// </summary>
    private void LeftShow()
    {
        if (mLeftCover.gameObject.activeInHierarchy)
        {
            mLeftCover.gameObject.SetActive(false);
        }
        else
        {
            mLeftCover.gameObject.SetActive(true);
        }

    }

    private void MidShow()
    {
        if (mMidCover.gameObject.activeInHierarchy)
        {
            mMidCover.gameObject.SetActive(false);
        }
        else
        {
            mMidCover.gameObject.SetActive(true);
        }
    }

    private void RightShow()
    {
        if (mRightCover.gameObject.activeInHierarchy)
        {
            mRightCover.gameObject.SetActive(false);
        }
        else
        {
            mRightCover.gameObject.SetActive(true);
        }
    }


}
