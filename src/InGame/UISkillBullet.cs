/*
 * Skill bullet that extends UIBullet with timed collection, a flight to a click point, child
 * pieces fanned around it and staggered particle bursts. InitBullet resets the base state without
 * the lock-state path, then starts whichever timers apply. Hits still go through the base OnHit,
 * which only collects while bulletTime is positive, leaving DestroyBullet to report them.
 */
using FrameWork;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UISkillBullet : UIBullet
{
    //不规则技能的子弹
    public List<UIBulletSon> bulletSon;
    public List<Transform> bulletBGSon;
    public List<ParticleLayer> randomBoom;
    public float randomBoomDelay = 0.5f;
    public float randomBoomDis = 0.2f;
    /// <summary>
    /// With child pieces present, each UIBulletSon moves itself and the parent stays in place.
    /// </summary>
    protected override void Update()
    {
        if (self.Data.isMove && bulletSon.Count <= 0)
        {
            BulletMove();
        }
    }

    public override void InitBullet(Transform gun, Bullet bullet, OnBulletToDo callBack = null, OnBulletToDo onbirth = null)
    {
        m_canCollect = true;
        gameObject.SetActive(false);
        m_fishes.Clear();
        self = bullet;
        if (m_bc)
            m_bc.enabled = !self.Skill.isNormal;
        m_callBack = callBack;
        if (onbirth != null)
        {
            onbirth(!self.isLockState);
        }
        InitRotate(gun);
        gameObject.SetActive(true);

        // Timed bullet: gathers hits for collectTime, then reports them and despawns once
        // bulletTime has passed.
        if (self.Data.bulletTime > 0)
        {
            StartCoroutine(DestroyBullet(self.Data.collectTime, self.Data.bulletTime));
        }
        // Stationary targeted bullets fly to a point ClickDistance ahead along the gun's up
        // direction.
        if (!bullet.Data.isMove && bullet.Data.isTarget)
        {
            //移动点击点
            ReachTarget(gun.position + gun.up.normalized * bullet.ClickDistance);
        }

        if (bulletSon.Count > 0)
        {
            //初始化子物体
            Utils.ForEach(bulletSon.Count, delegate(int i)
            {
                if (bulletBGSon.Count > i)
                {
                    // Fan angle for piece i is -i*bulletRadian + (bulletNum-1)*bulletRadian/2;
                    // with bulletNum 3 and radian 15 that gives 15, 0 and -15, centred on the gun.
                    // Each background effect is stopped and replayed 0.3 s later.
                    bulletBGSon[i].localEulerAngles = new Vector3(0, 0, -i * self.Data.bulletRadian + (self.Data.bulletNum - 1) * self.Data.bulletRadian / 2);
                    bulletBGSon[i].GetComponent<ParticleLayer>().Stop();
                    StartCoroutine(IDalyeBoom(bulletBGSon[i].GetComponent<ParticleLayer>()));
                }
                bulletSon[i].Init(this, self, self.ChairId, new Vector3(0, 0, -i * self.Data.bulletRadian + (self.Data.bulletNum - 1) * self.Data.bulletRadian / 2));
            });

        }
        // Low-spec devices skip the random bursts while playing.
        if (Define.IS_LOW_MECHINE && Application.isPlaying) //IS_LOW_MECHINE
        {
            return;
        }
        if (randomBoom.Count > 0)
        {
            randomBoom.ForEach(r => r.Stop());
            // Stopping and starting by name restarts the burst sequence on reuse instead of
            // running two at once.
            StopCoroutine("IRandomBoom");
            StartCoroutine("IRandomBoom");
        }
    }

    IEnumerator IDalyeBoom(ParticleLayer pl)
    {
        yield return new WaitForSeconds(0.3f);
        pl.Replay();
    }
    IEnumerator IRandomBoom()
    {
        // With the defaults, the first burst comes after 0.5 s and then one every 0.2 s, so three
        // effects replay at 0.5, 0.7 and 0.9 s.
        yield return new WaitForSeconds(randomBoomDelay);
        for (int i = 0; i < randomBoom.Count; i++)
        {
            randomBoom[i].Replay();
            yield return new WaitForSeconds(randomBoomDis);
        }
    }
    void ReachTarget(Vector3 vec3)
    {
        // Flight time is distance over speed, e.g. 4 units at 8 per second takes 0.5 s; on arrival
        // the bullet nets and reports at the target point, then despawns.
        FlyTween.Build(gameObject)
            .SetEndPos(vec3)
            .SetTotalTime(Vector3.Distance(transform.position, vec3) / self.Data.bulletSpeed)
        .SetOnComplete(delegate(GameObject g)
        {
            if (m_callBack != null)
                m_callBack(true);
            MonoSingleton<FishNetPoolMngr>.Instance().CreatFishNet(self, vec3);
            FishPoolMngr.Instance().RequestHitFish(self, m_fishes, vec3);
            DeSpawn();
        })
        .Run();
    }
    IEnumerator DestroyBullet(float collectTime, float time)
    {
        yield return new WaitForSeconds(collectTime);
        if (m_callBack != null)
            m_callBack(true);
        FishPoolMngr.Instance().RequestHitFish(self, m_fishes, Vector3.zero);
        // Collection stops once the hits are reported, so later contacts are ignored until the
        // despawn.
        m_canCollect = false;//全子弹模式，子弹就不再收集碰撞了
        yield return new WaitForSeconds(time - collectTime);
        DeSpawn();
    }
}
