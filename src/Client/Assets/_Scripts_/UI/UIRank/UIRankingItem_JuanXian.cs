/*
 * Fills one row of a general ranking list without jackpot shares: the place number or medal
 * sprite, a "not ranked" label, an item icon chosen by rank type, face, VIP text, name, title and
 * the ranked value. Awake caches the child widgets by path, and OnEnable resets their draw depths.
 * The index overload of SetItemInfo turns a zero-based index into a one-based place and forwards
 * to the full overload. Unlike the jackpot row, no CaiJinTemplate is read.
 */
using UnityEngine;
using FrameWork;

/*
         * 排行榜
         */
public class RankingItemObj : MonoBehaviour 
{
    private UISprite m_rankImage;
    private UILabel m_rankNum;
    private UISprite m_iconImage;
    private UILabel m_vip;
    private UILabel m_name;
    private UILabel m_title;
    private UILabel m_itemNum;
    private UISprite m_itemImage;
    private UISprite m_achieveIcon;

    private UILabel m_NoRank; // 未上榜
    private UISprite m_selfBg;
    private UISprite m_selfIcon;
    private UISprite m_AchievePicture;
    private UILabel m_noAchieve;  // 无成就图标

	void Awake () 
    {
        m_rankImage = transform.FindChild("RankImage").GetComponent<UISprite>();
        m_rankNum = transform.FindChild("RankNum").GetComponent<UILabel>();
        m_iconImage = transform.FindChild("IconImage").GetComponent<UISprite>();
        m_achieveIcon = transform.FindChild("IconImage/AchieveIcon").GetComponent<UISprite>();
        m_vip = transform.FindChild("VIP").GetComponent<UILabel>();
        m_name = transform.FindChild("Name").GetComponent<UILabel>();
        m_title = transform.FindChild("Title").GetComponent<UILabel>();
        m_itemNum = transform.FindChild("ItemNum").GetComponent<UILabel>();
        m_itemImage = transform.FindChild("ItemImage").GetComponent<UISprite>();

        m_NoRank = transform.FindChild("NoRank").GetComponent<UILabel>();
        m_selfBg = transform.FindChild("Bg").GetComponent<UISprite>();
        m_selfIcon = transform.FindChild("SelfIcon").GetComponent<UISprite>();
        m_AchievePicture = transform.FindChild("AchievePicture").GetComponent<UISprite>();
        // Here noAchieveIcon is read as a UILabel, so that child must carry a UILabel component.
        m_noAchieve = transform.FindChild("noAchieveIcon").GetComponent<UILabel>();
	}

    void OnEnable()
    {
        // Re-applied on every enable. The rank number (11) is drawn above the texts (10) and the
        // sprites (2).
        m_rankImage.GetComponent<UIWidget>().depth = 2;
        m_rankNum.GetComponent<UIWidget>().depth = 11;
        m_iconImage.GetComponent<UIWidget>().depth = 2;
        m_vip.GetComponent<UIWidget>().depth = 10;
        m_name.GetComponent<UIWidget>().depth = 10;
        m_title.GetComponent<UIWidget>().depth = 10;
        m_itemNum.GetComponent<UIWidget>().depth = 10;
        m_itemImage.GetComponent<UIWidget>().depth = 2;
    }

    public void SetItemInfo(int rankN, RankItem rankData, int type,bool isSelf = false)
    {
        // Converts the zero-based list index into a one-based place. Example: index 2 becomes
        // place 3.
        SetItemInfo(rankN + 1, rankData.Icon, rankData.Vip, rankData.Name, rankData.Title, rankData.ItemNum, type, isSelf);
    }	

	// 设置Item信息
    // 参数 ：名次 Service_Id VIP等级 用户名 佩戴的荣誉头衔 "捐献的金额或充值的数量 或 等级" 榜单类型（1：捐献榜；2：充值榜；3：讨伐榜）
    public void SetItemInfo(int rankNum, int faceID, int vip, string name, int title, long itemNum, int rankType, bool isSelf = false)
    {
        switch (rankType)
        {
            case RankMgr.CaiJinType.TYPE_RICH:   // 捐献
                Utils.SetActive(m_itemImage, false);
                break;
            case RankMgr.CaiJinType.TYPE_CHARGE: // 充值
                Utils.SetActive(m_itemImage, true);
                m_itemImage.spriteName = "XunZhang";
                break;
            case RankMgr.CaiJinType.TYPE_DESTROY: // 讨伐
                // The destroy type leaves the item icon exactly as this row last showed it.
                break;
            case RankMgr.CaiJinType.TYPE_LEVEL:  // 等级
                Utils.SetActive(m_itemImage, false);
                break;
            default:
                Utils.SetActive(m_itemImage, false);
                break;
        }

        // Places outside 0–50 show the "not ranked" label with an empty number.
        if (rankNum < 0 || rankNum > 50)
        {
            m_rankNum.text = string.Empty;
            Utils.SetActive(m_NoRank, true);
        }
        else
        {
            m_rankNum.text = rankNum.ToString();
            Utils.SetActive(m_NoRank, false);
        }


        if (rankNum >= 1 && rankNum <= 3)
        {
            m_rankImage.gameObject.SetActive(true);
            // Only places 1–3 switch the rank number on. Other places leave its active state
            // unchanged.
            m_rankNum.gameObject.SetActive(true);          
            if (rankNum == 1)
            {
                m_rankImage.spriteName = "PHB_Zi1";
            }
            else if (rankNum == 2)
            {
                m_rankImage.spriteName = "PHB_Zi2";
            }
            else if (rankNum == 3)
            {
                m_rankImage.spriteName = "PHB_Zi3";
            }
        }
        else
        {
            m_rankImage.gameObject.SetActive(false);
        }

        // The highlight background and icon are shown only on the player's own row.
        Utils.SetActive(m_selfBg, isSelf);
        Utils.SetActive(m_selfIcon, isSelf);
        m_iconImage.spriteName = Utils.GetFaceId(faceID);
        m_vip.text = string.Format(Localization.Get("TEXT_CHARGESUCCESS_10"), vip);
        m_name.text = name;

        // Without a title template, the text "TEXT_RANK_NO_TITLE" is shown as is.
        string achieveName = "TEXT_RANK_NO_TITLE";
        AchieveTemplate achieve = TemplateMgr<AchieveTemplateMgr, AchieveTemplate>.Dic[title];
        if (achieve == null)
        {
            Utils.SetActive(m_achieveIcon, false);
            Utils.SetActive(m_noAchieve, true);
            Utils.SetActive(m_AchievePicture, false);
        }
        else
        {
            Utils.SetActive(m_achieveIcon, true);
            Utils.SetActive(m_AchievePicture, true);
            Utils.SetActive(m_noAchieve, false);
            achieveName = achieve.Name;
            m_achieveIcon.spriteName = achieve.FaceIcon;
            m_AchievePicture.spriteName = achieve.iconName;
        }
        m_title.text = achieveName;
        m_itemNum.text = Utils.NumberNormalize(itemNum);
        // Level rows show "Lv." followed by the raw value in place of the normalized number.
        if (rankType == RankMgr.ERankType.TYPE_LEVEL)
        {
            m_itemNum.text = "Lv." + itemNum.ToString();
        }
    }
}
