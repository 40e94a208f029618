/*
 * Spawns the fishing scene's effects from named object pools and hands them back to those pools,
 * either at once or after a delay. Every creator goes through Spawn, which loads the prefab by
 * type, takes an instance from the named pool at a position and reparents it; if the prefab cannot
 * be loaded, the creator does nothing. Coins, scores and item flights aim at a player's seat
 * position read from GameMgr's player list. Conversions between the main camera and the UI camera
 * pass through screen space. Only one camera shake runs at a time, and its rest position is kept
 * in a field so that a new shake can restore it first.
 */
using System.Collections;
using System.Collections.Generic;
using FrameWork;
using UnityEngine;

/// <summary>
/// 捕鱼场景特效：从对象池生成特效、飘分、金币和道具飞向玩家、场景与 UI 坐标转换
/// </summary>
public class EffectMngr : MonoSingleton<EffectMngr>
{
    /// <summary>
    /// 上一次同时使用的全屏炸弹数
    /// </summary>
    public int LastFullScreenBombCount { get; set; }

    /// <summary>
    /// 上一次多个全屏炸弹的额外倍数（多出的炸弹数）
    /// </summary>
    public int LastFullScreenBombRate
    {
        // One bomb gives 0 and three bombs give 2: each bomb beyond the first adds one. A count of
        // 0 or below also gives 0.
        get { return LastFullScreenBombCount > 1 ? LastFullScreenBombCount - 1 : 0; }
    }

    /// <summary>
    /// Returns null when no prefab of that type can be loaded, and every caller here checks for
    /// that. The pool is looked up by name in PoolManager.Pools without any check.
    /// </summary>
    private Transform Spawn(string poolName, EN_PREFAB_TYPE type, Vector3 pos, Transform parent)
    {
        Transform prefab = ResLoadManager<EN_PREFAB_TYPE, Transform>.Create(type);
        if (prefab == null)
        {
            return null;
        }
        // The instance comes out at pos with no rotation. Setting parent afterwards keeps its
        // world position, so pos stays in world space.
        Transform tf = PoolManager.Pools[poolName].Spawn(prefab, pos, Quaternion.identity);
        if (parent != null)
        {
            tf.parent = parent;
        }
        return tf;
    }

    /// <summary>
    /// A seat with no entry, or with a null entry, gives the world origin, so anything aimed at
    /// that seat flies to the origin instead.
    /// </summary>
    private Vector3 PlayerPos(int chairId)
    {
        UIPlayer player;
        if (Singleton<GameMgr>.Instance().UIPlayerList.TryGetValue(chairId, out player) && player != null)
        {
            return player.PosInScene;
        }
        return Vector3.zero;
    }

    /// <summary>
    /// 场景坐标转 UI 坐标
    /// </summary>
    public Vector3 SceneToUiPos(Vector3 pos)
    {
        return ToCamera(Camera.main, UICamera.currentCamera, pos);
    }

    /// <summary>
    /// UI 坐标转场景坐标
    /// </summary>
    public Vector3 UiToScenePos(Vector3 pos)
    {
        return ToCamera(UICamera.currentCamera, Camera.main, pos);
    }

    /// <summary>
    /// Projects pos to the screen with the source camera, then back into the world with the target
    /// camera. Depth is dropped from the screen point and cleared on the result, so every converted
    /// point lies at z = 0.
    /// </summary>
    private Vector3 ToCamera(Camera from, Camera to, Vector3 pos)
    {
        Vector3 screen = from.WorldToScreenPoint(pos);
        screen.z = 0;
        Vector3 world = to.ScreenToWorldPoint(screen);
        world.z = 0;
        return world;
    }

    /// <summary>
    /// 延时回收到对象池
    /// </summary>
    public void RemoveFromList(string poolName, Transform tf, float delay)
    {
        if (tf == null)
        {
            return;
        }
        // A zero or negative delay despawns right away without starting a coroutine.
        if (delay <= 0)
        {
            Despawn(poolName, tf);
            return;
        }
        StartCoroutine(DespawnLater(poolName, tf, delay));
    }

    /// <summary>
    /// The coroutine runs on this component, so it stops if this object is deactivated or destroyed
    /// before the delay ends, and the transform is then never despawned by it.
    /// </summary>
    IEnumerator DespawnLater(string poolName, Transform tf, float delay)
    {
        yield return new WaitForSeconds(delay);
        Despawn(poolName, tf);
    }

