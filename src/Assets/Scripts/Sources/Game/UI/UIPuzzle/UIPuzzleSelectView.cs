/*
 * Confirm dialog for swapping one puzzle piece for another. InitView stores the puzzle and the
 * offered piece index, and the player picks a target in the toggle group. Confirm maps both
 * indexes through the template's cost list to item IDs and passes them to
 * GuildMgr.LaunchGuildDeal.
 */
using System.Collections;
using FrameWork;
using UnityEngine;

public class UIPuzzleSelectView : MonoBehaviour
{
    [NguiBufField(0)]
    private Transform m_tfCancel;

    [NguiBufField(1)]
    private Transform m_tfEnsure;

    [NguiBufField(2)]
    UIBetterToggleGroup mToggleGroup;

    [NguiBufField(3)]
    Transform m_Guide;

    int m_puzzleId;

    int m_exchangId;

    public void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);

        Utils.OnClick(m_tfCancel, (go) =>
        {
            gameObject.SetActive(false);
        });

        Utils.OnClick(m_tfEnsure, OnExchangPuzzle);
    }

    /// <summary>
    /// Each opening clears the previous pick and restarts the ten-second guide.
    /// </summary>
    void OnEnable()
    {
        Utils.SetActive(m_Guide, false);
        mToggleGroup.UnSelectAll();
        StartCoroutine(ShowGuide());
    }

    IEnumerator ShowGuide()
    {
        Utils.SetActive(m_Guide, true);
        yield return new WaitForSeconds(10);
        Utils.SetActive(m_Guide, false);
    }

    /// <summary>
    /// 碎片转换
    /// </summary>
    public void OnExchangPuzzle(object go)
    {
        // An index above 9 counts as no selection. Picking the offered piece itself is refused
        // before any template lookup.
        var toIndex = mToggleGroup.GetSelectIndex();
        if (toIndex > 9)// 不选中任何碎片
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_GUILD_LABEL_49");
            return;
        }

        if (m_exchangId == toIndex)// 发起交易的碎片和选择交易的碎片不能相同
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("POPS_GUILD_MESSAGE_25");
            return;
        }

        PuzzleTemplate cur = TemplateMgr<PuzzleTemplateMgr, PuzzleTemplate>.Dic[m_puzzleId];
        if (cur == null)
            return;

        int fromPzId = cur.cost[m_exchangId].ItemTemplateId;
        int toPzId = cur.cost[toIndex].ItemTemplateId;

        Singleton<GuildMgr>.Instance().LaunchGuildDeal(fromPzId, toPzId);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Only stores the IDs; nothing is drawn until confirm reads them.
    /// </summary>
    public void InitView(int puzzleId, int exchangId)
    {
        m_puzzleId = puzzleId;
        m_exchangId = exchangId;
    }
}
