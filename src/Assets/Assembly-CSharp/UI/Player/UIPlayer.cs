/*
 * Drives one seat's cannon on the table. InitPlayer binds the seat to a Player from GameMgr. It
 * then builds either an ordinary barrel through CreateGun or, in room 1070, a nuclear gun, and
 * plays the seat's entrance. Handlers registered in Awake react to GameMgr messages and filter
 * them by chair id: they fire other seats' bullets, refresh skills, swap guns, stun the seat on
 * boss hits and show bankruptcy. The firing flags are exposed through the public properties, and
 * OnDisable resets them and destroys the guns so the seat can be bound again.
 */
using System;
using System.Collections;
using FrameWork;
using UnityEngine;

[AddComponentMenu("Game/UIPlayer")]
public class UIPlayer : MonoBehaviour
{
    /// <summary>
    /// Fields tagged NguiBufField are assigned nowhere in this class, so they depend on the NguiBuf
    /// DeSerilize call that opens Awake.
    /// </summary>
    [NguiBufField(new[] { 0 })]
    private Transform m_cannon;

    [NguiBufField(new[] { 1 })]
    private Transform m_diZuoEnergy;

    [NguiBufField(new[] { 2 })]
    private Transform m_diZuoRage;

    [NguiBufField(new[] { 3 })]
    private UIBatteryInfo m_PlayerInfo;

    [NguiBufField(new[] { 4 })]
    private Transform m_coin;

    [NguiBufField(new[] { 5 })]
    private Transform m_btnKickPlayer;

    [NguiBufField(new[] { 6 })]
    private TweenPosition m_sitDownTween;

    [NguiBufField(new[] { 7 })]
    private Transform m_tfPosEffect;

    [NguiBufField(new[] { 8 })]
    private Transform m_playerMark;

    [NguiBufField(new[] { 9 })]
    private Transform m_isBankruptcy;

    /// <summary>
    /// Boss-hit effects created by OnStateEffect and returned to the BossEffectPools list by
    /// ClearState or RevertState.
    /// </summary>
    private Transform m_effect;
    private Transform m_effect2;
    private Player m_Player;
    private UIBarrel m_gunscript;
    private UINuclearGun m_nuclearGun;

    /// <summary>
    /// Set to Dizzy by OnChangeState, and back to None five seconds later or by ClearState.
    /// </summary>
    private PlayerState m_state = PlayerState.None;
    /// <summary>
    /// True once AddBulletCount reaches the cap of 12; while it is set, UpdatePlayer drops incoming
    /// bullets for this seat.
    /// </summary>
    private bool m_isOverCount;

    private bool m_autoFire;

    /// <summary>
    /// Cleared by OnClear and by boss stuns; restored by ClearState, RevertState, InitPlayer and
    /// OnDisable.
    /// </summary>
    private bool m_canFire = true;
    /// <summary>
    /// Counter kept between 0 and 12 by AddBulletCount and RemoveBullet; CreateGun,
    /// CreateNuclearGun and OnDisable reset it to 0.
    /// </summary>
    private int m_amount;
    private Transform m_vipEffectList;
    /// <summary>
    /// Taken from the equipment's normalSkill in CreateGun, and stamped on other seats' bullets
    /// outside room 1070 when the energy state is off.
    /// </summary>
    public SkillTemplate CurDefaultSkill;
    public SkillTemplate CurSkill;

    public LockFishSkill LockFishSkill = new LockFishSkill();
    public EnergySkill EnergySkill = new EnergySkill();

    public Vector3 PosInScene
    {
        get { return m_coin.position; }
    }

    public Vector3 PosBattrey
    {
        get { return m_cannon.position; }
    }

    public Vector3 PosEffect
    {
        get { return m_tfPosEffect.position; }
    }

    public bool CanFire
    {
        get { return m_canFire; }
    }

    public bool IsAuto
    {
        get { return m_autoFire; }
    }

    public int BulletAmount
    {
        get { return m_amount; }
    }

    public bool IsOverOcount
    {
        get { return m_isOverCount; }
    }

