/*
 * Keeps the cannon rate (CurGunRate) of players and robots inside the current room template's
 * limits and hands out bullet ids. InitGunMgr must run first: it builds the bullet id rotation and
 * loads m_curRoom, and every rate method reads m_curRoom for MinGunValue, MaxGunValue,
 * DefaultGunValue and ChangeStep. Rates are set on seating (SetDefaultGun, SetRobotRate), from the
 * server (ChangeGun), by stepping up or down with wraparound, and by AutoReduceGun to fit the
 * player's balance. Most paths end by notifying GameMgr with the player's ChairId so the view can
 * redraw.
 */
using FrameWork;
using System.Collections.Generic;
using UnityEngine;

public class GunMgr : MonoSingletonDes<GunMgr>
{
    /// <summary>
    /// Template for the current room, assigned only in InitGunMgr, so it reflects the room at the
    /// last call; the rate methods dereference it.
    /// </summary>
    RoomTemplate m_curRoom = null;

    /// <summary>
    /// Bullet ids 0 to 126; GetBulletId cycles through them rather than draining the queue.
    /// </summary>
    Queue<int> m_bulletIdPool;

    private int m_defaultType = 6001;

    void Awake()
    {
    }
    public void InitGunMgr()
    {
        InitBulletIdPool();
        TemplateMgr<RoomTemplateMgr, RoomTemplate>.Dic.CheckAndGet(Singleton<GameMgr>.Instance().RoomId, ref m_curRoom);

    }
    /// <summary>
    /// 初始化子弹队列
    /// </summary>
    void InitBulletIdPool()
    {
        m_bulletIdPool = new Queue<int>();
        for (int i = 0; i < 127; ++i)
        {
            m_bulletIdPool.Enqueue(i);
        }
    }

    /// <summary>
    /// 获取子弹ID
    /// </summary>
    /// <returns></returns>
    public int GetBulletId()
    {
        if (m_bulletIdPool.Count <= 0)
        {
            Debuger.Log("m_bulletIdPool has been clear");
            InitBulletIdPool();
        }
        // Dequeue followed by Enqueue moves the id to the back, so ids come out in rotation and
        // the count never drops: the first call returns 0, the 127th returns 126, and the 128th
        // returns 0 again.
        int id = m_bulletIdPool.Dequeue();
        m_bulletIdPool.Enqueue(id);
        return id; 
    }

    /// <summary>
    /// 子弹回收
    /// </summary>
    /// <param name="id"></param>
    public void RecycleId(int id)
    {
        if (m_bulletIdPool.Contains(id))
        {
            return;
        }
        m_bulletIdPool.Enqueue(id);
    }