    private void Despawn(string poolName, Transform tf)
    {
        // The IsSpawned check means a transform handed back twice, for example by a timer and by a
        // direct call, is only despawned once.
        if (tf != null && PoolManager.Pools[poolName].IsSpawned(tf))
        {
            PoolManager.Pools[poolName].Despawn(tf);
        }
    }

    public Transform CreateBossEffect(EN_PREFAB_TYPE type, Vector3 pos, Transform parent)
    {
        return Spawn(PoolName.BOSSEFFECTPOOL, type, pos, parent);
    }

    public void CreateCannonEffect(Vector3 pos, Transform parent, int type)
    {
        // Type 1 picks one prefab and any other value picks the other. The instance is spawned at
        // the parent's position and then moved to pos in the parent's local space, so parent must
        // not be null.
        Transform tf = Spawn(PoolName.CANNONEFFECTPOOL, type == 1 ? EN_PREFAB_TYPE.VFX_SHUANGBEI : EN_PREFAB_TYPE.VFX_NUCLEARGUN, parent.position, parent);
        if (tf != null)
        {
            tf.localPosition = pos;
            tf.GetComponent<ParticleLayer>().OnSpawn(PoolName.CANNONEFFECTPOOL, 1f);
        }
    }

    /// <summary>
    /// 道具的特效（锁定、炸弹提示）
    /// </summary>
    public Transform PropsEffect(PropType type, EN_PREFAB_TYPE prefab)
    {
        // The effect is spawned at the world origin and parented to this manager, so it follows
        // this object's transform.
        return Spawn(PoolName.LILIANCHANGEFFECTPOOL, prefab, Vector3.zero, transform);
    }

    /// <summary>
    /// 全屏炸弹、鱼雷、核弹使用时的提示特效
    /// </summary>
    public void PropsEffect(PropType type)
    {
        // The nuclear bomb has its own prompt prefab; every other prop type shows the first
        // full-screen bomb prefab.
        Transform tf = PropsEffect(type, type == PropType.Nuclear_Bomb ? EN_PREFAB_TYPE.LILIANCHANG_PROPSHEDAN : EN_PREFAB_TYPE.LILIANCHANG_PROPSFULLSCREENBOMB_1);
        if (tf != null)
        {
            tf.GetComponent<ParticleLayer>().OnSpawn(PoolName.LILIANCHANGEFFECTPOOL, 1.5f);
        }
    }

    /// <summary>
    /// 炸弹落下，返回落下的时间
    /// </summary>
    public float PropsBombFall(PropType type)
    {
        // The returned value is the same time handed to the effect, so a caller can wait exactly
        // as long as the fall lasts.
        const float fallTime = 1f;
        // The torpedo uses the third full-screen bomb prefab; every other type uses the second.
        Transform tf = PropsEffect(type, type == PropType.Torpedo ? EN_PREFAB_TYPE.LILIANCHANG_PROPSFULLSCREENBOMB_3 : EN_PREFAB_TYPE.LILIANCHANG_PROPSFULLSCREENBOMB_2);
        if (tf != null)
        {
            tf.GetComponent<ParticleLayer>().OnSpawn(PoolName.LILIANCHANGEFFECTPOOL, fallTime);
        }
        return fallTime;
    }

    public void CreateLiLianChangEffect(LiLianChangEffect type, float time, Vector3 pos)
    {
        EN_PREFAB_TYPE prefab;
        // Each effect kind maps to one prefab, and any kind not listed falls through to
        // BOSSFISH_DIE_B.
        switch (type)
        {
            case LiLianChangEffect.JuBu_ZhaDan: prefab = EN_PREFAB_TYPE.LLC_LOCALBOMB; break;
            case LiLianChangEffect.QuanPing_ZhaDan: prefab = EN_PREFAB_TYPE.LILIANCHANG_PROPSFULLSCREENBOMB; break;
            case LiLianChangEffect.DingPin_ZhaDan: prefab = EN_PREFAB_TYPE.ICE; break;
            case LiLianChangEffect.XueHua: prefab = EN_PREFAB_TYPE.SNOW; break;
            case LiLianChangEffect.BossFishDie: prefab = EN_PREFAB_TYPE.BOSSFISH_DIE_S; break;
            default: prefab = EN_PREFAB_TYPE.BOSSFISH_DIE_B; break;
        }
        Transform tf = Spawn(PoolName.LILIANCHANGEFFECTPOOL, prefab, pos, transform);
        if (tf != null)
        {
            tf.GetComponent<ParticleLayer>().OnSpawn(PoolName.LILIANCHANGEFFECTPOOL, time);
        }
    }