    public UIBarrel Gunscript
    {
        get { return m_gunscript; }
    }

    private void Awake()
    {
        // Must come first, because m_sitDownTween and m_btnKickPlayer are used right after it.
        NguiBuf.Instance.DeSerilize(this, gameObject);
        m_sitDownTween.duration = 0.5f;

        if (m_btnKickPlayer != null)
        {
            Utils.OnClick(m_btnKickPlayer, OnKickPlayer);
        }

        // Every UIPlayer instance registers for the same messages, so each handler below filters
        // the payload by chair id or by its own guards.
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Fire_Bullet, this, UpdatePlayer);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Skill_Bullet, this, PlayerUseSkill);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Mount_Robot_To_Player,
            this, OnMountRobot);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Boss_Skill_Hited, this, OnHited);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Change_GunType, this, OnChangeGun);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_AutoFire, this, OnAutoFire);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Clear_Bullet, this, OnClear);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Refresh_SKill, this, OnSkill);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Change_Money, this, OnChangeMoney);
    }

    private void OnKickPlayer(GameObject go)
    {
        PopObj pop = new PopObj();
        pop.Type = PopType.Button2PopView;
        pop.TextKey = "确定要踢出该玩家吗？";
        // On confirm the button is hidden and a kick request is sent carrying the room, the table
        // and this seat's chair id, with no response callback.
        pop.CallBack = o =>
        {
            if (m_btnKickPlayer.gameObject.activeInHierarchy)
            {
                Utils.SetActive(m_btnKickPlayer, false);
            }
            var o2 = new SimpleJson.JsonObject();
            o2["roomID"] = Singleton<GameMgr>.Instance().RoomId;
            o2["tableID"] = Singleton<GameMgr>.Instance().TableId;
            o2["chairID"] = m_Player.ChairId;
            Debuger.Log(o2.ToString());
            MonoSingleton<Net>.Instance().Request(RequestPro.KickPlayer, o2, null);
        };
        // Cancelling hides the button and stops its auto-hide timer.
        pop.CallBackOnCancel = o => { CloseKickPlayer(); };
        Singleton<UIPopsMgr>.Instance().CreatePop(pop);
    }

    public void SwitchKickPlayer()
    {
        if (m_btnKickPlayer == null)
        {
            return;
        }
        // Toggles visibility: showing starts a five-second auto-hide and hiding cancels it. The
        // coroutine is started by name so that StopCoroutine with the same name can stop it.
        Utils.SetActive(m_btnKickPlayer, !m_btnKickPlayer.gameObject.activeInHierarchy);
        if (m_btnKickPlayer.gameObject.activeInHierarchy)
        {
            StartCoroutine("CloseKickPlayerDelay");
        }
        else
        {
            StopCoroutine("CloseKickPlayerDelay");
        }
    }

    IEnumerator CloseKickPlayerDelay()
    {
        yield return new WaitForSeconds(5f);
        CloseKickPlayer();
    }

    private void CloseKickPlayer()
    {
        // Returning when the button is already hidden makes repeated calls, from the timer or the
        // popup, no-ops.
        if (m_btnKickPlayer == null || !m_btnKickPlayer.gameObject.activeInHierarchy)
        {
            return;
        }
        Utils.SetActive(m_btnKickPlayer, false);
        StopCoroutine("CloseKickPlayerDelay");
    }

    /// <summary>
    /// Changes the rage base only when its active state differs from b, so repeated calls with the
    /// same value do nothing.
    /// </summary>
    public void SetRageSkill(bool b)
    {
        if (b)
        {
            if (!m_diZuoRage.gameObject.activeInHierarchy)
            {
                Utils.SetActive(m_diZuoRage, true);
            }
        }
        else
        {
            if (m_diZuoRage.gameObject.activeInHierarchy)
            {
                Utils.SetActive(m_diZuoRage, false);
            }
        }
    }
    
    /// <summary>
    /// Handles skill bullets for seats whose Player has IsPlayer false: a Bullet payload whose
    /// ChairId matches this seat is fired through the current barrel.
    /// </summary>
    private void PlayerUseSkill(object obj)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        if (obj == null)
        {
            return;
        }

        if (m_Player == null)
        {
            return;
        }

        if (m_Player.IsPlayer)
        {
            return;
        }

        var newBullet = obj as Bullet;
        if (newBullet.ChairId != m_Player.ChairId)
        {
            return;
        }

        m_gunscript.Fire(newBullet);
    }

    /// <summary>
    /// Acts only on a skill refresh for this chair, only while playing in a regular room and only
    /// for an IsPlayer seat. The payload is the chair id as a boxed int, and the skill's curType
    /// picks the branch.
    /// </summary>
    private void OnSkill(object obj)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        if (!Singleton<GameMgr>.Instance().IsPlaying)
        {
            return;
        }

        if (!Singleton<GameMgr>.Instance().IsInRegularRooms)
        {
            return;
        }

        if (m_Player == null)
        {
            return;
        }

        if (obj == null)
        {
            return;
        }

        int chairId = (int)obj;
        if (chairId != m_Player.ChairId)
        {
            return;
        }

        if (m_Player.IsPlayer)
        {
            if (m_Player.CurSkill.curType == EN_SKILL_STATUS.ACTIVE)
            {
                // ACTIVE with a skill other than the equipped one: that skill becomes CurSkill and
                // UINotify_AutoSkill is sent.
                if (m_Player.CurSkill.skillId != m_Player.Equipment.SKill.ID)
                {
                    CurSkill = TemplateMgr<SkillTemplateMgr, SkillTemplate>.Dic[m_Player.CurSkill.skillId];
                    if (CurSkill != null)
                    {
                        Singleton<Equipments>.Instance().IsSkilling = true;
                        Utils.Notify(UIGameMsgType.UINotify_AutoSkill, null);
                    }
                }
                else
                {
                    // ACTIVE with the equipped skill: shows the bullet's activeUI panel, if any,
                    // animated toward its icon, and CurSkill is left as it is.
                    SkillTemplate skillTemplate = TemplateMgr<SkillTemplateMgr, SkillTemplate>.Dic[m_Player.CurSkill.skillId];
                    if (skillTemplate != null)
                    {
                        BulletTemplate bltData = TemplateMgr<BulletTemplateMgr, BulletTemplate>.Dic[skillTemplate.bulletId];
                        if (bltData != null)
                        {
                            Singleton<Equipments>.Instance().IsSkilling = true;
                            if (!string.IsNullOrEmpty(bltData.activeUI))
                            {
                                // activeUI is parsed case-insensitively into EN_UI_TYPE, so it has
                                // to name one of that enum's members.
                                var t = MonoSingleton<UIMgr>.Instance().CreateUI(
                                    (EN_UI_TYPE)Enum.Parse(typeof(EN_UI_TYPE), bltData.activeUI, true));
                                t.GetComponent<UISkillTitle>().InitFlyToIcon(bltData);
                            }
                        }
                    }
                }
            }
            else if (m_Player.CurSkill.curType == EN_SKILL_STATUS.CLICK)
            {
                // CLICK stores the skill as CurSkill, shows its title panel and plays a voice
                // line: soundBoy when Sex is 0, soundGirl otherwise.
                CurSkill = TemplateMgr<SkillTemplateMgr, SkillTemplate>.Dic[m_Player.CurSkill.skillId];
                if (CurSkill != null)
                {
                    Singleton<Equipments>.Instance().IsSkilling = true;
                    {
                        BulletTemplate bltData = TemplateMgr<BulletTemplateMgr, BulletTemplate>.Dic[CurSkill.bulletId];
                        if (bltData != null)
                        {
                            if (!string.IsNullOrEmpty(bltData.activeUI))
                            {
                                var t = MonoSingleton<UIMgr>.Instance().CreateUI(
                                    (EN_UI_TYPE)Enum.Parse(typeof(EN_UI_TYPE), bltData.activeUI, true));
                                t.GetComponent<UISkillTitle>().InitUseSkill(bltData);
                            }
                            MusicMngr.Instance().Play(m_Player.Sex == 0 ? bltData.soundBoy : bltData.soundGirl);
                        }
                    }
                }
            }
            else if (m_Player.CurSkill.curType == EN_SKILL_STATUS.END || m_Player.CurSkill.curType == EN_SKILL_STATUS.NONE)
            {
                // END or NONE drops CurSkill; any other status leaves it unchanged.
                CurSkill = null;
            }
        }
    }

    /// <summary>
    /// Sets auto fire from a boxed bool payload for IsPlayer seats only; other seats keep the value
    /// InitPlayer gave them.
    /// </summary>
    private void OnAutoFire(object obj)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        if (m_Player == null || !m_Player.IsPlayer)
        {
            return;
        }

        if (obj == null)
        {
            return;
        }

        m_autoFire = (bool)obj;
    }

    /// <summary>
    /// There is no chair filter, so every active seat stops firing.
    /// </summary>
    private void OnClear(object obj)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        m_canFire = false;
    }

    /// <summary>
    /// Counts up to a cap of 12: from 11 the count becomes 12 and m_isOverCount turns on, and
    /// further calls keep it at 12.
    /// </summary>
    public void AddBulletCount()
    {
        m_amount++;
        if (m_amount >= 12)
        {
            m_isOverCount = true;
            m_amount = 12;
        }
    }

    /// <summary>
    /// Any count below 12 clears m_isOverCount, so 12 dropping to 11 re-enables firing; removing
    /// from 0 gives -1, which is clamped back to 0.
    /// </summary>
    public void RemoveBullet()
    {
        m_amount--;
        if (m_amount < 12)
        {
            m_isOverCount = false;
        }
        if (m_amount < 0)
        {
            m_amount = 0;
        }
    }

    /// <summary>
    /// The payload is a chair id; only the matching seat rebuilds its gun through CreateGun, and
    /// only while playing.
    /// </summary>
    private void OnChangeGun(object obj)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        if (!Singleton<GameMgr>.Instance().IsPlaying)
        {
            return;
        }

        if (obj == null)
        {
            return;
        }

        var chairId = (int) obj;

        if (m_Player == null)
        {
            return;
        }

        if (m_Player.IsPlayer && chairId == m_Player.ChairId)
        {
            // For an IsPlayer seat this plays the cannon effect and hands CurSkill to the current
            // barrel, before CreateGun replaces that barrel and clears CurSkill.
            EffectMngr.Instance().CreateCannonEffect(Vector3.zero, m_cannon, 1);
            if (CurSkill != null)
            {
                m_gunscript.AutoSKill(CurSkill);
            }
        }

        if (chairId != m_Player.ChairId)
        {
            return;
        }

        CreateGun();
    }

    void CreateGun()
    {
        // The old barrel is destroyed immediately rather than at frame end, so it never sits under
        // m_cannon next to the new one.
        if (m_gunscript != null && m_gunscript.gameObject != null)
        {
            DestroyImmediate(m_gunscript.gameObject);
            m_gunscript = null;
        }
        if (m_gunscript == null)
        {
            // The barrel prefab comes from the equipment's gunPath and sits under m_cannon, 15
            // units below its origin, with unit scale and no rotation.
            GameObject tmpGo = Instantiate(ResLoadManager<EN_PREFAB_TYPE, Transform>.Create(m_Player.Equipment.GunTemplate.gunPath).gameObject) as GameObject;
            tmpGo.transform.parent = m_cannon;
            tmpGo.transform.localPosition = new Vector3(0f, -15f, 0);
            tmpGo.transform.localScale = Vector3.one;
            tmpGo.transform.localEulerAngles = Vector3.zero;
            m_gunscript = tmpGo.GetComponent<UIBarrel>();
        }
        Utils.SetActive(m_gunscript, true);

        // A gun change resets skill state: CurSkill is cleared and the default skill follows the
        // new equipment, and IsPlayer seats also broadcast the equipped skill id.
        CurSkill = null;
        CurDefaultSkill = m_Player.Equipment.normalSkill;
        if (m_Player.IsPlayer && m_Player.Equipment.SKill != null)
        {
            Utils.Notify(UIGameMsgType.UINotify_Equipment_Skill_Change, m_Player.Equipment.SKill.ID);
        }
        // The skill helpers are rewired to the new barrel, and the bullet cap count restarts at 0.
        m_gunscript.InitGun(m_Player, this);
        LockFishSkill.SetPlayer(m_Player);
        EnergySkill.SetEnergySkill(m_Player, m_diZuoEnergy, m_gunscript);

        m_isOverCount = false;
        m_amount = 0;
    }

    /// <summary>
    /// Unlike CreateGun, an existing nuclear gun is reused and only re-enabled and re-initialised.
    /// A new one is made from PAOTAI_15, 12 units below m_cannon.
    /// </summary>
    void CreateNuclearGun()
    {
        if (m_nuclearGun == null)
        {
            GameObject tmpGo =
                Instantiate(ResLoadManager<EN_PREFAB_TYPE, Transform>.Create(EN_PREFAB_TYPE.PAOTAI_15).gameObject) as
                    GameObject;
            tmpGo.transform.parent = m_cannon;
            tmpGo.transform.localPosition = new Vector3(0, -12f, 0);
            tmpGo.transform.localScale = Vector3.one;
            tmpGo.transform.localEulerAngles = Vector3.zero;
            m_nuclearGun = tmpGo.GetComponent<UINuclearGun>();
        }
        Utils.SetActive(m_nuclearGun, true);
        m_nuclearGun.InitGun(m_Player, this);
        LockFishSkill.SetPlayer(m_Player);
        EnergySkill.SetEnergySkill(m_Player, m_diZuoEnergy, m_nuclearGun);
        m_isOverCount = false;
        m_amount = 0;
    }

    /// <summary>
    /// The payload is the Skill that hit; a matching ChairId stuns this seat through OnChangeState.
    /// </summary>
    private void OnHited(object obj)
    {
        if (!transform.gameObject.activeInHierarchy)
        {
            return;
        }

        if (obj == null)
        {
            return;
        }

        var skill = obj as Skill;
        if (skill.ChairId == m_Player.ChairId)
        {
            OnChangeState(skill.SkillId);
        }
    }

    /// <summary>
    /// Every hit sets Dizzy, blocks firing, spawns the hit effects and starts RevertState, which
    /// lifts the stun five seconds later.
    /// </summary>
    void OnChangeState(int skillId)
    {
        m_state = PlayerState.Dizzy;
        m_canFire = false;

        OnStateEffect(m_state, skillId);

        if (m_state != PlayerState.None)
        {
            StartCoroutine(RevertState(skillId));
            StopCoroutine("RevertState");
        }
    }

    /// <summary>
    /// Ends a stun at once. m_canFire is set to true inside the try, after the effects are
    /// returned, so if a removal throws, the exception is only logged and firing stays blocked.
    /// </summary>
    public void ClearState()
    {
        m_state = PlayerState.None;
        try
        {
            if (m_effect != null)
            {
                EffectMngr.Instance().RemoveFromList("BossEffectPools", m_effect, 0f);
            }
            if (m_effect2 != null)
            {
                EffectMngr.Instance().RemoveFromList("BossEffectPools", m_effect2, 0f);
            }
            m_canFire = true;
        }
        catch (Exception e)
        {
            Debuger.Log(e);
        }
    }

    /// <summary>
    /// Does the same reset as ClearState after a five-second wait, but without the exception guard.
    /// </summary>
    IEnumerator RevertState(int skillId)
    {
        yield return new WaitForSeconds(5);
        m_state = PlayerState.None;
        if (m_effect != null)
        {
            EffectMngr.Instance().RemoveFromList("BossEffectPools", m_effect, 0f);
        }
        if (m_effect2 != null)
        {
            EffectMngr.Instance().RemoveFromList("BossEffectPools", m_effect2, 0f);
        }
        m_canFire = true;
    }

    void OnStateEffect(PlayerState state, int bossSkillID)
    {
        // States outside None through Burn create no effect.
        if (state < PlayerState.None || state > PlayerState.Burn)
        {
            return;
        }

        // Boss skill id 11 picks PARTICLE_ELECTRIC and any other id picks MRY_SKILL_ONPLAYER, both
        // anchored on m_coin; TOUYUN is then added on this seat's own transform.
        if (bossSkillID == 11)
        {
            m_effect = EffectMngr.Instance().CreateBossEffect(EN_PREFAB_TYPE.PARTICLE_ELECTRIC, PosInScene, m_coin);
        }
        else
        {
            m_effect = EffectMngr.Instance().CreateBossEffect(EN_PREFAB_TYPE.MRY_SKILL_ONPLAYER, PosInScene, m_coin);
        }
        m_effect2 = EffectMngr.Instance().CreateBossEffect(EN_PREFAB_TYPE.TOUYUN, transform.position, transform);
    }

    /// <summary>
    /// Marks this seat's Player as a robot when the boxed chair id matches.
    /// </summary>
    private void OnMountRobot(object obj)
    {
        if (!transform.gameObject.activeInHierarchy)
        {
            return;
        }

        if (obj == null)
        {
            return;
        }

        var chairId = (int)obj;
        if (m_Player.ChairId == chairId)
        {
            m_Player.IsRobot = true;
        }
    }
    /// <summary>
    /// Binds the seat to the Player for chairId and rebuilds its state. isReconnet leaves the gun
    /// rate, the skill helpers and the entrance untouched, while resetRate clears any stun and VIP
    /// effect.
    /// </summary>
    public void InitPlayer(int chairId, bool resetRate = true, bool isReconnet = false, bool isNewEnter = false)
    {
        m_Player = Singleton<GameMgr>.Instance().GetPlayer(chairId);
        // Room 1070 takes the nuclear path. On a fresh entry the gun rate becomes PowerMultiply of
        // the NuclearGunTemplate keyed by (NuclearGunLevel, 1), and the nuclear gun is built here;
        // other rooms hand the gun to GunMgr.
        if (Singleton<GameMgr>.Instance().RoomId == 1070)
        {
            if(!isReconnet)
            {
                m_Player.CurGunRate = TemplateMgr<NuclearGunTemplateMgr, NuclearGunTemplate>.Dic[m_Player.NuclearGunLevel, 1].PowerMultiply;
            }
            CreateNuclearGun();
        }
        else
        {
            MonoSingletonDes<GunMgr>.Instance().SetDefaultGun(m_Player, isReconnet);
        }

        // Auto fire starts on only for the Cptest version type.
        m_autoFire = Define.VERSION_TYPE == VersionType.Cptest;

        m_canFire = true;
        EnergySkill.IsEnergyState = false;
        if (resetRate)
        {
            ClearState();
            ClearVipEffect();
        }
        if (!isReconnet)
        {
            EnergySkill.Reset();
            LockFishSkill.Reset();
        }
        m_PlayerInfo.SetPlayer(m_Player);

        if (m_Player.IsPlayer)
        {
            // Outside regular rooms a saved skill id above 0 resumes as CLICK; otherwise the
            // status becomes NONE. The refresh sent afterwards reaches OnSkill, which returns
            // early outside regular rooms.
            if (!Singleton<GameMgr>.Instance().IsInRegularRooms)
            {
                CurSkill = null;
                if (m_Player.CurSkill.skillId > 0)
                {
                    m_Player.CurSkill.curType = EN_SKILL_STATUS.CLICK;
                }
                else
                {
                    m_Player.CurSkill.curType = EN_SKILL_STATUS.NONE;
                    Singleton<Equipments>.Instance().IsSkilling = false;
                }
                Utils.Notify(UIGameMsgType.UINotify_Refresh_SKill, m_Player.ChairId);
            }
            else
            {
                Singleton<Equipments>.Instance().IsSkilling = false;
            }
        }

        // The entrance runs only on a fresh entry, for new arrivals or IsPlayer seats; IsPlayer
        // seats also have their item cooldowns cleared.
        if (!isReconnet)
        {
            if (isNewEnter || m_Player.IsPlayer)
            {
                StartCoroutine(PlayerAppear());
            }

            if (m_Player.IsPlayer)
            {
                Utils.Notify(UIGameMsgType.UINotify_Clear_Item_CD, null);
            }
        }
    }

    /// <summary>
    /// Titles whose achievement Level is 5 or more get the sit-down tween, an announcement and, one
    /// second later, the VIP animation. Every seat then waits half a second before showing its
    /// mark, which appears only for IsPlayer seats, its bankruptcy state and its glory effect.
    /// </summary>
    IEnumerator PlayerAppear()
    {
        var achieve = TemplateMgr<AchieveTemplateMgr, AchieveTemplate>.Dic[m_Player.Title];
        if (achieve != null && achieve.Level >= 5)
        {
            m_sitDownTween.enabled = true;
            m_sitDownTween.Replay();
            Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_TipNBAchieveCome, achieve.Name);

            yield return new WaitForSeconds(1);
            StartCoroutine("PlayVipAppearAnimation");
        }

        // Stops here when no Player is bound by this point.
        if (m_Player == null)
        {
            yield break;
        }
        if (m_Player.IsPlayer)
        {
            // Announces only for IsPlayer seats, when SBDTitleSatus entry 1 or 2 is true.
            if (Singleton<TitleOnlineQueryMgr>.Instance().SBDTitleSatus[1] ||
                Singleton<TitleOnlineQueryMgr>.Instance().SBDTitleSatus[2])
            {
                Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_TipSBDAchieveCome, null);
            }
        }

        yield return new WaitForSeconds(0.5f);
        ShowPlayerPosition(m_Player.IsPlayer);
        OnChangeMoney(null);
        Singleton<GloryMgr>.Instance().PlayGlory(m_Player.ChairId);
    }

    /// <summary>
    /// Started by name from PlayerAppear. It replaces any earlier VIP effect with a PAOTAIAPPEAR
    /// instance parented to the cannon at z -1, and removes it after 2.8 seconds.
    /// </summary>
    IEnumerator PlayVipAppearAnimation()
    {
        ClearVipEffect();
        m_vipEffectList =
            Instantiate(ResLoadManager<EN_PREFAB_TYPE, Transform>.Create(EN_PREFAB_TYPE.PAOTAIAPPEAR)) as
                Transform;

        m_vipEffectList.parent = m_cannon;
        m_vipEffectList.localPosition = new Vector3(0, 0, -1);
        m_vipEffectList.localScale = Vector3.one;

        // Flips the effect 180 degrees for a seat below centre that is unrotated, or above centre
        // that is turned round. eulerAngles.z lies in 0 to 360, so y -200 with z 0 flips, y 200
        // with z 180 flips, and y 200 with z 0 does not.
        if ((transform.localPosition.y < 0 && Mathf.Abs(transform.localRotation.eulerAngles.z) <= 10) ||
            (transform.localPosition.y > 0 && Mathf.Abs(transform.localRotation.eulerAngles.z) > 170))
        {
            m_vipEffectList.Rotate(new Vector3(0, 0, 180));
        }

        MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_033_ACHIEVMENTSITDOWN);
        m_sitDownTween.PlayReverse();

        yield return new WaitForSeconds(2.8f);
        ClearVipEffect();
    }

    /// <summary>
    /// Nulling the field after destroying makes repeated calls no-ops.
    /// </summary>
    private void ClearVipEffect()
    {
        if (m_vipEffectList != null)
        {
            DestroyObject(m_vipEffectList.gameObject);
            m_vipEffectList = null;
        }
    }

    public void DisableMark()
    {
        ShowPlayerPosition(false);
    }

    /// <summary>
    /// Hiding rewinds the TweenPosition on the mark's Label child, so the next show starts its
    /// motion from the beginning.
    /// </summary>
    public void ShowPlayerPosition(bool isShow)
    {
        if (m_playerMark == null)
        {
            return;
        }
        if (isShow)
        {
            m_playerMark.FindChild("Label").GetComponent<TweenPosition>().enabled = true;
        }
        else
        {
            m_playerMark.FindChild("Label").GetComponent<TweenPosition>().ResetToBeginning();
        }
        m_playerMark.gameObject.SetActive(isShow);
    }

    /// <summary>
    /// The payload is ignored; the bankruptcy marker shows exactly when the bound Player's Money is
    /// 0.
    /// </summary>
    private void OnChangeMoney(object go)
    {
        if(null == m_Player || !gameObject.activeInHierarchy)
        {
            return;
        }
        ShowPlayeBankruptcy(m_Player.Money == 0);
    }

    public void ShowPlayeBankruptcy(bool isShow)
    {
        if (m_isBankruptcy == null)
        {
            return;
        }
        // Showing while already visible returns early so the scale tween is not restarted; hiding
        // rewinds it for the next show.
        if (isShow)
        {
            if(m_isBankruptcy.gameObject.activeInHierarchy == isShow)
            {
                return;
            }
            m_isBankruptcy.GetComponent<TweenScale>().enabled = true;
        }
        else
        {
            m_isBankruptcy.GetComponent<TweenScale>().ResetToBeginning();
        }
        m_isBankruptcy.gameObject.SetActive(isShow);
    }

    /// <summary>
    /// Returns the seat to its unbound state. It stops every coroutine (kick timer, stun revert,
    /// entrance), hides the markers, clears flags and skills, drops the Player and destroys both
    /// guns. Because the catch is empty, an exception in any step silently skips the steps after
    /// it.
    /// </summary>
    void OnDisable()
    {
        try
        {
            StopAllCoroutines();
            ShowPlayerPosition(false);
            ShowPlayeBankruptcy(false);
            m_isOverCount = false;
            m_canFire = true;
            m_autoFire = false;
            m_amount = 0;
            CurSkill = null;
            // Playing forward and then rewinding leaves the sit-down tween at its start before it
            // is disabled.
            m_sitDownTween.PlayForward();
            m_sitDownTween.ResetToBeginning();
            m_sitDownTween.enabled = false;

            if (LockFishSkill != null)
            {
                LockFishSkill.Reset();
            }
            if (EnergySkill != null)
            {
                EnergySkill.Reset();
            }

            if (m_Player != null)
            {
                m_Player = null;
            }
            if (m_gunscript != null)
            {
                DestroyImmediate(m_gunscript.gameObject);
                m_gunscript = null;
            }
            if (m_nuclearGun != null)
            {
                Destroy(m_nuclearGun.gameObject);
                m_nuclearGun = null;
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Fire_Bullet handler for seats whose Player has IsPlayer false: a Bullet from this chair is
    /// fired unless m_isOverCount is set.
    /// </summary>
    private void UpdatePlayer(object o)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        if (o == null)
        {
            return;
        }

        if (m_Player == null)
        {
            return;
        }

        if (m_Player.IsPlayer)
        {
            return;
        }
        if (m_isOverCount)
        {
            return;
        }

        var bullet = o as Bullet;
        if (bullet.ChairId != m_Player.ChairId)
        {
            return;
        }
        // In room 1070 the bullet's Data is BulletTemplate (100, 1) during the energy state or
        // (56, 1) otherwise, and the nuclear gun fires it.
        if (Singleton<GameMgr>.Instance().RoomId == 1070)
        {
            bullet.Data =
                TemplateMgr<BulletTemplateMgr, BulletTemplate>.Dic[
                                                                   (EnergySkill.IsEnergyState ? 100 : 56),
                                                                   1];

            m_nuclearGun.Fire(bullet);
        }
        else
        {
            // In other rooms the bullet carries skill 100 during the energy state, otherwise
            // CurDefaultSkill, and the barrel fires it.
            bullet.Skill = EnergySkill.IsEnergyState ? TemplateMgr<SkillTemplateMgr, SkillTemplate>.Dic[100] : CurDefaultSkill;
            m_gunscript.Fire(bullet);
        }
    }
}
