/*
 * Controls one seat's gun in nuclear war mode. Awake binds the numbered NGUI fields and subscribes
 * to game messages. InitGun must then bind the Player, UIPlayer and matching UISoter, and
 * OnDisable clears the player again. For the local player, Update fires while auto-fire or a press
 * is active, and m_fireCD with m_cdTimer spaces shots by m_shooterRate. Fire checks the lock,
 * nuclear energy and bullet cap before CreateBullet launches the shot and reports it through
 * NetMgr. Robot seats fire through OnRobotShoot and OnShoot, which only send a request. A rate
 * above NuclearWarMgr's unlocked maximum locks the gun until a level-up.
 */
using System;
using UnityEngine;
using FrameWork;
using System.Collections;
using System.Collections.Generic;

public class UINuclearGun : MonoBehaviour
{
    /// <summary>
    /// These fields are filled by NguiBuf.DeSerilize in Awake from their numbered NguiBufField
    /// marks.
    /// </summary>
    [NguiBufField(0)]
    Transform m_shooterPoint;

    [NguiBufField(1)]
    Transform m_plussButton;

    [NguiBufField(2)]
    Transform m_redusButton;

    [NguiBufField(3)]
    UILabel m_rate;

    [NguiBufField(4)]
    Transform m_barrel;

    [NguiBufField(5)]
    Transform m_tfLock;

    Animator m_animator;

    Player m_player;

    UISoter m_Shooter;

    UIPlayer m_UIPlayer;

    /// <summary>
    /// Seconds since the last local shot. Update clears m_fireCD once this reaches m_shooterRate.
    /// </summary>
    float m_cdTimer = 0;

    bool m_fireCD = false;

    float m_shooterRate = Define.SHOOTRATE;

    /// <summary>
    /// True while the fire button is held. OnPressShoot sets it for the local player, and Update
    /// clears it whenever a skill is active.
    /// </summary>
    bool m_isUp = false;

    /// <summary>
    /// Money ceiling for robot shots in Regular_Room, set by CheckRoomMaxValue on enable.
    /// ulong.MaxValue means no ceiling.
    /// </summary>
    ulong m_maxGold = 0;

    //机器人发炮的等待时间
    bool m_RobotCanShootDelay = false;

    /// <summary>
    /// While true, local Fire returns at once, and a click on the gun requests the nuclear war
    /// upgrade view instead.
    /// </summary>
    bool m_isLocked = false;

