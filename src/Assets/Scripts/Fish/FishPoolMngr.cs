/*
 * Tracks the fish, boss and boss parts that are alive in the scene. It spawns them from the
 * "FishPool" pool and returns them there on death, escape or leaving the room. Server fish ids key
 * mFish_ID_Dictionary and mBossPart_ID_Dictionary: CreateFish and the boss-part code fill them,
 * and the death, bomb and clear methods empty them, while most other methods look fish up there.
 * Bullet contacts enter through RequestHitFish, which picks target ids by net range, room type and
 * rage skill and sends them to NetMgr. Server results come back through OnhitDie, the bomb
 * handlers and the boss methods, which play effects and drop entries. A freeze timer shared by
 * OnCutDown, UnFreeze and the spawn path holds back new fish while the screen is frozen, and
 * Update drives the speech bubbles and thunder lines each frame in the regular room.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using SimpleJson;
using Debug = UnityEngine.Debug;
using FrameWork;
public class FishPoolMngr : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake that finds it empty; later instances leave it alone, so Instance()
    /// returns the first manager that woke, or null before any Awake has run.
    /// </summary>
    private static FishPoolMngr _instance;
    /// <summary>
    /// Indexed directly by the integer FishType in CreateFish, so entry n must hold the prefab for
    /// type n. CreateFish accepts types 1 to 81; an index past the end throws inside its try and
    /// the fish is simply not created.
    /// </summary>
    public Transform[] mFishPrefab;
    /// <summary>
    /// Indexed by bossId minus 2001 in CreateBossFish, so boss 2001 uses entry 0 and boss 2003 uses
    /// entry 2.
    /// </summary>
    public Transform[] mBossPrefab;
    /// <summary>
    /// Indexed directly by the part id in CreateBossPartFromPool, with no range check.
    /// </summary>
    public Transform[] mBossPartPrefab;
    /// <summary>
    /// Seconds of the current screen freeze. While above zero it blocks non-king spawns in
    /// CreateFishAndRuning and stops running IE_CreateFish batches. OnCutDown sets it; UnFreeze and
    /// OnQuit reset it to 0.
    /// </summary>
    private float m_freezeTime = 0;
    public GameObject mCurBoss = null;
    /// <summary>
    /// Cached fish with the highest template FishExpMin. _compareMaxRateFish updates it on every
    /// spawn, and _maxRateFishDieCheck recomputes it when the cached fish is destroyed.
    /// </summary>
    private GameObject _maxRateFish = null;
    private string lockFishPath;
    public GameObject MaxRateFish
    {
        get { return _maxRateFish; }
        set { _maxRateFish = value; }
    }

    /// <summary>
    /// Takes the new fish unconditionally when the cache is empty; otherwise it replaces the cache
    /// only when the new template's FishExpMin is strictly greater. Example: cached 20, new 30
    /// gives the new fish; cached 20, new 20 keeps the older one. Returns the cache either way.
    /// </summary>
    private GameObject _compareMaxRateFish(FishTemplate ft, GameObject newBornedfish)
    {
        if (null == MaxRateFish)
        {
            MaxRateFish = newBornedfish;
        }
        else
        {
            NormalFish nfObj = _maxRateFish.GetComponent<NormalFish>();
            // The cached fish's own template is looked up by its NormalFish type; if that yields
            // null the cache is kept unchanged and a warning is logged.
            FishTemplate tempDt = TemplateMgr<FishTemplateMgr, FishTemplate>.Dic[(int)nfObj.FishType];
            if (null == tempDt)
            {
                Debuger.LogWarning("@FishPoolMngr _compareMaxRateFish fishTemplate null!");
                return MaxRateFish;
            }
            if (tempDt.FishExpMin < ft.FishExpMin)
            {
                MaxRateFish = newBornedfish;
            }
        }
        return MaxRateFish;
    }
    /// <summary>
    /// Linear scan over every entry, skipping fish flagged dead and types without a template. Only
    /// strictly smaller FishExpMin values are skipped, so an equal value replaces the current pick
    /// and, among ties, the fish enumerated last wins. Returns null when no live fish has a
    /// template.
    /// </summary>
    private GameObject _getMaxRateFish()
    {
        FishTemplate maxRateTemplate = null;
        GameObject ret = null;
        //过滤掉已死的鱼
        var selector = mFish_ID_Dictionary.GetEnumerator();
        while (selector.MoveNext())
        {
            var curFishObj = selector.Current.Value;
            NormalFish nfish = curFishObj.GetComponent<NormalFish>();
            if (nfish.IsFishDead)
            {
                continue;
            }
            FishTemplate tempDt = TemplateMgr<FishTemplateMgr, FishTemplate>.Dic[(int)nfish.FishType];
            if (null == tempDt)
            {
                continue;
            }
            if (null == maxRateTemplate)
            {
                maxRateTemplate = tempDt;
                ret = curFishObj;
                continue;
            }

            if (tempDt.FishExpMin < maxRateTemplate.FishExpMin)
            {
                continue;
            }
            maxRateTemplate = tempDt;
            ret = curFishObj;
        }
        return ret;
    }
    // 当死掉的鱼正好是最大倍鱼时清空缓存 再重新计算最大倍
    private void _maxRateFishDieCheck(GameObject fishObj)
    {
        // Recomputed only when the destroyed object is the cached one. DestroyFish calls this
        // before it removes the fish from the dictionary, so the scan excludes that fish only
        // through its IsFishDead flag.
        if (_maxRateFish == fishObj)
        {
            _maxRateFish = _getMaxRateFish();
        }
    }

    /// <summary>  
    /// 存储当前所以鱼  
    /// </summary>  
    public Dictionary<int, GameObject> mFish_ID_Dictionary = new Dictionary<int, GameObject>();

    /// <summary>
    /// Returns the same dictionary object as the field; assigning through the setter replaces what
    /// every method in this class reads.
    /// </summary>
    public Dictionary<int, GameObject> Fish_ID_Dictionary
    {
        get { return mFish_ID_Dictionary; }
        set { mFish_ID_Dictionary = value; }
    }

    public GameObject CurBoss
    {
        get { return mCurBoss; }
        set { mCurBoss = value; }
    }


   


    /// <summary>
    /// 存储当前所有的boss碎片
    /// </summary>
    public Dictionary<int, GameObject> mBossPart_ID_Dictionary = new Dictionary<int, GameObject>();
    /// <summary>
    /// Keyed by part id; OnCatchPart removes entries and RequestHitFish checks them for hits in the
    /// boss room.
    /// </summary>
    public Dictionary<int, GameObject> BossPart_ID_Dictionary
    {
        get { return mBossPart_ID_Dictionary; }
        set { mBossPart_ID_Dictionary = value; }
    }
    /// <summary>
    /// Needs a NormalFish on any non-null object. Returns true only when the object is non-null,
    /// active in the hierarchy and not flagged dead.
    /// </summary>
    public bool CheckFishIsActive(GameObject fish, bool checkIsVisible = true)
    {
        return null != fish && fish.gameObject.activeInHierarchy && !fish.GetComponent<NormalFish>().IsFishDead;
    }

    /// <summary>
    /// 鱼的索引 用于奖励时 对应增加值
    /// </summary>
    Dictionary<FishType, int> mFishIndexInLayer = new Dictionary<FishType, int>();

    /// <summary>
    /// Boss 鱼列表
    /// </summary>
    public List<FishType> BossFishList = new List<FishType>() { };
    /// <summary>
    /// 超级鱼列表
    /// </summary>
    public List<FishType> SuperBossFishList = new List<FishType>() { };
    /// <summary>
    /// 鱼王列表
    /// </summary>
    public List<FishType> FishKingList = new List<FishType>() { };

    /// <summary>
    /// Tip鱼出现 Alert提示
    /// </summary>
    public List<FishType> TipFishComingList = new List<FishType>() { };

	/// <summary>
	/// Holds fish whose template FishExpMin is at least 40, added by AddFishIntoSpecialFishPool.
	/// CheckLargeFish and ClearLargeFish add and remove the lock-on buff on these entries, and
	/// ClearLargeExpFishPool empties the list on quit.
	/// </summary>
	public List<NormalFish> LargetExpFishPool = new List<NormalFish>();
    /// <summary>
    /// Static accessor for the manager stored by Awake; the nested classes also reach this class
    /// through it.
    /// </summary>
    public static FishPoolMngr Instance()
    {
        return _instance;
    }

	/// <summary>
	/// One speech-bubble helper for the whole scene: Update advances it each frame, and OnQuit
	/// hides it.
	/// </summary>
	private FishSpeak fs = new FishSpeak ();
    /// <summary>
    /// Registers the three UI message handlers with this object as owner and fills the special fish
    /// lists. Every classification check below (bombs, freezing, death effects, alerts) depends on
    /// those lists, so nothing here behaves as intended before Awake has run.
    /// </summary>
    void Awake()
    {
        if (null == _instance)
        {
            _instance = this;
        }

        mFishIndexInLayer = new Dictionary<FishType, int>();
        InitBossFishList();

        Utils.Register(UIGameMsgType.UINotify_Fish_Coming, this, FishFormationTip);
        Utils.Register(UIGameMsgType.UINotify_Player_Quit_Room, this, OnQuit);
        Utils.Register(UIGameMsgType.UINotify_onUseProp, this, OnUseProps);
    }

    /// <summary>
    /// 初始化 Boss特殊鱼列表
    /// </summary>
    void InitBossFishList()
    {
        // These lists decide which fish bombs spare, which deaths get the large effect and which
        // spawns raise the coming alert. Fish kings are also never frozen and use their own path
        // set.
        BossFishList.Add(FishType.BlueBird_Fish);
        BossFishList.Add(FishType.Angry_Fish);
        BossFishList.Add(FishType.Sea_Wolf);
        BossFishList.Add(FishType.Sea_Dragon);

        FishKingList.Add(FishType.FishKing_Gold);
        FishKingList.Add(FishType.FishKing_Diamond);
        FishKingList.Add(FishType.FishKing_Bomb);
        FishKingList.Add(FishType.FishKing_Nuclear);

        SuperBossFishList.Add(FishType.Ancient_Tortoise);
		SuperBossFishList.Add(FishType.NWBoss_MadShark);
    }

    /// <summary>
    /// The payload is unboxed as an int and cast to FishType, then handed to a newly created
    /// TipFishComing UI; a null payload is ignored.
    /// </summary>
    void FishFormationTip(object obj)
    {
        if (null == obj)
        {
            return;
        }
        UIMgr.Instance().CreateUI(EN_UI_TYPE.FISHFORMATIONCOME).GetComponent<TipFishComing>().GetTipType((FishType)(int)obj);
    }

    /// <summary>
    /// Resets the freeze, stops all coroutines (pending spawns, boss destruction, unfreeze, prop
    /// sequences) and clears the pools, the boss and the UI. Disabling the component last makes
    /// Unity call OnDisable, which clears the fish list again, and stops Update until the component
    /// is enabled.
    /// </summary>
    void OnQuit(object obj)
    {
        m_freezeTime = 0;
        StopAllCoroutines();
        ClearLargeExpFishPool();
        ClearFishList();
        ClearBoss();
        DestoryTip();
        ClearAllThunderBuff();
		fs.Hide ();
        Instance().enabled = false;
    }

    /// <summary>
    /// Every prop message starts its own coroutine, so several bomb sequences can overlap.
    /// </summary>
    void OnUseProps(object obj)
    {
        StartCoroutine(UsePropsDelay((SimpleJson.JsonObject)obj));
    }

    IEnumerator UsePropsDelay(JsonObject jo)
    {
        PropType propType = Utils.ParseEnum<PropType>(Utils.GetInt(jo, "itemID", -1), PropType.UnDefined);
        // Only torpedo, full screen bomb and nuclear bomb go on; every other prop type ends the
        // coroutine before any effect plays.
        if (propType != PropType.Torpedo && propType != PropType.Full_Screen_Bomb && propType != PropType.Nuclear_Bomb)
        {
            yield break;
        }

        int chairID = Utils.GetInt(jo, "chairID", -1);
        EffectMngr.Instance().PropsEffect(propType);
        // Timeline: launch effect, 1.5 s wait, falling effect whose duration PropsBombFall
        // returns, a wait of that length, a full-screen blast at the origin, and only then
        // settlement.
        yield return new WaitForSeconds(1.5f);
        float effectTime = EffectMngr.Instance().PropsBombFall(propType);
        yield return new WaitForSeconds(effectTime);

        EffectMngr.Instance().CreateLiLianChangEffect(LiLianChangEffect.QuanPing_ZhaDan, 1.5f, Vector3.zero);

        JsonObject data = Utils.GetJson(jo, "data");
        ulong gold = Utils.GetULong(data, "gold", 0);
        ulong exp = Utils.GetULong(data, "exp", 0);
        int bet = Utils.GetInt(data, "bet", -1);
        // Money and total fish score are replaced by the top-level values only when a "gold" key
        // is present, and exp from the nested data is added in the same branch. Without that key
        // the player is left untouched.
        if (jo.ContainsKey("gold"))
        {
            Singleton<GameMgr>.Instance().GetPlayer(chairID).Money = Utils.GetULong(jo, "gold", 0);
            Singleton<GameMgr>.Instance().GetPlayer(chairID).Exp += exp;
            Singleton<InviteRoomMgr>.Instance().TotalFishScore = Utils.GetULong(jo, "totalFishScore", 0);
        }

        // Keys and values are copied into lists because OnhitDie removes entries inside the loop.
        // Both lists are taken from the same unchanged dictionary, so the same index pairs each
        // key with its value.
        List<GameObject> valuelist = new List<GameObject>(Fish_ID_Dictionary.Values);
        List<int> keylist = new List<int>(Fish_ID_Dictionary.Keys);
        var fo_ = valuelist.GetEnumerator();
        int index = 0;
        while (fo_.MoveNext())
        {
            Fish fish = new Fish();
            FishType fishType = fo_.Current.GetComponent<NormalFish>().FishType;
            fish.ChairId = chairID;
            fish.FishId = keylist[index];
            fish.FishType = fishType;
            int rate = TemplateMgr<FishTemplateMgr, FishTemplate>.Dic[(int)fishType].FishExpMin;
            // && binds tighter than ||. The torpedo hits fish whose FishExpMin is at most 20. The
            // full screen bomb hits everything outside the boss, king and super boss lists. The
            // nuclear bomb spares only kings and super bosses, so it also kills boss-list fish.
            // Money is 1000 times the rate: rate 15 gives 15000.
            if (propType == PropType.Torpedo && rate <= 20 || (propType == PropType.Full_Screen_Bomb && !BossFishList.Contains(fishType) && !FishKingList.Contains(fishType) && !SuperBossFishList.Contains(fishType)) ||
                (propType == PropType.Nuclear_Bomb && !FishKingList.Contains(fishType) && !SuperBossFishList.Contains(fishType)))
            {
                // isAccident is true, so OnhitDie plays only the dying animation, with no reward
                // flight and no death effect. The client is notified of each hit separately.
                OnhitDie(fish, 1000 * rate, true);
                Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Hit_To_Client, fish);
            }

            index++;
        }

        // The pop-up strategy and the lottery refresh run only when the chair belongs to the local
        // player.
        if (Singleton<GameMgr>.Instance().CheckUserPlayerChairId(chairID))
        {
            Singleton<UIPopsMgr>.Instance().StrategyOfPop(bet, (int)gold, true);
            Singleton<LotteryMgr>.Instance().ReGetLotteryState();
        }
    }

    /// <summary>
    /// An id that is not in the dictionary is ignored. XI_SU_LIE_YAN slows the fish,
    /// DIAN_GUANG_TU_XI and BING_DAN_TU_XI freeze it, and the other two listed types only show the
    /// buff. Any other skill type leaves the fish unchanged.
    /// </summary>
    internal void AddBuffOnFish(int fishId, RageSkillTemplate rageSkillTemplate, float time)
    {
        if (mFish_ID_Dictionary.ContainsKey(fishId))
        {
            var nf = mFish_ID_Dictionary[fishId].GetComponent<NormalFish>();
            switch (rageSkillTemplate.Type)
            {
                case EN_RAGESKILL_TYPE.XI_SU_LIE_YAN:
                    nf.SlowDown(time);
                    nf.AddBuff(rageSkillTemplate.BuffPath, time);
                    break;
                case EN_RAGESKILL_TYPE.DIAN_GUANG_TU_XI:
                case EN_RAGESKILL_TYPE.BING_DAN_TU_XI:
                    nf.Frozen(time);
                    nf.AddBuff(rageSkillTemplate.BuffPath, time);
                    break;
                case EN_RAGESKILL_TYPE.LIN_HUN_SUO_LIAN:
                case EN_RAGESKILL_TYPE.SHUANG_BEI_JIN_XI:
                    nf.AddBuff(rageSkillTemplate.BuffPath, time);
                    break;
            }
        }
    }

    /// <summary>  
    /// 冻屏  
    /// </summary>  

    private void OnCutDown(float obj)
    {
        Debuger.Log("On FishPoolMangager CutDown");
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        m_freezeTime = obj;
        var iter = mFish_ID_Dictionary.Values.GetEnumerator();
        while (iter.MoveNext())
        {
            NormalFish normalfish = iter.Current.GetComponent<NormalFish>();
            if (FishKingList.Contains(normalfish.FishType))
            {
                continue;
            }
            normalfish.Frozen(m_freezeTime);
        }

        // Batches that are already running also end, because IE_CreateFish checks m_freezeTime
        // before each spawn.
        StopCoroutine("IE_CreateFish");
        StartCoroutine(UnFreeze(obj));
    }

    //冻屏结束时间
    IEnumerator UnFreeze(float time)
    {
        yield return new WaitForSeconds(time);
        m_freezeTime = 0;
        StopCoroutine("UnFreeze");
    }

    //场景物件在卸载时将会调用此函数  
    public void OnDisable()
    {
        try
        {
            ClearFishList();
            StopAllCoroutines();
            DestoryTip();
        }
        catch (Exception e)
        {
            Debuger.Log(e);
        }
    }

    /// <summary>
    /// Stops every sound and sends the crit pop-up message with a null payload.
    /// </summary>
    void DestoryTip()
    {
        MusicMngr.Instance().DestroyAllSound();
        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Display_BaoJiPop, null);
    }

    /// <summary>  
    /// 删除所有鱼  
    /// </summary>  
    public void ClearFishList()
    {
        StopCoroutine("IE_CreateFish");

        foreach (GameObject fish in mFish_ID_Dictionary.Values)
        {
            fish.transform.GetComponent<hoMove>().enabled = false;
            if (fish.transform.GetComponent<FishForFormation>())
            {
                fish.transform.GetComponent<FishForFormation>().enabled = false;
            }
            PoolManager.Pools["FishPool"].Despawn(fish.transform);
        }
        mFish_ID_Dictionary.Clear();
    }

    /// <summary>
    /// Drops only the references; the boss and part objects are not despawned here.
    /// </summary>
    void ClearBoss()
    {
        mCurBoss = null;
        mBossPart_ID_Dictionary.Clear();
    }

    //相似炸弹 爆炸
    public int OnSimilarBombDie(Fish fish, FishType type, int money = 0)
    {
        MusicMngr.Instance().PlayRandomWordsByFish(fish.FishType);
        EffectMngr.Instance().CreateJiangLiOnPlayr(fish.ChairId, money, (FishType)fish.FishType);
        int ret = 0;
        if (!Fish_ID_Dictionary.ContainsKey(fish.FishId))
        {
            return ret;
        }
        GameObject fishObj = Fish_ID_Dictionary[fish.FishId];
        fishObj.GetComponent<ISwimObj>().hunterID = fish.ChairId;
        fishObj.GetComponent<SimilarBombFish>().OnDie(type, money, true);
        mFish_ID_Dictionary.Remove(fish.FishId);

        List<GameObject> valuelist = new List<GameObject>(Fish_ID_Dictionary.Values);
        List<int> keylist = new List<int>(Fish_ID_Dictionary.Keys);
        // A missing template for the target type returns 0 before any fish of that type is killed.
        FishTemplate tempDt = TemplateMgr<FishTemplateMgr, FishTemplate>.Dic[(int)type];
        if (null == tempDt)
        {
            return ret;
        }
        int index = 0;
        var i_ = valuelist.GetEnumerator();

        while (i_.MoveNext())
        {
            if (i_.Current.GetComponent<NormalFish>().FishType == type)
            {
                Fish f = new Fish();
                f.FishId = keylist[index];
                f.ChairId = fish.ChairId;
                f.FishType = type;
                OnhitDie(f, money, true);
            }
            index++;
        }
        // index ends at the number of fish in the snapshot, not the number that matched. With 5
        // remaining fish and FishExpMin 8 the result is 40.
        ret = index * tempDt.FishExpMin;
        return ret;
    }
    /// <summary>
    /// The victims come from the caller's list rather than a distance search. Boss, king and super
    /// boss entries are skipped, and every other entry dies as an accident with the bomb's money.
    /// Ids already gone are ignored by OnhitDie.
    /// </summary>
    public void OnLocalBombDie(Fish fish, List<Fish> list, int money = 0)
    {
        EffectMngr.Instance().CreateJiangLiOnPlayr(fish.ChairId, money, (FishType)fish.FishType);
        if (!Fish_ID_Dictionary.ContainsKey(fish.FishId))
        {
            return;
        }
        MusicMngr.Instance().PlayRandomWordsByFish(fish.FishType);
        GameObject fishObj = Fish_ID_Dictionary[fish.FishId];
        fishObj.GetComponent<ISwimObj>().hunterID = fish.ChairId;
        fishObj.GetComponent<BombFish>().OnDie(fish.FishType, money, true, 0);
        mFish_ID_Dictionary.Remove(fish.FishId);

        for (int i = 0; i < list.Count; i++)
        {
            FishType type = (FishType)list[i].FishType;
            if (BossFishList.Contains(type) || FishKingList.Contains(type) || SuperBossFishList.Contains(type))
            {
                continue;
            }

            OnhitDie(list[i], money, true);
        }
    }

    //全屏炸弹 爆炸
    public int OnFullScreenBombDie(Fish fish, int money = 0)
    {
        EffectMngr.Instance().CreateJiangLiOnPlayr(fish.ChairId, money, (FishType)fish.FishType);
        int ret = 0;
        if (!Fish_ID_Dictionary.ContainsKey(fish.FishId))
        {
            return ret;
        }
        MusicMngr.Instance().PlayRandomWordsByFish(fish.FishType);
        GameObject fishObj = Fish_ID_Dictionary[fish.FishId];
        fishObj.GetComponent<ISwimObj>().hunterID = fish.ChairId;
        fishObj.GetComponent<BombFish>().OnDie((FishType)fish.FishType, money, true, 0);
        mFish_ID_Dictionary.Remove(fish.FishId);

        List<GameObject> valuelist = new List<GameObject>(Fish_ID_Dictionary.Values);
        List<int> keylist = new List<int>(Fish_ID_Dictionary.Keys);

        int index = 0;
        var f_ = valuelist.GetEnumerator();

        while (f_.MoveNext())
        {
            Fish f = new Fish();
            f.ChairId = fish.ChairId;
            f.FishId = keylist[index];
            FishType type = f_.Current.GetComponent<NormalFish>().FishType;
            if (BossFishList.Contains(type) || FishKingList.Contains(type) || SuperBossFishList.Contains(type))
            {
                // index is advanced on the skip path too, so keylist stays aligned with the value
                // snapshot.
                index++;
                continue;
            }
            int tempid = TemplateMgr<FishTemplateMgr, FishTemplate>.Dic[(int)type].FishExpMin;
            OnhitDie(f, tempid * 1000, true);
            index++;
        }

        return ret;
    }

    /// <summary>
    /// Unlike the other bomb handlers, it shows no reward effect; the freeze time goes to
    /// BombFish.OnDie, while the actual freeze runs through ProsFixScreenBombDie.
    /// </summary>
    public void OnFixScreenBombDie(Fish fish, float time, int money = 0)
    {
        if (!Fish_ID_Dictionary.ContainsKey(fish.FishId))
        {
            return;
        }
        MusicMngr.Instance().PlayRandomWordsByFish(fish.FishType);
        GameObject fishObj = Fish_ID_Dictionary[fish.FishId];
        fishObj.GetComponent<ISwimObj>().hunterID = fish.ChairId;
        fishObj.GetComponent<BombFish>().OnDie((FishType)fish.FishType, money, true, time);
        mFish_ID_Dictionary.Remove(fish.FishId);
    }

    //冻屏

    public void ProsFixScreenBombDie(float time, Vector3 bombPos)
    {
        EffectMngr.Instance().CreateLiLianChangEffect(LiLianChangEffect.XueHua, time, Vector3.zero);
        EffectMngr.Instance().CreateLiLianChangEffect(LiLianChangEffect.DingPin_ZhaDan, time, bombPos);
        OnCutDown(time);
        UIMgr.Instance().CreateUI(EN_UI_TYPE.FIXSCREENCD).GetComponent<UIFixScreenCD>().OnInitTime(time);
    }

    /// <summary>
    /// Unknown ids are ignored, so repeated death messages do no harm. The fish plays its dying
    /// animation and is flagged dead and removed from the dictionary, but it is not despawned here.
    /// With isAccident false it also gets a reward flight and a death effect chosen by type.
    /// </summary>
    public void OnhitDie(Fish fish, int money = 0, bool isAccident = false)
    {
        if (mFish_ID_Dictionary.ContainsKey(fish.FishId))
        {
            GameObject fishObj = mFish_ID_Dictionary[fish.FishId];
            ISwimObj iswim = fishObj.GetComponent<ISwimObj>();
            iswim.DoDieAnim(money);
            
            iswim.hunterID = fish.ChairId;
            iswim.IsFishDead = true;
            if (!isAccident)
            {
                if (iswim.FishConfig.CanRound)
                {
                    // The reward flight is skipped only for a Fish_Poker caught by the local
                    // player's own chair; poker catches by other seats and all other types still
                    // show it.
                    if (fish.FishType != FishType.Fish_Poker ||( GameMgr.Instance().Self.ChairId != fish.ChairId))
                    {
                        EffectMngr.Instance().CreateJiangLiOnPlayr(fish.ChairId, money, (FishType)fish.FishType);
                    }
                }
               

                // The ranges are tested in order, so a type in the first two ranges never reaches
                // the list check, and only the last branch shakes the camera.
                if (((int)fish.FishType <= 17 && (int)fish.FishType >= 10)
                    || ((int)fish.FishType >= 63 && (int)fish.FishType <= 66)
                    || fish.FishType == FishType.Fish_Poker || fish.FishType == FishType.Fish_RedPacket)
                {
                    //boss鱼死亡特效
                    EffectMngr.Instance().CreateLiLianChangEffect(LiLianChangEffect.BossFishDie, 2f, fishObj.transform.position);
                }
                else if ((int)fish.FishType >= 35 && (int)fish.FishType <= 40)
                {
                    //渔船鱼死亡特效
                    EffectMngr.Instance().CreateLiLianChangEffect(LiLianChangEffect.JuBu_ZhaDan, 2f, fishObj.transform.position);
                }
                else if (BossFishList.Contains(fish.FishType) || FishKingList.Contains(fish.FishType) || SuperBossFishList.Contains(fish.FishType) || fish.FishType == FishType.Fish_GoldShark || fish.FishType == FishType.Fish_Dolphin || fish.FishType == FishType.Gold_Toad)
                {
                    //大Boss鱼死亡特效
                    EffectMngr.Instance().CreateLiLianChangEffect(LiLianChangEffect.BossFishDieBig, 2f, fishObj.transform.position);
                    EffectMngr.Instance().ShakeCamera(0.3f, 1.5f);
                }
            }
            // The component's type is written back into the caller's Fish, so callers that read it
            // afterwards see the spawned type.
            fish.FishType = fishObj.GetComponent<NormalFish>().FishType;

            mFish_ID_Dictionary.Remove(fish.FishId);
        }
    }

    /// <summary>
    ///  击中Boss 奖励
    /// </summary>
    /// <param name="chairId">子弹击中座子号</param>
    /// <param name="money">玩家当前分数</param>
    /// <param name="award">奖励金币数</param>
    public void OnGetOnGetMoneyByShootBoss(int chairId, ulong money, ulong score, ulong exp, int award)
    {
        EffectMngr.Instance().CreateCoinPoolEffect(EN_PREFAB_TYPE.COINEFFECT, mCurBoss.transform.position, 0.6f, award); //光效
        EffectMngr.Instance().ShowScore(mCurBoss.transform.position, (int)award,chairId); //飘字

        if (chairId == GameMgr.Instance().Self.ChairId)
        {
            EffectMngr.Instance().ShowGoldCoin(20, mCurBoss.transform.position, chairId);
        }

        if (GameMgr.Instance().HasPlayer(chairId))
        {
            GameMgr.Instance().GetPlayer(chairId).Money = money;
            GameMgr.Instance().GetPlayer(chairId).Score = score;
            GameMgr.Instance().GetPlayer(chairId).Exp = exp;
        }

        MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_006_GOLDLITTLE);
    }

    //捕获
    public void OnCatchPart(Fish fish, int award, JsonObject itemList)
    {
        if (mBossPart_ID_Dictionary.ContainsKey(fish.FishId))
        {
            MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_007_GOLDMUCH);
            GameObject fishObj = mBossPart_ID_Dictionary[fish.FishId];

            {
                Debuger.Log("捕获物体道具数量" + itemList.Count);
                int curIndex = 0;
                int count = itemList.Count;
                foreach (string key in itemList.Keys)
                {
                    EffectMngr.Instance().RoundFlyToPlayer(new Item(Utils.TryParseInt(key), Utils.TryParseInt(itemList[key])), fish.ChairId, fishObj.transform.position, curIndex++, count);
                }

                fishObj.GetComponent<ISwimObj>().hunterID = fish.ChairId;
                fish.FishType = FishType.BossPart;
            }

            EffectMngr.Instance().CreateCoinPoolEffect(EN_PREFAB_TYPE.COINEFFECT, fishObj.transform.position, 0.6f, award); //光效
            EffectMngr.Instance().CreateCoinPoolEffect(EN_PREFAB_TYPE.COIN_JIANGLI, fishObj.transform.position, 2, award);

            EffectMngr.Instance().CreateCoinPoolEffect(EN_PREFAB_TYPE.UILABEL, fishObj.transform.position, 2, award);
            // The part leaves the dictionary at once, so a second catch message is ignored. The
            // despawn waits one second so the effects can start from its position.
            StartCoroutine(PartDelayDestory(fishObj));
            mBossPart_ID_Dictionary.Remove(fish.FishId);
        }
    }

    IEnumerator PartDelayDestory(GameObject obj)
    {
        yield return new WaitForSeconds(1);
        PoolManager.Pools["FishPool"].Despawn(obj.transform);
    }

    /// <summary>  
    /// Boss死亡流程  
    /// </summary>  

    public void OnBossHitDie(Fish fish, int award)
    {
        // 消除Boss弹头
        if (null == mCurBoss)
        {
            return;
        }
        
        GameMgr.Instance().Notify(UIGameMsgType.UINotify_Clear_Bullet);

        Transform firstChild = mCurBoss.transform.FindChild("Animator");
        firstChild.GetComponent<BossObj>().BossDie();

        StartCoroutine(DestroyBoss(mCurBoss, fish, 3, true));
    }

    /// <summary>
    /// Works on mCurBoss as it is at each step, not on the boss argument. It despawns after time
    /// seconds, clears mCurBoss 0.7 s later, logs the challenge with fish.FishId, and then sends
    /// either a killed notice carrying the whole Fish or an escape notice carrying only the id.
    /// Until both waits end, other methods still see a current boss.
    /// </summary>
    private IEnumerator DestroyBoss(GameObject boss, Fish fish, float time = 2, bool iscacth = true)
    {
        if (null == mCurBoss)
        {
            yield break;
        }
        //播放Boss死亡动作用时

        yield return new WaitForSeconds(time);

        {
            //这里做Boss死亡回收
            PoolManager.Pools["FishPool"].Despawn(mCurBoss.transform);
        }

        yield return new WaitForSeconds(0.7f);

        mCurBoss = null;

        TalkingDataCommonApi.Instance().PlayerBossChallengeEvents(fish.FishId);
        if (iscacth)
        {
            GameMgr.Instance().Notify(UIGameMsgType.UINotify_Boss_Been_Killed, fish);
        }
        else
        {
            GameMgr.Instance().Notify(UIGameMsgType.UINotify_Boss_Escape, fish.FishId);
        }
    }

    /// <summary>  
    /// boss逃跑了播放逃跑动画  
    /// </summary>  

    public void OnBossEscape()
    {
        if (null == mCurBoss)
        {
            return;
        }
        // 消除Boss弹头
        GameMgr.Instance().Notify(UIGameMsgType.UINotify_Clear_Bullet);

        Transform firstChild = mCurBoss.transform.FindChild("Animator");
        firstChild.GetComponent<BossObj>().BossSurvival();
        mCurBoss.transform.position = Vector3.zero;

        int fishID = mCurBoss.GetComponent<NormalFish>().FishId;
        Fish fishInfo = new Fish();
        fishInfo.FishId = fishID;

        StartCoroutine(DestroyBoss(mCurBoss, fishInfo, 4.5f, false));
    }

    private IEnumerator OnBossEscapeDelayTime(Transform bos)
    {
        yield return new WaitForSeconds(5);
        Destroy(bos);
    }

    /// <summary>  
    /// Boss开火  
    /// </summary>  
    public void OnBossFire(Skill skill)
    {
        if (null == mCurBoss)
        {
            return;
        }

        Transform boss = mCurBoss.transform.FindChild("Animator");
        boss.GetComponent<BossObj>().BossSkill(skill);
    }

    /// <summary>
    /// 根据鱼的类型 找到的实例的数量
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    int GetFishNumByType(FishType type)
    {
        int ret = 0;
        Utils.ForEach<int, GameObject>(mFish_ID_Dictionary, (i, f) =>
        {
            NormalFish nf = f.GetComponent<NormalFish>();
            if (!nf.IsFishDead && nf.FishType == type)
            {
                ret++;
            }
        });
        return 0;

    }

    /// <summary>
    /// 产生Fish
    /// </summary>
    /// <returns></returns>
    public Transform CreateFish(Fish fish, PathManager pathNum = null, bool isFishFomation = false)
    {
        //某些情况下  服务器会发送版本不兼容的鱼，比如Fish_MajorFish，牛蛙之类的，我们就不显示了
        if (Singleton<GameMgr>.Instance().RoomKindId == GameType.Major_Room)
            return null;

        int nIndex = (int)fish.FishType;
        if (nIndex <= 0 || nIndex >= 82)
        {
            return null;
        }
        FishTemplate tempDt = TemplateMgr<FishTemplateMgr, FishTemplate>.Dic[nIndex];
        if (null == tempDt)
        {
            return null;
        }
        if (mFish_ID_Dictionary.ContainsKey(fish.FishId)) {
            return null;  
        }
        // The per-type cap applies only when the template's MaxFishNum is above zero.
        if (tempDt.MaxFishNum > 0 && GetFishNumByType(fish.FishType) >= tempDt.MaxFishNum) {
            return null;  
        }
        // The alert and the double sound play before the spawn is attempted, so they still run if
        // spawning then throws.
        if (BossFishList.Contains(fish.FishType) || SuperBossFishList.Contains(fish.FishType))
        {
            GameMgr.Instance().Notify(UIGameMsgType.UINotify_Fish_Coming,fish.FishType);
            StartCoroutine(RepeatPlaySound());
        }
        else if (FishKingList.Contains(fish.FishType))
        {
            FishKingMgr.Instance().CurrentFishType = fish.FishType;
            StartCoroutine(RepeatPlaySound());
		}
        try
        {
            // Any exception while spawning or setting up returns null. One example is a null
            // pathNum for a fish that is not in a formation, which throws when its first waypoint
            // is read.
            Transform clone = PoolManager.Pools["FishPool"].Spawn(mFishPrefab[nIndex]);
            _compareMaxRateFish(tempDt, clone.gameObject);
            hoMove ho = clone.GetComponent<hoMove>();
            if (clone.GetComponent<FishForFormation>())
            {
                clone.GetComponent<FishForFormation>().enabled = isFishFomation;
            }
            // Formation fish keep hoMove off and are driven by FishForFormation. Path fish restart
            // hoMove with the given path, use FishTime as speed and start at the first waypoint.
            if (!isFishFomation)
            {
                ho.enabled = true;
                ho.pathContainer = pathNum;
                ho.speed = fish.FishTime;
                ho.Start();
                clone.position = pathNum.waypoints[0].position;
            }
            else
            {
                ho.enabled = false;
            }

            NormalFish nfish = clone.GetComponent<NormalFish>();
            // The counter is advanced before SetFishType reads it, so the first spawn of a type in
            // the 0 to 29 range gets index 1.
            _updateFishIndex(fish.FishType);
            nfish.FishId = fish.FishId;
            nfish.FishType = (FishType)fish.FishType;
            nfish.SetFishType(nfish.FishType, mFishIndexInLayer[fish.FishType]);
            nfish.DoSwimAnim();

            // 添加到鱼Pool中便于操作
            mFish_ID_Dictionary[nfish.FishId] = clone.gameObject;

			// Called after the fish is in the dictionary; it also decides large-fish registration
			// and the birth speech.
			AddFishIntoSpecialFishPool (nfish);

            return clone;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>  
    /// 删除队形鱼  
    /// </summary>  

    public void DeleteFishForFormation(int fishId)
    {
        var i_ = mFish_ID_Dictionary.Values.GetEnumerator();
        while (i_.MoveNext())
        {
            GameObject fish = i_.Current;
            if (fish.GetComponent<NormalFish>().FishId == fishId)
            {
                fish.transform.GetComponent<hoMove>().enabled = false;
                fish.transform.GetComponent<FishForFormation>().enabled = false;
                PoolManager.Pools["FishPool"].Despawn(fish.transform);
                mFish_ID_Dictionary.Remove(fishId);
                break;
            }
        }
    }

    /// <summary>
    /// Ignored while not playing. Fish kings need a PthType from 0 to 3 and at least one id, and
    /// they spawn at once from the first id even during a freeze. Other types are dropped during a
    /// freeze, need a PthType from 0 to 99 and spawn through the coroutine.
    /// </summary>
    public void CreateFishAndRuning(Fish fish, List<int> fishList)
    {
        if (!GameMgr.Instance().IsPlaying)
        {
            return;
        }
        if (FishKingList.Contains(fish.FishType))
        {
            if (fish.PthType < 0 || fish.PthType > 3)
            {
                return;
            }
            if (fishList.Count <= 0)
            {
                return;
            }

            fish.FishId = fishList[0];

            CreateFish(fish, FishPathMngr.Instance().GetFishKingPath(fish.PthType));
        }
        else
        {
            if (m_freezeTime > 0)
            {
                return;
            }
            //根据配置获取鱼线
            if (fish.PthType < 0 || fish.PthType > 99)
            {
                return;
            }
            StartCoroutine(IE_CreateFish(fish, fishList));
        }
    }

    /// <summary>
    /// One Fish object is reused: FishId and PthType are overwritten before each CreateFish, which
    /// copies those values into the spawned NormalFish. The freeze and playing checks run before
    /// every spawn, so a freeze in mid-batch drops the rest.
    /// </summary>
    IEnumerator IE_CreateFish(Fish fish, List<int> fishList)
    {
        if (fish.FishType == FishType.Fish_Grass || fish.FishType == FishType.Fish_Shrimp)
        {
            //初始化小鱼鱼线

            if (fishList.Count >= 2 || fishList.Count <= 9)
            {

                // Grass and shrimp ids all spawn in the same frame, each on path baseType times 9
                // plus its position. PthType 2 with three ids uses paths 18, 19 and 20.
                int baseType = fish.PthType;
                for (int i = 0; i < fishList.Count; ++i)
                {
                    if (m_freezeTime > 0 || !Singleton<GameMgr>.Instance().IsPlaying)
                    {
                        StopCoroutine("IE_CreateFish");
                        yield break;
                    }
                    fish.FishId = fishList[i];
                    fish.PthType = baseType * 9 + i;
                    CreateFish(fish, FishPathMngr.Instance().GetSmallFishPath(fish.PthType));
                }
                StopCoroutine("IE_CreateFish");
                yield break;
            }
        }
        // Other types share one path and spawn one per _getFishWaitTime interval: four Fish_Zebra
        // ids appear at 0, 1.5, 3 and 4.5 s.
        for (int i = 0; i < fishList.Count; ++i)
        {
            if (m_freezeTime > 0 || !Singleton<GameMgr>.Instance().IsPlaying)
            {
                StopCoroutine("IE_CreateFish");
                yield break;
            }
            fish.FishId = fishList[i];
            Debuger.Log("fish.PthType:" + fish.PthType);
            CreateFish(fish, FishPathMngr.Instance().GetFishPath(fish.PthType));

            yield return new WaitForSeconds(_getFishWaitTime(fish.FishType));
        }
        StopCoroutine("IE_CreateFish");
    }
    /// <summary>
    /// Plays the boss-coming sound twice, 1.1 s apart.
    /// </summary>
    IEnumerator RepeatPlaySound()
    {
        MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_029_BOSSCOMING);
        yield return new WaitForSeconds(1.1f);
        MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_029_BOSSCOMING);
    }

    /// <summary>
    /// Shows the score and 20 coins at the boss position; ignored without a boss.
    /// </summary>
    public void CreateBossPartScore(int award, int chairId)
    {
        if (null == mCurBoss)
        {
            return;
        }
        EffectMngr.Instance().ShowScore(mCurBoss.transform.position, (int)award, chairId);
        EffectMngr.Instance().ShowGoldCoin(20, mCurBoss.transform.position, chairId);
    }

    /// <summary>  
    /// 产生物体  
    /// </summary>  

    public void CreateBossPart(int partId, Vector3 pos, bool isSync, int pathPoint, float speed = 0.3f)
    {
        try
        {
            if (null == mCurBoss)
            {
                return;
            }
            Debuger.Log("产生BossPartId是" + partId);
            MusicMngr.Instance().PlayBossGameSound(EN_MUSIC_TYPE.MUSIC_004_NMW_DROP);
            BossObj bo = mCurBoss.GetComponentInChildren<BossObj>();
            bo.CreateBossPart(partId, pos, isSync, pathPoint, speed);
        }
        catch (Exception e)
        {
            Debuger.LogError("@error  :" + e);
        }
    }

    /// <summary>  
    /// 产生物体  
    /// </summary>  

    public Transform CreateBossPartFromPool(int partID)
    {

        Transform aa = PoolManager.Pools["FishPool"].Spawn(mBossPartPrefab[partID]);
        aa.tag = "bosspart";
        return aa;
    }

    /// <summary>  
    /// 产生boss  
    /// </summary>  
    /// <param name="bossId">2001-2999</param>  
    /// <param name="pos">时间轴</param>  
    /// <param name="isSync">是否同步</param>  
    /// <param name="pathPoint">哪条路线</param>  
    /// <param name="speed">速度</param>  

    public void CreateBossFish(int bossId, Vector3 pos, bool isSync, int pathPoint, float speed = 0.3f)
    {
        try
        {
            Transform clone = PoolManager.Pools["FishPool"].Spawn(mBossPrefab[bossId - 2001]);
            PathManager tempPath = FishPathMngr.Instance().GetBossFishPath(bossId - 2001);
            if (clone.GetComponent<iMove>())
            {
                clone.GetComponent<iMove>().pathContainer = tempPath;
            }

            if (clone.GetComponent<hoMove>())
            {
                clone.GetComponent<hoMove>().pathContainer = tempPath;
                clone.GetComponent<hoMove>().enabled = true;
            }

            BossObj bo = clone.GetComponentInChildren<BossObj>();
            bo.SetPath(bossId, tempPath, isSync, pathPoint, pos, speed);
            if (Singleton<GameMgr>.Instance().IsRotated)
            {
                Transform firstChild = clone.FindChild("Animator");
                Vector3 local = firstChild.localEulerAngles;
                firstChild.localEulerAngles = new Vector3(local.x + 180, local.y, local.z);
            }

            NormalFish nfish = clone.GetComponent<NormalFish>();
            nfish.FishId = bossId;
            nfish.IsBoss = true;
            nfish.FishType = FishType.Boss;
            nfish.IsFishDead = false;
            nfish.SetFishType(nfish.FishType, 2);

            Singleton<BossRoomMgr>.Instance().IsBossAlive = true;
            mCurBoss = clone.gameObject;
			AddFishIntoSpecialFishPool (nfish);
        }
        catch (Exception e)
        {
            Debuger.LogError("@error  :" + e);
        }
    }

    /// <summary>
    /// Only formation values 1 to 11 build a formation; other values do nothing.
    /// </summary>
    public void ShowFormation(FISH_FORMATION type, FishType fishType = FishType.Fish_Grass)
    {
        if ((int)type > 0 && (int)type < 12)
        {
            //通过数据字典构建鱼群
            Formation.Instance().initFormation(type);
        }
    }
    /// <summary>
    /// 更新FishIndex
    /// </summary>
    private void _updateFishIndex(FishType fishTyp)
    {

        if (!mFishIndexInLayer.ContainsKey(fishTyp))
        {
            mFishIndexInLayer[fishTyp] = 0;
        }
        if ((int)fishTyp >= 0 && (int)fishTyp <= 19)
        {
            if (mFishIndexInLayer[fishTyp] < 10)
            {
                mFishIndexInLayer[fishTyp] = mFishIndexInLayer[fishTyp] + 1;
            }
            else
            {
                mFishIndexInLayer[fishTyp] = 0;
            }
        }
        else if ((int)fishTyp >= 20 && (int)fishTyp <= 29)
        {
            if (mFishIndexInLayer[fishTyp] < 29)
            {
                mFishIndexInLayer[fishTyp] = mFishIndexInLayer[fishTyp] + 3;
            }
            else
            {
                mFishIndexInLayer[fishTyp] = 0;
            }
        }
    }
    /// <summary>
    /// 通过一个类型得到相对应的等待生产时间
    /// </summary>
    /// <returns></returns>
    private float _getFishWaitTime(FishType fishType)
    {
        switch (fishType)
        {
            case FishType.Fish_Shrimp:
                return 1f;
            case FishType.Fish_Grass:
                return 1f;
            case FishType.Fish_Zebra:
                return 1.5f;
            case FishType.Fish_BigEars:
                return 1.2f;
            case FishType.Fish_YellowSpot:
                return 1.7f;
            case FishType.Fish_Ugly:
                return 1.7f;
            case FishType.Fish_Hedgehog:
                return 1.6f;
            case FishType.Fish_BlueAlgae:
                return 2f;
            case FishType.Fish_Lamp:
                return 2f;
            case FishType.Fish_Turtle:
                return 2.1f;
            case FishType.Fish_Trailer:
                return 2.1f;
            case FishType.Fish_Butterfly:
                return 2.3f;
            default:
                return 2f;
        }
    }

    /// <summary>
    /// Updates the max-rate cache first. A non-boss fish that is still listed has its movers
    /// disabled and its entry removed; otherwise, if its id matches the current boss, mCurBoss is
    /// cleared. The object is despawned in every case.
    /// </summary>
    public void DestroyFish(GameObject fish)
    {
        _maxRateFishDieCheck(fish);
        int headID = fish.GetComponent<ISwimObj>().FishId;
        if (mFish_ID_Dictionary.ContainsKey(headID) && !fish.GetComponent<ISwimObj>().IsBoss)
        {
            if (fish.transform.GetComponent<hoMove>())
            {
                fish.transform.GetComponent<hoMove>().enabled = false;
            }
            if (fish.transform.GetComponent<FishForFormation>())
            {
                fish.transform.GetComponent<FishForFormation>().enabled = false;
            }
            mFish_ID_Dictionary.Remove(headID);
        }
        else if (null != mCurBoss && mCurBoss.GetComponent<ISwimObj>().FishId == headID)
        {
            mCurBoss = null;
        }

        PoolManager.Pools["FishPool"].Despawn(fish.transform);
    }

    /// <summary>
    /// Distance in the XY plane with z ignored: (0,0,5) and (3,4,-2) are 5 apart.
    /// </summary>
    float DirectionPosAToPosB(Vector3 startPos, Vector3 targetPos)
    {

        Vector3 A = new Vector3(startPos.x, startPos.y, 0);

        Vector3 B = new Vector3(targetPos.x, targetPos.y, 0);

        return Vector3.Distance(A, B);
    }

    /// <summary>
    /// Adds every listed fish within 3.6 units of the bomb in the XY plane, except the bomb object
    /// itself, to the caller's id-to-type map. An id that is already present keeps its entry and
    /// has its type overwritten.
    /// </summary>
    void OnCatchSpacielFish(GameObject bomb, ref Dictionary<int, int> m_bombFishList)
    {
        Vector3 bombPos = bomb.transform.position;
        var i_ = mFish_ID_Dictionary.Keys.GetEnumerator();
        while (i_.MoveNext())
        {
            GameObject fish = mFish_ID_Dictionary[i_.Current];
            if (bomb == fish)
            {
                continue;
            }
            Vector3 fishPos = fish.transform.position;

            NormalFish nf = fish.GetComponent<NormalFish>();

            float dis = DirectionPosAToPosB(fishPos, bombPos);

            if (dis <= 3.6f)
            {
                m_bombFishList[i_.Current] = (int)nf.FishType;
            }
        }
    }

    /// <summary>  
    /// 请求击中  
    /// </summary>  
    ///   
    public void RequestHitFish(Bullet self, List<NormalFish> fishes, Vector3 bulletPosition)
    {
        // Hits count only for a seat held by a real player or a robot; any other bullet is dropped
        // before anything is sent.
        Player p = GameMgr.Instance().GetPlayer(self.ChairId);
        if (p == null || (!p.IsPlayer && !p.IsRobot))
            return;

        Dictionary<int, int> m_fishList = new Dictionary<int, int>();
        Dictionary<int, int> m_bombFishList = new Dictionary<int, int>();
        Dictionary<int, int> m_FullScreenNumber = new Dictionary<int, int>();
        int m_BaoJiFish = -1;
        // A bullet with no net range, or one in lock mode, reports exactly the fish it touched,
        // plus the neighbours of any local bomb among them.
        if (self.Data.netRange <= 0 || self.isLockState == true)
        {
            for (int i = 0; i < fishes.Count; i++)
            {
                m_fishList[fishes[i].FishId] = (int)fishes[i].FishType;
                if (fishes[i].FishType == FishType.local_Bomb)
                {
                    OnCatchSpacielFish(fishes[i].gameObject, ref m_bombFishList);
                }
            }
        }
        else
        {
            // For area nets the centre is the first touched fish, or the bullet position when
            // nothing was touched.
            NormalFish firstFish = fishes.Count > 0 ? fishes[0] : null;
            Vector3 effectPos = fishes.Count > 0 ? fishes[0].transform.position : bulletPosition;

            // In the boss room the boss is tried first and the parts second. Each stage sends
            // OnHitBossToSever, even with an empty map, and ends the method if it found a target.
            // Otherwise normal fish are searched next.
            if (Singleton<GameMgr>.Instance().RoomKindId == GameType.Boss_room)
            {
                if (firstFish != null && firstFish.FishType == FishType.Boss && Instance().CurBoss.gameObject == firstFish.gameObject)
                {
                    {
                        m_fishList[firstFish.FishId] = (int)firstFish.FishType;
                    }

                }
                else if (Instance().CurBoss != null)
                {
                    GameObject curBoss = Instance().CurBoss;
                    NormalFish curBossFish = curBoss.transform.GetComponent<NormalFish>();
                    if (curBossFish.IsFishDead)
                    {
                        return;
                    }
                    Vector3 bossPos = curBoss.transform.position;
                    float bossdis = DirectionPosAToPosB(bossPos, effectPos);
                    // The boss counts only when strictly closer than netRange, while normal fish
                    // further down are accepted at exactly netRange.
                    if (bossdis < self.Data.netRange)
                    {
                        m_fishList[curBossFish.FishId] = (int)curBossFish.FishType;
                    }
                }

                MonoSingleton<NetMgr>.Instance().OnHitBossToSever(m_fishList, self);

                if (m_fishList.Count > 0)
                {
                    return;
                }


                //boss碎片
                if (firstFish != null && firstFish.FishType == FishType.BossPart && mBossPart_ID_Dictionary.ContainsValue(firstFish.gameObject))
                {
                    m_fishList[firstFish.FishId] = (int)firstFish.FishType;
                }
                else if (mBossPart_ID_Dictionary.Count > 0)
                {
                    var i_ = mBossPart_ID_Dictionary.Keys.GetEnumerator();
                    while (i_.MoveNext())
                    {
                        GameObject bossPart = mBossPart_ID_Dictionary[i_.Current];
                        NormalFish bossPartFish = bossPart.GetComponent<NormalFish>();
                        if (bossPartFish.IsFishDead)
                        {
                            continue;
                        }
                        Vector3 bpPos = bossPart.transform.position;
                        float bpdis = DirectionPosAToPosB(bpPos, effectPos);
                        if ((bpdis < self.Data.netRange) && mBossPart_ID_Dictionary.ContainsValue(bossPart))
                        {
                            {
                                // Parts in range are reported with the fixed value 20 instead of
                                // their fish type.
                                m_fishList[bossPartFish.FishId] = 20;
                            }

                        }

                    }
                }
                MonoSingleton<NetMgr>.Instance().OnHitBossToSever(m_fishList, self);

                if (m_fishList.Count > 0)
                {
                    return;
                }
            }


            // Live fish within netRange are added, at most 10: the count is checked before each
            // insert, so the eleventh fish in range stops the loop. With netRange 2, a fish 1.5
            // away is taken and one 2.5 away is not.
            var iterFish = mFish_ID_Dictionary.Keys.GetEnumerator();

            while (iterFish.MoveNext())
            {
                GameObject fish = mFish_ID_Dictionary[iterFish.Current];
                NormalFish fishFish = fish.GetComponent<NormalFish>();
                if (fishFish.IsFishDead)
                {
                    continue;
                }
                Vector3 fishPos = fish.transform.position;
                float fishdis = DirectionPosAToPosB(fishPos, effectPos);
                if (fishdis > self.Data.netRange)
                {
                    continue;
                }

                int max = 10;
                if (m_fishList.Count >= max)
                {
                    break;
                }

                m_fishList[iterFish.Current] = (int)fishFish.FishType;
                if (fishFish.FishType == FishType.local_Bomb)
                {
                    OnCatchSpacielFish(fish.gameObject, ref m_bombFishList);
                }
            }

            // With a rage skill and more than six fish listed, each live fish is picked with
            // probability 6 divided by the count, up to 10 fish. With 12 fish each has a 0.5
            // chance; with six or fewer none are picked.
            if (self.RageSkill != null)
            {
                var iterRage = mFish_ID_Dictionary.Keys.GetEnumerator();
                while (iterRage.MoveNext())
                {
                    GameObject fish = mFish_ID_Dictionary[iterRage.Current];
                    NormalFish fishFish = fish.GetComponent<NormalFish>();
                    if (fishFish.IsFishDead)
                    {
                        continue;
                    }
                    if (mFish_ID_Dictionary.Count <= 6 || UnityEngine.Random.value > 6f / mFish_ID_Dictionary.Count)
                    {
                        continue;
                    }
                    if (m_FullScreenNumber.Count >= 10)
                    {
                        break;
                    }
                    m_FullScreenNumber[iterRage.Current] = (int)fishFish.FishType;
                }
            }

            // A touched fish that is neither the boss nor a part, and that is not yet in the hit
            // map, is added to both maps and becomes the crit fish id. If it is already in the
            // map, the crit id stays -1.
            if (firstFish != null && firstFish.FishType != FishType.Boss && firstFish.FishType != FishType.BossPart && !m_fishList.ContainsKey(firstFish.FishId))
            {
                m_fishList[firstFish.FishId] = (int)firstFish.FishType;
                m_FullScreenNumber[firstFish.FishId] = (int)firstFish.FishType;
                m_BaoJiFish = firstFish.FishId;
            }
        }

        // Normal shots send only a non-empty map, together with the bomb, rage and crit data.
        // Skill shots always send through the skill request, with the bomb map but without rage or
        // crit data.
        if (self.Skill == null || self.Skill.isNormal)
        {
            if (m_fishList.Count > 0)
            {
                // 暴击
                MonoSingleton<NetMgr>.Instance().OnHitFishToSever(m_fishList, self, m_bombFishList, m_FullScreenNumber, m_BaoJiFish);
            }
        }
        else
        {
            MonoSingleton<NetMgr>.Instance().OnHitFishToSeverBySkill(m_fishList, self.ChairId, m_bombFishList);
        }
    }


    /// <summary>
    /// Resolves the lock-on effect path on first use. It then gives every active fish in the large
    /// pool a one-second buff, so it must be called again to keep the marker showing.
    /// </summary>
    public void CheckLargeFish()
    {
        if (string.IsNullOrEmpty(lockFishPath))
        {
            lockFishPath = ResLoadManager<EN_PREFAB_TYPE, Transform>.GetPath(EN_PREFAB_TYPE.LILIANCHANG_SUODINGONFISH);
        }

        if (LargetExpFishPool.Count <= 0) return;
        lock (LargetExpFishPool)
        {
            foreach (var fish in LargetExpFishPool)
            {
                if (!fish.gameObject.activeInHierarchy)
                {
                    continue;
                }
                fish.AddBuff(lockFishPath, 1);

            }
        }
    }

    /// <summary>
    /// Removes the lock-on buff from every pooled fish, active or not; an empty pool returns at
    /// once.
    /// </summary>
    public void ClearLargeFish()
    {
        if (string.IsNullOrEmpty(lockFishPath))
        {
            lockFishPath = ResLoadManager<EN_PREFAB_TYPE, Transform>.GetPath(EN_PREFAB_TYPE.LILIANCHANG_SUODINGONFISH);
        }

        if (LargetExpFishPool.Count <= 0) return;
        lock (LargetExpFishPool)
        {
            foreach (var fish in LargetExpFishPool)
            {
                fish.RemoveBuff(lockFishPath);
            }
        }
    }

    /// <summary>
    /// Drops a fish from the large pool; a fish that is not in the pool is ignored.
    /// </summary>
    public void RemoveFishFromLargeExpFishPool(NormalFish fish)
    {
        if (LargetExpFishPool.Contains(fish))
            LargetExpFishPool.Remove(fish);
    }

	/// <summary>
	/// Only live, active fish count, and only while the regular room or nuclear war room UI is
	/// shown. Fish with FishExpMin of 40 or more join the large pool.
	/// </summary>
	private void AddFishIntoSpecialFishPool(NormalFish fish)
	{
		if (null == fish || fish.IsFishDead || !fish.gameObject.activeInHierarchy)
			return;

		if (!UIMgr.Instance ().IsShow (EN_UI_TYPE.REGULARROOM) && !UIMgr.Instance ().IsShow (EN_UI_TYPE.NUCLEARWARROOM)) 
		{
			return ;
		}

		FishTemplate tempDt = TemplateMgr<FishTemplateMgr, FishTemplate>.Dic [(int)fish.FishType];

		if (tempDt.FishExpMin >= 40)
		{
			LargetExpFishPool.Add (fish);
		}

		// Random.value lies between 0 and 1, so a rate of 0.3 speaks about 30% of the time and a
		// rate of 1 or more always speaks.
		if (tempDt.FishBornSpeakRate >= UnityEngine.Random.value)
		{
			fs.StartShow (fish.gameObject, tempDt.FishBornSpeakTime, tempDt.FishBornSpeakContent);
		}
	}

    /// <summary>
    /// Deactivates every non-null pooled fish before emptying the list, so pooled large fish vanish
    /// from view on quit.
    /// </summary>
    void ClearLargeExpFishPool()
    {
        if (LargetExpFishPool.Count <= 0) return;
        foreach (var fish in LargetExpFishPool)
        {
            if (fish != null)
            {
                fish.gameObject.SetActive(false);
            }
        }
        LargetExpFishPool.Clear();
    }

	/// <summary>
	/// Only in regular rooms; the chance works the same way as the birth speech, using the hit
	/// speech fields of the fish's config.
	/// </summary>
	public void HitFishSpeak(NormalFish nf)
	{
        if (Singleton<GameMgr>.Instance().IsInRegularRooms)
        {
            FishTemplate tempDt = nf.FishConfig;

            if (null != tempDt && tempDt.FishHitSpeakRate >= UnityEngine.Random.value)
            {
                fs.StartShow(nf.gameObject, tempDt.FishHitSpeakTime, tempDt.FishHitSpeakContent);
            }
        }
	}

    /// <summary>
    /// Active thunder lines. Update ticks a copy of this list, so a buff can remove itself from
    /// here while it is being updated.
    /// </summary>
    List<FishThunderBuff> buffList = new List<FishThunderBuff>();
    /// <summary>
    /// Needs at least two entries in the JSON and is skipped for KUANG_NU_FEI_DAN. The target fish
    /// comes first, followed by other listed ids that are still present, with the target counted
    /// once. time is the largest parsed value. Skill types without a colour case return without
    /// adding a buff.
    /// </summary>
    public void AddThunderBuff(JsonObject fishIdList, EN_RAGESKILL_TYPE skillType, int targetFishId)
    {
        if (fishIdList.Count <= 1)
            return;

        if (skillType == EN_RAGESKILL_TYPE.KUANG_NU_FEI_DAN)
            return;

        float time = 0;
        List<GameObject> fishList = new List<GameObject>();

        if (Fish_ID_Dictionary.ContainsKey(targetFishId))
            fishList.Add(Fish_ID_Dictionary[targetFishId]);

        Utils.ForEach(fishIdList, (k, v) =>
        {
            int fishId = Utils.TryParseInt(k);
            if (Fish_ID_Dictionary.ContainsKey(fishId) && targetFishId != fishId)
                fishList.Add(Fish_ID_Dictionary[fishId]);

            time = Math.Max(time, Utils.TryParseFloat(v));
        });

        Color buffColor = Color.white; ;
        switch (skillType)
        {
            case EN_RAGESKILL_TYPE.BING_DAN_TU_XI:
                buffColor = NGUIMath.HexToColor(0x76CDFFFF);
                break;
            case EN_RAGESKILL_TYPE.DIAN_GUANG_TU_XI:
                buffColor = NGUIMath.HexToColor(0xE572FFFF);
                break;
            case EN_RAGESKILL_TYPE.SHUANG_BEI_JIN_XI:
                buffColor = NGUIMath.HexToColor(0xFF5849FF);
                break;
            case EN_RAGESKILL_TYPE.LIN_HUN_SUO_LIAN:
                buffColor = NGUIMath.HexToColor(0x71FF56FF);
                break;
            case EN_RAGESKILL_TYPE.XI_SU_LIE_YAN:
                buffColor = NGUIMath.HexToColor(0xFFD54DFF);
                break;
            default:
                return;
        }
        buffList.Add(new FishThunderBuff(fishList, buffColor, time));
    }

    void RemoveThunder(FishThunderBuff ftb)
    {
        if (buffList.Contains(ftb))
            buffList.Remove(ftb);
    }

    public void ClearAllThunderBuff()
    {
        buffList.ForEach(b => { b.Clear(); });
        buffList.Clear();
    }

    /// <summary>
    /// Draws one LineRenderer through a chain of fish and removes itself after its lifetime;
    /// FishPoolMngr.Update ticks it and ClearAllThunderBuff ends it early.
    /// </summary>
    private class FishThunderBuff
    {
        public List<GameObject> fishes;
        public LineRenderer lines;
        float time;
        bool isDirty = false;
        private FishThunderBuff()
        {
            
        }

        /// <summary>
        /// With fewer than two fish it returns early, leaving lines and fishes null. Otherwise the
        /// lifetime counter starts at 3 seconds, and the reveal coroutine runs on the manager, so
        /// StopAllCoroutines there halts it.
        /// </summary>
        public FishThunderBuff(List<GameObject> fishList, Color color, float t)
        {
            if (fishList.Count <= 1) return;

            lines = ((Transform)GameObject.Instantiate(ResLoadManager<EN_PREFAB_TYPE, Transform>.Create(EN_PREFAB_TYPE.LINERAGESKILL))).GetComponent<LineRenderer>();
            fishes = fishList;
            time = 3;

            FishPoolMngr.Instance().StartCoroutine(IEShowThunder(color));
        }

        ~FishThunderBuff()
        {
            Clear();
        }

        #region Coroutine
        /// <summary>
        /// Sets the vertex count to every fish at once, then fills one position per 0.1 s, skipping
        /// inactive fish without using up a slot.
        /// </summary>
        public IEnumerator IEShowThunder(Color color)
        {
            int index = 0;
            lines.SetWidth(0.8f, 0.8f);
            lines.SetVertexCount(fishes.Count);
            lines.SetColors(color, color);
            for (int i = 0; i < fishes.Count; i++)
            {
                if (null == fishes[i] || !fishes[i].activeInHierarchy) continue;
                lines.SetPosition(index++, fishes[i].transform.position);
                yield return new WaitForSeconds(0.1f);
            }
        }
        #endregion

        #region Check Update
        /// <summary>
        /// Counts the lifetime down by frame time. Fish that are gone are pruned backwards so that
        /// RemoveAt does not shift indices still to be visited. The line is then redrawn through
        /// the fish that remain; on expiry the buff clears itself and leaves the manager's list.
        /// </summary>
        public void Update()
        {
            if (time <= 0)
            {
                Clear();
                FishPoolMngr.Instance().RemoveThunder(this);
            }
            else
            {
                time -= Time.deltaTime;
                isDirty = false;
                for (int i = fishes.Count - 1; i >= 0; i--)
                {
                    if (null == fishes[i] || !fishes[i].activeInHierarchy)
                    {
                        fishes.RemoveAt(i); isDirty = true;
                    }
                }

                if (isDirty)
                {
                    lines.SetPositions(new Vector3[] { Vector3.zero });
                }
                if (fishes.Count >= 1)
                {
                    GameObject temp = fishes[0];
                    lines.SetVertexCount(fishes.Count);
                    for (int i = 0; i < fishes.Count; i++)
                    {
                        lines.SetPosition(i, fishes[i].transform.position);
                    }
                }
            }
        }

        /// <summary>
        /// Empties the fish list and destroys the line object; each part is checked for null, so
        /// this also copes with a buff that was never fully built.
        /// </summary>
        public void Clear()
        {
            if (null != fishes)
            {
                fishes.Clear();
            }
            if (null != lines)
            {
                GameObject.Destroy(lines.gameObject);
            }
        }

        #endregion

    }

	/// <summary>
	/// Shows at most four speech bubbles, each tied to one fish and stored in a round-robin slot
	/// numbered 0 to 3.
	/// </summary>
	private class FishSpeak
	{
		class singleFishSpeak
		{
			public GameObject go;
			public int index;
			public UIFishSpeak gp;
			public float time = 0.5f;
		}

		const int  MAX = 4;

		Utils.SimplePool<UIFishSpeak> pool;
		Dictionary<GameObject, singleFishSpeak> list = new Dictionary<GameObject, singleFishSpeak>();
		int curIndex = 0;

		/// <summary>
		/// Creates the pool on first use. A fish that already has a bubble is only repositioned;
		/// its text and timer stay unchanged. A new bubble advances the slot before use, so slots
		/// go 1, 2, 3, 0, 1 and so on.
		/// </summary>
		public void StartShow(GameObject showFish, float totalTime, string curContent)
		{
			if (pool == null) 
			{
				pool = new Utils.SimplePool<UIFishSpeak>(MonoSingleton<UIMgr>.Instance().GetPrefab(EN_UI_TYPE.UIFISHSPEAK).transform);
			}

			if (list.ContainsKey(showFish)) 
			{
				list[showFish].gp.ResetPos(EffectMngr.Instance().SceneToUiPos(showFish.transform.position));
			}
			else 
			{
				curIndex++;
				if (curIndex >= MAX) 
				{
					curIndex = 0;
				}

				// When four entries exist, the entry holding the new slot number is removed from
				// the map before the new bubble takes that slot.
				if (list.Count >= MAX) 
				{
					GameObject key = null;
					foreach (var r in list) 
					{
						if (r.Value.index == curIndex) 
						{
							key = r.Key;
						}
					}

					if (null != key) 
					{
						list.Remove(key);
					}
				}

				list[showFish] = new singleFishSpeak();
				list[showFish].go = showFish;
				list[showFish].index = curIndex;
				list[showFish].gp = pool.Create(curIndex.ToString(), UIMgr.UIRoot, Vector3.one, null);

				list[showFish].gp.SetInfo(EffectMngr.Instance().SceneToUiPos(showFish.transform.position), curContent);
				list[showFish].time = totalTime;
			}
		}

		/// <summary>
		/// Bubbles whose fish is gone or inactive, or whose time has run out, are hidden with time
		/// held at 0. Their entries stay in the map until eviction or Hide, while live bubbles
		/// follow their fish.
		/// </summary>
		public void UpdateShow()
		{
			lock (list) 
			{
				foreach (var i in list.Values) 
				{
					i.time -= Time.deltaTime;
					if (null == i.go || !i.go.activeInHierarchy || i.time <= 0) 
					{
						i.time = 0;
						if (null != i.gp && i.gp.gameObject.activeInHierarchy) 
						{
							Utils.SetActive(i.gp, false);
						}
					} 
					else 
					{
						i.gp.ResetPos(EffectMngr.Instance().SceneToUiPos(i.go.transform.position));
					}
				}
			}

		}

		/// <summary>
		/// Destroys every pooled bubble and forgets all entries; the pool itself is kept for later
		/// use.
		/// </summary>
		public void Hide()
		{
			if (pool != null) 
			{
				pool.DestoryAll();
			}

			list.Clear();
		}

	}

    #region roomTest


    /// <summary>
    /// Runs only while playing with the regular room UI shown. The buff list is copied because a
    /// finishing buff removes itself from buffList.
    /// </summary>
    private void Update()
    {
        if (Singleton<GameMgr>.Instance().IsPlaying && UIMgr.Instance().IsShow(EN_UI_TYPE.REGULARROOM))
        {
            fs.UpdateShow();
            new List<FishThunderBuff>(buffList).ForEach(i => { i.Update(); });
        }
    }

    /// <summary>
    /// Queues a Fish Poker action with fixed sample data: rate 100, money 1000000 and two item
    /// awards.
    /// </summary>
    void TestFishPokerAction(int typeId) 
    {
        FishPokerData data = new FishPokerData();
        data.TypeId = typeId;
        data.Rate = 100;
        data.Money = 1000000;
        data.Awards = new System.Collections.Generic.List<Item>();
        data.Awards.Add(new Item(1001, 10000));
        data.Awards.Add(new Item(2001, 1000));
        Singleton<FishActionMgr>.Instance().Add( () => FishActionMgr.PlayFishPokerAction(data));
    }

    /// <summary>
    /// Spawns one fish of the given type on path 84 at speed 10, leaving FishId at its default
    /// value.
    /// </summary>
    void TestCreateFish(FishType fishType)
    {
        Fish fish = new Fish();
        System.Random r = new System.Random();
        fish.FishType = fishType;
        fish.PthType = 84;
        fish.FishTime = 10;
        CreateFish(fish, FishPathMngr.Instance().GetFishPath(84));
    }
    #endregion

}
