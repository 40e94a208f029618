/*
 * Holds a lucky packet's id, its template and its claim status. The one-argument constructor
 * leaves Temp null. The two-argument constructor looks the template up, and for an unknown id it
 * only logs an error, so Temp stays null until it is assigned.
 */
using FrameWork;

/// <summary>
/// 红包属性
/// </summary>
public class LuckyPacket
{
    private  uint m_id;
    private  LuckyPacketTemplate m_template;

    private PacketStatus m_state;

    public LuckyPacket(uint id)
    {
        m_id = id;
    }
    public LuckyPacket(uint id,int tempId)
    {
        m_id = id;
        // The id is checked before indexing, so an unknown template id is logged rather than
        // raised as an exception.
        if (TemplateMgr<LuckyPacketTemplateMgr, LuckyPacketTemplate>.Dic.CheckID(tempId))
        {
            m_template = TemplateMgr<LuckyPacketTemplateMgr, LuckyPacketTemplate>.Dic[tempId];
        }
        else
        {
            Debuger.LogError(string.Format("the template Id : {0} dose not exist", tempId));
        }
    }

    /// <summary>
    /// 红包Id
    /// </summary>
    public uint Id
    {
        get { return m_id; }
    }


    /// <summary>
    /// 红包模板属性
    /// </summary>
    public LuckyPacketTemplate Temp
    {
        get { return m_template; }
        set { m_template = value; }
    }


    /// <summary>
    /// 红包领取状态
    /// </summary>
    public PacketStatus Status
    {
        get { return m_state; }
        set { m_state = value; }
    }
}