    /// <summary>
    /// 机器人在初始化时设置自己的炮值
    /// </summary>
    /// <param name="player"></param>
    public void SetRobotRate(FrameWork.Player player)
    {
        if (player == null || !player.IsRobot) 
        {
            return;
        }
        // A non-positive step means the rate cannot vary, so the robot takes the minimum; this
        // also keeps the division below from dividing by zero.
        if (m_curRoom.ChangeStep <= 0)
        {
            player.CurGunRate = m_curRoom.MinGunValue;
        }
        else if (Singleton<GameMgr>.Instance().RoomKindId != GameType.Free_Room && Singleton<GameMgr>.Instance().RoomKindId != GameType.Prize_Room) 
        {
            // num counts whole steps from minimum to default. Unity's integer Random.Range
            // excludes its upper bound, so the robot gets 0 to num−1 steps: min 100, default 1000,
            // step 100 gives num 9 and a rate of 100 to 900.
            int num = (m_curRoom.DefaultGunValue - m_curRoom.MinGunValue) / m_curRoom.ChangeStep;
            int step = UnityEngine.Random.Range(0, num);
            if (Singleton<GameMgr>.Instance().RoomKindId == GameType.Regular_Room && m_curRoom.Limit.ContainsKey("1002"))
            {
                // Regular rooms whose Limit has key "1002" include num in the range, so the
                // default itself (1000 in the example) can be chosen.
                step = UnityEngine.Random.Range(0, num + 1);
            }
            int rate = m_curRoom.MinGunValue + step * m_curRoom.ChangeStep;
            player.CurGunRate = rate;
        }
        else
        {
            player.CurGunRate = m_curRoom.DefaultGunValue;
        }
        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Change_GunType, player.ChairId);
    }

    /// <summary>
    /// 本地设置炮值
    /// </summary>
    /// <param name="player"></param>
    /// <param name="isReconnet"></param>
    public void SetDefaultGun(Player player, bool isReconnet)
    {
        // SetRobotRate sends its own notification, so this branch does not send one.
        if (player.IsRobot)
        {
            SetRobotRate(player);
        }else
        {
            // A human keeps their rate only on reconnect and only while it lies within the room's
            // minimum and maximum; any fresh entry resets to the default.
            if (player.CurGunRate > m_curRoom.MaxGunValue || player.CurGunRate < m_curRoom.MinGunValue || !isReconnet)
            {
                player.CurGunRate = m_curRoom.DefaultGunValue;
            }
            // 状态改变时发出通知修改炮台
            Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Change_GunType, player.ChairId);
        }
    }

    /// <summary>
    /// 通过服务器修改炮值
    /// </summary>
    /// <param name="player"></param>
    /// <param name="rate"></param>
    public void ChangeGun(Player player,int rate)
    {
        // Only the lower bound is applied here; a server value above the maximum is kept as sent.
        if (rate < m_curRoom.MinGunValue)
        {
            player.CurGunRate = m_curRoom.MinGunValue;
        }
        else
        {
            player.CurGunRate = rate;
        }

        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UInotify_Change_GunRate, player.ChairId);
    }

    /// <summary>
    /// 加炮值
    /// </summary>
    /// <param name="p"></param>
    public void PlussGunRate(Player p)
    {
        int step = GetCurrentRoomChangeStep(p.CurGunRate, true);
        // A zero step would change nothing, so the method returns without notifying.
        if (step == 0)
        {
            return;
        }
        // Steps up with wraparound. With min 100, max 1000, step 100: 850 becomes 950, 950 cannot
        // take a full step so it snaps to 1000, and 1000 wraps to 100.
        if (p.CurGunRate < m_curRoom.MaxGunValue - step)
        {
            p.CurGunRate += step;
        }
        else if (p.CurGunRate >= m_curRoom.MaxGunValue)
        {
            p.CurGunRate = m_curRoom.MinGunValue;
        }
        else
        {
            p.CurGunRate = m_curRoom.MaxGunValue;
        }

        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UInotify_Change_GunRate, p.ChairId);
    }

    /// <summary>
    /// 减炮值
    /// </summary>
    /// <param name="p"></param>
    public void ReduceGunRate(Player p)
    {
        int step = GetCurrentRoomChangeStep(p.CurGunRate, false);
        if (step == 0)
        {
            return;
        }
        // Mirror of the increase: with the same limits, 350 becomes 250, 150 snaps to 100, and 100
        // wraps to 1000.
        if (p.CurGunRate > m_curRoom.MinGunValue + step)
        {
            p.CurGunRate -= step;
        }
        else if (p.CurGunRate <= m_curRoom.MinGunValue )
        {
            p.CurGunRate = m_curRoom.MaxGunValue;
        }
        else
        {
            p.CurGunRate = m_curRoom.MinGunValue;
        }
       
        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UInotify_Change_GunRate, p.ChairId);
    }
	
    /// <summary>
    /// 获取当前房间的修改炮值
    /// </summary>
    /// <param name="isPluss"></param>
    /// <returns></returns>
    public int GetCurrentRoomChangeStep(int currentRate, bool isPluss)
    {
        // These two templates use a fixed 1000 at low rates and ChangeStep above. The boundary
        // differs by direction: at exactly 10000, increasing uses ChangeStep while decreasing uses
        // 1000, so stepping down from 10000 gives 9000.
        if (m_curRoom.TemplateId == 1060 || m_curRoom.TemplateId == 1070) 
        {
            if (isPluss)
            {
                return  currentRate < 10000 ? 1000 : m_curRoom.ChangeStep;
            }
            return currentRate > 10000 ? m_curRoom.ChangeStep : 1000;
        }
        return m_curRoom.ChangeStep;
    }


    /// <summary>
    /// 当前金币小于炮值减少炮值
    /// </summary>
    /// <param name="type"></param>
    /// <param name="p"></param>
    /// <returns></returns>
    public int AutoReduceGun(GameType type, Player p = null)
    {
        if (p == null)
        {
            p = Singleton<GameMgr>.Instance().Self;
        }
        int curValue;

        // Picks the balance the rate must fit under: chips in free and prize rooms, nuclear energy
        // in Nuclear_War, money elsewhere, the last two cast to int.
        if (type == GameType.Free_Room || type == GameType.Prize_Room)
        {
            curValue = p.Chips;
        }else if (type == GameType.Nuclear_War)
        {
            curValue = (int)p.NuclearEnergy;
        }
        else 
        {
            curValue = (int)p.Money;
        }

        // At or below the minimum the rate is left alone and the balance itself is returned, with
        // no notification.
        if (curValue <= m_curRoom.MinGunValue)
        {
            return curValue;
        }
        int step = GetCurrentRoomChangeStep(p.CurGunRate, false);
        // The step is taken once from the starting rate. The loop lowers the rate until it fits
        // the balance, snapping to the minimum once the balance is under minimum plus one step.
        // With min 100, step 100, rate 1000 and balance 450, the rate falls to 400, which is
        // returned.
        while (curValue < p.CurGunRate)
        {
            if (curValue < m_curRoom.MinGunValue + step)
            {
                p.CurGunRate = m_curRoom.MinGunValue;
                break;
            }
            p.CurGunRate -= step;
        }
        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UInotify_Change_GunRate, p.ChairId);
        return p.CurGunRate;
    }
}
