/*
 * Holds the player's boss-room state as a singleton: alive flag, award points, rank, score,
 * participant count, time left and boss id. Setting CurBossId or BossRoomTime has side effects.
 * The id setter notifies the UI, and the time setter creates a boss-room clock and notifies the
 * UI. On logout only the alive flag and the award are reset.
 */
using FrameWork;
using UnityEngine;

public class BossRoomMgr : Singleton<BossRoomMgr>
{
    bool m_isBossAlive = false;
    int m_bossRoomAward = 0;
    int m_bossRoomRank=0;
    int m_bossRoomScore = 0;
    int m_partNum;
    int m_bossLeftTime = 0;
    int m_bossId = 0;

    public BossRoomMgr()
    {
        // Registered once, in the constructor. Rank, score, time left, participant count and boss
        // id keep their values across logout.
        Singleton<GameMgr>.Instance().AddIntoLogoutDelegate(()=>{
            m_isBossAlive = false;
            m_bossRoomAward = 0;
        });
    }


    public int PartNum
    {
        get { return m_partNum; }
        set { m_partNum = value; }
    }

    public int CurBossId
    {  
        get { return m_bossId;}
        // The notification fires on every assignment, even when the value is unchanged.
        set { m_bossId = value;
        Utils.Notify(UIGameMsgType.UINotify_Init_BossMsg, null);
        }
    }

    // 当前你获得的点数
    public int BossRoomAward
    {
        get { return m_bossRoomAward; }
        set { m_bossRoomAward = value; }
    }

    // 当前排名
    public int BossRoomRank
    {
        get { return m_bossRoomRank; }
        set { m_bossRoomRank = value; }
    }

    // 当前战绩
    public int BossRoomScore
    {
        get { return m_bossRoomScore; }
        set { m_bossRoomScore = value; }
    }

    // 剩余时间
    public int  BossRoomTime 
    {
        get { return m_bossLeftTime; }
        set 
        {
            m_bossLeftTime = value;
            // Each assignment creates a boss-room clock from the new value before the UI is told
            // to refresh its time display.
            Clock.CreateClock(EN_CLOCK_TYPE.BOSSROOM,m_bossLeftTime);
            Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Init_Time, null);
        
        } 
    }

    public bool IsBossAlive 
    {
        get { return m_isBossAlive; }
        set { m_isBossAlive = value;}
    }

    // 表示战局未开始，表示正在创建
    public bool isCreating { get; internal set; }
}
