/*
 * Fills one top-three entry of a jackpot ranking: face sprite, optional title frame, VIP text,
 * name and jackpot share. The share is the award pool times the rate CaiJinTemplate stores for
 * that place: index 0 uses "1-1", index 1 uses "2-2" and any other index uses "3-3". The fields
 * are bound to children by NguiBuf.DeSerilize, which only CheckActive calls, so CheckActive must
 * run before Init.
 */
using UnityEngine;
using FrameWork;

public class UIRankTitleItem : MonoBehaviour {

    [NguiBufField(new int[] { 0 })]
    private UISprite mHeadPicture;
    [NguiBufField(new int[] { 1 })]
    private UISprite mPictureFrame;
    [NguiBufField(new int[] { 2 })]
    private UILabel mVipLevel;
    [NguiBufField(new int[] { 3 })]
    private UILabel mName;
    [NguiBufField(new int[] { 4 })]
    private UILabel mRankNum;
    [NguiBufField(new int[] { 5 })]
    private Transform mShow;

    public void Init(int i, RankItem rankData, int type, ulong m_awardPoolValue)
    {
         CaiJinTemplate cjt = TemplateMgr<CaiJinTemplateMgr, CaiJinTemplate>.Dic[type];
         // With no template for this type, every widget keeps its previous content.
         if (null == cjt)
            return;
         
         mHeadPicture.spriteName = Utils.GetFaceId(rankData.Icon);

         AchieveTemplate achieve = TemplateMgr<AchieveTemplateMgr, AchieveTemplate>.Dic[rankData.Title];
         if (achieve == null)
         {
             Utils.SetActive(mPictureFrame, false); 
         }
         else
         {
             Utils.SetActive(mPictureFrame, true);
             mPictureFrame.spriteName = achieve.FaceIcon;
         }
         mVipLevel.text = string.Format(Localization.Get("TEXT_CHARGESUCCESS_10"), rankData.Vip);
         mName.text = rankData.Name;


        if (i == 0)
        {
            // Example: a pool of 10000 at rate 0.5 gives 5000 before NumberNormalize formats it.
            mRankNum.text = Utils.NumberNormalize(Mathf.FloorToInt(m_awardPoolValue * cjt.AwardRate["1-1"])); //填充彩金数值
        }
        else if (i == 1)
        {
            mRankNum.text = Utils.NumberNormalize(Mathf.FloorToInt(m_awardPoolValue * cjt.AwardRate["2-2"])); //填充彩金数值
        }
        else
        {
             mRankNum.text = Utils.NumberNormalize(Mathf.FloorToInt(m_awardPoolValue * cjt.AwardRate["3-3"])); //填充彩金数值
        }
    }

    public void CheckActive(bool n)
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);
        Utils.SetActive(mShow, n);
        // Puts "TEXT_RANK_05" into the name label as literal text; Init overwrites it with the
        // player name.
        mName.text = "TEXT_RANK_05";
    }
}
