/*
 * Controls the Bull Demon King boss through animator triggers, timed coroutines and spawned
 * effects. Awake caches components, including the movement component on the parent. Update plays a
 * random voice line once 17 s have passed while the boss is idle. BossSkill starts the earthquake
 * animation and stores the skill, which PlayBossSkillEffect later sends with the hit notification
 * and a camera shake. BullUnderAttack sends shadow runners along the boss path and disables the
 * collider for 4.6 s. CreateBossPart plays a fly-in before taking a part from the pool and
 * registering it by id, and SetPath places the parent on its path.
 */
using UnityEngine;
using System.Collections;
using FrameWork;

public class BullDemonKingAnimator : BossObj {

    /// <summary>
    /// Local offset of the ground-fire effect, relative to this transform.
    /// </summary>
    public Vector3 m_skillPos = new Vector3(2.0f, -2.0f, 0.0f);
    public GameObject m_bullShadow;
	public GameObject m_countDown;
    public GameObject m_rockExplosion;
    public GameObject m_LightRim;

    /// <summary>
    /// Found with GetComponentInParent&lt;iMove&gt; like m_bossIMove, so both refer to the same
    /// component.
    /// </summary>
    private iMove bullIMove;
    private int bullUnderAttackNum;
    private float bullTime;
    /// <summary>
    /// Reset whenever a voice line plays or a skill starts, so Update's 17 s count restarts from
    /// that moment.
    /// </summary>
    private float bullStartTime;
    private float bullNowTime;
    private BullDemonDeath bullDeath;
    private Transform effect;
    private Transform effect_2;
    private GameObject m_parent;
    private SpriteRenderer m_spriteRender;
    private Camera m_camera;
    private PathManager m_bullPath;
    private GameObject m_parentUIRoot;
    private Material m_mat;
    private Skill m_skill;

	/// <summary>
	/// m_parent is the net pool manager's object, the parent for spawned light rim, rock and shadow
	/// effects; the boss sprite starts at sorting order 20.
	/// </summary>
	void Awake()
    {
        m_parentUIRoot = GameObject.Find("UI Root");
        
        m_bossBoxCollider = gameObject.GetComponent<BoxCollider>();
        m_bossIMove = gameObject.GetComponentInParent<iMove>();
        m_camera = Camera.main;
		m_parent = FishNetPoolMngr.Instance().gameObject;
        m_spriteRender = gameObject.GetComponent<SpriteRenderer>();

        bullStartTime = Time.time;
        bullTime = 120;

        m_bossAnimator = gameObject.transform.GetComponent<Animator>();
        bullIMove = gameObject.transform.GetComponentInParent<iMove>();
        bullDeath = gameObject.GetComponent<BullDemonDeath>();
        bullUnderAttackNum = 0;

        m_spriteRender.sortingOrder = 20;
       

    }

    /// <summary>
    /// The timer resets only when layer 0 is in BullIdle, so once 17 s pass outside idle, the voice
    /// line plays as soon as the boss returns to idle.
    /// </summary>
    void Update()
    {
        
        bullNowTime = Time.time;

        //计时
       
        if (bullNowTime - bullStartTime > 17)
        {
            if (m_bossAnimator.GetCurrentAnimatorStateInfo(0).IsName("BullIdle"))
            {
                MusicMngr.Instance().PlayRandomWordsByNmw();
                bullStartTime = Time.time;
            }
        }
    }

