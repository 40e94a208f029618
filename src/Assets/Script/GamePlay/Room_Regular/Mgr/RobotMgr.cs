/*
 * Drives automatic shooting for robot players, keyed by chair ID, through one RobotData record per
 * robot. MountRobots creates or reuses a record, and FixedUpdate calls RobotFire each tick, which
 * advances every record's timers. When a record's interval elapses, AutoFire checks that the chair
 * still holds a robot and picks a targeting routine by room type. Normal rooms reuse the record's
 * own RobotFire message, while Boss and Prize/Free rooms build a new one per shot. Each target's
 * world position goes through FishPos2UIPos before the message is sent to the UI with
 * Utils.Notify.
 */
using UnityEngine; 
using System.Collections.Generic; 
using FrameWork;
/// <summary>
/// 机器人数据
/// </summary>
public class RobotData
{
    /// <summary>
    /// 椅子ID
    /// </summary>
    public int chairId = 0;

    /// <summary>
    /// 射击时钟
    /// </summary>
    public float shootClock = 0f;

    /// <summary>
    /// 攻击目标
    /// </summary>
    public GameObject target;

    public Player player;

    public RobotFire robotFire;

    /// <summary>
    /// Countdown in seconds until NormalFire recomputes the aim point; RobotFire lowers it each
    /// tick and a value of zero or less forces a recompute.
    /// </summary>
    public float reCaculateTime;

    /// <summary>
    /// 射击间隔
    /// </summary>
    public float shootSpeed = Define.SHOOTRATE;

}

/// <summary>
/// 机器人管理器
/// </summary>
public class RobotMgr:GameData<RobotMgr,int,RobotData>
{
    public RobotMgr()
    {
    }

    /// <summary>
    /// 挂载机器人
    /// </summary>
    public void MountRobots(Player robot)
    {
        // An existing record is reused, so its clock, target and aim timer survive a remount; only
        // the player and interval are reset below.
        if(!data.ContainsKey(robot.ChairId))
        {
            data[robot.ChairId] = new RobotData();
        }

        data[robot.ChairId].player = robot;
		data [robot.ChairId].shootSpeed = Define.SHOOTRATE; 
        MonoSingletonDes<GunMgr>.Instance().SetRobotRate(robot);
        Utils.Notify(UIGameMsgType.UINotify_Mount_Robot_To_Player, robot.ChairId);
    }
    /// <summary>
    /// 鱼影射线的世界坐标,转换为UI坐标
    /// </summary>
    private Vector3 FishPos2UIPos(Vector3 pos)
    {
        // Points outside the ±6.4 by ±3.6 map box are swapped for a random point inside it, so a
        // robot aiming at an off-screen fish shoots somewhere visible instead.
        if (Mathf.Abs(pos.x) > 6.4 ||
            Mathf.Abs(pos.y) > 3.6)
        {
            pos = new Vector3(Random.Range(-6.4f, 6.4f), Random.Range(-3.6f, 3.6f), 0);
        }
        //6.4f和3.6f为地图的虚拟边界，NGUI直接套用的话会出错
        Vector3 scalePos = new Vector3(pos.x/3.6f, (pos.y/3.6f + 5.0f),0);
        Vector3 screenPos = UICamera.currentCamera.WorldToScreenPoint(scalePos);

        return screenPos;
    }

    /// <summary>
    /// 鱼影射线的自动发射
    /// </summary>
    public void AutoFire(int id, GameType gameType)
    {
        // Chairs with no player are skipped, and the local user's own chair is never auto-fired.
        if (!Singleton<GameMgr>.Instance().HasPlayer(id))
        {
            return;
        }
        if (Singleton<GameMgr>.Instance().CheckUserPlayerChairId(id))
        {
            return;
        }
        // A chair that is no longer a robot loses its record, so RobotFire stops ticking it.
        if (!Singleton<GameMgr>.Instance().GetPlayer(id).IsRobot)
        {
            if (data.ContainsKey(id))
            {
                data.Remove(id);
            }
            return;
        }
        if (!data.ContainsKey(id))
        {
            data.Remove(id);
			return;
		}
        // Boss rooms aim at boss parts or the boss, Prize and Free rooms keep or replace a single
        // target, and every other room type uses NormalFire.
        switch (gameType)
        {
            case GameType.Boss_room:
                BossRoomFire(id);
                break;
            case GameType.Prize_Room:
            case GameType.Free_Room:
                GrandPrix(id);
                break;
            default:
                NormalFire(id);
                break;
        }
    }

