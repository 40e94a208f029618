/*
 * Ranking list row showing a player's name, score and rank, with a medal sprite for the top three.
 */
using UnityEngine;

public class PopRankItem : MonoBehaviour
{
    private UILabel mRank;
    private UISprite mPlayerIcon;
    private UILabel mPlayerVipLevel;
    private UILabel mPlayerName;
    private UILabel mPlayerScore;
	private UISprite mRankBG;

    private void Awake()
    {
		mRank = transform.FindChild("rank").GetComponent<UILabel>();
		mRankBG = transform.FindChild("rank/title").GetComponent<UISprite>();
		mPlayerName = transform.FindChild("PlayerName").GetComponent<UILabel>();
		mPlayerScore = transform.FindChild("Score").GetComponent<UILabel>();
    }

    /// <summary>
    /// ranking defaults to 0, which falls to the default case and shows 0 with the medal hidden.
    /// </summary>
    public void InitPopRankItem(RankItem item,int ranking = 0)
    {
		mPlayerName.text = item.Name;
		mPlayerScore.text = item.PopGameScore.ToString();

		SetPopRankItem(item,ranking);
    }
		
	private void SetPopRankItem(RankItem item,int ranking = 0)
	{
		// Only ranks 1 to 3 set a medal sprite; every other value prints the number and
		// deactivates the medal object.
		switch (ranking)
		{
		case 1:
			mRank.text = "1";
			mRankBG.spriteName = "icon_jiangpai_01";
			break;
		case 2:
			mRank.text = "2";
			mRankBG.spriteName = "icon_jiangpai_02";
			break;
		case 3:
			mRank.text = "3";
			mRankBG.spriteName = "icon_jiangpai_03";
			break;
		default:
			mRank.text = string.Format("{0}",ranking);
			mRankBG.transform.SetActive(false);
			break;
		}
	}
}
