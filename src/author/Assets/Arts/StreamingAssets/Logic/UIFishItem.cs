/*
 * Fills one fish entry in a list from a fish id. Ids of 1000 and up pick a fixed icon and hide the
 * name and rate. Lower ids read the fish template for the name, icon and rate text.
 */
using UnityEngine;
using FrameWork;

public class UIFishItem : MonoBehaviour {
    UILabel m_fishRate;
    UILabel m_fishName;
    Transform m_fishItem;
    UISprite m_fishImg;

    /// <summary>
    /// Indexed by fishId minus 1000, so ids 1000 to 1004 map to these five entries in order; for
    /// example, 1002 selects the third.
    /// </summary>
    string[] _fishIcon = {
        "LiLian_TongLei", "YuZhen1", "YuZhen12", "LiLian_NengLiangPao", "ShanHu_01"
    };

    void Awake() {
        m_fishName = transform.FindChild("FishName").GetComponent<UILabel>();
        m_fishRate = transform.FindChild("FishRate").GetComponent<UILabel>();
        m_fishImg = transform.FindChild("FishImg").GetComponent<UISprite>();
        m_fishItem = transform.FindChild("FishItem");
    }

    /// <summary>
    /// 鱼类型
    /// </summary>
    /// <param name="fishId">小于1000是**鱼，大于等于1000是其他鱼</param>
    public void UpdateItem(int fishId) {
        // Special entries show only an icon resized to 80 by 80, with no name or rate, and return
        // before any template lookup.
        if (fishId >= 1000) {
            transform.FindChild("FishRate").gameObject.SetActive(false);
            m_fishImg.spriteName = _fishIcon[fishId - 1000];
            Utils.ResizeSprit(m_fishImg, 80, 80);
            Utils.SetActive(m_fishName, false);
            return;
        }
        FishTemplate ftt = TemplateMgr<FishTemplateMgr, FishTemplate>.Dic[fishId];
        if (ftt == null)
            return;

        Utils.SetActive(m_fishName, true);
        // The extra FishItem marker appears only for fish whose minimum rate is at least 40.
        m_fishItem.gameObject.SetActive(ftt.FishExpMin >= 40);
        m_fishName.text = ftt.FishName;
        m_fishImg.spriteName = ftt.FishIcon;
        Utils.ResizeSprit(m_fishImg, 80, 80);
        // A fixed rate prints once, as "x20" for min and max 20. A range prints both ends, as
        // "x2~x5" for min 2 and max 5. Fish 63 gets a fixed range text.
        if (ftt.FishExpMin == ftt.FishExpMax)
            m_fishRate.text = "x" + ftt.FishExpMin;
        else if (fishId == 63)
            m_fishRate.text = "x50~x150";
        else
            m_fishRate.text = "x" + ftt.FishExpMin + "~x" + ftt.FishExpMax;


        //boss鱼不显示倍数
        if (fishId == 49 || fishId == 50 || fishId == 51) {
            // This hides the rate after the text was already set, so for these ids the computed
            // text is simply not shown.
            transform.FindChild("FishRate").gameObject.SetActive(false);
        }
    }
}