    /// <summary>
    /// 同类炸弹：爆炸并连线到同类的鱼
    /// </summary>
    public void TongLeiXing_ZhaDan(Transform center, float time, List<Transform> fishes)
    {
        // The local bomb effect plays at the centre. Then one line per fish runs from the centre
        // to that fish's position at this moment. The lines do not follow moving fish, and each is
        // returned to the pool after time seconds.
        CreateLiLianChangEffect(LiLianChangEffect.JuBu_ZhaDan, time, center.position);
        foreach (Transform fish in fishes)
        {
            Transform line = Spawn(PoolName.LILIANCHANGEFFECTPOOL, EN_PREFAB_TYPE.LINE, center.position, transform);
            if (line == null)
            {
                continue;
            }
            LineRenderer lr = line.GetComponent<LineRenderer>();
            lr.SetPosition(0, center.position);
            lr.SetPosition(1, fish.position);
            RemoveFromList(PoolName.LILIANCHANGEFFECTPOOL, line, time);
        }
    }

    /// <summary>
    /// 鱼死亡：飘分并飞金币
    /// </summary>
    public void ShowCoinScore(FishType type, Vector3 pos, int chairId, int score, bool isCritical)
    {
        ShowScore(pos, score, chairId, isCritical);
        FishTemplate template = TemplateMgr<FishTemplateMgr, FishTemplate>.Dic[(int)type];
        // The coin count is half of FishExpMin in integer division, clamped to 1..15. FishExpMin 7
        // gives 3 coins, 40 gives 15 and 0 gives 1. With no template, one coin flies.
        int num = template == null ? 1 : Mathf.Clamp(template.FishExpMin / 2, 1, 15);
        ShowGoldCoin(num, pos, chairId, (int)type);
    }

    public void ShowScore(Vector3 pos, int score, int chairId, bool isCritical = false)
    {
        Transform tf = Spawn(PoolName.COINPOOL, EN_PREFAB_TYPE.SCORE, pos, transform);
        if (tf != null)
        {
            tf.GetComponent<ScoreObj>().ScoreAnimation(isCritical, pos, score);
        }
    }

    /// <summary>
    /// 金币从 pos 飞向玩家
    /// </summary>
    public void ShowGoldCoin(int num, Vector3 pos, int chairId, int fishType = -1)
    {
        Vector3 dest = PlayerPos(chairId);
        // The user's own seat gets gold coins; every other seat gets silver coins.
        EN_PREFAB_TYPE coin = Singleton<GameMgr>.Instance().CheckUserPlayerChairId(chairId) ? EN_PREFAB_TYPE.COINGOLD : EN_PREFAB_TYPE.COINSILVER;
        for (int i = 0; i < num; i++)
        {
            Transform tf = Spawn(PoolName.COINPOOL, coin, pos, transform);
            if (tf != null)
            {
                // Every coin receives the total count, its own index, the start point and the seat
                // position. Only the coin with index 0 gets true as the last argument.
                tf.GetComponent<FlyObj>().WaitFlyTo(num, pos, i, dest, fishType, i == 0);
            }
        }
    }

    public void RemoveCoin(FlyObj coin)
    {
        // Despawns at once; a coin that is no longer spawned is left alone.
        Despawn(PoolName.COINPOOL, coin.transform);
    }

    public void CreateCoinPoolEffect(EN_PREFAB_TYPE type, Vector3 pos, float time, int award)
    {
        Transform tf = Spawn(PoolName.COINPOOL, type, pos, transform);
        if (tf == null)
        {
            return;
        }
        // A label prefab shows the award and is despawned by this manager after time. Any other
        // prefab hands the time to its own ParticleLayer.
        if (type == EN_PREFAB_TYPE.UILABEL)
        {
            tf.GetComponent<UILabel>().text = award.ToString();
            RemoveFromList(PoolName.COINPOOL, tf, time);
        }
        else
        {
            tf.GetComponent<ParticleLayer>().OnSpawn(PoolName.COINPOOL, time);
        }
    }

