/*
 * Drives one seat's cannon: it aims the barrel, rate-limits and checks shots, spends the gun rate
 * against the seat's chips or money, and hands bullets and skill shots to the seat's UISoter and
 * to NetMgr. InitGun must run first, since nearly every handler reads m_player and m_UIPlayer;
 * OnDisable clears m_player, which stops Update and the pending bullet callbacks in Fire(Bullet).
 * Local input arrives as GameMgr messages (click, press, auto skill) and as per-frame auto or held
 * fire in Update. Robot seats fire through OnRobotShoot, which only sends a fire request to the
 * server. Update also runs the fire cooldown, the three-second skill lockout and the rage-skill
 * slider, while the room cap read in OnEnable stops firing once money reaches it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FrameWork;
using UnityEngine;

/// <summary>
/// 炮筒
/// </summary>
public class UIBarrel : MonoBehaviour
{
    /// <summary>
    /// The NguiBufField indexes tell NguiBuf.DeSerilize in Awake which serialized child fills each
    /// field.
    /// </summary>
    [NguiBufField(new int[] { 0 })]
    private UIRageSkillSlider m_rageSkillSlider;
    [NguiBufField(new int[] { 2 })]
    private Transform m_shooterPoint;
    [NguiBufField(new int[] { 3 })]
    private Transform m_plussButton;
    [NguiBufField(new int[] { 4 })]
    private Transform m_redusButton;
    [NguiBufField(new int[] { 5 })]
    private UILabel m_rate;
    [NguiBufField(new int[] { 6 })]
    private Transform m_barrel;

    /// <summary>
    /// 发射器对象
    /// </summary>
    private UISoter m_Shooter;

    /// <summary>
    /// Receives the "shoot" trigger after each launched bullet or skill shot; Awake turns off root
    /// motion so the animation cannot move the barrel's transform.
    /// </summary>
    private Animator m_animator;

    /// <summary>
    /// 玩家对象
    /// </summary>
    private Player m_player;

    /// <summary>
    /// 射速
    /// </summary>
    private float m_shooterRate = Define.SHOOTRATE;
    /// <summary>
    /// 射击计时
    /// </summary>
    private float m_cdTimer;

    private UIPlayer m_UIPlayer;

    /// <summary>
    /// True from the moment Fire spends a shot until Update has added up m_shooterRate seconds in
    /// m_cdTimer; while set, normal shots are refused but skill shots are not.
    /// </summary>
    private bool m_fireCD;

    /// <summary>
    /// Hold-to-fire flag set by the press message; Update fires at the pointer every frame it is
    /// true, and it is cleared when a skill is selected or the room cap is reached.
    /// </summary>
    private bool m_isUp;

    /// <summary>
    /// Money cap from the room template, or UInt64.MaxValue when the room sets none, which switches
    /// the cap checks off.
    /// </summary>
    private ulong m_maxGold;

    /// <summary>
    /// 机器人射击延时
    /// </summary>
    private bool m_RobotCanShootDelay;

    /// <summary>
    /// Set after a skill shot succeeds; blocks normal firing and lock-on bullets until Update
    /// clears it three seconds later.
    /// </summary>
    private bool m_isSklling;

    /// <summary>
    /// Seconds since the skill lockout began, only advanced for the local player's seat.
    /// </summary>
    private float m_skillTimer;

    /// <summary>
    /// Last rage energy drawn, so the slider shines only when the energy value changes.
    /// </summary>
    private float lastEnergy;

    /// <summary>
    /// Whether the rage activation sound has already played; reset only when the rage UI is torn
    /// down.
    /// </summary>
    private bool isRageSkill;

    void Awake()
    {
        // Must run before anything touches the tagged fields, which stay unset until deserialized.
        NguiBuf.Instance.DeSerilize(this, gameObject);

        m_animator = transform.GetComponent<Animator>();
        m_animator.applyRootMotion = false;

        // Handlers are registered per message type with this component as owner; most of them
        // return early while the object is inactive in the hierarchy.
        GameMgr.Instance().Register(UIGameMsgType.UINotify_Robot_Shoot, this, OnRobotShoot);
        GameMgr.Instance().Register(UIGameMsgType.UINotify_Mount_Robot_To_Player, this, OnMountRobot);
        GameMgr.Instance().Register(UIGameMsgType.UInotify_Change_GunRate, this, OnChangeRate);
        GameMgr.Instance().Register(UIGameMsgType.UINotify_AutoSkill, this, OnAutoSkill);
        GameMgr.Instance().Register(UIGameMsgType.UINotify_ClickFire, this, OnClickFire);
        GameMgr.Instance().Register(UIGameMsgType.UINotify_PressFire, this, OnPressShoot);

        Utils.Register(UIGameMsgType.UINotify_Guide_Rage_UpStar, this, RageGuide);
    }

    private void OnAutoSkill(object obj)
    {
        if (!gameObject.activeInHierarchy) return;
        // Only the local player's seat with a skill selected in the UI fires it, at the random
        // distance chosen by AutoSKill.
        if (m_player.IsPlayer && m_UIPlayer.CurSkill != null)
        {
            AutoSKill(m_UIPlayer.CurSkill);
        }
    }

    private void OnPlussRate(GameObject pluss)
    {
        // Replays the label's scale tween as feedback; the label text itself is only refreshed by
        // OnChangeRate.
        m_rate.GetComponent<TweenScale>().Replay();
        MonoSingletonDes<GunMgr>.Instance().PlussGunRate(m_player);
    }
    private void OnReduceRate(GameObject reduce)
    {
        m_rate.GetComponent<TweenScale>().Replay();
        MonoSingletonDes<GunMgr>.Instance().ReduceGunRate(m_player);
    }

    private void OnChangeRate(object obj)
    {
        if (!gameObject.activeInHierarchy) return;
        if (obj == null) return;
        // The payload is a boxed int chair id; rate changes of other seats are ignored.
        if (m_player.ChairId != (int)obj) return;

        m_rate.text = m_player.CurGunRate.ToString();
    }

    private void OnMountRobot(object obj)
    {
        if (!gameObject.activeInHierarchy) return;
        if (obj == null) return;
        // Unboxes the chair id; only the matching seat is flagged as a robot, which later decides
        // in Fire(Bullet) whether its bullet ids are recycled.
        int chairId = (int)obj;
        if (m_player != null && m_player.ChairId == chairId)
        {
            m_player.IsRobot = true;
        }
    }

    private void Listener(bool isPlayer)
    {
        // The local player gets the rate buttons and a barrel click that opens the rage turret
        // selection; other seats get a kick action only when the local player sits in chair 0 of
        // an invite room.
        if (isPlayer)
        {
            Utils.OnClick(m_plussButton, OnPlussRate, EN_MUSIC_TYPE.MUSIC_005_GUNSHOOT);
            Utils.OnClick(m_redusButton, OnReduceRate, EN_MUSIC_TYPE.MUSIC_005_GUNSHOOT);

            Utils.OnClick(transform, (go) =>
            {
                // Ignores clicks unless this barrel belongs to the local player's chair.
                if (GameMgr.Instance().Self.ChairId != m_player.ChairId) return;
                // Selection is refused while a skill is chosen in the UI or while the player's
                // skill is in any state other than NONE or END.
                if (m_UIPlayer.CurSkill != null || (m_player.CurSkill.curType != EN_SKILL_STATUS.NONE
                    && m_player.CurSkill.curType != EN_SKILL_STATUS.END))
                {
                    UIPopsMgr.Instance().CreateNormalPop("TEXT_CANNOT_CLICK_WEAPON_SKILL");
                    return;
                }
                if (m_player.IsPlayer)
                {
                    // Passes the barrel's world position so the selection view can open there; an
                    // open rage guide is closed at the same time.
                    Utils.Notify(UIGameMsgType.UINotify_Open_RagePaoTaiSelect_View, transform.position);
                    if (UIMgr.Instance().IsShow(EN_UI_TYPE.UIRAGEGUID))
                    {
                        Utils.Notify(UIGameMsgType.UINotify_Close_RageGuide);
                    }
                }
            }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        }
        else
        {
            if (GameMgr.Instance().RoomKindId == GameType.Inivite_Room && GameMgr.Instance().Self.ChairId == 0)
            {
                Utils.OnClick(transform, (go) =>
                {
                    m_UIPlayer.SwitchKickPlayer();
                }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
            }
        }
    }

    private void OnRobotShoot(object obj)
    {
        if (!gameObject.activeInHierarchy) return;
        if (obj == null) return;
        RobotFire robot = (RobotFire)obj;
        // RobotFire messages reach every barrel; each one acts only on the message whose RobotId
        // equals its chair id.
        if (robot.RobotId != m_player.ChairId)
        {
            return;
        }
        OnShoot(robot);
    }

    private void ChangeRageSkillSlider(float dt)
    {
        // Hidden for other seats on every call, so only the local player's barrel shows the
        // slider.
        if (!m_player.IsPlayer)
        {
            Utils.SetActive(m_rageSkillSlider, false);
        }

        // The rage UI is torn down outside regular rooms, when there is no rage skill, or when
        // isValid is true; otherwise the skill is advanced by dt and drawn.
        if (!GameMgr.Instance().IsInRegularRooms || m_player.CurRageSkill == null || m_player.CurRageSkill.isValid)
        {
            m_UIPlayer.SetRageSkill(false);
            if (m_rageSkillSlider != null && m_rageSkillSlider.gameObject.activeInHierarchy)
            {
                Utils.SetActive(m_rageSkillSlider, false);
            }
            if (m_player.IsPlayer)
            {
                Utils.Notify(UIGameMsgType.UINotify_Change_Rage_Skill);

                isRageSkill = false;
            }
        }
        else
        {
            // InitGun passes a dt of 0, which draws the starting state without advancing it.
            m_player.CurRageSkill.Update(dt);
            m_UIPlayer.SetRageSkill(m_player.CurRageSkill.time > 0);
            if (m_player.IsPlayer)
            {
                if (m_rageSkillSlider != null && !m_rageSkillSlider.gameObject.activeInHierarchy)
                {
                    Utils.SetActive(m_rageSkillSlider, true);
                }
                // The sound plays on the first frame time is positive and not again until the
                // teardown branch resets isRageSkill.
                if (!isRageSkill && m_player.CurRageSkill.time > 0)
                {
                    isRageSkill = true;
                    MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_023_CHANGEENGER, false);
                }

                if (m_player.CurRageSkill.energy != lastEnergy)
                {
                    m_rageSkillSlider.Shine();
                    lastEnergy = m_player.CurRageSkill.energy;
                }
                // A negative time is passed to the slider as its second argument and sends the
                // notification without a template; while time is zero or more the current template
                // goes with it.
                m_rageSkillSlider.SetValue(m_player.CurRageSkill.percent, m_player.CurRageSkill.time < 0);
                if (m_player.CurRageSkill.time < 0)
                {
                    Utils.Notify(UIGameMsgType.UINotify_Change_Rage_Skill);
                }
                else
                {
                    Utils.Notify(UIGameMsgType.UINotify_Change_Rage_Skill, m_player.CurRageSkill.template);
                }
            }
        }
    }

    public void InitGun(Player player, UIPlayer uiplayer)
    {
        // Finds the seat's UISoter as the child of the scene object "Shooters" named by the chair
        // id, e.g. chair 2 uses "Shooters/2".
        m_Shooter = GameObject.Find("Shooters").transform.FindChild(player.ChairId.ToString()).GetComponent<UISoter>();

        m_player = player;
        m_UIPlayer = uiplayer;
        // Starts with the cooldown cleared so the first shot is allowed at once.
        m_fireCD = false;
        m_plussButton.gameObject.SetActive(m_player.IsPlayer);
        m_redusButton.gameObject.SetActive(m_player.IsPlayer);
        m_rate.text = m_player.CurGunRate.ToString();
        // m_player and m_UIPlayer must be set before the slider, the click wiring and the shoot
        // delay read them.
        ChangeRageSkillSlider(0);
        Listener(m_player.IsPlayer);
        StartCoroutine(WaitForShoot());

        // Requests the upgrade-star guide (times 3) when the level 1 upgrade item check passes and
        // the local player has a rage skill; RageGuide itself checks whether it was shown before.
        if (Singleton<RageSkillMgr>.Instance().CheckUpGradeItem(EN_RAGESKILL_TYPE.KUANG_NU_FEI_DAN, 1) && Singleton<GameMgr>.Instance().Self.CurRageSkill != null)
        {
            Utils.Notify(UIGameMsgType.UINotify_Guide_Rage_UpStar, 3);
        }
    }

    IEnumerator WaitForShoot()
    {
        // The local player's seat accepts shots at once, while other seats ignore OnShoot for a
        // random 3 to 5 seconds.
        m_RobotCanShootDelay = m_player.IsPlayer;
        yield return new WaitForSeconds(UnityEngine.Random.Range(3f, 5f));
        m_RobotCanShootDelay = true;
    }

    private void OnClickFire(object collider)
    {
        if (!gameObject.activeInHierarchy) return;
        if (!m_player.IsPlayer) return;

        // In lock mode a click first tries to pick a fish; if a lock is then active the click is
        // used up and the lock callback from Update does the firing.
        if (m_UIPlayer.LockFishSkill.isLockState)
        {
            m_UIPlayer.LockFishSkill.SelectFish();
            if (m_UIPlayer.LockFishSkill.IsLockFishActive)
            {
                return;
            }
        }
        // When Define.IsMovePlateform is set the first touch position is used, otherwise that of
        // mouse button 0.
        Fire(Define.IsMovePlateform ? UICamera.GetTouch(0).pos : UICamera.GetMouse(0).pos, false, true);
    }

    /// <summary>
    /// 处理射击事件
    /// </summary>
    /// <param name="robot"></param>
    private void OnShoot(RobotFire robot)
    {
        // Only requests the shot from the server; no bullet is spawned here, and the angle comes
        // from the robot's target, not the barrel.
        if (!m_RobotCanShootDelay) return;
        if (!m_UIPlayer.CanFire || m_UIPlayer.IsOverOcount) return;

        // The rate is capped by what the seat can pay: chips in prize and free rooms, money
        // elsewhere. Example: rate 50 with 30 chips sends a 30-rate bullet.
        int gunValue = m_player.CurGunRate;
        if (GameMgr.Instance().RoomKindId == GameType.Prize_Room || GameMgr.Instance().RoomKindId == GameType.Free_Room)
        {
            if (GrandPrixMgr.Instance().IsOver) return;

            if (m_player.Chips <= 0) return;
            if (m_player.Chips < m_player.CurGunRate)
            {
                gunValue = m_player.Chips;
            }
        }
        else
        {
            // In a regular room a seat at or above the room's money cap stops firing.
            if (GameMgr.Instance().RoomKindId == GameType.Regular_Room && m_player.Money >= m_maxGold)
            {
                return;
            }

            if (m_player.Money <= 0) return;
            if (m_player.Money < (ulong)m_player.CurGunRate)
            {
                gunValue = (int)m_player.Money;
            }
        }

        Vector3 target = robot.TargetFishPos;
        // This fixed vector marks a robot shot with no target; such shots are dropped.
        if (new Vector3(100000, 100000, 100000) == target)
        {
            return;
        }
        Vector3 localPos = UICamera.currentCamera.WorldToScreenPoint(transform.position);
        // Vector from the barrel's screen position to the target, so a target straight above gives
        // atan2(0, d) = 0 and an angle of 0 degrees.
        Vector3 targetVector = (-localPos + target);
        float angle = Mathf.Atan2(targetVector.x, targetVector.y);
        float chos = -angle * 180f / Mathf.PI;
        // Adds 180 degrees when the sum of this seat's and the local player's chair ids is 2, 3 or
        // 4.
        if (m_player.ChairId + GameMgr.Instance().Self.ChairId > 1 && m_player.ChairId + GameMgr.Instance().Self.ChairId < 5)
            chos += 180;

        Bullet bullet = new Bullet();
        bullet.EquipmentId = m_player.Equipment.GunTemplate.ID;
        bullet.Angle = chos;
        bullet.ChairId = m_player.ChairId;
        bullet.Rate = gunValue;
        // The id is taken from GunMgr's pool; this path does not hand it back.
        bullet.Id = MonoSingletonDes<GunMgr>.Instance().GetBulletId();

        MonoSingleton<NetMgr>.Instance().RequestFireToSerVer(bullet);
    }

    /// <summary>
    /// 处理按住射击状态
    /// </summary>
    /// <param name="ispress"></param>
    private void OnPressShoot(object ispress)
    {
        if (!gameObject.activeInHierarchy) return;
        if (m_player == null) return;
        if (!m_player.IsPlayer) return;
        // Unboxes a bool; true starts hold fire and false stops it, only for the local player's
        // seat.
        m_isUp = (bool)ispress;
        return;
    }

    void OnDisable()
    {
        // Clearing m_player makes Update and the pending callbacks in Fire(Bullet) return early;
        // the barrel stays inert until InitGun sets it again.
        if (m_player != null)
        {
            m_player = null;
        }
    }

    // 根据鼠标位置更新炮筒角度
    private float UpdateRotation(Vector3 mousePos, bool needDistance = false)
    {
        // Screen position of the barrel pivot, flattened to z 0 so only the on-screen direction
        // counts.
        Vector3 localPos = UICamera.currentCamera.WorldToScreenPoint(transform.position);
        Vector3 myRotation = m_barrel.localEulerAngles;

        localPos.z = 0;
        myRotation.z = 0;

        // Vector from the pointer to the barrel; atan2(x, y) measures its angle from the vertical.
        Vector3 targetVector = localPos - mousePos;

        float distance = 0f;
        // Measured in scene space between the muzzle and the pointer; only skill shots use it.
        if (needDistance)
        {
            distance = Vector3.Distance(EffectMngr.Instance().UiToScenePos(m_shooterPoint.position),
                Camera.main.ScreenToWorldPoint(mousePos));
        }

        float angle = Mathf.Atan2(targetVector.x, targetVector.y);
        float chos = -angle * 180f / Mathf.PI;
        // Folds the angle so the barrel's z rotation stays within -90 to 90. Examples: a pointer
        // straight above gives -180, which becomes 0; a pointer to the right gives 90, which
        // becomes -90; a raw 45 or -30 from a pointer below the barrel is clamped to -90 or 90, so
        // the barrel lies flat rather than pointing down.
        if (chos > 0)
        {
            if (chos < 90)
                chos = 90;
            chos = chos - 180;
        }
        else if (chos <= 0)
        {
            if (chos > -90)
                chos = -90;
            chos += 180;
        }
        m_barrel.localEulerAngles = new Vector3(0, 0, chos);
        // Returns 0 when needDistance is false.
        return distance;
    }

    private void Fire(Vector3 clickPos, bool isAuto, bool needRefreshAngle)
    {
        if (!m_player.IsPlayer) return;
        // Normal shots need no skill selected in the UI and no lockout; with a skill selected the
        // skill fires instead, and during the lockout with no skill selected nothing happens.
        if (m_UIPlayer.CurSkill == null && !m_isSklling)
        {
            if (needRefreshAngle)
            {
                // Pointer fire measures the click distance; lock fire passes isAuto true and skips
                // it.
                UpdateRotation(clickPos, isAuto ? false : true);
            }
            int gunValue = m_player.CurGunRate;
            int bulletNum = 1;

            if (GameMgr.Instance().RoomKindId == GameType.Prize_Room
                || GameMgr.Instance().RoomKindId == GameType.Free_Room)
            {
                if (GrandPrixMgr.Instance().IsOver) return;

                // With no chips the shot is cancelled through gunValue 0, and the chips-used-up
                // message is sent only once m_UIPlayer.BulletAmount is 0 or less.
                if (m_player.Chips <= 0)
                {
                    m_player.Chips = 0;
                    gunValue = 0;
                    if (m_UIPlayer.BulletAmount <= 0)
                    {
                        GameMgr.Instance().Notify(UIGameMsgType.UINotify_Chips_UseUp);
                    }
                }
                else if (m_player.Chips <= m_player.CurGunRate)
                {
                    // When chips do not exceed the current rate, the rate comes from
                    // GunMgr.AutoReduceGun instead.
                    gunValue = MonoSingletonDes<GunMgr>.Instance()
                    .AutoReduceGun(GameMgr.Instance().RoomKindId);
                }
            }
            else
            {
                if (m_player.Money <= 0)
                {
                    m_player.Money = 0;

                    gunValue = 0;
                }
                else
                {
                    if (m_player.Money <= (ulong)m_player.CurGunRate)
                    {
                        gunValue = MonoSingletonDes<GunMgr>.Instance()
                        .AutoReduceGun(GameMgr.Instance().RoomKindId);
                    }

                    // An active XI_SU_LIE_YAN rage skill fires three bullets per shot and cancels
                    // the shot unless money exceeds three times the rate. Example: rate 100 with
                    // 250 money gives 250 <= 300, so nothing fires.
                    if (m_player.CurRageSkill != null && m_player.CurRageSkill.time > 0
                        && m_player.CurRageSkill.type == EN_RAGESKILL_TYPE.XI_SU_LIE_YAN)
                    {
                        bulletNum = 3;
                        if (m_player.Money <= (ulong)(m_player.CurGunRate * 3L))
                        {
                            gunValue = 0;
                        }
                    }
                }
            }

            //没有子弹无法射击
            if (gunValue <= 0)
            {
                //自动射击没了子弹停止
                if (m_UIPlayer.IsAuto)
                {
                    // A shot that cannot be paid for also switches auto fire off, and
                    // ChargeTipView may offer a top-up.
                    GameMgr.Instance().Notify(UIGameMsgType.UINotify_AutoFire, false);
                }
                ChargeTipView();
                return;
            }

            //未到射击时间无法射击
            if (m_fireCD)//上子弹需要的时间
            {
                return;
            }


            if (!m_player.IsPlayer) return;
            if (!m_UIPlayer.CanFire) return;

            // 可用个数比要创建的子弹多 才创建子弹
            if (12 - m_UIPlayer.BulletAmount <= bulletNum)
            {
                // Refuses the shot unless more than bulletNum slots of 12 are free. Example: with
                // 9 counted and 3 needed, 12 - 9 = 3 is not more than 3, so it returns.
                return;
            }

            if (GameMgr.Instance().RoomKindId == GameType.Boss_room && !BossRoomMgr.Instance().IsBossAlive)
            {
                return;
            }

            if (GameMgr.Instance().RoomId == 1060 && GameMgr.Instance().Self.Chips <= 0)
            {
                return;
            }
            // The cooldown starts only after every check has passed, so refused shots cost no fire
            // time.
            m_fireCD = true;

            Utils.ForEach(bulletNum, (i) =>
            {
                // With three bullets the loop yields +15 for i 0, -15 for i 1 and 0 for i 2, a fan
                // around the barrel; a single bullet gets 0. Only i 0 plays the fire sound.
                float extraAngle = i * 15f - (bulletNum - 1) * 7.5f;

                if (i == bulletNum - 1)
                {
                    extraAngle = 0;
                }
                else
                {
                    int rate = 1 + Mathf.Abs(i / 2);
                    extraAngle = Mathf.Pow(-1, i) * rate * 15f;
                }
                CreateBullet(gunValue, extraAngle, i == 0);
            });

            // Checks the room cap after each normal shot.
            BaojiTipView();
        }
        else if (m_UIPlayer.CurSkill != null)
        {
            // Skill shots skip the money, cooldown and bullet-count checks.
            float distance = 0;
            if (needRefreshAngle)
            {
                distance = UpdateRotation(clickPos, true);
            }

            CreateSkill(m_UIPlayer.CurSkill, distance);
        }
    }

    private void ChargeTipView()
    {
        // No top-up prompt is shown in prize and free rooms.
        if (GameMgr.Instance().RoomKindId == GameType.Prize_Room
            || GameMgr.Instance().RoomKindId == GameType.Free_Room)
        {
            return;
        }
        // Prompts only when m_UIPlayer.BulletAmount is 0 or less: in regular rooms a benefit pop
        // while AlmsTimes remain, else the bankrupt pop, and the gold charge view opens in every
        // such case.
        if (m_UIPlayer.BulletAmount <= 0)
        {
            if (GameMgr.Instance().IsInRegularRooms)
            {
                if (GameMgr.Instance().Self.AlmsTimes > 0)
                {
                    UIPopsMgr.Instance().CreateBenefitPop();
                }
                else
                {
                    UIPopsMgr.Instance().CreateBankruptPop();
                }
            }
            MonoSingleton<RechargeCommonApi>.Instance().SetChargeSelectView(CHARGE_TYPE.Gold);
        }
    }

    private void BaojiTipView()
    {
        if (GameMgr.Instance().RoomKindId != GameType.Regular_Room)
        {
            return;
        }
        // Rooms 1030 and 1040 skip the cap check, as do rooms with no cap.
        if (GameMgr.Instance().RoomId == 1030 || GameMgr.Instance().RoomId == 1040)
        {
            return;
        }
        if (m_maxGold == UInt64.MaxValue) return;

        // At or above the cap, hold and auto fire both stop and the room tip is shown; below it
        // the pop message carries ChairId + 4, e.g. chair 2 sends 6.
        if (m_player.Money >= m_maxGold)
        {
            m_isUp = false;
            if (m_UIPlayer.IsAuto)
            {
                GameMgr.Instance().Notify(UIGameMsgType.UINotify_AutoFire, false);
            }
            GameMgr.Instance().Notify(UIGameMsgType.UINotify_Display_RoomLabTip, true);
            GameMgr.Instance().Notify(UIGameMsgType.UINotify_Display_BaoJiPop, m_player.ChairId);
        }
        else if (m_player.Money < m_maxGold)
        {
            GameMgr.Instance().Notify(UIGameMsgType.UINotify_Display_BaoJiPop, m_player.ChairId + 4);
        }
    }

    public void AutoSKill(SkillTemplate skill)
    {
        // Fires the skill at a random click distance between 1 and 3 instead of a measured one.
        CreateSkill(skill, UnityEngine.Random.Range(1f, 3f));
    }

    private void CreateSkill(SkillTemplate skill, float clickDistance)
    {
        // The shot uses the barrel's current angle, a zero rate and id -1, so no pooled id is
        // taken.
        if (!m_player.IsPlayer) return;

        if (!GameMgr.Instance().IsInRegularRooms)
        {
            return;
        }
        Bullet bullet = new Bullet();
        bullet.Skill = skill;
        bullet.EquipmentId = m_player.Equipment.GunTemplate.ID;
        bullet.Angle = m_barrel.localEulerAngles.z;
        bullet.ChairId = m_player.ChairId;
        bullet.Rate = 0;
        bullet.ClickDistance = clickDistance;
        bullet.Id = -1;

        m_Shooter.SetRotate(m_shooterPoint, 0);
        // Only a shot accepted by UISoter triggers the animation, server request, sound, FIRE
        // status and the three-second lockout; a running lockout is not restarted by a second
        // skill.
        if (m_Shooter.Fire(bullet))
        {
            m_animator.SetTrigger("shoot");

            MonoSingleton<NetMgr>.Instance().RequestSkillToSerVer(bullet);
            MusicMngr.Instance().Play(bullet.Data.fireSoundPath);

            m_player.CurSkill.curType = EN_SKILL_STATUS.FIRE;

            Utils.Notify(UIGameMsgType.UINotify_Refresh_SKill, bullet.ChairId);
            if (!m_isSklling)
            {
                m_isSklling = true;
                m_skillTimer = 0;
            }
        }

        // The UI selection is cleared whether or not the shot was accepted.
        m_UIPlayer.CurSkill = null;
    }

    private void CreateBullet(int rate, float extraAngle, bool music = false)
    {
        Bullet bullet = new Bullet();
        // In the energy state the bullet uses skill template 100 instead of the default skill.
        bullet.Skill = m_UIPlayer.EnergySkill.IsEnergyState ? TemplateMgr<SkillTemplateMgr, SkillTemplate>.Dic[100] : m_UIPlayer.CurDefaultSkill;
        bullet.EquipmentId = m_player.Equipment.GunTemplate.ID;
        bullet.Angle = m_barrel.localEulerAngles.z + extraAngle;
        bullet.ChairId = m_player.ChairId;
        bullet.Rate = rate;
        bullet.Id = MonoSingletonDes<GunMgr>.Instance().GetBulletId();

        // A running rage skill takes precedence over fish lock, so a rage bullet is not given the
        // lock target.
        if (m_player.CurRageSkill != null && !m_player.CurRageSkill.isValid && m_player.CurRageSkill.time > 0)
        {
            bullet.RageSkill = m_player.CurRageSkill.template;
        }
        else if (m_UIPlayer.LockFishSkill.isLockState && m_UIPlayer.LockFishSkill.IsLockFishActive && m_UIPlayer.CurSkill == null
            && !m_isSklling)
        {
            bullet.isLockState = true;
            bullet.LockFishReference = m_UIPlayer.LockFishSkill.lockFish.transform;
        }
        else
        {
            bullet.isLockState = false;
        }

        m_Shooter.SetRotate(m_shooterPoint, extraAngle);

        // The first callback returns the pooled id and lowers the bullet count; the second counts
        // the bullet when isAdd is true, then plays the animation and optional sound and sends the
        // fire request, so the request goes out from UISoter's callback and not from this method.
        m_Shooter.Fire(bullet, (isTodo) =>
        {
            MonoSingletonDes<GunMgr>.Instance().RecycleId(bullet.Id);
            m_UIPlayer.RemoveBullet();
        }, (isAdd) =>
        {
            if (isAdd)
            {
                m_UIPlayer.AddBulletCount();
            }
            m_animator.SetTrigger("shoot");

            if (music)
            {
                MusicMngr.Instance().Play(bullet.Data.fireSoundPath);
            }
            MonoSingleton<NetMgr>.Instance().RequestFireToSerVer(bullet);
        });
    }

    public void Fire(Bullet bullet)
    {
        // Sets the barrel to the bullet's own angle rather than aiming at a pointer.
        m_barrel.localEulerAngles = new Vector3(0, 0, bullet.Angle);

        m_Shooter.SetRotate(m_shooterPoint, 0);

        if (bullet.Skill.isNormal)
        {
            // The lockout only blocks lock-on for the local player's barrel, since m_isSklling is
            // only advanced for that seat.
            if (m_UIPlayer.LockFishSkill.isLockState && m_UIPlayer.LockFishSkill.IsLockFishActive
                && m_UIPlayer.CurSkill == null && !(m_player.IsPlayer && m_isSklling))
            {
                bullet.isLockState = true;
                bullet.LockFishReference = m_UIPlayer.LockFishSkill.lockFish.transform;
            }
            else
            {
                bullet.isLockState = false;
                bullet.LockFishReference = null;
            }
            m_Shooter.Fire(bullet, (isTodo) =>
            {
                // These callbacks may run after OnDisable, so they return once m_player is
                // cleared; only robot seats hand the id back to GunMgr here.
                if (m_player == null) return;
                if (m_player.IsRobot)
                {
                    MonoSingletonDes<GunMgr>.Instance().RecycleId(bullet.Id);
                }
                m_UIPlayer.RemoveBullet();
            }, (isTodo) =>
            {
                if (m_player == null) return;
                if (isTodo)
                {
                    m_UIPlayer.AddBulletCount();
                }
            });
        }
        else
        {
            m_Shooter.Fire(bullet);
        }
        m_animator.SetTrigger("shoot");
    }

    void Update()
    {
        if (m_player == null) return;
        // Called every frame; the lock skill is given LockStateUpdateGunRotation to aim and fire
        // the barrel.
        m_UIPlayer.LockFishSkill.CheckState(LockStateUpdateGunRotation, m_shooterPoint, m_UIPlayer.EnergySkill.IsEnergyState);

        if (GameMgr.Instance().IsInRegularRooms && m_player.CurRageSkill != null)
        {
            ChangeRageSkillSlider(Time.deltaTime);
        }
        if (m_player.IsPlayer)
        {
            if (m_UIPlayer.CurSkill != null)
            {
                // A selected skill cancels hold fire so the next click fires the skill.
                m_isUp = false;
            }
            else
            {
                if (m_UIPlayer.IsAuto)
                {
                    // Auto fire keeps the current barrel angle since needRefreshAngle is false;
                    // auto and hold may both run in one frame, and the cooldown lets at most one
                    // of them through.
                    Fire(Vector3.zero, false, false);
                }
                if (m_isUp)
                {
                    Fire(Define.IsMovePlateform ? UICamera.GetTouch(0).pos : UICamera.GetMouse(0).pos, false, true);
                }
            }

            //射速控制
            if (m_fireCD)
            {
                // Time beyond m_shooterRate is dropped when m_cdTimer resets to 0.
                m_cdTimer += Time.deltaTime;
                if (m_cdTimer >= m_shooterRate)
                {
                    m_fireCD = false;
                    m_cdTimer = 0;
                }
            }

            if (m_isSklling)
            {
                m_skillTimer += Time.deltaTime;
                // Ends the skill lockout after three seconds and clears the IsSkilling flag on
                // Equipments as well.
                if (m_skillTimer >= 3f)
                {
                    Singleton<Equipments>.Instance().IsSkilling = false;
                    m_isSklling = false;
                    m_skillTimer = 0;
                }
            }
        }
    }

    void OnEnable()
    {
        // Reads the cap each time the barrel is enabled, so the current room's limit applies on
        // re-enable.
        CheckRoomMaxValue();
    }

    void CheckRoomMaxValue()
    {
        int id = GameMgr.Instance().RoomId;
        RoomTemplate room = TemplateMgr<RoomTemplateMgr, RoomTemplate>.Dic[id];
        if (room == null)
        {
            m_maxGold = UInt64.MaxValue;
            return;
        }

        // The cap comes from the "1003" entry of the room's Limit table when present.
        m_maxGold = room.Limit.ContainsKey("1003") ? Utils.GetULong(room.Limit, "1003") : UInt64.MaxValue;
    }

    public void ChangeShootRate(float shootRate)
    {
        // Sets the cooldown length in seconds that Update compares m_cdTimer against.
        m_shooterRate = shootRate;
    }

    private void LockStateUpdateGunRotation()
    {
        if (!m_player.IsPlayer) return;
        // Converts the locked fish's scene position to UI space and then to screen space, the
        // space UpdateRotation expects, and fires with isAuto true so no distance is measured.
        Vector3 lockFishPos = m_UIPlayer.LockFishSkill.lockFish.transform.position;
        lockFishPos = EffectMngr.Instance().SceneToUiPos(lockFishPos);
        Vector3 clickPos = UICamera.currentCamera.WorldToScreenPoint(lockFishPos);
        Fire(clickPos, true, true);
    }

    private void RageGuide(object obj)
    {
        if (m_player == null) return;
        if (GameMgr.Instance().IsInRegularRooms && m_player.IsPlayer && GameMgr.Instance().Self.CurRageSkill != null)
        {
            // The payload must be a boxed int; 2 selects the rage guide and 3 the upgrade-star
            // guide.
            int times = (int)obj;
            string guideType = string.Empty;
            if (times == 2)
            {
                guideType = "rageGuide_scenes";
            }
            else if (times == 3)
            {
                guideType = "rageGuideUpstar_scenes";
            }

            // The guide opens only when CheckAcount returns false for this guide type and uid, and
            // SetGuideData records it right after.
            if (!Singleton<RageGuideMgr>.Instance().CheckAcount(guideType, GameMgr.Instance().Self.Uid))
            {
                SimpleJson.JsonObject js = new SimpleJson.JsonObject();
                js["times"] = times;
                js["x"] = this.transform.position.x;
                js["y"] = this.transform.position.y;
                js["z"] = this.transform.position.z;
                // The payload carries the barrel's world position and its panel depth for the
                // guide view.
                js["depth"] = NGUITools.FindInParents<UIPanel>(this.transform).depth;

                Debuger.Log("-----js----" + js);
                Utils.Notify(UIGameMsgType.UINotify_Open_RageGuide, js);

                Singleton<RageGuideMgr>.Instance().SetGuideData(guideType, GameMgr.Instance().Self.Uid);
            }
        }
    }
}
