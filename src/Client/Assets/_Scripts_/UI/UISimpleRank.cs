/*
 * A small ranking button that shows the player's score and place on the RANKBUTTON1 list and opens
 * the full ranking UI when clicked. Awake binds the fields through NguiBuf, hooks the click, and
 * hides the button unless appraisal mode is off and the server allows the ranking list. OnEnable
 * requests the list data each time the button is enabled and shows a guide for players at level 10
 * or below.
 */
using FrameWork;
using UnityEngine;

public class UISimpleRank : MonoBehaviour
{
    [NguiBufField(new int[] { 0 })]
    private Transform mRankButton;

    [NguiBufField(new int[] { 1 })]
    private UILabel mScoreLabel;

    [NguiBufField(new int[] { 2 })]
    private UILabel mRankLabel;

    [NguiBufField(new int[] { 3 })]
    private LifeTime mGuide;

    private void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);

        Utils.OnClick(mRankButton, OpenRank, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        
        // Awake runs before OnEnable. Hiding the object here means OnEnable, and so the list
        // request, does not run while the button is hidden.
        gameObject.SetActive(!Singleton<VersionSwitch>.Instance().OpenAppraisal && Singleton<ServerSwitch>.Instance().ShowRankingList);
    }

    private void OpenRank(GameObject go)
    {
        Singleton<RankMgr>.Instance().EnterRankingUI();
    }

    private void OnEnable()
    {
        Singleton<RankMgr>.Instance().getRankListInfo(EN_RANKLSITTYPE.RANKBUTTON1, rr =>{  
            // A null result leaves both labels unchanged.
            if (rr == null)
            {
                return;
            }
            // A negative score shows "0". A negative rank shows the literal text
            // "Not_on_the_list".
            mScoreLabel.text = rr.selfValue<0? "0":rr.selfValue.ToString();
            mRankLabel.text =rr.selfRank <0 ? "Not_on_the_list":rr.selfRank.ToString();
        }, false);

        if (Singleton<GameMgr>.Instance().Self.Level <= 10)
        {
            mGuide.Show();
        }
        else
        {
            mGuide.Hide();
        }
    }
 
}