    /// <summary>
    /// 玩家身上显示奖励
    /// </summary>
    public void CreateJiangLiOnPlayr(int chairId, int money, FishType type)
    {
        FishTemplate template = TemplateMgr<FishTemplateMgr, FishTemplate>.Dic[(int)type];
        Transform tf = Spawn(PoolName.LILIANCHANGEFFECTPOOL, EN_PREFAB_TYPE.ROUNDONPLAYER, PlayerPos(chairId), transform);
        if (tf == null || template == null)
        {
            return;
        }
        tf.GetComponent<RoundOnPlayer>().PlayRoundOnPlayerAnimation(money, template);
        // The reward effect stays at the player's seat for 3 seconds, then goes back to the pool.
        RemoveFromList(PoolName.LILIANCHANGEFFECTPOOL, tf, 3f);
    }

    /// <summary>
    /// 道具从 pos 弹出后飞向玩家；isUIPos 时 pos 为 UI 坐标
    /// </summary>
    public void RoundFlyToPlayer(Item item, int chairId, Vector3 pos, int index, int total, bool isUIPos = false)
    {
        // With isUIPos set, the start is first converted from UI to scene coordinates, so the
        // effect begins where the UI point appears on screen.
        Vector3 start = isUIPos ? UiToScenePos(pos) : pos;
        Transform tf = Spawn(PoolName.LILIANCHANGEFFECTPOOL, EN_PREFAB_TYPE.ROUNDONPLAYER2, start, transform);
        if (tf != null)
        {
            tf.GetComponent<RoundOnPlayer>().PlayRoundFlyTo(item, PlayerPos(chairId), index, total, chairId);
        }
    }

    /// <summary>
    /// 道具从 pos 直接飞向玩家；isUIPos 时 pos 为 UI 坐标
    /// </summary>
    public void ItemFlyDirectToPlayer(Item item, int chairId, Vector3 pos, int index, int total, bool isUIPos = false)
    {
        Vector3 start = isUIPos ? UiToScenePos(pos) : pos;
        Transform tf = Spawn(PoolName.LILIANCHANGEFFECTPOOL, EN_PREFAB_TYPE.ROUNDONPLAYER3, start, transform);
        if (tf != null)
        {
            tf.GetComponent<RoundOnPlayer>().PlayItemFlyDirectTo(item, PlayerPos(chairId), index, total, chairId);
        }
    }

    /// <summary>
    /// 大额奖励弹窗，time 秒后回收
    /// </summary>
    public void PopJiangLi(PopJiangLiEnum type, int money, float time)
    {
        // The popup is parented to the UI root and centred in it, and it returns to its pool after
        // time seconds.
        Transform tf = Spawn(PoolName.POPJIANGLIPOOL, EN_PREFAB_TYPE.POPJIANGLI, Vector3.zero, UIMgr.UIRoot);
        if (tf == null)
        {
            return;
        }
        tf.localPosition = Vector3.zero;
        tf.GetComponent<PopJiangLi>().StartPop(type, money);
        RemoveFromList(PoolName.POPJIANGLIPOOL, tf, time);
    }

    /// <summary>
    /// Handle of the running shake and the camera position it started from, so that a new shake can
    /// stop the old one and put the camera back first.
    /// </summary>
    private Coroutine shakeRoutine;
    private Vector3 shakeOrigin;

    /// <summary>
    /// 震屏
    /// </summary>
    public void ShakeCamera(float strength, float time)
    {
        Transform cam = Camera.main.transform;
        // If the old position were not restored, the new shake would take the shaken position as
        // its rest point and the camera would drift.
        if (shakeRoutine != null)
        {
            StopCoroutine(shakeRoutine);
            cam.localPosition = shakeOrigin;
        }
        shakeRoutine = StartCoroutine(Shake(cam, strength, time));
    }

    /// <summary>
    /// Each frame offsets x and y independently by up to strength either way from the rest
    /// position; for example, strength 0.1 moves the camera at most 0.1 units per axis. A time of 0
    /// runs no frames and only puts the camera back.
    /// </summary>
    IEnumerator Shake(Transform cam, float strength, float time)
    {
        Vector3 origin = cam.localPosition;
        shakeOrigin = origin;
        for (float t = 0; t < time; t += Time.deltaTime)
        {
            cam.localPosition = origin + new Vector3(Random.Range(-strength, strength), Random.Range(-strength, strength), 0);
            yield return null;
        }
        cam.localPosition = origin;
        shakeRoutine = null;
    }
}