    void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);

        m_animator = transform.GetComponent<Animator>();
        m_animator.applyRootMotion = false;

        Utils.Register(UIGameMsgType.UINotify_Robot_Shoot, this, OnRobotShoot);
        Utils.Register(UIGameMsgType.UINotify_Mount_Robot_To_Player, this, OnMountRobot);
        Utils.Register(UIGameMsgType.UInotify_Change_GunRate, this, OnChangeRate);
        Utils.Register(UIGameMsgType.UINotify_ClickFire, this, OnClickFire);
        Utils.Register(UIGameMsgType.UINotify_PressFire, this, OnPressShoot);
        Utils.Register(UIGameMsgType.UINotify_On_NuclearGunLevelUp, this, OnNuclearGunLevelUp);
    }

    void OnNuclearGunLevelUp(object obj)
    {
        if(!m_player.IsPlayer)
        {
            return;
        }

        // A level-up raises the rate to the new unlocked maximum and clears the lock. Other seats
        // ignore the message.
        m_player.CurGunRate = Singleton<NuclearWarMgr>.Instance().GetGunValueMax();
        m_rate.text = m_player.CurGunRate.ToString();

        SetLockState(false);
    }

    void SetLockState(bool isLocked)
    {
        m_isLocked = isLocked;

        Utils.SetActive(m_tfLock, m_isLocked);
    }

    void OnPlussRate(GameObject pluss)
    {
        m_rate.GetComponent<TweenScale>().Replay();
        int value = Singleton<NuclearWarMgr>.Instance().GetGunValueMax();
        // If the rate is above the unlocked maximum, pressing plus resets it to gun template 1's
        // PowerMultiply and unlocks the gun. Otherwise GunMgr steps the rate up.
        if (m_player.CurGunRate > value)
        {
            m_player.CurGunRate = TemplateMgr<NuclearGunTemplateMgr, NuclearGunTemplate>.Dic[1].PowerMultiply;
            m_rate.text = m_player.CurGunRate.ToString();
            SetLockState(false);
        }
        else
        {
            MonoSingletonDes<GunMgr>.Instance().PlussGunRate(m_player);
        }
    }

    void OnReduceRate(GameObject reduce)
    {
        m_rate.GetComponent<TweenScale>().Replay();
        MonoSingletonDes<GunMgr>.Instance().ReduceGunRate(m_player);
    }

    void OnChangeRate(object obj)
    {
        if (!gameObject.activeInHierarchy)
        { return; }
        if (obj == null) { return; }
        // The payload is a seat's ChairId. Every gun receives the broadcast, and only the matching
        // seat reacts.
        if (m_player.ChairId != (int)obj) { return; }

        //最大值记录
        if(m_player.IsPlayer)
        {
            int maxRate = Singleton<NuclearWarMgr>.Instance().GetGunValueMax();

            // Example: maxRate is 500 and the rate has moved to 600. Below the top level, the next
            // level's value is shown and the gun locks until a level-up. At the top level, the
            // rate is clamped to 500.
            if(m_player.CurGunRate > maxRate)
            {
                if (!Singleton<NuclearWarMgr>.Instance().IsMaxLevel)
                {
                    m_player.CurGunRate = Singleton<NuclearWarMgr>.Instance().GetGunValueNext();
                    SetLockState(true);
                }
                else
                {
                    m_player.CurGunRate = maxRate;
                    SetLockState(false);
                }
                
            }
            else
            {
                SetLockState(false);
            }
        }
        else
        {
            SetLockState(false);
        }

        m_rate.text = m_player.CurGunRate.ToString();
    }



    void OnMountRobot(object obj)
    {
        if (!gameObject.activeInHierarchy)
        { return; }
        if (obj == null) { return; }

        int robotid = (int)obj;

        // Marks this seat's player as a robot when the payload matches its ChairId. Fire(Bullet)
        // uses this flag to return bullet ids.
        if (m_player != null && m_player.ChairId == robotid)
        {
            m_player.IsRobot = true;
        }
    }

    void OnRobotShoot(object obj)
    {
        if (!gameObject.activeInHierarchy)
        { return; }
        if (obj == null) { return; }

        RobotFire robot = (RobotFire)obj;
        if (robot.RobotId != m_player.ChairId) 
            return;
        OnShoot(robot);
    }


    /// <summary>
    ///  初始化武器信息
    /// </summary>
    public void InitGun(Player player,UIPlayer uiplayer)
    {
        // The shooter is looked up by the seat's ChairId under the Shooters object, so one must
        // exist for every seat in use.
        m_Shooter = GameObject.Find("Shooters").transform.FindChild(player.ChairId.ToString()).GetComponent<UISoter>();
        m_player = player;
        m_UIPlayer = uiplayer;
        m_fireCD = false;
        m_rate.text = m_player.CurGunRate.ToString();

        m_plussButton.gameObject.SetActive(m_player.IsPlayer);
        m_redusButton.gameObject.SetActive(m_player.IsPlayer);

        // The rate buttons, and the gun click that opens the upgrade view, are wired only for the
        // local player.
        if (m_player.IsPlayer)
        {
            Utils.OnClick(m_plussButton.transform, OnPlussRate, EN_MUSIC_TYPE.MUSIC_005_GUNSHOOT);
            Utils.OnClick(m_redusButton.transform, OnReduceRate, EN_MUSIC_TYPE.MUSIC_005_GUNSHOOT);
            Utils.OnClickNoScale(this.transform,((GameObject go) => 
            {
                if(m_isLocked)
                {
                    Utils.Notify(UIGameMsgType.UINotify_Switch_NuclearWarUpdate, true);
                }
            }), EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        }

        SetLockState(false);

        StartCoroutine(WaitForShoot());
    }


    IEnumerator WaitForShoot()
    {
        // The local player may shoot at once. Any other seat waits a random 3 to 5 seconds, for
        // example 4.2 s after InitGun, before OnShoot accepts robot fire.
        m_RobotCanShootDelay = m_player.IsPlayer;
        yield return new WaitForSeconds(UnityEngine.Random.Range(3.0f, 5.0f));
        m_RobotCanShootDelay = true;
    }

    void OnClickFire(object collider)
    {
        if (!gameObject.activeInHierarchy)
        { return; }
        if (!m_player.IsPlayer) { return; } 
        // With the lock-fish skill armed, the click first tries to select a fish. If a fish is
        // then locked, the click is used up and no shot is fired.
        if(m_UIPlayer.LockFishSkill.isLockState)
        {
            m_UIPlayer.LockFishSkill.SelectFish();
            if (m_UIPlayer.LockFishSkill.IsLockFishActive)
            {
                return;
            }
        }
        // Uses the touch position on mobile and the mouse position otherwise.
        Vector3 pos = Define.IsMovePlateform ? UICamera.GetTouch(0).pos : UICamera.GetMouse(0).pos;
        Fire(pos, false, true);
    }

    void OnShoot(RobotFire robot)
    {
        if (!m_RobotCanShootDelay)
        { return; }
        if (!m_UIPlayer.CanFire || m_UIPlayer.IsOverOcount) { return; }

        int rate = m_player.CurGunRate;
        if(Singleton<GameMgr>.Instance().RoomKindId == GameType.Prize_Room 
            || Singleton<GameMgr>.Instance().RoomKindId == GameType.Free_Room)//比赛场
        {
            if (Singleton<GrandPrixMgr>.Instance().IsOver) { return; }

            if (m_player.Chips <= 0)
            {
                return;
            }
            // The rate is cut to what the seat can afford. For example, 30 chips with a rate of
            // 100 fires a bullet of rate 30.
            if (m_player.Chips < m_player.CurGunRate)
            {
                rate = m_player.Chips;
            }
        }
        else
        {
            // In Regular_Room a robot stops firing once its Money reaches the room's m_maxGold.
            if (Singleton<GameMgr>.Instance().RoomKindId == GameType.Regular_Room && m_player.Money >= m_maxGold) { return; }
            if (m_player.Money <= 0)
            {
                return;
            }
            if (m_player.Money < (ulong)m_player.CurGunRate)
            {
                rate = (int)m_player.Money;
            }
        }

        Vector3 pos = robot.TargetFishPos;
        // This exact position means there is no target fish, so nothing is sent.
        if (new Vector3(100000, 100000, 100000) == pos) return;
        Vector3 screenPosition = UICamera.currentCamera.WorldToScreenPoint(transform.position);

        // Angle from the gun to the target: 0 for a target straight above, +90 straight left and
        // -90 straight right.
        Vector3 v = -screenPosition + pos;
        float atan = Mathf.Atan2(v.x, v.y);
        float zAngle = -Mathf.Rad2Deg * atan;
        // When this seat's ChairId plus the local player's ChairId is 2, 3 or 4, the angle is
        // turned by 180 degrees.
        if (m_player.ChairId + Singleton<GameMgr>.Instance().Self.ChairId > 1 && m_player.ChairId + Singleton<GameMgr>.Instance().Self.ChairId < 5)
        {
            zAngle += 180;
        }

        Bullet bullet = new Bullet();
        bullet.EquipmentId = m_player.Equipment.GunTemplate.ID;
        bullet.Angle = zAngle;
        bullet.ChairId = m_player.ChairId;
        bullet.Rate = rate;
        bullet.Id = MonoSingletonDes<GunMgr>.Instance().GetBulletId();

        // Robot shots are only requested here. Nothing is drawn by this method.
        MonoSingleton<NetMgr>.Instance().RequestFireToSerVer(bullet);

    }

    void OnPressShoot(object ispress)
    {
        if (!gameObject.activeInHierarchy)
        { return; }
        if (m_player == null) { return; } 
        if (!m_player.IsPlayer) { return; }
        m_isUp = (bool)ispress;
    }


    void OnDisable()
    {
        // Clearing m_player stops Update and makes pending bullet callbacks in Fire(Bullet) return
        // early until InitGun runs again.
        if (m_player != null)
            m_player = null;
    }

    /// <summary>
    /// Aims the barrel at a screen position. It returns the world distance from the shooter point
    /// to that position only when needDistance is set, and 0 otherwise.
    /// </summary>
    float UpdateRotation(Vector3 mousePos,bool needDistance = false)
    {
        Vector3 screenPosition = UICamera.currentCamera.WorldToScreenPoint(transform.position);
        Vector3 zRotataion = m_barrel.localEulerAngles;
        screenPosition.z = 0;
        zRotataion.z = 0;
        // v points from the target to the gun, so a target straight above gives -180 here, which
        // the folding below turns into 0.
        Vector3 v = screenPosition - mousePos;
        float distance = 0f;
        if (needDistance)
            distance = Vector3.Distance(EffectMngr.Instance().UiToScenePos(m_shooterPoint.position), Camera.main.ScreenToWorldPoint(mousePos));
        float atan = Mathf.Atan2(v.x, v.y);
        float zAngle = -Mathf.Rad2Deg * atan;

        // Folds the angle into -90..90 and clamps targets below the gun to the side. For example,
        // 120 becomes -60, 45 is clamped to 90 and then becomes -90, and -150 becomes 30.
        if (zAngle > 0)
        {
            if (zAngle < 90)
            {
                zAngle = 90f;
            }
            zAngle -= 180;
        }
        else if (zAngle <= 0)
        {
            if (zAngle > -90)
            {
                zAngle = -90f;
            }
            zAngle += 180;
        }

        m_barrel.localEulerAngles = new Vector3(0, 0, zAngle);

        return distance;
    }

    void Fire(Vector3 clickPos, bool isAuto,bool needRefreshAngle)
    {
        if(!m_player.IsPlayer)
        {
            return;
        }

        if(m_isLocked)
        {
            return;
        }

        // Auto-fire passes false here so the barrel keeps its last angle. Distance is measured
        // only for manual shots.
        if (needRefreshAngle)
            UpdateRotation(clickPos,!isAuto);

        int rate = m_player.CurGunRate;

        // Nuclear energy pays for shots. With none left, the rate is 0. When energy covers no more
        // than the current rate, GunMgr picks a reduced rate for the room.
        if(m_player.NuclearEnergy<=0)
        {
            m_player.NuclearEnergy = 0;
            rate = 0;
        }
        else if(m_player.NuclearEnergy<=(ulong)m_player.CurGunRate)
        {
            rate =  MonoSingletonDes<GunMgr>.Instance().AutoReduceGun(Singleton<GameMgr>.Instance().RoomKindId);
        }

        // No affordable shot, so auto-fire is switched off and the energy convert view is
        // requested.
        if(rate<=0)
        {
            if(m_UIPlayer.IsAuto)
            {
                Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_AutoFire, false);
            }

            Utils.Notify(UIGameMsgType.UINotify_Switch_NuclearWarConvert, true);
            return;
        }

        // The cooldown, fire permission and a cap of 12 counted bullets are checked only after the
        // energy step, so the convert prompt can appear even during cooldown.
        if (m_fireCD) { return; }
        if (!m_player.IsPlayer) { return; }
        if (!m_UIPlayer.CanFire) { return; }
        if (12 <= m_UIPlayer.BulletAmount) { return; }

        // The cooldown starts here, and Update releases it after m_shooterRate seconds.
        m_fireCD = true;
        CreateBullet(rate, 0);
    }
    void CreateBullet(int rate, float extraAngle)
    {
        Bullet bullet = new Bullet();
        // Fire always passes 0 for extraAngle, so the barrel's own z angle sets the direction.
        bullet.Angle = m_barrel.localEulerAngles.z + extraAngle;
        bullet.ChairId = m_player.ChairId;
        bullet.Rate = rate;
        bullet.Id = MonoSingletonDes<GunMgr>.Instance().GetBulletId();

        // The bullet template key depends on whether the energy skill is active.
        bullet.Data = TemplateMgr<BulletTemplateMgr, BulletTemplate>.Dic[m_UIPlayer.EnergySkill.IsEnergyState ? 100 : 56, 1];

        if(m_UIPlayer.LockFishSkill.isLockState && m_UIPlayer.LockFishSkill.IsLockFishActive)
        {
            bullet.isLockState = true;
            bullet.LockFishReference = m_UIPlayer.LockFishSkill.lockFish.transform;
        }
        else
        {
            bullet.isLockState = false;
        }

        m_Shooter.SetRotate(m_shooterPoint, extraAngle);
        // The first callback returns the bullet id and lowers UIPlayer's count. The second raises
        // the count when isAdd, plays the shoot animation and sound, and only then sends the fire
        // request, so that request depends on FireNormal invoking it.
        m_Shooter.FireNormal(bullet, (bool isAdd) =>
        {
            MonoSingletonDes<GunMgr>.Instance().RecycleId(bullet.Id);
            m_UIPlayer.RemoveBullet();
        }, (bool isAdd) =>
        {
            if (isAdd)
            {
                m_UIPlayer.AddBulletCount();
            }

            m_animator.SetTrigger("shoot");
            MusicMngr.Instance().Play(bullet.Data.fireSoundPath, false);
            MonoSingleton<NetMgr>.Instance().RequestFireToSerVer(bullet);
        });
    }


    /// <summary>
    /// Draws a given bullet at its stored Angle without sending a request. It attaches the locked
    /// fish when this seat's lock skill is active.
    /// </summary>
    public void Fire(Bullet bullet)
    {
        m_barrel.localEulerAngles = new Vector3(0, 0, bullet.Angle);
        m_Shooter.SetRotate(m_shooterPoint, 0);
        if (m_UIPlayer.LockFishSkill.isLockState && m_UIPlayer.LockFishSkill.IsLockFishActive)
        {
            bullet.isLockState = true;
            bullet.LockFishReference = m_UIPlayer.LockFishSkill.lockFish.transform;
        }
        else
        {
            bullet.isLockState = false;
            bullet.LockFishReference = null;
        }
        m_Shooter.FireNormal(bullet, (bool isAdd) =>
        {
            // These callbacks can run after OnDisable has cleared m_player, so they stop here.
            if (m_player == null) return;

            // Only robot bullets have their ids returned to GunMgr here. Robot ids are taken from
            // GetBulletId in OnShoot.
            if (m_player.IsRobot)
            {
                MonoSingletonDes<GunMgr>.Instance().RecycleId(bullet.Id);
            }

            m_UIPlayer.RemoveBullet();
        }, (bool isAdd) =>
        {
            if (m_player == null) return;
            if (isAdd)
            {
                m_UIPlayer.AddBulletCount();
            }
        });
        m_animator.SetTrigger("shoot");
    }

    void Update()
    {
        if (m_player == null) { return; } 

        // The lock skill receives LockStateUpdateGunRotation as its callback, which aims at the
        // locked fish and fires as an auto shot.
        m_UIPlayer.LockFishSkill.CheckState(LockStateUpdateGunRotation, m_shooterPoint, m_UIPlayer.EnergySkill.IsEnergyState);


        if (m_player.IsPlayer)
        {
            if (m_UIPlayer.CurSkill != null)
            {
                // A running skill cancels the held press, so firing resumes only after a new
                // press.
                m_isUp = false;
            }
            else
            {
                if (m_UIPlayer.IsAuto)
                {
                    // Auto-fire and held fire both go through Fire, whose cooldown limits them to
                    // one shot per m_shooterRate.
                    Fire(Vector3.zero, false, false);
                }

                if (m_isUp)
                {
                    Vector3 pos = Define.IsMovePlateform ? UICamera.GetTouch(0).pos : UICamera.GetMouse(0).pos;
                    Fire(pos, false, true);
                }
            }

            if (m_fireCD)
            {
                // Example: with m_shooterRate 0.2 at 60 fps, about 12 frames pass before the next
                // shot.
                m_cdTimer += Time.deltaTime;
                if (m_cdTimer >= m_shooterRate)
                {
                    m_fireCD = false;
                    m_cdTimer = 0;
                }
            }
        }
    }

    void OnEnable()
    {
        CheckRoomMaxValue();
    }

    /// <summary>
    /// Reads the room's "1003" limit as the robot money ceiling. A null room or a missing key
    /// leaves no ceiling.
    /// </summary>
    void CheckRoomMaxValue()
    {
        int roomId = Singleton<GameMgr>.Instance().RoomId;
        RoomTemplate room = TemplateMgr<RoomTemplateMgr, RoomTemplate>.Dic[roomId];
        if (room == null)
        {
            m_maxGold = ulong.MaxValue;
            return;
        }
        m_maxGold = room.Limit.ContainsKey("1003") ? Utils.GetULong(room.Limit, "1003") : ulong.MaxValue;
    }

    /// <summary>
    /// Sets the cooldown length that Update compares m_cdTimer against.
    /// </summary>
    public void ChangeShootRate(float shootRate)
    {
        m_shooterRate = shootRate;
    }

    /// <summary>
    /// Converts the locked fish's scene position to UI and then screen coordinates, so Fire can aim
    /// with the same math as a click.
    /// </summary>
    void LockStateUpdateGunRotation()
    {
        if (!m_player.IsPlayer)
        {
            return;
        }

        Vector3 collidePos = m_UIPlayer.LockFishSkill.lockFish.transform.position;
        collidePos = EffectMngr.Instance().SceneToUiPos(collidePos);
        collidePos = UICamera.currentCamera.WorldToScreenPoint(collidePos);
        Fire( collidePos, true, true);
    }
}