    /// <summary>
    /// 机器人开火入口
    /// </summary>
    private void RobotFire(GameType gameType)
    {
        if (!Singleton<GameMgr>.Instance().IsPlaying)
        {
            return;
        }
        if (data.Count<=0)
        {
            return;
        }
        // Iterates over a snapshot because AutoFire can remove entries, and removing from a
        // Dictionary while enumerating it throws.
        foreach (var kv in new List<KeyValuePair<int, RobotData>>(data))
        {
                kv.Value.shootClock += Time.deltaTime;
                if (kv.Value.reCaculateTime > 0f)
                {
                    kv.Value.reCaculateTime -= Time.deltaTime;
                }
                // The clock resets to zero rather than subtracting the interval, so any overshoot
                // is dropped and each shot waits at least one full shootSpeed.
                if (kv.Value.shootClock >= kv.Value.shootSpeed)
                {
                    kv.Value.shootClock = 0;
                    AutoFire(kv.Key, gameType);
                }
        }

    }

    /// <summary>
    /// 普通开火
    /// </summary>
    private void NormalFire(int id)
    {
        if (FishPoolMngr.Instance().Fish_ID_Dictionary.Count <= 0)
        {
            return;
        }
        data[id].robotFire.RobotId = id;
        GameObject go = data[id].target;
        // A missing or inactive target is replaced by the highest-value fish, and the aim timer is
        // set to -1 so the new target is aimed at right away.
        if (go == null || !FishPoolMngr.Instance().CheckFishIsActive(go.gameObject, false))
        {
            data[id].target = FishPoolMngr.Instance().MaxRateFish;//先找市场价值最高的
            data[id].reCaculateTime = -1f;
        }
        if (data[id].reCaculateTime <= 0f && data[id].target != null)
        {
            // Random.value is in [0,1], so the aim point is refreshed every 0.2 to 4.2 seconds;
            // between refreshes the robot keeps firing at the last stored position.
            data[id].reCaculateTime = 0.2f + Random.value * 4f;
            data[id].robotFire.TargetFishPos = FishPos2UIPos(data[id].target.transform.position);
        }
        if (data[id].target == null)
        {
            return;
        }

        // The same RobotFire instance from the record is sent every shot, so its RobotId and
        // TargetFishPos carry over between shots.
        Utils.Notify(UIGameMsgType.UINotify_Robot_Shoot, data[id].robotFire);
    }

    /// <summary>
    /// 炸金花Boss房间开火
    /// </summary>
    private void BossRoomFire(int id=0)
    {
        if (!Singleton<BossRoomMgr>.Instance().IsBossAlive)
        {
            return;
        }
        if (FishPoolMngr.Instance().CurBoss == null)
        {
            return;
        }
        RobotFire robotF;
        robotF = new RobotFire();
        robotF.RobotId = id;
        GameObject go = data[id].target;
        // The first boss part in the dictionary's value order becomes the new target, but its
        // position can be overwritten by the check below.
        if (FishPoolMngr.Instance().BossPart_ID_Dictionary.Count > 0)
        {
            Dictionary<int, GameObject> dic = FishPoolMngr.Instance().BossPart_ID_Dictionary;
            if (dic.Count > 0)
            {
                GameObject[] gos = new GameObject[dic.Count];
                dic.Values.CopyTo(gos, 0);
                robotF.TargetFishPos = FishPos2UIPos(gos[0].transform.position);
                data[id].target = gos[0];
            }
        }
        // The check uses the target read before this call: if it is still active, its position
        // wins over the part chosen above; otherwise the boss body is aimed at and stored as the
        // target.
        if (FishPoolMngr.Instance().CheckFishIsActive(go, false))
        {
            robotF.TargetFishPos = FishPos2UIPos(go.transform.position);
        }
        else
        {
            robotF.TargetFishPos = FishPos2UIPos(FishPoolMngr.Instance().CurBoss.transform.position);
            data[id].target = FishPoolMngr.Instance().CurBoss;
        }

        Utils.Notify(UIGameMsgType.UINotify_Robot_Shoot, robotF);
    }

    /// <summary>
    /// 大奖赛房间开火
    /// </summary>
    private void GrandPrix(int id)
    {
        if (FishPoolMngr.Instance().Fish_ID_Dictionary.Count <= 0)
        {
            return;
        }

        RobotFire robotF;
        robotF = new RobotFire();
        robotF.RobotId = id;
        GameObject go = data[id].target;
        // The current target is kept while active; otherwise the highest-value fish replaces it,
        // and the position is taken again on every shot.
        if (!FishPoolMngr.Instance().CheckFishIsActive(go, false))
        {
            data[id].target = FishPoolMngr.Instance().MaxRateFish;
        }
        robotF.TargetFishPos = FishPos2UIPos(data[id].target.transform.position);
        Utils.Notify(UIGameMsgType.UINotify_Robot_Shoot, robotF);
    }

    public void FixedUpdate(GameType gameType)
    {
        RobotFire(gameType);
    }
}
