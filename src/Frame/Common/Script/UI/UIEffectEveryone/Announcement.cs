/*
 * Shows the announcement panel built from the announcement JSON held by NetMgr. OnEnable closes
 * the panel straight away when announcements are switched off, missing or empty, and first shows a
 * notice if the player is in the hall. Otherwise Start clones a title label and a content label
 * for each entry under the Scroll node, stacking them downward by a running vertical offset.
 */
using UnityEngine;

[AddComponentMenu("Game/AnnouncementView")]
/// <summary>
/// 游戏公告
/// </summary>
public class AnnouncementView : UIActionBase
{
    private Transform m_contentList;          //内容列表
    public Transform m_contentTitlePrefab;   //内容标题预制
    public Transform m_contentContentPrefab; //内容预制

    /// <summary>
    /// Running vertical offset below the first row; showContent resets it to 0, and each title and
    /// content label lowers it by its own height plus 21.
    /// </summary>
    private float m_height = 10;               //高度
    private FrameWork.Player m_player = Singleton<GameMgr>.Instance().Self;

    void Awake()
    {
        m_contentList = transform.FindChild("Scroll");

        Utils.OnClick(transform.FindChild("SureBtn"), OnBackEvent, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(transform.FindChild("CloseBtn"), OnBackEvent, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    void Start()
    {
        showContent();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        SimpleJson.JsonObject content = MonoSingleton<NetMgr>.Instance().AnnouceJson;
        if (!Singleton<VersionSwitch>.Instance().ShowAnnoucement || content == null || content.Count <= 0)
        {
            if (Singleton<GameMgr>.Instance().CurScene == FrameWork.EN_SCENE_TYPE.HALL)
            {
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_ANNOUNCEMENT_01");
            }
            OnBackEvent(null);
        }
    }

    private void showContent()
    {
        m_height = 0;
        SimpleJson.JsonObject content = MonoSingleton<NetMgr>.Instance().AnnouceJson;
        // Entries are read by the string keys "0", "1" and so on up to Count - 1, so the JSON
        // object is expected to be keyed by consecutive indexes.
        for (int i = 0; i < content.Count; i++)
        {
            addContent(content.GetJson(i.ToString()), i);
        }
    }

    private void addContent(SimpleJson.JsonObject subJson, int index)
    {
        UILabel title = Utils.Clone<UILabel>(m_contentTitlePrefab, m_contentList, new Vector3(0, 200 + m_height, 0));
        title.text = subJson.GetString("title", string.Empty);
        // Example: the first title sits at y = 200; if it is 30 high, the offset becomes -51, so
        // its content label is placed at y = 149, indented to x = -400.
        m_height -= title.localSize.y + 21;

        UILabel content = Utils.Clone<UILabel>(m_contentContentPrefab, m_contentList, new Vector3(-400, 200 + m_height, 0));
        content.text = subJson.GetString("content", string.Empty);
        m_height -= content.localSize.y + 21;
    }
}