    //碰撞检测
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("bullet"))
        {
        }
    }

    public void BullUnderAttack() {
        BullCreateShadow(2.0f);
    }

    /// <summary>
    /// Moves the parent to the world origin and spawns the round fire under the camera, passing the
    /// pool name BossEffectPools and 3 to its ParticleLayer.
    /// </summary>
    public override void BossDie()
    {
        m_bossAnimator.SetTrigger("bullDie");

        m_bossAnimator.transform.parent.position = Vector3.zero;

        Transform roundEffect = EffectMngr.Instance().CreateBossEffect(EN_PREFAB_TYPE.ROUNDFIRE, new Vector3(0, 0, 2), m_camera.transform);
        roundEffect.GetComponent<ParticleLayer>().OnSpawn(
               "BossEffectPools", 3
           );

    }

    /// <summary>
    /// Stopping movement and disabling the collider means the dying boss no longer registers
    /// trigger hits; sorting order 800 lifts it above the order-20 default set in Awake.
    /// </summary>
    public void BullDieAni()
    {
        bullIMove.Stop();
        m_bossBoxCollider.enabled = false;


        m_spriteRender.sortingOrder = 800;

        MusicMngr.Instance().PlayBossGameSound(EN_MUSIC_TYPE.MUSIC_012_NMW_SPECH, false);

        StartCoroutine(BullDeathEffect());
    }

    /// <summary>
    /// Sets bullDie again 0.5 s after the coroutine starts, together with the death sound.
    /// </summary>
    IEnumerator BullDeathEffect()
    {
        yield return new WaitForSeconds(0.5f);
        m_bossAnimator.SetTrigger("bullDie");

        MusicMngr.Instance().PlayBossGameSound(EN_MUSIC_TYPE.MUSIC_005_NMW_DEATH, false);

        yield return new WaitForSeconds(1.2f);
       
    }


    public void BullDieShakeCamera(float lastTime = 0.5f)
    {
        //震动镜头-y
        iTween.ShakePosition(m_camera.gameObject, iTween.Hash("amount", new Vector3(0.5f, 0.5f, 0), "time", lastTime));

    }

    /// <summary>
    /// The light rim is destroyed after 1 s, while the rock explosion appears 0.8 s in and lives
    /// 3.5 s, so the two overlap briefly.
    /// </summary>
    public void BullDeathEffectRock()
    {
        GameObject lightRimEffect = NGUITools.AddChild(m_parent, m_LightRim);
        lightRimEffect.transform.position = gameObject.transform.position;
        lightRimEffect.transform.position += new Vector3(0, 1.5f, 0);
        ParticleLayer lightRimLayer = lightRimEffect.GetComponent<ParticleLayer>();

        //岩石爆炸特效
        StartCoroutine(BullDeathEffectRockDelay());

        lightRimLayer.Play();
        Object.DestroyObject(lightRimEffect, 1.0f);
    }

    IEnumerator BullDeathEffectRockDelay()
    {
        yield return new WaitForSeconds(0.8f);
        GameObject rock = NGUITools.AddChild(m_parent, m_rockExplosion);
        rock.transform.position = gameObject.transform.position;
        rock.transform.position += new Vector3(0, 0.6f, 0);
        Animator rockAnimator = rock.GetComponent<Animator>();
        rockAnimator.SetTrigger("Explosion");
        Object.DestroyObject(rock, 3.5f);

        yield return new WaitForSeconds(2.5f);


    }

    public override void BossSurvival()
    {
        m_bossAnimator.SetTrigger("bullSurvival");

    }

    /// <summary>
    /// Same stop and collider shutdown as BullDieAni, but with the survival voice line.
    /// </summary>
    void BullSurvivalAni()
    {
        bullIMove.Stop();
        gameObject.transform.GetComponent<BoxCollider>().enabled = false;

        MusicMngr.Instance().PlayBossGameSound(EN_MUSIC_TYPE.MUSIC_013_NMW_SPECH, false);
    }

    /// <summary>
    /// Ignored unless layer 0 is in BullIdle or BullUnderAttack, so a skill that arrives during
    /// another animation is dropped. The skill is kept for PlayBossSkillEffect to pass on later.
    /// </summary>
    public override void BossSkill(Skill skill)
    {
        if (m_bossAnimator.GetCurrentAnimatorStateInfo(0).IsName("BullIdle") || m_bossAnimator.GetCurrentAnimatorStateInfo(0).IsName("BullUnderAttack"))
        {
            MusicMngr.Instance().PlayBossGameSound(EN_MUSIC_TYPE.MUSIC_011_NMW_SPECH, false);
            bullStartTime = Time.time;
            bullIMove.Stop();

            m_bossAnimator.SetTrigger("bullSkill_earthquake");
            StartCoroutine(PlayBossSoundDelay());

            if(Singleton<GameMgr>.Instance().IsRotated)
            {
                m_skillPos.x = 2.0f;
            }
            else
            {
                m_skillPos.x = 2.0f;
            }

            m_skill = skill;

        }

    }

    /// <summary>
    /// Passes on the skill stored by the most recent accepted BossSkill.
    /// </summary>
    public void PlayBossSkillEffect()
    {
        effect = EffectMngr.Instance().CreateBossEffect(EN_PREFAB_TYPE.BULLSKILLGROUNDFIRE, m_skillPos,transform);
        ParticleLayer effectLayer = effect.GetComponent<ParticleLayer>();
        effectLayer.OnSpawn(
            "BossEffectPools", 2f
        );

        StartCoroutine(BullHitPlayer(m_skill));


    }

    /// <summary>
    /// Lowers game music to 0.5 during the skill voice line, then sets it to 0.8 after 2.3 s.
    /// </summary>
    IEnumerator PlayBossSoundDelay()
    {
        MusicMngr.Instance().SetGameMusicVolume(0.5f);
        yield return new WaitForSeconds(2.3f);
        MusicMngr.Instance().SetGameMusicVolume(0.8f);

    }

    /// <summary>
    /// The hit notification is sent first, and the camera shakes 0.3 s later for 1 s.
    /// </summary>
    IEnumerator BullHitPlayer(Skill skill)
    {

        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Boss_Skill_Hited, skill);

        yield return new WaitForSeconds(0.3f);
        
        //震动镜头
        iTween.ShakePosition(m_camera.gameObject, iTween.Hash("amount", new Vector3(0.5f, 0.5f, 10), "time", 1,"oncomplete","BullHitPlayerComplete"));
    }

    /// <summary>
    /// Sets the camera to the fixed position (0, 0, -60), whatever it was before the shake.
    /// </summary>
    void BullHitPlayerComplete()
    {
        m_camera.transform.position = new Vector3(0,0, -60);
    }

    /// <summary>
    /// 创建地进影子跑动
    /// </summary>
    void BullCreateShadow(float speed)
    {

        //父物体创建特效
        StartCoroutine(BullShadowDelay());

    }

    /// <summary>
    /// Shadows start one waypoint ahead of the boss, wrapping to 0 past 17, so a boss at point 17
    /// gives point 0. Child i starts i units left of that waypoint with sizeToAdd_x = i * 60.5; for
    /// example, child 2 is 2 units left with 121. For chairs above 1, each shadow's first child is
    /// turned 180 degrees about x.
    /// </summary>
    IEnumerator BullShadowDelay()
    {
        Player currentPlayer = Singleton<GameMgr>.Instance().Self;
        int playerChair = currentPlayer.ChairId;

        int bullCurrentPoint = m_bossIMove.currentPoint;
        m_bullPath = m_bossIMove.pathContainer;

        bullCurrentPoint += 1;
        if (bullCurrentPoint > 17)
        {
            bullCurrentPoint = 0;
        }

        Transform shadowObjTrans = EffectMngr.Instance().CreateBossEffect(EN_PREFAB_TYPE.SHADOW, Vector3.zero, m_parent.transform);
        GameObject shadowObj = shadowObjTrans.gameObject;

        for (int i = 0; i < shadowObj.transform.childCount; i++)
        {
            Transform shadowItem = shadowObj.transform.GetChild(i);

            if (playerChair > 1)
            {
                Vector3 angle = shadowItem.GetChild(0).localEulerAngles;
                shadowItem.GetChild(0).localEulerAngles = new Vector3(angle.x + 180, angle.y, angle.z);
            }

            iMove shadowItemIMove = shadowItem.GetComponent<iMove>();
            shadowItemIMove.pathContainer = m_bullPath;
            shadowItem.position = m_bullPath.waypoints[bullCurrentPoint].position - new Vector3(i * 1f, 0, 0);

            shadowItemIMove.currentPoint = bullCurrentPoint;
            shadowItemIMove.moveToPath = true;
            shadowItemIMove.speed = 5.0f;
            shadowItemIMove.sizeToAdd_x = i * 60.5f;

            shadowItemIMove.Start();
            BullShadow bullShadowCS = shadowItem.GetComponent<BullShadow>();
            bullShadowCS.ShadowItemSet(false, bullCurrentPoint, gameObject.transform.parent);


        }

        // The boss collider stays off while the shadows run and is re-enabled by BullFade after
        // 4.6 s.
        m_bossBoxCollider.enabled = false;
        BullFade(4.6f);
        yield return new WaitForSeconds(0.5f);

        MusicMngr.Instance().PlayBossGameSound(EN_MUSIC_TYPE.MUSIC_009_NMW_SPECH, false);
    }

    /// <summary>
    /// A time of 0, the default, starts nothing.
    /// </summary>
    public void BullFade(float time = 0.0f)
    {
        if (time != 0.0f)
        {
            StartCoroutine(BullFadeDelay(time));
        }
    }

    IEnumerator BullFadeDelay(float m_time)
    {
        yield return new WaitForSeconds(m_time);
        m_bossBoxCollider.enabled = true;
    }


    public void BullShowUp()
    {
        Color col = m_spriteRender.color;
        col.a = 1.0f;
        m_spriteRender.color = col;

    }

    /// <summary>
    /// The counter is parented under the UI Root found in Awake.
    /// </summary>
    public void StartCountDown(float countTime = 10)
    {
        GameObject lightRimEffect = NGUITools.AddChild(m_parentUIRoot, m_countDown);
        lightRimEffect.transform.localPosition = new Vector3(0,2,0);
        CountDown countDownComponent = lightRimEffect.GetComponent<CountDown>();
        countDownComponent.startToCount(10);
    }

    public override void CreateBossPart(int partId, Vector3 pos, bool isSync, int pathPoint, float speed = 0.3f)
    {
        StartCoroutine(CreateBossPartDelay(partId, pos,isSync,pathPoint,speed));
    }

    /// <summary>
    /// Part ids start at 1: partId - 1 indexes both the part path and the pool, so part 1 uses
    /// index 0.
    /// </summary>
    IEnumerator CreateBossPartDelay(int partId, Vector3 pos, bool isSync, int pathPoint, float speed = 0.3f)
    {
        GameObject bossObj = gameObject.transform.parent.gameObject;

        PathManager bossPartPath = FishPathMngr.Instance().GetBossPartPath(partId-1);

        Vector3 startWaypoints = bossPartPath.waypoints[0].position;

        m_bossAnimator.SetTrigger("bullUnderAttack");

        yield return  new WaitForSeconds(0.5f);
        //断线重连 不用飞行
        if (!isSync)
        {
            //发射出去部分复活
            Transform bossElectric = EffectMngr.Instance().CreateBossEffect(EN_PREFAB_TYPE.ELECTRIC, Vector3.zero, bossObj.transform);
            bossElectric.GetComponent<ParticleLayer>().OnSpawn(
                   "BossEffectPools", 0.7f
               );

            yield return new WaitForSeconds(1.0f);

            //创建飞行的特效
            Transform partParticle = EffectMngr.Instance().CreateBossEffect(EN_PREFAB_TYPE.BULLPARTEFFECTFLY, Vector3.zero, gameObject.transform);
            ParticleSystem bossFlyParticle = partParticle.GetChild(0).GetComponent<ParticleSystem>();
            // The particle cap is set to 0 while the effect moves onto the boss and is restored
            // 0.2 s later, so nothing is emitted at the effect's spawn spot.
            int defaultNum = bossFlyParticle.maxParticles;
            bossFlyParticle.maxParticles = 0;
            partParticle.GetComponent<ParticleLayer>().Stop();

            partParticle.position = bossObj.transform.position;

            yield return new WaitForSeconds(0.2f);

            bossFlyParticle.maxParticles = defaultNum;
            partParticle.GetComponent<ParticleLayer>().Play();

            partParticle.GetComponent<FlyObj>().FlyTo(startWaypoints, 0.5f);

            yield return new WaitForSeconds(1.5f);
            //部分复活出生

        }

        Transform trans_Part = FishPoolMngr.Instance().CreateBossPartFromPool((partId-1));

        iMove move = trans_Part.GetComponent<iMove>();
        NormalFish nfish = trans_Part.GetComponent<NormalFish>();

        // The pooled part is set up as a living boss-type fish carrying the part id.
        nfish.FishId = partId;

        nfish.FishType = FishType.Boss;

        nfish.IsFishDead = false;

        nfish.SetFishType(nfish.FishType, 0);
        

        
        move.pathContainer = bossPartPath;

        // Live play places the part at waypoint pathPoint and a resync at waypoint 0; currentPoint
        // is pathPoint in both cases.
        if (!isSync)
        {
            startWaypoints = bossPartPath.waypoints[pathPoint].position;

        }
        else
        {
            startWaypoints = bossPartPath.waypoints[0].position;
        }

        trans_Part.position = startWaypoints;


        move.currentPoint = pathPoint;
        // The part is left stopped here with its speed set; this method does not start it moving.
        move.Stop();
        move.speed = speed;

        // If the id is already registered, the old entry stays and the newly placed part is not
        // added.
        if (FishPoolMngr.Instance().mBossPart_ID_Dictionary.ContainsKey(partId))
        {
            Debuger.Log("partID 已经有了");
        }
        else
        {
            FishPoolMngr.Instance().mBossPart_ID_Dictionary.Add(partId, trans_Part.gameObject);
        }
    }

    /// <summary>
    /// Resumes path movement on the shared movement component after a stop.
    /// </summary>
    public override void ReWalking()
    {

        bossIMove.moveToPath = true;
        bossIMove.StartMove();
        
    }

    /// <summary>
    /// On resync the point index steps back by one when above 1, and the gap between pos.x and the
    /// previous waypoint's x goes into sizeToAdd_x. For example, pathPoint 5, pos.x 3 and waypoint
    /// 3 at x 1 give pathPoint 4, offset 2 and currentPoint 5. A normal spawn starts at waypoint 0
    /// with currentPoint = pathPoint + 1. Exceptions are logged and swallowed, keeping whatever was
    /// already set.
    /// </summary>
    public override void SetPath(int bossId, PathManager pathObj, bool isSync, int pathPoint, Vector3 pos, float speed)
    {
        try
        {
            bossID = bossId;


            Transform trans = transform.parent.transform;
            //断线重连的时候才会调用
            if (isSync)
            {

                if (pathPoint > 1)
                {
                    pathPoint--;
                }
                float diffPos = pos.x - pathObj.waypoints[pathPoint - 1].position.x;
                bullIMove.sizeToAdd_x = diffPos;
                trans.position = pos;

                bullIMove.moveToPath = true;
            }
            else
            {
                trans.position = pathObj.waypoints[0].position;
            }

            bullIMove.currentPoint = pathPoint + 1;
            bullIMove.speed = speed;

            bullIMove.onStart = true;
            bullIMove.Start();
        }
        catch (System.Exception ex)
        {
            Debuger.Log("error =====" + ex.ToString());
        }

    }


}
