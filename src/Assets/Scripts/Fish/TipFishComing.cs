/*
 * Shows either the boss-arrival tip or the fish-formation tip, depending on whether the fish type
 * is a boss, and hides the whole object SHOW_TIME seconds after the latest call.
 */
using FrameWork;
using UnityEngine;

/// <summary>
/// 大鱼来袭提示：显示来袭的鱼，数秒后关闭
/// </summary>
public class TipFishComing : MonoBehaviour
{
    private const float SHOW_TIME = 3f;

    private Transform m_bossFish;
    private Transform m_fishFormation;
    private UILabel m_name;
    private UISprite m_icon;

    void Awake()
    {
        // These children are found once here and used later without checks, so bossFish,
        // fishFormation and the boss child's Name and Icon must all exist.
        m_bossFish = transform.Find(FISH_COMING.bossFish.ToString());
        m_fishFormation = transform.Find(FISH_COMING.fishFormation.ToString());
        m_name = m_bossFish.Find("Name").GetComponent<UILabel>();
        m_icon = m_bossFish.Find("Icon").GetComponent<UISprite>();
    }

    /// <summary>
    /// Boss、超级 Boss、鱼王显示鱼的提示，其它为鱼阵提示
    /// </summary>
    public void GetTipType(FishType type)
    {
        FishPoolMngr pool = FishPoolMngr.Instance();
        // Membership in any of FishPoolMngr's three boss lists counts as a boss. The two children
        // are toggled in opposite directions, so only one of them shows.
        bool isBoss = pool.BossFishList.Contains(type) || pool.SuperBossFishList.Contains(type) || pool.FishKingList.Contains(type);
        m_bossFish.gameObject.SetActive(isBoss);
        m_fishFormation.gameObject.SetActive(!isBoss);

        FishTemplate template = TemplateMgr<FishTemplateMgr, FishTemplate>.Dic[(int)type];
        if (isBoss && template != null)
        {
            m_name.text = template.FishName;
            m_icon.spriteName = template.FishIcon;
        }

        // Cancelling first means that a repeated call restarts the timer, so the tip closes 3
        // seconds after the latest call, not the first.
        CancelInvoke("Close");
        Invoke("Close", SHOW_TIME);
    }

    void Close()
    {
        gameObject.SetActive(false);
    }
}
