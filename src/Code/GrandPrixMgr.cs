/*
 * Holds grand prix state for the current room: rank, top score, champion, chips, challenge count,
 * award and end flag. Setters for rank, top score and remaining time broadcast UI notifications.
 * The remaining-time setter also restarts the grand prix clock. InitRank sets four ranking values
 * at once and sends a single rank notification.
 */
using FrameWork;
using SimpleJson;

public class GrandPrixMgr : Singleton<GrandPrixMgr>
{
    #region 变量定义
    
    private int m_roomRank;
    private int m_roomTopScore;
    private int m_roomLeftTime;
    private int m_chips;
    private int m_championScore;
    private string m_championName;
    private int m_challengeNum;
    private JsonObject m_award;
    private bool m_isover;

    #endregion
    #region Public

    /// <summary>
    /// Sets champion and room ranking together and notifies once. Setting RoomRank and RoomTopScore
    /// one at a time would send two notifications.
    /// </summary>
    public void InitRank(int championScore, string championName, int roomRank, int topScore)
    {
        m_championScore = championScore;
        m_championName = championName;
        m_roomRank = roomRank;
        m_roomTopScore = topScore;
        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Change_Rank, null);
    }

    #endregion
    #region 属性

    public JsonObject Award
    {
        get{ return m_award;}
        set{m_award = value;}
    }
    
    public int ChallengeNum
    {
        get{ return m_challengeNum;}
        set{m_challengeNum = value;}
    }
    
    public string ChampionName
    {
        get{ return m_championName;}
        set{m_championName = value;}
    }

    public bool IsOver
    {
        get { return m_isover; }
        set { m_isover = value; }
    }

    public int ChampionScore
    {
        get { return m_championScore; }
        set { m_championScore = value; }
    }

    public int CurRoomLeftTime
    {
        get { return m_roomLeftTime; }
        set
        {
            m_roomLeftTime = value;
            // The clock is created from the property just assigned, so its length equals the new
            // value. It has no tick or expiry callbacks.
            Clock.CreateClock(EN_CLOCK_TYPE.GRANDPRXIX, Singleton<GrandPrixMgr>.Instance().CurRoomLeftTime, null, null);
            Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Init_Time, null);
        }
    }
    public int RoomRank
    {
        get { return m_roomRank; }
        set
        {
            m_roomRank = value;
            // Fires the rank notification on every assignment, even when the value is unchanged.
            Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Change_Rank, null);
        }
    }
    public int RoomTopScore
    {
        get { return m_roomTopScore; }
        set
        {
            m_roomTopScore = value;
            // Shares the rank notification with RoomRank, so listeners refresh rank and top score
            // together.
            Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Change_Rank, null);
        }
    }

    #endregion
}
