/*
 * Drives pooled fish and the achievement screens in a Unity fishing game. An abstract swimming
 * object holds the shared fish state: dead and critical flags, the hunter id, and a template
 * looked up from the fish type. It routes swim, die, hit and layering requests to subclass hooks,
 * and its destruction stops the hoMove path and hands the object back to FishPoolMngr. NormalFish
 * adds freeze and slow timers and timed buff effects, all drained each frame in Update. Its death
 * path runs through a coroutine that shows the coin score and then destroys the fish.
 * SimilarBombFish draws with two child layers, and AchieveView lays achievements out in rows of
 * five that SingleAchieveAni animates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using FrameWork;

/// <summary>
/// Each public wrapper resets the shared flags first and then calls the abstract hook, so
/// subclasses only implement the visual part.
/// </summary>
public abstract class ISwimObj : MonoBehaviour
{
    //鱼的阴影
    public GameObject Shadow;

    #region 角色属性
    protected string mServeID = "-9999";
    public bool IsInScreen { get { return mIsInScreen; } }
    public bool IsFishDead { get { return m_isFishDead; } set { m_isFishDead = value; } }
    public bool IsBoss { get { return mIsBoss; } set { mIsBoss = value; } }
    public bool mIsCritical = false;
    public int FishId { get { return m_fishId; } set { m_fishId = value; } }
    public int hunterID { get { return m_hunterID; } set { m_hunterID = value; } }
    /// <summary>
    /// The private setter is not called in the shown code; the template is actually replaced
    /// through the FishType setter.
    /// </summary>
    public FishTemplate FishConfig { get { return m_ft; } private set { m_ft = value; } }

    public FishType FishType
    {
        get
        {
            return m_fishType;
        }
        set
        {
            m_fishType = value;
            // Each assignment of FishType also reloads the template, keyed by the enum's integer
            // value, so FishConfig always matches the current type.
            m_ft = FishTemplateMgr.Dic[(int)m_fishType];
        }
    }

    /// <summary>
    /// The type must be assigned before _setFishLayer runs, because NormalFish's layering reads
    /// FishConfig.FishDepth.
    /// </summary>
    public void SetFishType(FishType typ, int order)
    {
        if (this.Shadow != null)
        {
            // The shadow is hidden on low-end machines. Fish listed in FishKingList get a fully
            // opaque shadow, and all others get alpha 0.45.
            Shadow.SetActive(!Define.IS_LOW_MECHINE);
            Shadow.GetComponent<tk2dSprite>().SortingOrder = 20;
            Shadow.GetComponent<tk2dSprite>().color = FishPoolMngr.Instance().FishKingList.Contains(typ) ? new Color(255, 255, 255, 1) : new Color(255, 255, 255, 0.45f);
        }

        this.FishType = typ;
        _setFishLayer(order);
    }
    //鱼被捕获之后，如果高倍率或者是boss鱼，就会设置为true ，其他鱼在碰撞到子弹后不会缠住子弹
    private bool m_isFishDead;
    /// <summary>
    /// Starts true and is then kept current by Unity's visibility callbacks for this object's
    /// renderer.
    /// </summary>
    private bool mIsInScreen = true;
    private bool mIsBoss = false;
    /// <summary>
    /// The hit-flash tint, RGB (255,133,133) scaled into Unity's 0 to 1 range.
    /// </summary>
    protected Color m_red = new Color(1f, 133f / 255f, 133f / 255f, 1f);
    protected Color m_white = Color.white;
    #endregion
    private FishType m_fishType;
    private int m_fishId;
    protected int m_hunterID;
    private FishTemplate m_ft;
    #region 虚基类
    protected abstract void _doSwinAnim();
    protected abstract void _doDieAnim(int _money);
    protected abstract void _onDestroy();
    protected abstract void _setFishLayer(int orderInLayer = 0);
    protected abstract void _onHit();
    #endregion
    #region mono override
    void OnBecameVisible()
    {
        mIsInScreen = true;
    }
    void OnBecameInvisible()
    {
        mIsInScreen = false;
    }
    #endregion
    #region 1.动作播放
    public void DoSwimAnim()
    {
        // A pooled fish is reused, so the dead and critical flags from its previous life are
        // cleared before it swims again.
        IsFishDead = false;
        mIsCritical = false;
        _doSwinAnim();
    }
    public void DoDieAnim(int money)
    {
        _doDieAnim(money);
    }
    #endregion
    /// <summary>
    /// 2.鱼游动结束，销毁鱼
    /// </summary>
    public void ObjDestroy()
    {
        // If hoMove is missing, GetComponent returns null and the call throws. The exception is
        // swallowed so the finally block still runs.
        try
        {
            GetComponent<hoMove>().Stop();
            GetComponent<hoMove>().Reset();
            GetComponent<hoMove>().enabled = false;
        }
        catch
        {
        }
        finally
        {
            // The fish is marked dead and returned to the pool whether or not stopping the path
            // succeeded.
            IsFishDead = true;
            mIsCritical = false;
            FishPoolMngr.Instance().DestroyFish(this.gameObject);
        }
    }
    private void OnDisable()
    {
        mIsCritical = false;
    }
    public void OnBulletHit()
    {
        _onHit();
    }
}

/// <summary>
/// 鱼的各种状态，如冰冻，减速，变色，时间到了之后播放结束动画，并管理动画
/// </summary>
/// <typeparam name="T"></typeparam>
public class BuffObj<T>
{
    /// <summary>
    /// key names the buff, go is the effect object, showTime is the remaining seconds, and parFish
    /// is the transform the effect follows.
    /// </summary>
    public T key;
    public GameObject go;
    public float showTime;
    public Transform parFish;
    public BuffObj(T k, GameObject g, float t, Transform par)
    {
        key = k;
        go = g;
        showTime = t;
        parFish = par;
    }
    /// <summary>
    /// Counts showTime down and ends the buff once it reaches zero or the fish leaves the
    /// hierarchy. Otherwise it re-shows the effect and snaps it to the fish. Example: showTime 0.5
    /// with dt 0.3 leaves 0.2 and stays visible; the next 0.3 gives -0.1 and the buff ends.
    /// </summary>
    public void Update(float dt)
    {
        if (showTime > 0)
        {
            showTime -= dt;
        }

        if (showTime <= 0 || !parFish.gameObject.activeInHierarchy)
        {
            End();
        }
        else
        {
            go.SetActive(true);
            go.transform.position = parFish.position;
        }
    }

    public void End()
    {
        // A value of -1 keeps later Update calls hiding the effect. The object is not destroyed,
        // so AddBuff can revive it.
        showTime = -1f;
        go.SetActive(false);
    }
}
/// <summary>
/// 一般的游动鱼
/// </summary>
[AddComponentMenu("Game/NormalFish")]
public class NormalFish : ISwimObj
{
    /// <summary>
    /// The child that carries the sprite, collider and animation; it is chosen in Awake.
    /// </summary>
    protected GameObject _childObj;
    protected Quaternion _parentRotation;
    protected Quaternion _childRotation;

    /// <summary>
    /// Set when the "Fish" child has an Animator. Swim then plays nothing from code, and death uses
    /// the "die" trigger.
    /// </summary>
    private bool m_isAnimatorControl = false;//非spriteAnimaotr控制鱼的动画
    #region status
    /// <summary>
    /// 鱼身上的buff，如使用了某个效果，则可以加到这个字典里
    /// </summary>
    public Dictionary<string, BuffObj<string>> BuffObjDic = new Dictionary<string, BuffObj<string>>();

    public void AddBuff(string path, float time)
    {
        if (string.IsNullOrEmpty(path))
        {
            return;
        }

        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        if (IsFishDead)
        {
            return;
        }

        if (time <= 0)
        {
            return;
        }

        if (BuffObjDic.ContainsKey(path))
        {
            // Keeps the longer duration. An ended buff holds -1, so Max returns the new time and
            // the effect comes back. Example: remaining 1.5 with new 3 gives 3.
            BuffObjDic[path].showTime = Math.Max(BuffObjDic[path].showTime, time);
        }
        else
        {
            // The effect is parented under EffectMngr rather than under the fish. It follows the
            // fish only because BuffObj.Update copies the position each frame.
            GameObject o = Instantiate(Resources.Load<GameObject>(path)) as GameObject;
            o.transform.parent = EffectMngr.Instance().transform;
            BuffObjDic[path] = new BuffObj<string>(path, o, time, transform);
        }
    }
    public void RemoveBuff(string path)
    {
        // Ends the effect but keeps the dictionary entry for reuse.
        if (BuffObjDic.ContainsKey(path) && BuffObjDic[path] != null)
        {
            BuffObjDic[path].End();
        }
    }
    public void ClearAllBuff()
    {
        // Hides every effect; the entries and their objects stay in the dictionary.
        Utils.ForEach(BuffObjDic, (k, v) =>
        {
            v.End();
        });
    }
    #endregion
    #region instance from ISwimObj
    // Use this for initialization
    void Awake()
    {
        try
        {
            // Lookup priority is the "Fish" child, then "BullDemonKingAnimator", then the fish
            // object itself. Any exception also falls back to the fish itself.
            if (transform.FindChild("Fish"))
            {
                _childObj = transform.FindChild("Fish").gameObject;
                if (_childObj.GetComponent<Animator>())
                {
                    m_isAnimatorControl = true;
                }
            }
            else if (transform.FindChild("BullDemonKingAnimator"))
            {
                _childObj = transform.FindChild("BullDemonKingAnimator").gameObject;
            }
            else
            {
                _childObj = this.gameObject;
            }
        }
        catch
        {
            _childObj = this.gameObject;
        }

        _parentRotation = transform.rotation;
        _childRotation = _childObj.transform.rotation;

        // Registers OnClear for the swim-out notification once per fish, at Awake.
        Listener();
    }

    protected void Listener()
    {
        GameMgr.Instance().Register(UIGameMsgType.UINotify_Fish_Swim_Out, this, OnClear);
    }

    protected float m_onFrezonTime = 0f;
    protected float m_onSpeedDownTime = 0f;
    /// <summary>
    /// Runs each time a pooled fish is re-enabled. It clears the freeze and slow timers, cancels
    /// pending coroutines (including the death countdown and the hit flash) and hides leftover
    /// buffs.
    /// </summary>
    protected void OnEnable()
    {
        IsFishDead = false;
        m_onSpeedDownTime = 0;
        m_onFrezonTime = 0;
        StopAllCoroutines();

        ClearAllBuff();

        // Only direct children are re-tagged "fish"; deeper descendants keep their tags.
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform c = transform.GetChild(i);
            c.tag = "fish";
        }
        // 鱼一回来，颜色就是正常的
        if ((_childObj != null && _childObj.GetComponent<tk2dSprite>()))
        {
            _childObj.gameObject.GetComponent<tk2dSprite>().color = m_white;
        }
    }
    void OnDisable()
    {
        // Removal from the large-exp pool happens only while a game is playing.
        if (GameMgr.Instance().IsPlaying)
        {
            FishPoolMngr.Instance().RemoveFishFromLargeExpFishPool(this);
        }

        ClearAllBuff();
    }

    //被冰冻
    public void Frozen(float time)
    {
        // Keeps whichever is longer: the remaining freeze or the new one. The actual pausing is
        // done in Update.
        m_onFrezonTime = Mathf.Max(time, m_onFrezonTime);
    }
    //减速
    public void SlowDown(float time)
    {
        if (GetComponent<hoMove>())
        {
            // The hoMove speed is set to originSpeed times 2. Update restores originSpeed when the
            // timer runs out. Without a hoMove, no timer is recorded.
            float newSpeed = transform.GetComponent<hoMove>().originSpeed * 2;
            transform.GetComponent<hoMove>().ChangeSpeed(newSpeed);
            m_onSpeedDownTime = Mathf.Max(time, m_onSpeedDownTime);
        }
    }

    /// <summary>
    /// On swim-out, each active live fish gets a hoMove speed of 2. Errors are logged with the
    /// object name instead of being thrown.
    /// </summary>
    protected virtual void OnClear(object obj)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        if (this.IsFishDead)
        {
            return;
        }
        try
        {
            GetComponent<hoMove>().ChangeSpeed(2f);
        }
        catch (Exception e)
        {
            Debuger.LogError("@Fish : " + gameObject.name + "======" + e.ToString());
        }
    }
    #endregion
    #region 2.动作播放
    protected override void _doSwinAnim()
    {
        if (m_isAnimatorControl)
        {
            //Animator控制鱼的动画
        }
        else
        {
            tk2dSpriteAnimator anim = _childObj.GetComponent<tk2dSpriteAnimator>();
            if (anim != null)
            {
                anim.Play("swim");
            }
        }

        // Re-enables the collider that NormalDie turned off, so a reused fish can be hit again.
        _childObj.GetComponent<BoxCollider>().enabled = true;
        IsFishDead = false;
    }
    //普通鱼死亡
    protected override void _doDieAnim(int _money)
    {
        NormalDie(_money);
        MusicMngr.Instance().PlayRandomWordsByFish(FishType);
        MusicMngr.Instance().PlayFishCaught(FishType);
    }
    /// <summary>
    /// Stops the path, disables the collider so bullets pass through, and plays the death
    /// animation. It then waits 0 s, shows the score, and destroys the fish 2 s later.
    /// </summary>
    private void NormalDie(int _money)
    {
        transform.GetComponent<hoMove>().Stop();
        _childObj.GetComponent<BoxCollider>().enabled = false;
        if (m_isAnimatorControl)
        {
            _childObj.GetComponent<Animator>().SetTrigger("die");
        }
        else
        {
            tk2dSpriteAnimator anim = _childObj.GetComponent<tk2dSpriteAnimator>();
            if (anim != null)
            {
                anim.Play("death");
            }
        }

        if (_childObj.GetComponent<tk2dSprite>())
        {
            // Living fish sort at 640 or below, so 1200 plus the type value draws a dying fish
            // above all of them.
            _childObj.GetComponent<tk2dSprite>().SortingOrder = 1200 + (int)FishType;
        }
        StartCoroutine(CountSecond(0, _money, 2f));
    }
    /// <summary>
    /// The score is shown with this fish's hunter and critical flag before the final wait. Since
    /// OnEnable stops all coroutines, re-enabling the fish cancels a pending destroy.
    /// </summary>
    protected virtual IEnumerator CountSecond(float delayTime, int showNum, float dieTime = 2f)
    {
        yield return new WaitForSeconds(delayTime);
        //显示当前获得的分数 金币
        EffectMngr.Instance().ShowCoinScore(FishType, gameObject.transform.position, m_hunterID, showNum, mIsCritical);
        yield return new WaitForSeconds(dieTime);
        //鱼被清除
        ObjDestroy();
    }
    #endregion

    protected override void _onDestroy()
    {

    }

    #region 3.鱼的渲染层级
    /// <summary>
    /// Boss fish keep their own sorting. For the others, example: FishDepth 5 and order 3 give 640
    /// - 50 - 6 = 584. A greater depth or order draws the fish further back.
    /// </summary>
    protected override void _setFishLayer(int orderInLayer = 0)
    {
        if (this.FishType == FishType.Boss)
        {
            return;
        }
        int ord = 640 - FishConfig.FishDepth * 10 - orderInLayer * 2;

        this._childObj.GetComponent<tk2dSprite>().SortingOrder = ord;
    }
    #endregion

    protected override void _onHit()
    {
        // While an iTween is running on the fish, hits produce no flash.
        if (gameObject.GetComponent<iTween>())
        {
            return;
        }
        if (_childObj.gameObject.GetComponent<tk2dSprite>())
        {
            // Restarting by name cancels any running flash first, so repeated hits keep the fish
            // red until 0.5 s after the last hit.
            StopCoroutine("OnHitDelay");
            StartCoroutine("OnHitDelay", 0.5f);
        }
    }

    IEnumerator OnHitDelay(float time)
    {
        if (_childObj.GetComponent<tk2dSprite>())
        {
            _childObj.gameObject.GetComponent<tk2dSprite>().color = m_red;
            yield return new WaitForSeconds(time);
            _childObj.gameObject.GetComponent<tk2dSprite>().color = m_white;
        }
    }
    //override logic
    void Update()
    {
        // While the freeze timer is positive, the path is paused every frame. Once the timer
        // crosses zero it is set to -1, so Resume is called only once.
        if (m_onFrezonTime > 0f)
        {
            m_onFrezonTime -= Time.deltaTime;
            if (m_onFrezonTime <= 0f)
            {
                m_onFrezonTime = -1;
                transform.GetComponent<hoMove>().Resume();
            }
            else
            {
                transform.GetComponent<hoMove>().Pause();
            }
        }

        if (m_onSpeedDownTime > 0)
        {
            m_onSpeedDownTime -= Time.deltaTime;
            // When the slow timer crosses zero, the speed goes back to originSpeed. The timer then
            // stays at or below zero, so this runs only once.
            if (m_onSpeedDownTime <= 0f)
            {
                transform.GetComponent<hoMove>().ChangeSpeed(transform.GetComponent<hoMove>().originSpeed);
            }
        }

        if (!Define.IS_LOW_MECHINE && Shadow != null)
        {
            if (GameMgr.Instance().IsPlaying)
            {
                // The shadow sits 0.8 units below the fish, or above it when the screen is
                // rotated.
                Shadow.transform.position = transform.position + (GameMgr.Instance().IsRotated ? Vector3.up : Vector3.down) * 0.8f;
            }
        }

        if (BuffObjDic.Count > 0)
        {
            Utils.ForEach(BuffObjDic, (k, v) =>
            {
                v.Update(Time.deltaTime);
            });
        }

        OnUpdate();
    }
    /// <summary>
    /// An empty per-frame hook that subclasses can override, called at the end of Update.
    /// </summary>
    protected virtual void OnUpdate()
    {

    }
}
#region 组合炸弹
/// <summary>
/// A fish drawn with a "Fish" body layer over a "Base" layer. Its own Awake replaces NormalFish's
/// child lookup, so its overrides use these two transforms instead of _childObj.
/// </summary>
public class SimilarBombFish : NormalFish
{
    private Transform m_transform;
    private Transform m_childFish;//子鱼体层
    private Transform m_childBase;//子鱼背后层

    void Awake()
    {
        m_transform = transform;
        m_childFish = m_transform.FindChild("Fish");
        m_childBase = m_transform.FindChild("Base");

        Listener();
    }

    protected override void _doSwinAnim()
    {
        m_childFish.GetComponent<tk2dSpriteAnimator>().Play("swim");
        m_childFish.GetComponent<BoxCollider>().enabled = true;
        IsFishDead = false;
    }

    //普通鱼死亡
    protected override void _doDieAnim(int _money)
    {
        OnDie(FishType, _money, false);
    }


    /// <summary>
    /// Plays the death visuals and starts the score countdown. When isbomb is set, it also gathers
    /// every pooled fish of the given type not yet marked dead and passes them to the explosion
    /// effect.
    /// </summary>
    public void OnDie(FishType type, int money, bool isbomb)
    {
        //播放死亡动画 这里是要及早的去调用OnDie
        transform.GetComponent<hoMove>().Stop();
        m_childFish.GetComponent<BoxCollider>().enabled = false;
        m_childFish.GetComponent<tk2dSpriteAnimator>().Play("death");
        if (m_childBase.GetComponent<tk2dSprite>())
        {
            // The base layer moves to 1200 and the body to 1202, keeping the body above the base
            // while both draw over living fish.
            m_childBase.GetComponent<tk2dSprite>().SortingOrder = 1200;
        }
        if (m_childFish.GetComponent<tk2dSprite>())
        {
            m_childFish.GetComponent<tk2dSprite>().GetComponent<Renderer>().sortingOrder = 1202;
        }

        // The score appears after 0.2 s, and the fish is destroyed after the default 2 s.
        StartCoroutine(CountSecond(0.2f, money));

        if (!isbomb)
        {
            return;
        }

        // 收集所有同类型鱼
        Dictionary<int, GameObject> poolBets = FishPoolMngr.Instance().Fish_ID_Dictionary;
        List<Transform> tmpFish = new List<Transform>();

        foreach (int key in poolBets.Keys)
        {
            var _fish = poolBets[key].GetComponent<NormalFish>();
            if (_fish.FishType == type && !_fish.IsFishDead)
            {
                tmpFish.Add(_fish.transform);
            }
        }

        // 产生爆炸特效
        EffectMngr.Instance().TongLeiXing_ZhaDan(base.transform, 1.5f, tmpFish); //播放爆炸效果


        if (tmpFish.Count > 1)
        {
            // The same-type bomb sound plays only when more than one fish was gathered.
            MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_024_SAMEFISHBOMB, false);
        }
    }

    #region 3.鱼的渲染层级
    protected override void _setFishLayer(int orderInLayer = 0)
    {
        // The base takes the computed order and the body two above it. Example: depth 5 and order
        // 0 give 590 for the base and 592 for the body.
        int curDepth = 640 - this.FishConfig.FishDepth * 10 - orderInLayer * 2;

        if (m_childBase.GetComponent<tk2dSprite>())
        {
            m_childBase.GetComponent<tk2dSprite>().SortingOrder = curDepth;
        }
        curDepth++;//背后层
        curDepth++;//鱼体层
        if (m_childFish.GetComponent<tk2dSprite>())
        {
            m_childFish.GetComponent<tk2dSprite>().SortingOrder = curDepth;
        }
    }
    #endregion

    protected override void _onHit()
    {
        // Unlike NormalFish, a running flash is not stopped first, so overlapping flashes each
        // turn the layers white when their own second ends.
        StartCoroutine("OnHitDelay", 1f);
    }

    IEnumerator OnHitDelay(float time)
    {
        if (m_childFish.GetComponent<tk2dSprite>())
        {
            m_childFish.GetComponent<tk2dSprite>().color = m_red;
        }
        if (m_childBase.GetComponent<tk2dSprite>())
        {
            m_childBase.GetComponent<tk2dSprite>().color = m_red;
        }
        yield return new WaitForSeconds(time);
        if (m_childFish.GetComponent<tk2dSprite>())
        {
            m_childFish.GetComponent<tk2dSprite>().color = m_white;
        }
        if (m_childBase.GetComponent<tk2dSprite>())
        {
            m_childBase.GetComponent<tk2dSprite>().color = m_white;
        }
    }

    /// <summary>
    /// Hides NormalFish.OnEnable, so it calls it explicitly before whitening both layers.
    /// </summary>
    private new void OnEnable()
    {
        base.OnEnable();
        //把鱼的颜色还原成正常
        if (m_childFish.GetComponent<tk2dSprite>())
        {
            m_childFish.GetComponent<tk2dSprite>().color = m_white;
        }
        if (m_childBase.GetComponent<tk2dSprite>())
        {
            m_childBase.GetComponent<tk2dSprite>().color = m_white;
        }
    }
}

#endregion

public class AchieveView : UIPopView
{
    public Transform m_achievePrefab;
    public Transform m_timeLimitPrefab;
    public Transform m_newAchieveAniPrefab;
    private float m_height;
    private Transform m_scroll;

    private Transform m_achieveDetail;
    /// <summary>
    /// Read once, when the view object is constructed.
    /// </summary>
    private Player m_player = GameMgr.Instance().Self;
    private Utils.SimplePool<SingleAchieveView> mPool;

    private Transform gang;
    private Transform newAchieveAni;

    void Awake()
    {
        mPool = new Utils.SimplePool<SingleAchieveView>(m_achievePrefab);
        Utils.OnClick(transform.FindChild("backBtn"), OnBackEvent);
        m_scroll = transform.Find("ScrollView");
        m_achieveDetail = transform.Find("Pops/achieveDetail");
        GameMgr.Instance().Register(UIGameMsgType.UINotify_PlayNewAchieve, this, playNewAchieve);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        if (newAchieveAni)
        {
            Utils.SetActive(newAchieveAni, false);
        }

        UpdateAchieveList();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        GameMgr.Instance().Notify(UIGameMsgType.UINotify_Change_Info, null);
    }
    protected override void OnBackEvent(object obj)
    {
        m_achieveDetail.gameObject.SetActive(false);
        base.OnBackEvent(obj);
    }
    void UpdateAchieveList()
    {
        // Returns all pooled items before the list is rebuilt, so reopening the view does not
        // duplicate entries.
        mPool.DestoryAll();
        List<AchieveTemplate> normalList = new List<AchieveTemplate>();
        List<AchieveTemplate> timeLimitList = new List<AchieveTemplate>();
        foreach (var item in AchieveTemplateMgr.Dic.GetTotalDic)
        {
            if (item.IsTimeLimit)
            {
                timeLimitList.Add(item);
            }
            else
            {
                normalList.Add(item);
            }
        }
        var index = 0;

        // Sorting relies on AchieveTemplate's own comparison.
        normalList.Sort();

        foreach (AchieveTemplate item in normalList)
        {
            if (AchieveMgr.Instance().CheckTempleteGroup(item))
            {
                // Visible normal items are placed in rows of five, 190 units apart, starting at y
                // = 200. Example: index 7 is in row 1, so y = 10 and x = 0.
                m_height = 200 - 190 * (index / 5);
                initAchieveItem(index, item.TemplateId);
                index++;
            }
        }
        // The time-limited header goes 90 below the last normal row. With no visible normal items,
        // m_height keeps its value from the previous build.
        m_height -= 90;
        if (gang == null)
        {
            gang = (Transform)Transform.Instantiate(m_timeLimitPrefab, Vector3.zero, Quaternion.identity);
            gang.parent = m_scroll;
            gang.localScale = Vector3.one;
        }
        gang.localPosition = new Vector3(0, m_height, 0);
        index = 0;

        foreach (AchieveTemplate item in timeLimitList)
        {
            // This row position ignores the header: y = -190 * (row + count/5) - 30. Example: 7
            // items give count/5 = 1, so index 0 sits at -220 and index 6 at -410.
            m_height = -190 * ((index / 5) + timeLimitList.Count / 5) - 30;
            initAchieveItem(index, item.TemplateId);
            index++;
        }
    }

    void initAchieveItem(int index, int templateId)
    {
        // Columns fall at x = -400, -200, 0, 200 and 400. Each item is keyed by its template id
        // string, which lets playNewAchieve find it with FindChild.
        mPool.Create(templateId.ToString(), m_scroll, new Vector3(-400 + 200 * (index % 5), m_height, 0), templateId.ToString())
            .initView(templateId, () =>
            {
                if (newAchieveAni)
                {
                    Utils.SetActive(newAchieveAni, false);
                }
            });
    }

    /// <summary>
    /// obj is a boxed template id. The call skips when the view is inactive, the item is not
    /// listed, or the template is missing. Each call spawns a new animation, and only the latest
    /// one is remembered.
    /// </summary>
    void playNewAchieve(object obj)
    {
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }
        if (m_scroll.FindChild(obj.ToString()) == null)
        {
            return;
        }
        if (AchieveTemplateMgr.Dic[(int)obj] == null)
        {
            return;
        }
        newAchieveAni = (Transform)Transform.Instantiate(m_newAchieveAniPrefab, Vector3.zero, Quaternion.identity);
        newAchieveAni.parent = m_scroll;
        newAchieveAni.localScale = Vector3.one;
        newAchieveAni.localPosition = new Vector3(0, 0);
        newAchieveAni.GetComponent<UINewAchieveAnimation>().initAnimation((int)obj, m_scroll.FindChild(obj.ToString()).localPosition);
    }
}

public class SingleAchieveAni : MonoBehaviour
{
    private Transform m_tranform;

    private int m_templateId;
    private UISprite m_nameBgSprite;
    private UILabel m_name;

    private UISprite m_iconBgSprite;
    private UISprite m_iconSprite;
    private UISprite m_iconCoverSprite;

    public Transform m_starPrefab;


    /// <summary>
    /// Caches the three icon layers, the name background and the name label by child name.
    /// </summary>
    void Awake()
    {
        m_tranform = transform;

        m_iconBgSprite = m_tranform.FindChild("layer1").GetComponent<UISprite>();
        m_iconSprite = m_tranform.FindChild("layer2").GetComponent<UISprite>();
        m_iconCoverSprite = m_tranform.FindChild("layer3").GetComponent<UISprite>();

        m_nameBgSprite = m_tranform.FindChild("nameBg").GetComponent<UISprite>();
        m_name = m_tranform.FindChild("name").GetComponent<UILabel>();
    }

    public void initView(int id)
    {
        m_templateId = id;
        AchieveTemplate temp = AchieveTemplateMgr.Dic[id];

        m_name.text = temp.Name;
        m_iconSprite.spriteName = temp.iconName;
        // The icon, name background and name start at zero scale and are only revealed in
        // CloseEnd, after the spin.
        m_iconSprite.gameObject.transform.localScale = Vector3.zero;

        m_nameBgSprite.gameObject.transform.localScale = Vector3.zero;
        m_name.gameObject.transform.localScale = Vector3.zero;
        m_iconCoverSprite.spriteName = temp.FaceIcon;


        // Spins the whole item six full turns about Y in 1 s. iTween then sends "CloseEnd" to this
        // object.
        iTween.RotateTo(
                gameObject,
                iTween.Hash(
                    "rotation", new Vector3(0, 360 * 6, 0),
                    "islocal", true,
                    "time", 1f,
                    "easetype", iTween.EaseType.easeInQuad,
                    "oncomplete", "CloseEnd",
                    "oncompletetarget", gameObject)

            );
    }

    //添加星星
    private void addStar(int level)
    {
        // Places level stars on a 73-unit circle at 36° steps, centred on straight up. Example:
        // level 3 gives offsets -1, 0 and 1, so x is -42.9, 0 and 42.9 and y is 59.1, 73 and 59.1.
        // Level 2 gives ±0.5, which is ±18°.
        float x = 0;
        float y = 0;
        float levelSpace = 73; //这个值表示的是两个点的位置之间的距离
        float centerX = 0, centerY = 0;
        float space = 2 * Mathf.PI / 10;
        float radian = 0f;//弧度

        float content = 0f; //角度(弧度)
        for (int i = 0; i < level; i++)
        {
            // level / 2 is already integer division. Subtracting 0.5 for even counts keeps the arc
            // symmetric about the top.
            content = i - (level % 2 == 0 ? Mathf.FloorToInt(level / 2) - 0.5f : Mathf.FloorToInt(level / 2));
            radian = content * space;

            x = centerX + levelSpace * Mathf.Sin(radian);
            y = centerY + levelSpace * Mathf.Cos(radian);
            Transform t = (Transform)Transform.Instantiate(m_starPrefab, Vector3.zero, Quaternion.identity);
            t.parent = m_tranform;
            t.localScale = Vector3.one;
            t.localPosition = new Vector3(x, y);
            t.name = i + "";
        }
    }

    private void CloseEnd()
    {
        // Runs once the spin ends. It adds stars for the template's level, grows the icon over 0.5
        // s, and shows the name background at half scale and the name at full scale.
        AchieveTemplate temp = AchieveTemplateMgr.Dic[m_templateId];
        addStar(temp.Level);
        iTween.ScaleTo(m_iconSprite.gameObject, new Vector3(1, 1, 0), 0.5f);
        m_nameBgSprite.gameObject.transform.localScale = new Vector3(0.5f, 0.5f, 0);
        m_name.gameObject.transform.localScale = Vector3.one;

        iTween.RotateTo(
            m_iconBgSprite.gameObject,
            iTween.Hash(
                "rotation", new Vector3(0, 0, -40),
                "islocal", true,
                "time", 0.5f,
                "easetype", iTween.EaseType.easeOutCubic)

        );

        // The second rotation waits 0.5 s, so it takes over after the first has turned the
        // background to -40° and carries it on to 100°.
        iTween.RotateTo(
            m_iconBgSprite.gameObject,
            iTween.Hash(
                "rotation", new Vector3(0, 0, 100),
                "islocal", true,
                "time", 1f,
                "delay", 0.5f,
                "easetype", iTween.EaseType.easeOutCubic)

        );
    }
}
