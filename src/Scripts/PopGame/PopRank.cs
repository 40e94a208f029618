/*
 * Fills one row of a level ranking from a PopGameRank: a medal sprite for ranks 1 to 3, the rank
 * number, name and score.
 */
using UnityEngine;
using PopGame;

public class PopRank : MonoBehaviour
{
	private UISprite mTitleBg;
	private UILabel mRankNum;
	private UILabel mPlayerName;
	private UILabel mScore;
	
	private void Awake()
	{
		mTitleBg = transform.FindChild("title").GetComponent<UISprite>();
		mRankNum = transform.FindChild("Rank").GetComponent<UILabel>();
		mPlayerName = transform.FindChild("PlayerName").GetComponent<UILabel>();
		mScore = transform.FindChild("Score").GetComponent<UILabel>();
	}
	
	/// <summary>
	/// The medal is re-enabled first because an earlier value may have hidden it. Any rank of 0 or
	/// less, such as the -1 left by PopGameRank.Clear, shows the localized no-rank text instead of
	/// a number.
	/// </summary>
	public void InitPopRankData(PopGameRank rankData)
	{
		mTitleBg.SetActive(true);
		switch (rankData.rank)
		{
		case 1:
			mTitleBg.spriteName = "icon_jiangpai_01";
			break;
		case 2:
			mTitleBg.spriteName = "icon_jiangpai_02";
			break;
		case 3:
			mTitleBg.spriteName = "icon_jiangpai_03";
			break;
		default:
			mTitleBg.SetActive(false);
			break;
		}
		
		if (rankData.rank > 0)
		{
			mRankNum.text = rankData.rank.ToString();
		}
		else
		{
			mRankNum.text = Localization.Get("TEXT_LABEL_RANK01");	//暂无排名
		}
		
		mPlayerName.text = rankData.nickName;
		mScore.text = rankData.score.ToString();
	}
}
