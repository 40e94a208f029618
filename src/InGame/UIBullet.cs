/*
 * Drives one pooled bullet: InitBullet sets it up from a Bullet record, Update moves it and
 * bounces it off the screen edges, and trigger contacts with fish or boss parts go through OnHit.
 * OnHit collects each hit fish once in m_fishes and, for bullets with no lifetime, reports them at
 * once and returns the bullet to BulletPool unless it is a trigger bullet. Quit-room and
 * clear-bullet messages also despawn it. UISkillBullet derives from it and reuses its fields and
 * helpers.
 */
using FrameWork;
using UnityEngine;
using System;
using System.Collections.Generic;

[AddComponentMenu("Game/UIBullet")]
public class UIBullet : MonoBehaviour
{
    /// <summary>
    /// While false, triggers and OnHit are ignored; InitBullet sets it true on each reuse.
    /// </summary>
    protected bool m_canCollect;
    protected Vector3 m_direction = new Vector3();
    protected Bullet self;
    protected float m_width;
    protected float m_height;
    protected float m_gap = 0.05f;
    protected OnBulletToDo m_callBack;
    protected List<NormalFish> m_fishes;
    protected BoxCollider m_bc;

    void Awake()
    {
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Player_Quit_Room, this,OnQuit);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Clear_Bullet, this, OnQuit);
        m_fishes = new List<NormalFish>();
        // Bounce limits in world units with a 0.05 margin: x beyond ±6.35 or y beyond ±3.55
        // reverses that axis.
        m_height = 3.6f - m_gap;
        m_width = 6.4f - m_gap;
        m_bc = transform.GetComponent<BoxCollider>();
    }

	void OnDisable()
    {
        StopAllCoroutines();
    }
    //抛入子弹池时，子弹消失
    void OnQuit(object obj)
    {
        DeSpawn();
    }
    public virtual void InitBullet(Transform gun, Bullet bullet, OnBulletToDo callBack = null, OnBulletToDo onbirth = null)
    {
        m_canCollect = true;
        // Deactivated first, so the lock-state path below, which returns before reactivation,
        // leaves the object hidden.
        gameObject.SetActive(false);
        m_fishes.Clear();
        self = bullet;
        m_bc.enabled = true;
        m_callBack = callBack;
        if (onbirth != null)
        {
            // onbirth receives true for a fired bullet and false for a locked-target one.
            onbirth(!self.isLockState);
        }
        // Locked bullets do not fly: the hit is resolved at once against the locked fish, but only
        // for robots or the local player's own seat; otherwise nothing further happens and the
        // object stays inactive.
        if (self.isLockState)
        {
            if (Singleton<GameMgr>.Instance().GetPlayer(self.ChairId) == null) //如果玩家已经不存在，直接跳出方法，不再往下执行。
                return;

            //如果玩家不为机器人，且玩家不为当前玩家，直接跳出方法，不执行OnHit方法。
            if (!Singleton<GameMgr>.Instance().GetPlayer(self.ChairId).IsRobot && !Singleton<GameMgr>.Instance().CheckUserPlayerChairId(self.ChairId))
                return;

            OnHit(self.LockFishReference.gameObject);
            return;
        }
        InitRotate(gun);
        gameObject.SetActive(true);
    }
    protected void InitRotate(Transform gun)
    {
        // Direction is the gun's up axis rotated into world space; the bullet copies only the
        // gun's z angle.
        m_direction = gun.rotation * Vector3.up;
        transform.eulerAngles = new Vector3(0, 0, gun.eulerAngles.z);
    }
    protected void SetRotation(Vector3 dir)
    {
        Quaternion rotation = new Quaternion();
        // Builds the rotation that turns up onto the new direction and applies only its z angle,
        // keeping the bullet in the 2D plane.
        rotation.SetFromToRotation(Vector3.up, dir);
        transform.eulerAngles = new Vector3(0, 0, rotation.eulerAngles.z);
    }

	public void OnTriggerEnter(Collider other)
    {
        if (m_canCollect == false)
            return;

        if (other == null)
            return;

        GameObject newGo = other.gameObject;



        // Fish colliders sit on a child, so its parent holding NormalFish is the target; boss
        // parts are their own target; any other tag is ignored.
        if (other.tag == "fish" || other.CompareTag("fish")) //如果tag为fish
        {
            newGo = other.transform.parent.gameObject;
        }
        else if (other.tag == "bosspart" || other.CompareTag("bosspart")) //如果tag为bosspart
        {
            newGo = other.gameObject;
        }
        else
        {
            newGo = null;
        }

        if (newGo != null)
        {
            OnHit(newGo);
        }
    }

    void OnHit(GameObject other)
    {
        if (m_canCollect == false)
            return;

        if (other != null)
        {

            NormalFish nf = other.GetComponent<NormalFish>();
            // Only the local player's bullets trigger the hit-speak call.
            if (Singleton<GameMgr>.Instance().CheckUserPlayerChairId(self.ChairId))
            {
                FishPoolMngr.Instance().HitFishSpeak(nf);
            }
            // m_fishes dedupes, so a fish touched again or through another collider is hit and
            // netted once; locked bullets get no net.
            if (nf != null && !m_fishes.Contains(nf))
            {
                nf.OnBulletHit();
                m_fishes.Add(nf);
                if (!self.isLockState)
                {
                    MonoSingleton<FishNetPoolMngr>.Instance().CreatFishNet(self, transform.position);
                }            
            }
            // Bullets without a lifetime report on the first hit; timed ones only collect here and
            // report elsewhere. Trigger-type bullets stay alive after reporting and keep
            // colliding.
            if (self.Data.bulletTime <= 0)
            {
                if (m_callBack != null)
                    m_callBack(true);
                FishPoolMngr.Instance().RequestHitFish(self, m_fishes, Vector3.zero);

                if (self.Data.isTrigger == false)
                {
                    DeSpawn();
                }
            }
        }
    }

    protected void DeSpawn()
    {
        // The IsSpawned check keeps a second despawn, such as a quit message after a hit, from
        // acting on a bullet already returned to the pool.
        if (PoolManager.Pools["BulletPool"].IsSpawned(transform))
        {
            PoolManager.Pools["BulletPool"].Despawn(transform);
        }
    }

    protected void BulletMove()
    {
        if (self.Data.isBound)
        {
            // Only one axis flips per frame: x is tested first, so in a corner y reverses on the
            // following frame.
            if (transform.position.x > m_width && m_direction.x > 0 || transform.position.x < -m_width && m_direction.x < 0)
            {
                m_direction.x *= -1;
                SetRotation(m_direction);
            }
            else if (transform.position.y > m_height && m_direction.y > 0 || transform.position.y < -m_height && m_direction.y < 0)
            {
                m_direction.y *= -1;
                SetRotation(m_direction);
            }
        }

        transform.Translate(m_direction * Time.deltaTime * self.Data.bulletSpeed, Space.World);
    }

    protected virtual void Update()
    {
        if (self.Data.isMove)
        {
            BulletMove();
        }
    }
}
