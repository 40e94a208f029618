/*
 * Drives one boss on screen. It sits on a child of the object moved by hoMove and plays idle voice
 * lines on a timer. It reacts to skill, death and survival events with sounds and animator
 * triggers, and spawns effects under the pool root taken from FishNetPoolMngr. Boss parts come
 * from a coroutine that, for unsynced parts, first flies an effect from the boss to the part's
 * path start; it then takes the part from FishPoolMngr and starts it on one of four part paths.
 * The shadow effect hides the sprite and disables the collider until BossFadeDelay restores both.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FrameWork;

public class MeiRenYu : BossObj {
    Transform parentObj;
	GameObject m_parent;
    Color m_mryColor;
    private float m_mryNowTime;
    private float m_mryStartTime;
    // Use this for initialization
	void Awake () {
        m_parent = FishNetPoolMngr.Instance().gameObject;
        // GetComponentInParent checks this object first, so parentObj ends up as this object's own
        // transform.
        parentObj = gameObject.GetComponentInParent<Transform>();

        m_bossAnimator = gameObject.GetComponent<Animator>();
        // Both animator fields hold the same component.
        bossAnimator = gameObject.GetComponent<Animator>();

        m_bossBoxCollider = gameObject.GetComponent<BoxCollider>();
        m_bossSpriteRender = gameObject.GetComponent<SpriteRenderer>();
        // The mover lives on the parent; stopping, path changes and centering in this class all
        // act on that parent.
        bossHoMove = transform.parent.GetComponent<hoMove>();

        m_mryStartTime = Time.time;
	}

    void Update() {
        m_mryNowTime = Time.time;

        // After 17 seconds the voice line waits for the Idle state, and the timer only resets once
        // a line plays, so a busy boss speaks on its first idle frame afterwards.
        if (m_mryNowTime - m_mryStartTime > 17)
        {
            if (m_bossAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
            {
                m_mryStartTime = Time.time;
                // Integer Random.Range excludes the upper bound, so this picks 0 or 1, one of the
                // two lines.
                int mryAuodioNum = UnityEngine.Random.Range(0, 2);
                if (mryAuodioNum == 0)
                {
                    MusicMngr.Instance().PlayBossGameSound(EN_MUSIC_TYPE.MUSIC_014_MRY_SPECH);
                }
                else
                {
                    MusicMngr.Instance().PlayBossGameSound(EN_MUSIC_TYPE.MUSIC_015_MRY_SPECH);
                }
                
            }
        }

        // Pressing A triggers the shadow effect directly.
        if (Input.GetKeyDown(KeyCode.A))
        {
            CreateBossShadow();
        }
    }

    /// <summary>
    /// Resetting the idle timer here pushes the next idle line a full 17 seconds past this attack
    /// voice.
    /// </summary>
    public override void BossSkill(Skill bossSkill)
    {
        m_mryStartTime = Time.time;
        MusicMngr.Instance().PlayBossGameSound(EN_MUSIC_TYPE.MUSIC_017_MRY_SPECH);
        m_bossAnimator.SetTrigger("Attack");
        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Boss_Skill_Hited, bossSkill);
    }
    /// <summary>
    /// Spawns the MEIRENYU_AIXIN effect at this object's position and flips it on rotated screens.
    /// It then calls OnSpawn with the BossEffectPools name and 2.
    /// </summary>
    public void MRYSkillEffect()
    {
        Transform mryLichangEffect = EffectMngr.Instance().CreateBossEffect(EN_PREFAB_TYPE.MEIRENYU_AIXIN, new Vector3(0,1,0), m_parent.transform);
        mryLichangEffect.position = parentObj.position;
        if (Singleton<GameMgr>.Instance().IsRotated)
        {
            // On rotated screens, adds 180 degrees on every axis to the angles the effect spawned
            // with.
            mryLichangEffect.localEulerAngles += new Vector3(180,180,180);
        }
        mryLichangEffect.GetComponent<ParticleLayer>().OnSpawn("BossEffectPools", 2);
    }

    /// <summary>
    /// The collider is disabled first so no further hits land. The parent is then stopped and moved
    /// to the world origin before the Die trigger.
    /// </summary>
    public override void BossDie()
    {
        MusicMngr.Instance().PlayBossGameSound(EN_MUSIC_TYPE.MUSIC_018_MRY_SPECH);
        m_bossBoxCollider.enabled = false;
        bossHoMove.Stop();
        SetMRYPosOnCenter();
        m_bossAnimator.SetTrigger("Die");
    }

    /// <summary>
    /// Same sequence as BossDie, except the collider stays enabled.
    /// </summary>
    public override void BossSurvival()
    {
        MusicMngr.Instance().PlayBossGameSound(EN_MUSIC_TYPE.MUSIC_019_MRY_SPECH);
        bossHoMove.Stop();
        SetMRYPosOnCenter();
        m_bossAnimator.SetTrigger("Survival");

    }

    public void BossTurn() {
        
    }

    public void ReWalkingDelay(float t)
    {
       
    }

    public override void CreateBossPart(int partId, Vector3 pos, bool isSync, int pathPoint, float speed = 0.3f)
    {
        Debuger.Log("产生Boss部件部件ID" + partId+ "部件是否需要同步" + isSync);
        StartCoroutine(CreateBossPartDelay(partId, pos, isSync, pathPoint, speed));
    }
    /// <summary>
    /// Waits 0.1 seconds first. Part ids map onto four part paths through (partId - 1) % 4: id 6
    /// gives path 1 and id 4 gives path 3.
    /// </summary>
    IEnumerator CreateBossPartDelay(int partId, Vector3 pos,bool isSync,int pathPoint,float speed = 0.3f) {
        GameObject bossObj = transform.parent.gameObject;
        yield return new WaitForSeconds(0.1f);
        int bossPathNum = partId - 1;
        bossPathNum %= 4;
        PathManager bossPartPath = FishPathMngr.Instance().GetBossPartPath(bossPathNum);
        // Only unsynced parts show the fly effect and wait a further 1.6 seconds; synced parts
        // appear right after the first 0.1 seconds.
        if (!isSync)
        {
            Transform mryPartFlyObj = EffectMngr.Instance().CreateBossEffect(EN_PREFAB_TYPE.MRY_PARTFLY, Vector3.zero, m_parent.transform);
            ParticleSystem mryFlyParticle = mryPartFlyObj.GetChild(0).GetComponent<ParticleSystem>();
            int defaultNum = mryFlyParticle.maxParticles;
            // Emission is held at zero and the layer stopped while the effect is moved onto the
            // boss, so it emits nothing until it sits there. After 0.2 seconds the original count
            // is restored and it plays.
            mryFlyParticle.maxParticles = 0;
            ParticleLayer mryPartParticleLayer = mryPartFlyObj.GetComponent<ParticleLayer>();
            mryPartParticleLayer.Stop();

            mryPartFlyObj.position = bossObj.transform.position;
            yield return new WaitForSeconds(0.2f);
            mryFlyParticle.maxParticles = defaultNum;
            mryPartParticleLayer.Play();
            // The effect flies to the first waypoint of the part's chosen path.
            mryPartFlyObj.GetComponent<FlyObj>().FlyTo(bossPartPath.waypoints[0].position, 0.5F);
            yield return new WaitForSeconds(1.4f);
        }
        // The pool index uses the same partId - 1 offset as the path. If partId is already
        // registered, the old object stays in the dictionary, yet the new part is still configured
        // below.
        Transform bossPart = FishPoolMngr.Instance().CreateBossPartFromPool(partId-1);
		if (FishPoolMngr.Instance ().mBossPart_ID_Dictionary.ContainsKey (partId)) {
			Debuger.Log ("partID 已经有了");
		} else {
			FishPoolMngr.Instance ().mBossPart_ID_Dictionary.Add (partId, bossPart.gameObject);
		}
        NormalFish bossPartNormalFish = bossPart.GetComponent<NormalFish>();
        hoMove bossPartHoMove = bossPart.GetComponent<hoMove>();

        bossPartNormalFish.FishId = partId;
        bossPartNormalFish.FishType = FishType.BossPart;
        bossPartNormalFish.IsFishDead = false;
        bossPartHoMove.pathContainer = bossPartPath;
        bossPart.position = pos;
        bossPartHoMove.currentPoint = pathPoint;
        bossPartHoMove.speed = speed;
        bossPartHoMove.Start();
    }

    /// <summary>
    /// Makes the boss invisible and unhittable for 7 seconds while the MEIRENYU_EFFECT shadow
    /// plays; on rotated screens the effect is turned 180 degrees on X.
    /// </summary>
    public void CreateBossShadow()
    {
        m_bossBoxCollider.enabled = false;
        Transform mrytrancelist = EffectMngr.Instance().CreateBossEffect(EN_PREFAB_TYPE.MEIRENYU_EFFECT, Vector3.zero, m_parent.transform);
        mrytrancelist.localEulerAngles = new Vector3(Singleton<GameMgr>.Instance().IsRotated ? 180 : 0, 0,0);
        MeiRenYuShadow mryShadowEffect = mrytrancelist.GetComponent<MeiRenYuShadow>();
        mryShadowEffect.PlayMRYShadowEffect();
        mrytrancelist.GetComponent<ParticleLayer>().OnSpawn("BossEffectPools", 7);
        BossFade(7);
    }

    /// <summary>
    /// Only alpha changes here and the collider is left as it is; with time 0 nothing in this class
    /// restores visibility.
    /// </summary>
    public void BossFade(float time = 0)
    {
        m_mryColor = m_bossSpriteRender.color;
        m_mryColor.a = 0;
        m_bossSpriteRender.color = m_mryColor;
        if (time!=0)
        {
            StartCoroutine(BossFadeDelay(time));
        }
    }

    /// <summary>
    /// Restores alpha using the colour captured in BossFade and re-enables the collider, undoing
    /// the collider change made by CreateBossShadow.
    /// </summary>
    IEnumerator BossFadeDelay(float lastTime)
    {
        yield return new WaitForSeconds(lastTime);
        m_mryColor.a = 1;
        m_bossSpriteRender.color = m_mryColor;
        m_bossBoxCollider.enabled = true;
    }

    /// <summary>
    /// Synced bosses join at the given position with moveToPath off, while others start at the
    /// first waypoint; both then continue from pathPoint.
    /// </summary>
    public override void SetPath(int bossId, PathManager pathObj, bool isSync, int pathPoint, Vector3 pos,float speed)
    {
        bossHoMove.enabled = true;
        bossID = bossId;
        bossHoMove.pathContainer = pathObj;
        Transform parent = gameObject.transform.parent;
        if (isSync)
        {
            parent.position = pos;
            bossHoMove.moveToPath = false;
        }
        else
        {
            parent.position = pathObj.waypoints[0].position;
        }
        bossHoMove.currentPoint = pathPoint;
        bossHoMove.StartMove();
    }

    /// <summary>
    /// Puts the parent at the world origin, with X rotation 90 when the screen is rotated and -90
    /// otherwise.
    /// </summary>
    void SetMRYPosOnCenter() {
        transform.parent.position = Vector3.zero;
        if (Singleton<GameMgr>.Instance().IsRotated)
        {
            transform.parent.localEulerAngles = new Vector3(90, -90, 0);
        }
        else {
            transform.parent.localEulerAngles = new Vector3(-90, -90, 0);
        }
    }
}
