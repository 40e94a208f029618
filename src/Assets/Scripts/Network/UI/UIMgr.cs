/*
 * A singleton MonoBehaviour that owns the game's UI panels, keeping at most one cached,
 * instantiated GameObject per EN_UI_TYPE. Prefabs are loaded from Resources by the path in
 * UIDefine.uiDic and cloned under the scene's UIRoot. Showing a panel activates that cached
 * instance, and hiding it only deactivates it, so later openings reuse the same object. Awake
 * builds the depth-control ignore list, registers one handler per UI message, and creates a click
 * particle that Update replays on every Fire1 press. Each handler turns an object payload (usually
 * a nullable bool, sometimes a model object or int) into CreateUI, DestoryUI or ShowUI calls, in
 * some cases only after a data request's callback returns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FrameWork;
using SimpleJson;

[AddComponentMenu("Game/UIMgr")]
public class UIMgr : MonoSingleton<UIMgr>
{

    /// <summary>
    /// Maps each UI type to the instance cloned for it. Raw prefabs returned by GetPrefab are never
    /// stored here. An entry can point at a destroyed Unity object, so lookups compare it against
    /// null (Unity's overloaded equality) as well as checking the key.
    /// </summary>
    private Dictionary<EN_UI_TYPE, GameObject> cache = new Dictionary<EN_UI_TYPE, GameObject>();
    /// <summary>
    /// Static cache of the UIRoot transform, shared by all callers of the UIRoot property and
    /// refreshed there when it goes stale.
    /// </summary>
    private static Transform _uiRoot;

    /// <summary>
    /// A single particle instance, moved and replayed for every click rather than spawned per
    /// click.
    /// </summary>
    private ParticleLayer ClickPop;
    /// <summary>
    /// Uses the indexer, so a second add for the same type replaces the stored reference without
    /// touching the old GameObject.
    /// </summary>
    private void MyAdd(EN_UI_TYPE uiType, GameObject go)
    {
        cache[uiType] = go;
    }

    /// <summary>
    /// Only drops the cache entry. The GameObject is neither destroyed nor deactivated, so the next
    /// LoadUI for this type clones a fresh instance while the old one stays in the scene.
    /// </summary>
    public void MyClear(EN_UI_TYPE uiType)
    {
        if (cache.ContainsKey(uiType))
        {
            if (null != cache[uiType])
            {
                cache[uiType] = null;
            }
            cache.Remove(uiType);
        }
    }

    public void MyClearAll()
    {
        // The keys are copied first because MyClear removes entries from cache, and removing while
        // enumerating cache.Keys directly would invalidate the enumerator.
        List<EN_UI_TYPE> list = new List<EN_UI_TYPE>(cache.Keys);
        while (list.Count > 0)
        {
            MyClear(list[0]);
            list.RemoveAt(0);
        }
        cache.Clear();
    }

    /// <summary>
    /// Returns null both when the type was never loaded and when its stored object has since been
    /// destroyed.
    /// </summary>
    public GameObject GetLoad(EN_UI_TYPE uiType)
    {
        if (cache.ContainsKey(uiType) && null != cache[uiType])
        {
            return cache[uiType];
        }
        return null;
    }

    /// <summary>
    /// A live cached instance wins even when isNeedInstantiate is false, so the caller then gets
    /// that instance, not the prefab. On a miss, the prefab is loaded. When instantiating, it is
    /// cloned at local zero under UIRoot and cached, and the clone is returned. A type missing from
    /// UIDefine.uiDic throws from the dictionary lookup. A path that loads nothing leaves go null,
    /// which fails at go.transform when cloning.
    /// </summary>
    public GameObject LoadUI(EN_UI_TYPE uiType, bool isNeedInstantiate = true)
    {
        GameObject go = GetLoad(uiType);
        if (go == null)
        {
            go = Resources.Load<GameObject>(UIDefine.uiDic[uiType]);
            if (isNeedInstantiate)
            {	
				go = Utils.Clone(go.transform,UIRoot,Vector3.zero).gameObject;
                MyAdd(uiType, go);
            }
        }
        return go;
    }

    /// <summary>
    /// Returns the unparented prefab only while no live instance is cached. Otherwise LoadUI hands
    /// back the cached instance.
    /// </summary>
    public GameObject GetPrefab(EN_UI_TYPE uiType)
    {
        return LoadUI(uiType, false);
    }

    public bool IsShow(EN_UI_TYPE uiType)
    {
        // Uses activeInHierarchy, so a panel that is active itself but sits under an inactive
        // parent counts as not shown.
        return cache.ContainsKey(uiType) && null != cache[uiType] && cache[uiType].gameObject.activeInHierarchy;
    }

    /// <summary>
    /// A panel already visible is returned untouched, with no depth-controller call and no
    /// reactivation. A cached but hidden instance is reused as-is, so any state from its last
    /// showing persists unless the caller re-initialises it.
    /// </summary>
    public GameObject CreateUI(EN_UI_TYPE uiType)
    {
        if (IsShow(uiType))
            return cache[uiType];
        GameObject ins = LoadUI(uiType);
        // Types in m_UIDepthControlIgnoreList skip the UIPanelControllor step, because they set
        // their layering by hand as described on that list.
        if(!m_UIDepthControlIgnoreList.Contains(uiType))
            ins.transform.TryGetComponents<UIPanelControllor>();
        ins.SetActive(true);
        return ins;
    }

    /// <summary>
    /// Only deactivates the panel and keeps it cached for reuse. It returns the hidden instance, or
    /// null when there was nothing live to hide.
    /// </summary>
    public GameObject DestoryUI(EN_UI_TYPE uiType)
    {
        if (cache.ContainsKey(uiType) && null != cache[uiType])
        {
            cache[uiType].SetActive(false);
            return cache[uiType];
        }
        return null;
    }

    //销毁所有已经cache的UI   除注册过的UI
    public void DestoryAllUIExcept(params EN_UI_TYPE[] exceptUI)
    {
        // Keys are copied into a list so the iteration works over a stable snapshot of cached
        // types.
        List<EN_UI_TYPE> list = new List<EN_UI_TYPE>(cache.Keys);
        list.ForEach((ui) =>
        {
            // PAOMADENG, UIGM and UISKIP are always kept. Any type passed in exceptUI is also
            // kept, because Array.IndexOf returns -1 only for absent types. With no arguments,
            // exceptUI is empty, so every other cached panel is hidden. Passing MAINVIEW keeps the
            // main view active too.
            if (ui != EN_UI_TYPE.PAOMADENG && ui != EN_UI_TYPE.UIGM && ui != EN_UI_TYPE.UISKIP && System.Array.IndexOf(exceptUI, ui) < 0)
            {
                this.DestoryUI(ui);
            }
        });
    }

    /// <summary>
    /// Single entry point for the bool-payload handlers: true goes through CreateUI, and false only
    /// deactivates the panel through DestoryUI.
    /// </summary>
    public GameObject ShowUI(EN_UI_TYPE uiType, bool isShow)
    {
        if (isShow)
            return CreateUI(uiType);
        return DestoryUI(uiType);
    }

    /// <summary>
    /// Order matters here. The ignore list must exist before any CreateUI call, and handlers
    /// registered in RegistNotify may call CreateUI. CreatePop needs a UIRoot present in the scene.
    /// </summary>
    private void Awake()
    {
        MonoSingleton<UIMgr>._instance = MonoSingleton<UIMgr>.Instance();
        InitUIDepthControlIgnoreList();

        MonoSingleton<UIMgr>._instance.RegistNotify();
        CreatePop();
    }

    /// <summary>
    /// 不被UIPanelControllor自动管理层级的UI列表
    /// 设置方式：将需要手动设置层级的UI加入该列表中
    /// </summary>
    private HashSet<EN_UI_TYPE> m_UIDepthControlIgnoreList;
    /// <summary>
    /// A HashSet gives CreateUI constant-time membership checks and ignores duplicate adds.
    /// </summary>
    private void InitUIDepthControlIgnoreList()
    {
        m_UIDepthControlIgnoreList = new HashSet<EN_UI_TYPE>();
        m_UIDepthControlIgnoreList.Add(EN_UI_TYPE.NORMALPOP);
        m_UIDepthControlIgnoreList.Add(EN_UI_TYPE.UIGM);
        m_UIDepthControlIgnoreList.Add(EN_UI_TYPE.UIGUIDEARROW);
        m_UIDepthControlIgnoreList.Add(EN_UI_TYPE.UIGUIDEPOP);
        m_UIDepthControlIgnoreList.Add(EN_UI_TYPE.UISKIP);
        m_UIDepthControlIgnoreList.Add(EN_UI_TYPE.UIWAITING);
        m_UIDepthControlIgnoreList.Add(EN_UI_TYPE.RECONNECTINGTIP);
        m_UIDepthControlIgnoreList.Add(EN_UI_TYPE.PAOMADENG);
        m_UIDepthControlIgnoreList.Add(EN_UI_TYPE.MAINVIEW);
        m_UIDepthControlIgnoreList.Add(EN_UI_TYPE.GRANDPRIX);
        m_UIDepthControlIgnoreList.Add(EN_UI_TYPE.REGULARROOM);
        m_UIDepthControlIgnoreList.Add(EN_UI_TYPE.BOSSROOM);
        m_UIDepthControlIgnoreList.Add(EN_UI_TYPE.NUCLEARWARROOM);
        m_UIDepthControlIgnoreList.Add(EN_UI_TYPE.TWOBUTTONMAJORPOP);
        m_UIDepthControlIgnoreList.Add(EN_UI_TYPE.TWOBUTTONPOPVIEW);
        m_UIDepthControlIgnoreList.Add(EN_UI_TYPE.TWOBUTTONPOPVIEWINPOP);
        m_UIDepthControlIgnoreList.Add(EN_UI_TYPE.ONEBUTTONPOP);
        m_UIDepthControlIgnoreList.Add(EN_UI_TYPE.HALLBUTTONS);
        m_UIDepthControlIgnoreList.Add(EN_UI_TYPE.UIFISHSPEAK);
        m_UIDepthControlIgnoreList.Add(EN_UI_TYPE.UIPOPBACKGROUND);
        m_UIDepthControlIgnoreList.Add(EN_UI_TYPE.ROOKIEMISSION);
        m_UIDepthControlIgnoreList.Add(EN_UI_TYPE.LILIANCHANGMAXGOLD);
        m_UIDepthControlIgnoreList.Add(EN_UI_TYPE.UIFISHKINGROOMINFO);
        m_UIDepthControlIgnoreList.Add(EN_UI_TYPE.UIFISHPOKERACTION);
    }

    private void CreatePop()
    {
        // Clones the CLICKBUBBLE prefab under UIRoot at local zero, then keeps it hidden until the
        // first click.
        ClickPop = ResLoadManager<EN_PREFAB_TYPE, Transform>.Create(EN_PREFAB_TYPE.CLICKBUBBLE).Clone<ParticleLayer>(UIRoot, Vector3.zero);
        ClickPop.SetActive(false);
    }

    #region
    /// <summary>
    /// On each Fire1 press, the particle is recreated if it has been destroyed, shown, moved to the
    /// pointer and replayed.
    /// </summary>
    void Update()
    {
        if (Input.GetButtonDown("Fire1"))
        {
            if (ClickPop == null)
                CreatePop();
            ClickPop.SetActive(true);
            Vector3 posVec = new Vector3();
            // Define.IsMovePlateform selects the first touch on mobile builds and the first mouse
            // button otherwise, as a screen-space position.
            posVec = Define.IsMovePlateform ? UICamera.GetTouch(0).pos : UICamera.GetMouse(0).pos;
            // UICamera.currentCamera converts the screen position into world space so the particle
            // lands under the pointer.
            ClickPop.transform.position = UICamera.currentCamera.ScreenToWorldPoint(posVec);

            ClickPop.Replay();
        }
    }



    Vector3 clickVec;
    #endregion

    /// <summary>
    /// Static, so it works before or without the singleton instance.
    /// </summary>
    public static Transform UIRoot
    {
        get
        {
            // The cached transform is looked up again when it is gone or its own GameObject is
            // inactive (activeSelf, not activeInHierarchy). If the scene has no UIRoot,
            // FindObjectOfType yields null and reading .transform throws.
            if (null == _uiRoot || !_uiRoot.gameObject.activeSelf)
            {
                _uiRoot = UnityEngine.Object.FindObjectOfType<UIRoot>().transform;
            }
            return _uiRoot;
        }
    }
    /// <summary>
    /// Ui模块注册
    /// </summary>
    void RegistNotify()
    {
        // Every handler below takes a single object payload. For most "Switch" messages a missing
        // payload means hide, but several handlers treat null as show instead, so each handler's
        // null rule must be checked before sending null.
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Open_Url, this, OnOpenUrl);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Waitting_For_Sevr, this, OnLoadingWait);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Waitting, this, OnWaiting);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Recharge_Waitting, this, OnRechargeWaiting);

        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Mission_View, this, OnMissionView);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Open_PlayerInfo_View, this, OpenPlayerInfoView);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Open_RegularRoom, this, OnOpenRegular);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Open_BossRoom, this, OnOpenBoss);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Open_GrandPrixRoomView, this, OpenGrandPrix);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Open_BossRoomList, this, OpenBossRoomList);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Open_NuclearWarRoom, this, OnOpenNuclearWar);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Open_PrizeRoom, this, OpenAwardRoomList);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Close_RegularRoom, this, OnCloseRegular);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Close_BossRoom, this, OnCloseBoss);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Close_BossRoomList, this, OnCloseBossList);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Close_PrizeRoomList, this, OnClosePrizeRoomList);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Open_RechargeView, this, OnOpenRechargeView);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Close_RechargeView, this, OnCloseRechargeView);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Switch_EmailView, this, OnSwitchEmailView);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Open_RegularRoomList, this, OpenRegularList);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Close_RegularRoomList, this, CloseRegularList);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Open_MaintainTime, this, OpenMaintainTime);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Close_MaintainTime, this, CloseMaintainTime);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_VIP_LevelUp, this, playVipAnimation);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Change_level, this, playLevelAnimation);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_MatchStart, this, OnTipMatchStart);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Switch_ShareView, this, SwitchShare);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Switch_InviteFriendsView, this, SwitchInviteFriends);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Switch_ScreentView, this, SwitchScreent);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Close_PrizeRoom, this, OnClosePrizeRoom);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_OPen_Avtivity_View, this, OnActivity);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Show_Recharge_Guide, this, OnSwitchChargeView);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_InviteFriendsHomePage_Success, this, OnHomePageSuccess);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Equipment_View, this, OnEquipmentView);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Open_Donate_View, this, OnOpenDonate);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Close_Donate_View, this, OnCloseDonate);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Room_Quickstart, this, OnQuickstartRoom);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Open_ExchangeView, this, OnOpenExchangeView);

        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_TipNewAchieve, this, OnTipNewAchieve);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_TipNBAchieveCome, this, OnTipNBAchieveCome);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_TipSBDAchieveCome, this, OnTipSBDAchieveCome);

        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Display_RoomLabTip, this, OnShowRoomLab);

        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_LuckyPacketView_Toggle, this, OnPacketViewToggle);

        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Net_Tip, this, OnConnectResult);

        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotigy_Open_Tomorrow_View, this, OnOpenTomorrow);

        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotigy_Open_MonthCard_View, this, OnOpenMonthCard);

        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Popup_Login_View, this, PopupLoginView);

        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_PrizeRoom_JumpAnother_Tip, this, OnJumpAnotherTip);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotigy_Open_Forge_View, this, OnOpenForge);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Close_Forge_View, this, OnCloseForgeView);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Switch_RookiePackage, this, SwitchRookiePackage);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Switch_RookiePackageSuspend, this, SwitchRookiePackageSuspend);

        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Open_TurnTable_View, this, OnOpenTurnTable);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Close_TurnTable_View, this, OnCloseTurnTable);

        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Open_RageSkill_View, this, OnOpenRageSkill);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Close_RageSkill_View, this, OnCloseRageSkill);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Open_RagePaoTaiSelect_View, this, OpenRagePaoTaiSelect);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Close_RagePaoTaiSelect_View, this, CloseRagePaoTaiSelect);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Open_RageGuide,this,OpenRageGuide);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Close_RageGuide,this,CloseRageGuide);

        Utils.Register(UIGameMsgType.UINotify_GetAchievementList_Success, this, OnGetAchievementListSuccess);
        
        Utils.Register(UIGameMsgType.UINotify_Swich_PuzzleUI, this, OnSwitchPuzzleUI);
        Utils.Register(UIGameMsgType.UINotify_Switch_PuzzleExchange, this, OnSwitchPuzzleExchangeUI);
        Utils.Register(UIGameMsgType.UINotify_Switch_TomorrowGiftAction, this, SwitchTomorrowGiftAction);

        Utils.Register(UIGameMsgType.UINotify_Open_EmailTextView, this, OpenEmailTextView);

        Utils.Register(UIGameMsgType.UINotify_Switch_InviteRoomCreate, this, OnOpenInviteRoomCreate);

        Utils.Register(UIGameMsgType.UINotify_Switch_UserFeedback, this, SwitchUserFeedback);

        //公会
        Utils.Register(UIGameMsgType.UINotify_Switch_GuildEntry, this, SwitchGuildEntry);
        Utils.Register(UIGameMsgType.UINotify_Switch_GuildHall, this, SwitchGuildHall);
        Utils.Register(UIGameMsgType.UINotify_Switch_GuildMembers, this, SwitchGuildMembers);
        Utils.Register(UIGameMsgType.UINotify_Switch_GuildSetting, this, SwitchGuildSetting);
        Utils.Register(UIGameMsgType.UINotify_Switch_GuildUpgrade, this, SwitchGuildUpgrade);
        Utils.Register(UIGameMsgType.UINotify_Switch_GuildAgreeList, this, SwitchGuildAgreeList);
        Utils.Register(UIGameMsgType.UINotify_Switch_GuildRedPacket, this, SwitchGuildRedPacket);
        Utils.Register(UIGameMsgType.UINotify_Switch_GuildPromotion, this, SwitchGuildPromotion);
        Utils.Register(UIGameMsgType.UINotify_Switch_GuildModifyName, this, SwitchGuildModifyName);
        Utils.Register(UIGameMsgType.UINotify_Switch_GuildExchange, this, SwitchGuildExchange);
        Utils.Register(UIGameMsgType.UINotify_Switch_GuildMission, this, SwitchGuildMission);

        Utils.Register(UIGameMsgType.UINotify_Switch_FishKingRanking, this, SwitchFishKingRanking);
        Utils.Register(UIGameMsgType.UINotify_Switch_NuclearRaceRank, this, SwitchUINuclearRaceRank);
        Utils.Register(UIGameMsgType.UINotify_Switch_NuclearRaceEntry, this, SwitchUINuclearRaceEntry);
        Utils.Register(UIGameMsgType.UINotify_Switch_NuclearRaceAward, this, SwitchNuclearRaceAward);
        Utils.Register(UIGameMsgType.UINotify_Switch_NuclearRaceSettle, this, SwitchNuclearRaceSettle);
        Utils.Register(UIGameMsgType.UINotify_Switch_NuclearCompose, this, SwitchNuclearCompose);
        Utils.Register(UIGameMsgType.UINotify_Switch_NuclearWarUpdate, this, SwitchNuclearWarUpdate);
        Utils.Register(UIGameMsgType.UINotify_Switch_NuclearWarConvert, this, SwitchNuclearWarConvert);
        Utils.Register(UIGameMsgType.UINotify_Switch_FifteenFreeCost, this, SwitchFifteenFreeCost);
        Utils.Register(UIGameMsgType.UINotify_Switch_LimitEnergy, this, SwitchLimitEnergy);
    }

    /// <summary>
    /// Payload presence, not its value, drives the limited-energy panel. Any non-null payload, even
    /// false, requests the energy message and shows UILIMITEDENERGY in the callback, but only if
    /// the request succeeded with a message. UIFIFTEENCOST separately follows the bool value. For
    /// example, false requests the limited-energy data while hiding the fifteen-cost panel.
    /// </summary>
    void SwitchFifteenFreeCost(object obj)
    {
        if(obj != null)
        {
            NuclearWarMgr.Instance().GetLimitEnergyMes((bool IsSucc, LimitEnergyMessage _LimitEnergyMessge) =>
            {
                if (IsSucc == true && _LimitEnergyMessge != null)
                {
                    CreateUI(EN_UI_TYPE.UILIMITEDENERGY).GetComponent<UILimitedEnergy>().InitView(_LimitEnergyMessge);
                }
            }, 0);
            
        }
        else
        {
            DestoryUI(EN_UI_TYPE.UILIMITEDENERGY);
        }
        ShowUI(EN_UI_TYPE.UIFIFTEENCOST,(obj==null?false:(bool)obj));
    }

    /// <summary>
    /// Same presence rule as SwitchFifteenFreeCost: non-null requests the data and shows the panel
    /// on success; null hides it.
    /// </summary>
    void SwitchLimitEnergy(object obj)
    {
        if (obj != null)
        {
            NuclearWarMgr.Instance().GetLimitEnergyMes((bool IsSucc, LimitEnergyMessage _LimitEnergyMessge) =>
            {
                if (IsSucc == true && _LimitEnergyMessge != null)
                {
                    CreateUI(EN_UI_TYPE.UILIMITEDENERGY).GetComponent<UILimitedEnergy>().InitView(_LimitEnergyMessge);
                }
            }, 0);
        }
        else
        {
            DestoryUI(EN_UI_TYPE.UILIMITEDENERGY);
        }
    }

    /// <summary>
    /// In these simple switches, a null payload means hide, and any other payload must be a boxed
    /// bool or the cast throws.
    /// </summary>
    void SwitchNuclearWarUpdate(object obj)
    {
        ShowUI(EN_UI_TYPE.UINUCLEARBATTERYUPDATE, obj == null ? false : (bool)obj);
    }

    void SwitchNuclearWarConvert(object obj)
    {
        ShowUI(EN_UI_TYPE.UINUCLEARENERGYCONVERT, obj == null ? false : (bool)obj);
    }

    void SwitchNuclearCompose(object obj)
    {
        ShowUI(EN_UI_TYPE.UINUCLEARCOMPOSE, obj == null ? false : (bool)obj);
    }

    /// <summary>
    /// The payload must be the MatchRoomSettleAccount used to fill the settle view. Null hides it.
    /// </summary>
    void SwitchNuclearRaceSettle(object obj)
    {
        if (obj != null)
        {
            UINuclearRaceSettle settle = CreateUI(EN_UI_TYPE.UINUCLEARRACESETTLE).GetComponent<UINuclearRaceSettle>();
            settle.InitView((MatchRoomSettleAccount)obj);
        }
        else
        {
            DestoryUI(EN_UI_TYPE.UINUCLEARRACESETTLE);
        }
    }
    
    void SwitchNuclearRaceAward(object obj)
    {
        ShowUI(EN_UI_TYPE.UINUCLEARRACEAWARD, obj == null ? false : (bool)obj);
    }

    void SwitchUINuclearRaceEntry(object obj)
    {
        ShowUI(EN_UI_TYPE.UINUCLEARRACEENTRY, obj == null ? false : (bool)obj);
    }

    void SwitchUINuclearRaceRank(object obj)
    {
        ShowUI(EN_UI_TYPE.UINUCLEARRACERANK, obj == null ? false : (bool)obj);
    }

    void SwitchFishKingRanking(object obj)
    {
        ShowUI(EN_UI_TYPE.UIFISHKINGRANKING, obj == null ? false : (bool)obj);
    }

    /// <summary>
    /// Null means open here. A locked guild puzzle shows a tip and stops. Otherwise the same
    /// payload goes to OnSwitchPuzzleUI, so its level check and data fetch also apply.
    /// </summary>
    void SwitchGuildExchange(object obj)
    {
        bool enable = obj == null ? true : (bool)obj;
        if (enable && GuildMgr.Instance().SelfGuildInfo.IsPuzzleLocked)
        {
            UIPopsMgr.Instance().CreateNormalPop("POPS_GUILD_PUZZLE_ISLOCKED");
            return;
        }
        OnSwitchPuzzleUI(obj);
    }

    void SwitchGuildPromotion(object obj)
    {
        ShowUI(EN_UI_TYPE.UIGUILDPROMOTION, obj==null?false:(bool)obj);
    }

    void SwitchGuildRedPacket(object obj)
    {
        ShowUI(EN_UI_TYPE.UIGUILDREDPACKET, obj == null ? false : (bool)obj);
    }

    void SwitchGuildAgreeList(object obj)
    {
        ShowUI(EN_UI_TYPE.UIGUILDAGREELIST, obj == null ? false : (bool)obj);
    }

    void SwitchGuildUpgrade(object obj)
    {
        ShowUI(EN_UI_TYPE.UIGUILDUPGRADE, obj==null?false:(bool)obj);
    }

    /// <summary>
    /// Any non-null payload, including false, opens this panel. Only null closes it. The same holds
    /// for the modify-name and mission switches below.
    /// </summary>
    void SwitchGuildSetting(object obj)
    {
        if (obj != null)
        {
            CreateUI(EN_UI_TYPE.UIGUILDSETTING);
        }
        else
        {
            DestoryUI(EN_UI_TYPE.UIGUILDSETTING);
        }
    }

    void SwitchGuildModifyName(object obj)
    {
        if (obj != null)
        {
            CreateUI(EN_UI_TYPE.UIGUILDMODIFYNAME);
        }
        else
        {
            DestoryUI(EN_UI_TYPE.UIGUILDMODIFYNAME);
        }
    }

    void SwitchGuildMission(object obj)
    {
        if (obj != null)
        {
            CreateUI(EN_UI_TYPE.UIGUILDMISSION);
        }
        else
        {
            DestoryUI(EN_UI_TYPE.UIGUILDMISSION);
        }
    }

    void SwitchGuildEntry(object obj)
    {
        // Null is treated as close. Opening always resets the entry view to its APPLY page, even
        // when the instance was already shown.
        bool showing = obj == null ? false : (bool)obj;
        if (showing)
        {
            UIGuildEntry entry = CreateUI(EN_UI_TYPE.UIGUILDENTRY).GetComponent<UIGuildEntry>();
            entry.SetPage(UIGuildEntry.PageType.APPLY);
        }
        else
        {
            DestoryUI(EN_UI_TYPE.UIGUILDENTRY);
        }
    }

    void SwitchGuildHall(object obj)
    {
        ShowUI(EN_UI_TYPE.UIGUILDHALL, obj == null ? false : (bool)obj);
    }

    void SwitchGuildMembers(object obj)
    {
        ShowUI(EN_UI_TYPE.UIGUILDMEMBERS, obj == null ? false : (bool)obj);
    }

    void SwitchUserFeedback(object obj)
    {
        // Shares the UIEMAILTEXTVIEW instance with OpenEmailTextView, so either path shows or
        // hides the same object.
        ShowUI(EN_UI_TYPE.UIEMAILTEXTVIEW, obj == null ? false:(bool)obj);
    }

    //打开带区分的EmailTextView-意见反馈
    void OpenEmailTextView(object obj)
    {
        // The payload must be a boxed int template id. Null or another type fails at the unboxing
        // cast.
        CreateUI(EN_UI_TYPE.UIEMAILTEXTVIEW).GetComponent<UIEmailTextView>().ExchangeTemplateFromServ((int)obj);
    }

    void OnSwitchPuzzleUI(object obj)
    {
        // Null means open. Players below level 5 get a tip instead: level 4 is refused and level 5
        // passes. The panel is created only in the callback after PuzzleMgr.GetInfo completes.
        bool enable = obj == null ? true : (bool)obj;
        if (enable)
        {
            if (GameMgr.Instance().Self.Level < 5)
            {
                UIPopsMgr.Instance().CreateNormalPop("TEXT_PUZZLE_TIPS001");
                return;
            }
            PuzzleMgr.Instance().GetInfo(() =>
                {
                    CreateUI(EN_UI_TYPE.UIPUZZLE);
               });
        }
        else
        {
            DestoryUI(EN_UI_TYPE.UIPUZZLE);
        }
    }

    void OnSwitchPuzzleExchangeUI(object obj)
    {
        if (obj != null)
        {
            CreateUI(EN_UI_TYPE.UIPUZZLEEXCHANGE);
        }
        else
        {
            DestoryUI(EN_UI_TYPE.UIPUZZLEEXCHANGE);
        }
    }

    void OnGetAchievementListSuccess(object obj)
    {
        // Ignored while the manager's GameObject is inactive in the hierarchy. A false payload is
        // ignored too, and it must be a boxed bool.
        if (!gameObject.activeInHierarchy) return;

        if (!(bool)obj) return;

        MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.ACHIEVEVIEW);
        // After the view is shown, the server is told achievements were seen, but only when there
        // are new ones.
        if (AchieveMgr.Instance().newAchieveNum() > 0)
        {
            MonoSingleton<NetMgr>.Instance().RequestAchievePlayed();
        }
    }

    void OnOpenUrl(object obj)
    {
        if (!gameObject.activeInHierarchy)return;

        // The payload is the URL string. WEBVIEW is one cached instance shared with OnActivity and
        // OnOpenExchangeView, so each Init repurposes the same view.
        CreateUI(EN_UI_TYPE.WEBVIEW).GetComponent<UIWebView>().Init(PageType.normalurl,(string)obj);
    }

    void OnJumpAnotherTip(object obj)
    {
        // The key serves both as the popup's text key and as the selector for what the confirm
        // callback does. Keys not listed in the switch show the popup with no follow-up action.
        string key = (string)obj;
        PopObj pop = new PopObj();
        pop.Type = FrameWork.PopType.Button2PopView;
        pop.TextKey = key;
        pop.CallBack = delegate(object o)
        {
            switch (key)
            {
                case "LEVEL_LIMIT":
                    // LEVEL_LIMIT returns to the main hall, closes the prize room list, then
                    // requests entry to a regular room. ADMISSION_LIMIT runs the same steps except
                    // the room entry.
                    Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Do_MainView_Tweeen, false);
                    MonoSingleton<NetMgr>.Instance().RequestBackToMain();
                    Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Close_PrizeRoomList, null);
                    MonoSingleton<NetMgr>.Instance().RequestEnterRoom(FrameWork.GameType.Regular_Room, null);
                    break;
                case "GOLD_LIMIT":
                    // The CHARGE_TYPE value is boxed as the payload, and OnOpenRechargeView
                    // converts it to int with Convert.ToInt32.
                    Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Open_RechargeView, CHARGE_TYPE.Gold);
                    break;
                case "DIAMOND_LIMIT":
                    Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Open_RechargeView, CHARGE_TYPE.Diamod);
                    break;
                case "VIP_LEVEL_LIMIT":
                    Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Open_RechargeView, CHARGE_TYPE.Vip);
                    break;
                case "ADMISSION_LIMIT":     // 入场券不足
                    Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Do_MainView_Tweeen, false);
                    MonoSingleton<NetMgr>.Instance().RequestBackToMain();
                    Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Close_PrizeRoomList, null);
                    break;
            }
        };
        Singleton<UIPopsMgr>.Instance().CreatePop(pop);
    }

    void OnCloseForgeView(object obj)
    {
        DestoryUI(EN_UI_TYPE.FORGEVIEW);
    }

    void OnPacketViewToggle(object obj)
    {
        // Null or false hides. True first fetches the packet list, and the panel opens in the
        // callback only when the list is non-empty.
        if (obj == null)
        {
            DestoryUI(EN_UI_TYPE.LUCKYPACKET);
            return;
        }
        if ((bool)obj == true)
        {
            LuckyPaketMgr.Instance().RequirPacketsList((args) =>
            {
                // The "as" cast means a first argument of another type is treated like an empty
                // list: a "NoActicity" tip is shown and the panel is hidden.
                Dictionary<uint, LuckyPacket> packDic = args[0] as Dictionary<uint, LuckyPacket>;
                if (packDic == null || packDic.Count <= 0)
                {
                    UIPopsMgr.Instance().CreateNormalPop("NoActicity");
                    DestoryUI(EN_UI_TYPE.LUCKYPACKET);
                }
                else
                {
                    CreateUI(EN_UI_TYPE.LUCKYPACKET).GetComponent<UILuckyPacketVIew>().InitView(packDic);
                }
            });
        }
        else
        {
            DestoryUI(EN_UI_TYPE.LUCKYPACKET);
        }
    }

    void OnShowRoomLab(object obj)
    {
        // Null means show. Showing happens only while GameMgr reports a game in progress;
        // otherwise the request is silently dropped.
        bool show = obj==null?true:(bool)obj;
        if (show)
        {
            if(Singleton<GameMgr>.Instance().IsPlaying)
                CreateUI(EN_UI_TYPE.LILIANCHANGMAXGOLD);
        }else
        {
            DestoryUI(EN_UI_TYPE.LILIANCHANGMAXGOLD);
        }
    }

    void OnMissionView(object obj)
    {
        // Unlike most switches, a null payload is ignored here rather than treated as hide. False
        // hides. True fetches the mission list for the current Uid and builds the view from the
        // callback's arguments.
        if (obj == null) return;

        if (!(bool)obj)
        {
            ShowUI(EN_UI_TYPE.MISSION, false);
        }
        if ((bool)obj == true)
        {
            MissionMgr.Instance().GetMissionList(MonoSingleton<Main>.Instance().Uid, (args) =>
            {
                CreateUI(EN_UI_TYPE.MISSION).GetComponent<UIMissionView>().InitView(args);
            });
        }
    }

    void OnOpenDonate(object obj)
    {
        // The payload must be the Item to display. OnCloseDonate below also ignores null, so its
        // caller must send a non-null payload to close.
        if (obj == null)
            return;
        Item item = (Item)obj;
        CreateUI(EN_UI_TYPE.DONATEVIEW).GetComponent<UIDonateView>().ShowItem(item);
    }

    void OnCloseDonate(object obj)
    {
        if (obj == null)
            return;
        DestoryUI(EN_UI_TYPE.DONATEVIEW);
    }
    void OnTipNewAchieve(object obj)
    {
        Singleton<UIPopsMgr>.Instance().CreateNewAchieveTip((int)obj);
    }

    void OnTipNBAchieveCome(object obj)
    {
        // The payload is turned into a string, so null throws here.
        string data = obj.ToString();
        // Clones a separate copy outside the cache each time, so several can exist at once and
        // UIMgr never hides them. If an NBACHIEVECOME instance is cached, GetPrefab returns that
        // instance and the copy is cloned from it.
        Transform inst = (UnityEngine.Object.Instantiate(GetPrefab(EN_UI_TYPE.NBACHIEVECOME), Vector3.zero, Quaternion.identity) as GameObject).transform;
        // Setting the parent after Instantiate keeps the world transform, so scale and local
        // position are reset just after: scale one, and 260 units above the root centre.
        inst.parent = UIRoot;
        inst.localScale = Vector3.one;
        inst.localPosition = new Vector3(0, 260, 0);
        inst.name = "NBAchieveCome";
        inst.GetComponent<UINBAchieveComeView>().InitView(data);
    }

    void OnTipSBDAchieveCome(object obj)
    {
        // Unlike the NB tip, this uses the single cached instance, placed 50 units above centre.
        // The payload must be a JsonObject.
        Transform inst = CreateUI(EN_UI_TYPE.SBDACHIEVECOME).transform;
        inst.parent = UIRoot;
        inst.localScale = Vector3.one;
        inst.localPosition = new Vector3(0, 50, 0);
        inst.name = "SBDAchieveCome";
        inst.GetComponent<UISBDAchieveCome>().InitView((JsonObject)obj);
    }

    void OnEquipmentView(object obj)
    {
        // Null means open. The view is created in the callback after the equipment list has been
        // fetched.
        bool isOpen = obj == null ? true : (bool)obj;
        if (isOpen)
        {
            Singleton<Equipments>.Instance().GetEquipmengList(() =>
                CreateUI(EN_UI_TYPE.EQUIPMENTVIEW)
                );
        }
        else 
        {
            DestoryUI(EN_UI_TYPE.EQUIPMENTVIEW);
        }
    }

    void OnHomePageSuccess(object obj)
    {
        if (!gameObject.activeInHierarchy)return;

        // Re-broadcasts as a request to show the invite-friends view, which SwitchInviteFriends
        // handles.
        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Switch_InviteFriendsView,true);
    }

    void OnActivity(object obj)
    {
        // While OpenAppraisal is on, both show and hide requests are ignored.
        if (VersionSwitch.Instance().OpenAppraisal) return;
        bool show = obj == null ? true : (bool)obj;
        if (show)
        {
            PageType type = PageType.active;
            CreateUI(EN_UI_TYPE.WEBVIEW).GetComponent<UIWebView>().Init(type, string.Empty);
        }
        else
        {
            DestoryUI(EN_UI_TYPE.WEBVIEW);
        }
    }

	void OnSwitchChargeView(object obj)
	{
		// Null means show. VIP state is checked before the guide is shown; hiding skips the check.
		bool show = obj == null ? true : (bool)obj;
		if (show) {
			MonoSingleton<RechargeCommonApi>.Instance().CheckVip();
		}
        ShowUI(EN_UI_TYPE.UIRECHARGEGUIDE, show);
	}

    void SwitchScreent(object obj)
    {
        // In the screenshot-share, share and invite-friends switches, null means show.
        bool screent = obj == null ? true : (bool)obj;
        ShowUI(EN_UI_TYPE.SCREENTSHARE, screent);
    }
    void SwitchShare(object obj)
    {
        bool share = obj == null ? true : (bool)obj;
        ShowUI(EN_UI_TYPE.SHAREVIEW, share);
    }

    void SwitchInviteFriends(object obj)
    {
        bool share = obj == null ? true : (bool)obj;
        ShowUI(EN_UI_TYPE.INVITEFRIENDS, share);
    }

    /// <summary>
    /// 奖金场“即将开始”tip框出现
    /// </summary>
    /// <param name="obj"></param>
    void OnTipMatchStart(object obj)
    {
        // Ignored while the manager is inactive in the hierarchy. The payload must be the
        // PrizeRoom whose id and name fill the tip.
        if (!gameObject.activeInHierarchy)return;
        PrizeRoom prizeRoom = (PrizeRoom)obj;
        MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.MATCHSTARTTIP).GetComponent<UITipMatchStart>().InitMsg(prizeRoom.RoomID, prizeRoom.RoomName);
    }

    /// <summary>
    /// 等级升级动画
    /// </summary>
    /// <param name="obj"></param>
    void playLevelAnimation(object obj)
    {
        // The payload only gates the animation, with null meaning play. The level shown is read
        // from GameMgr.Self when the message arrives. playVipAnimation below does the same with
        // the VIP level.
        bool show = obj == null ? true : (bool)obj;
        if(!show)return;

        UIPopsMgr.Instance().CreateUpGradeAnimation(GRADEUP_TYPE.level, GameMgr.Instance().Self.Level);
    }
    /// <summary>
    /// VIP等级升级动画
    /// </summary>
    /// <param name="obj"></param>
    void playVipAnimation(object obj)
    {
        bool show = obj == null ? true : (bool)obj;
        if (!show) return;

        UIPopsMgr.Instance().CreateUpGradeAnimation(GRADEUP_TYPE.vipLevel, GameMgr.Instance().Self.VIP);
    }

    void CloseRegularList(object obj)
    {
        // The regular room list is managed only in the HALL scene. Requests in other scenes are
        // dropped, and opening also starts the main view tween.
        if (Singleton<GameMgr>.Instance().CurScene != FrameWork.EN_SCENE_TYPE.HALL) return;
        DestoryUI(EN_UI_TYPE.REGULARROOMLIST);
    }
    void OpenRegularList(object obj)
    {
        if (Singleton<GameMgr>.Instance().CurScene != FrameWork.EN_SCENE_TYPE.HALL) return;
        CreateUI(EN_UI_TYPE.REGULARROOMLIST);
        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Do_MainView_Tweeen, true);
    }

    void OnOpenTurnTable(object obj)
    {
        // The turntable open and close handlers ignore the payload entirely.
        CreateUI(EN_UI_TYPE.UITURNTABLE);
    }
    void OnCloseTurnTable(object obj)
    {
        DestoryUI(EN_UI_TYPE.UITURNTABLE);
    }

    void OnOpenRageSkill(object obj)
    {
        // The raw payload is handed unchanged to UIRageSkill.Init.
        CreateUI(EN_UI_TYPE.UIRAGESKILL).GetComponent<UIRageSkill>().Init(obj);
    }
    void OnCloseRageSkill(object obj)
    {
        DestoryUI(EN_UI_TYPE.UIRAGESKILL);
    }

    /// <summary>
    /// 打开怒气炮台选择面板
    /// </summary>
	void OpenRagePaoTaiSelect(object obj)
	{
        // The payload must be a boxed Vector3 world position. Null places the selector at the
        // world origin.
        UnityEngine.Vector3 worldPos = obj == null ? UnityEngine.Vector3.zero : (UnityEngine.Vector3)obj;
        CreateUI(EN_UI_TYPE.UIRAGEPAOTAISELECT).GetComponent<UIRagePaoTaiSelect>().Init(worldPos);
	}
    /// <summary>
    /// 关闭怒气炮台选择框
    /// </summary>
	void CloseRagePaoTaiSelect(object obj)
	{
		DestoryUI(EN_UI_TYPE.UIRAGEPAOTAISELECT);
	}

    /// <summary>
    /// 打开新手指引面板
    /// </summary>
	void OpenRageGuide(object obj)
	{
        // Creation is queued through UIPopBase.AddAction, not run immediately. The payload is
        // captured by the closure and cast to JsonObject only when the action runs.
        UIPopBase.AddAction(()=> 
            {
                CreateUI(EN_UI_TYPE.UIRAGEGUID).GetComponent<UIRageGuid>().Init((JsonObject)obj);
        });
	}
    /// <summary>
    /// 关闭新手指引面板
    /// </summary>
    void CloseRageGuide(object obj)
	{
		DestoryUI(EN_UI_TYPE.UIRAGEGUID);
	}

    /// <summary>
    /// 打开停服通知面板
    /// </summary>
    /// <param name="obj"></param>
    void OpenMaintainTime(object obj)
    {
        // The maintenance notice handlers ignore the payload.
        CreateUI(EN_UI_TYPE.UIMAINTAINTIME);
    }
    /// <summary>
    /// 关闭停服通知面板
    /// </summary>
    void CloseMaintainTime(object obj)
    {
        DestoryUI(EN_UI_TYPE.UIMAINTAINTIME);
    }

    void OnSwitchEmailView(object obj)
    {
        // Null means show.
        bool share = obj == null ? true : (bool)obj;
        ShowUI(EN_UI_TYPE.UIEMAILVIEW, share);
    }

    void OnOpenRechargeView(object obj)
    {
        // Null is ignored. Any payload Convert.ToInt32 accepts works, including boxed CHARGE_TYPE
        // values, so the recharge view receives the numeric value.
        if(obj == null)return;

        MonoSingleton<RechargeCommonApi>.Instance().CheckVip();

        int type = System.Convert.ToInt32(obj);
        CreateUI(EN_UI_TYPE.RECHARGEVIEW).GetComponent<UIRechargeView>().OpenRechagre(type);
    }

    void OnCloseRechargeView(object obj)
    {
        DestoryUI(EN_UI_TYPE.RECHARGEVIEW);
    }

    void OnCloseBossList(object obj)
    {
        // Hall scene only. The main view is re-shown before the boss list is hidden, so the hall
        // is never left without it.
        if (Singleton<GameMgr>.Instance().CurScene != FrameWork.EN_SCENE_TYPE.HALL) return;
        CreateUI(EN_UI_TYPE.MAINVIEW);
        DestoryUI(EN_UI_TYPE.BOSSSELECTROOM);
    }
    void OnClosePrizeRoomList(object obj)
    {
        // Hall scene only. The main view is re-shown before the prize room list is hidden.
        if (Singleton<GameMgr>.Instance().CurScene != FrameWork.EN_SCENE_TYPE.HALL) return;
        CreateUI(EN_UI_TYPE.MAINVIEW);
        DestoryUI(EN_UI_TYPE.AWARDSELECTROOM);
    }
    void OnCloseBoss(object obj)
    {
        // Fishing scene only. It hides the boss room together with the shared HALLBUTTONS panel
        // and the boss end view.
        if (Singleton<GameMgr>.Instance().CurScene != FrameWork.EN_SCENE_TYPE.FISHING)
            return;
        DestoryUI(EN_UI_TYPE.BOSSROOM);
        DestoryUI(EN_UI_TYPE.HALLBUTTONS);
        DestoryUI(EN_UI_TYPE.UIBOSSROOMENDVIEW);

    }
    void OnCloseRegular(object obj)
    {
        // Fishing scene only. HALLBUTTONS is shared by every room type, and each close handler
        // hides it.
        if (Singleton<GameMgr>.Instance().CurScene != FrameWork.EN_SCENE_TYPE.FISHING) return;
        DestoryUI(EN_UI_TYPE.HALLBUTTONS);
		DestoryUI(EN_UI_TYPE.REGULARROOM);
    }
    void OnOpenRegular(object obj)
    {
        // Fishing scene only. The bool payload (null as false) is passed to EnterRoom, the shared
        // HALLBUTTONS is shown, and the fish pool is enabled. OpenGrandPrix, OnOpenBoss and
        // OnOpenNuclearWar follow the same sequence.
        if (Singleton<GameMgr>.Instance().CurScene != FrameWork.EN_SCENE_TYPE.FISHING) return;
        bool d = obj == null ? false : (bool)obj;
        CreateUI(EN_UI_TYPE.REGULARROOM).GetComponent<UIRegularRoom>().EnterRoom(d);
        CreateUI(EN_UI_TYPE.HALLBUTTONS);
        FishPoolMngr.Instance().enabled = true;
    }
	void OpenBossRoomList(object obj)
	{
		// Hall scene only. It shows the main view and boss room selector, then starts the main
		// view tween.
		if (Singleton<GameMgr>.Instance().CurScene != FrameWork.EN_SCENE_TYPE.HALL) return;
        CreateUI(EN_UI_TYPE.MAINVIEW);   
		CreateUI(EN_UI_TYPE.BOSSSELECTROOM);
        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Do_MainView_Tweeen, true);
	}

	void OnClosePrizeRoom(object obj)
	{
		if (Singleton<GameMgr>.Instance().CurScene != FrameWork.EN_SCENE_TYPE.FISHING)
			return;
		// Fishing scene only. It hides the grand prix room, the shared HALLBUTTONS and the
		// game-over view.
		DestoryUI(EN_UI_TYPE.GRANDPRIX);
		DestoryUI(EN_UI_TYPE.HALLBUTTONS);
        DestoryUI(EN_UI_TYPE.UIGRANDGAMEOVER);
		
	}
	void OpenAwardRoomList(object obj)
	{
		// Hall scene only. It mirrors OpenBossRoomList for the prize room selector.
		if (Singleton<GameMgr>.Instance().CurScene != FrameWork.EN_SCENE_TYPE.HALL) return;
		CreateUI(EN_UI_TYPE.MAINVIEW);
		CreateUI(EN_UI_TYPE.AWARDSELECTROOM);
        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Do_MainView_Tweeen, true);
	}
    void OpenGrandPrix(object obj)
    {
        if (Singleton<GameMgr>.Instance().CurScene != FrameWork.EN_SCENE_TYPE.FISHING) return;
		bool canEnter = obj == null ? false : (bool)obj;
		CreateUI(EN_UI_TYPE.GRANDPRIX).GetComponent<UIGrandPrixView>().EnterRoom(canEnter);
        CreateUI(EN_UI_TYPE.HALLBUTTONS);
        FishPoolMngr.Instance().enabled = true;
    }
    void OnOpenBoss(object obj)
    {
        if (Singleton<GameMgr>.Instance().CurScene != FrameWork.EN_SCENE_TYPE.FISHING) return;
		bool canEnter = obj == null ? false : (bool)obj;
		CreateUI(EN_UI_TYPE.BOSSROOM).GetComponent<UIBossRoom>().EnterRoom(canEnter);
        CreateUI(EN_UI_TYPE.HALLBUTTONS);
        FishPoolMngr.Instance().enabled = true;
    }
    void OnOpenNuclearWar(object obj)
    {
        if (Singleton<GameMgr>.Instance().CurScene != FrameWork.EN_SCENE_TYPE.FISHING) return;
        bool isPlaying = obj == null ? false : (bool)obj;
        CreateUI(EN_UI_TYPE.NUCLEARWARROOM).GetComponent<UINuclearWarRoom>().EnterRoom(isPlaying);
        CreateUI(EN_UI_TYPE.HALLBUTTONS);
        FishPoolMngr.Instance().enabled = true;
    }
    void OpenPlayerInfoView(object obj)
    {
        // The payload must be a boxed int passed to OnOpen.
        CreateUI(EN_UI_TYPE.PLAYERMSG).GetComponent<UIPlayerMsgView>().OnOpen((int)obj);
    }

    void OnQuickstartRoom(object obj)
    {
        // Always requests a regular-room quick start, whatever the payload.
        RoomMgr.Instance().OnRequireQuickStart(GameType.Regular_Room);
    }

	
	void OnLoadingWait(object obj)
	{
		// Null means show. Hiding is delayed through a coroutine rather than done at once.
		bool show = obj == null?true:(bool)obj;
		if (show)
		{
			CreateUI(EN_UI_TYPE.LOADINGWAIT);
		}
		else
		{
			StartCoroutine(OnDestoryLoading());
		}
	}

	IEnumerator OnDestoryLoading()
	{
		StopCoroutine("OnDestoryLoading");
		// WaitForSeconds uses scaled time, so the hide happens 0.1 game seconds later.
		yield return new WaitForSeconds(0.1f);
		DestoryUI(EN_UI_TYPE.LOADINGWAIT);
	}

    void OnOpenExchangeView(object obj)
    {
        // Null means show. It reuses the shared WEBVIEW instance in exchange mode.
        bool show = obj == null ? true : (bool)obj;
        if (show)
        {
            CreateUI(EN_UI_TYPE.WEBVIEW).GetComponent<UIWebView>().Init(PageType.exchange,string.Empty);
        }
        else
        {
            DestoryUI(EN_UI_TYPE.WEBVIEW);
        }
    }

    void OnConnectResult(object obj)
    {
        // Null is ignored. Any other payload is passed on to the reconnect view.
        if (obj == null)return;

        CreateUI(EN_UI_TYPE.RECONNECTINGTIP).GetComponent<UIReconnectView>().OnConnectResult(obj);
    }

    void OnOpenTomorrow(object obj)
    {
        // Null maps to the INIT_TYPE with value 0. Otherwise the payload must be a boxed int. The
        // view is created only after the data callback.
        UITomorrowAward.INIT_TYPE initType = (UITomorrowAward.INIT_TYPE)(obj == null ? 0 : (int)obj);

        UITommorrowMgr.Instance().GetData(() =>
            {
                CreateUI(EN_UI_TYPE.UITOMORROW).GetComponent<UITomorrowAward>().Init(initType);
            });
    }

    void OnOpenMonthCard(object obj)
    {
        // Null means show.
        bool value = obj == null ? true : (bool)obj;
        ShowUI(EN_UI_TYPE.UIMONTHCARD, value);
    }

    void OnOpenForge(object obj)
    {
        Singleton<Equipments>.Instance().GetEquipmengList(() => {
            // The target is resolved inside the callback. Null falls back to the template id of
            // the player's currently equipped gun.
            int id = obj == null ? GameMgr.Instance().Self.Equipment.GunTemplate.ID : (int)obj;
            CreateUI(EN_UI_TYPE.FORGEVIEW).GetComponent<UIForgeView>().ToEquipmentFormTemID(id);
        });
    }

    void PopupLoginView(object obj)
    {
        // Null means show, but only in the LOGIN scene. A show request from any other scene hides
        // the login view instead.
        bool isPopup = obj == null ? true : (bool)obj;
        if (isPopup && Singleton<GameMgr>.Instance().CurScene == EN_SCENE_TYPE.LOGIN)
        {
            CreateUI(EN_UI_TYPE.UILOGIN);
        }
        else
        {
            DestoryUI(EN_UI_TYPE.UILOGIN);
        }
    }


    void OnWaiting(object obj)
    {
        // Null closes the waiting view, but only if it is shown. Because IsShow is true then,
        // CreateUI returns the existing instance rather than loading one just to close it. A
        // non-null payload must be a WaitingObj.
        if (obj == null)
        {
            if (IsShow(EN_UI_TYPE.UIWAITING))
            {
                CreateUI(EN_UI_TYPE.UIWAITING).GetComponent<UIWaiting>().CloseWaiting();
            }
            return;
        }
        CreateUI(EN_UI_TYPE.UIWAITING).GetComponent<UIWaiting>().StartWaiting((WaitingObj)obj);
    }

    void OnRechargeWaiting(object obj)
    {
        // Same show and close rules as OnWaiting, applied to the recharge waiting view.
        if (obj == null)
        {
            if (IsShow(EN_UI_TYPE.UIRECHARGEWAITING))
            {
                CreateUI(EN_UI_TYPE.UIRECHARGEWAITING).GetComponent<UIRechargeWaiting>().CloseWaiting();
            }
            return;
        }
        CreateUI(EN_UI_TYPE.UIRECHARGEWAITING).GetComponent<UIRechargeWaiting>().StartWaiting((WaitingObj)obj);
    }

    void SwitchRookiePackage(object obj)
    {
        // Null means show. A show request is dropped while the rookie package is inactive, but a
        // hide always goes through. SwitchRookiePackageSuspend uses the same rule.
        bool enable = obj == null ? true : (bool)obj;
        if(enable && !RechargeCommonApi.Instance().mRookiePackageInfo.isActive)return;

        ShowUI(EN_UI_TYPE.ROOKIEPACKAGE, enable);
    }

    void SwitchRookiePackageSuspend(object obj)
    {
        bool enable = obj == null ? true : (bool)obj;
        if (enable && !RechargeCommonApi.Instance().mRookiePackageInfo.isActive) return;

        ShowUI(EN_UI_TYPE.ROOKIEPACKAGESUSPEND, enable);
    }

    void SwitchTomorrowGiftAction(object obj)
    {
        // Null means show.
        bool enable = obj == null ? true : (bool)obj;
        ShowUI(EN_UI_TYPE.UITOMORROWGIFTACTION, enable);
    }

    public void ShowGameManager()
    {
        // The GM panel opens only in Debug or Alpha builds. In any other build this does nothing.
        if (Define.VERSION_TYPE == VersionType.Debug || Define.VERSION_TYPE == VersionType.Alpha)
        {
            CreateUI(EN_UI_TYPE.UIGM);
        }
    }

    /// <summary>
    /// 打开创建房间界面
    /// </summary>
    /// <param name="obj"></param>
    void OnOpenInviteRoomCreate(object obj)
    {
		// A non-null payload must be a boxed int, cast to the view's PageType. Null hides the
		// view.
		if (obj != null)
		{
			CreateUI(EN_UI_TYPE.UIINVITEROOMCREATE).GetComponent<UIInviteRoomCreate>()
				.InitView((UIInviteRoomCreate.PageType)((int)obj));
		}
		else
		{
			DestoryUI (EN_UI_TYPE.UIINVITEROOMCREATE);
		}
    }
    /// <summary>
    /// 打开创建输入房间号界面
    /// </summary>
    /// <param name="obj"></param>
    public void OpenInviteRoomInputNo(string code = "")
    {
        // Public, so callers can open the input view directly. The code argument is passed through
        // to InitView unchanged.
        CreateUI(EN_UI_TYPE.UIINPUTROOMNO).GetComponent<UIInputRoomNo>().InitView(code);
    }
}
