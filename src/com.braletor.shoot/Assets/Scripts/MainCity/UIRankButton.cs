/*
 * Left rank button, hidden at wake when appraisal mode is on or the server switch hides the
 * ranking list. A click logs an analytics event, enters the ranking UI and clears the 'new' mark.
 * On enable, the mark follows LastWeekRankAward.
 */
using UnityEngine;
using FrameWork;

/// <summary>
/// 左侧按钮：排行
/// 8.	主界面左侧按钮：整体规范为配置按钮+开启和关闭部分
/// </summary>
public class UIRankButton : MonoBehaviour
{
    Transform mNew;
	#region mono
    void Awake()
    {
        gameObject.SetActive(!Singleton<VersionSwitch>.Instance().OpenAppraisal && Singleton<ServerSwitch>.Instance().ShowRankingList);
        mNew = transform.FindChild("new");
        Utils.OnClick(this.transform, OnOpenRank,EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    void OnOpenRank(GameObject rank)
    {
        MonoSingleton<TalkingDataCommonApi>.Instance().PlayerClickButtonEvents("大厅之【排行榜】");
        Singleton<RankMgr>.Instance().EnterRankingUI();
        mNew.gameObject.SetActive(false);
    }
	#endregion

    void OnEnable()
    {
        AwardFromLastWeekRank(Singleton<GameMgr>.Instance().Self.LastWeekRankAward);
    }

    void AwardFromLastWeekRank(object obj)
    {
        // The value is unboxed as an int: 0 lights the mark, 1 clears it, and any other value
        // leaves the mark as it was.
        int value = (int)obj;
        if (value == 1)
        {
            Debuger.Log("No Award From Last Week Rank");
            mNew.gameObject.SetActive(false);
        }
        else if (value == 0)
        {
            Debuger.Log("Has Award From Last Week Rank");
            mNew.gameObject.SetActive(true);
        }
    }
}
