/// <summary>
/// Gathers string event names as public static readonly fields, so code can refer to a field
/// instead of repeating the literal. Field names do not always match their values, and some values
/// lack the "on" prefix, so anything matching these events must use the string value, not the field
/// name. Because the fields are static readonly rather than const, they cannot be used as case
/// labels in a switch statement.
/// </summary>
public class NotifyPro
{
	public static readonly string ON_ADDFISH = "onAddFish";

    public static readonly string ON_AdminRobot = "onAdminRobot";

    public static readonly string ON_ClearFISH = "onClearFish";

    /// <summary>
    /// The value is onOutBoss, not onCreateBoss.
    /// </summary>
    public static readonly string ON_CreateBoss = "onOutBoss";

    public static readonly string ON_DELETEFISH = "onDeleteFish";

    public static readonly string ON_NewPlayerEnter = "onNewPlayerCome";

    public static readonly string ON_NotifyRageSkill = "onNotifyRageSkill";

    /// <summary>
    /// The value has no "on" prefix, unlike most names here.
    /// </summary>
    public static readonly string ON_OTHERSHOOT = "otherGunShoot";

    public static readonly string ON_ShootDownBossPart = "onShootDownBossPart";

    /// <summary>
    /// The value is sitDownSuccess, with no "on" prefix.
    /// </summary>
    public static readonly string ON_SitDown = "sitDownSuccess";

    public static readonly string ON_RageSkillFish = "onRageSkillFish";

    /// <summary>
    /// Field and value differ: the value is onBackSelfUserInfo.
    /// </summary>
    public static readonly string ON_RecievePlayerInfo = "onBackSelfUserInfo";

    public static readonly string ON_UserLeaveRoom = "onUserLeaveRoom";

    public static readonly string ON_CatchBossPart = "onCatchBossPart";

    public static readonly string ON_CatchBoss = "onCatchBoss";

    public static readonly string ON_GetBossPos = "onGetBossPos";

    public static readonly string ON_Skill = "onSkill";

    /// <summary>
    /// The value is bossFled, with no "on" prefix.
    /// </summary>
    public static readonly string ON_bossFled = "bossFled";

    /// <summary>
    /// The field says State while the value ends in Status.
    /// </summary>
    public static readonly string ON_ChangeBossRoomState = "onChangeBossRoomStatus";

    public static readonly string ON_ChangePrizeRoomStatus = "onChangePrizeRoomStatus";

    public static readonly string ON_RefPrizeRankValue = "onRefPrizeRankValue";

    /// <summary>
    /// The value is onSysRegistrationNum, which shares no wording with the field name.
    /// </summary>
    public static readonly string ON_ChangePrizeRoomPeople = "onSysRegistrationNum";

    public static readonly string ON_NewGameStart = "onNewGameStart";

    public static readonly string ON_GameOpenTime = "onGameOpenTime";

    public static readonly string ON_GetGoldByShootBOSS = "onGetGoldByShootBOSS";

    public static readonly string ON_CatchBossFish = "onCatchBossFish";

    public static readonly string ON_GetBOSSAward = "onGetBOSSAward";

    public static readonly string ON_PrizeRoomRankPlayers = "onPrizeRoomRankPlayers";

    public static readonly string ON_SysMatchTime = "onSysMatchTime";

    public static readonly string ON_PrizeRoomLastRank = "onPrizeRoomLastRank";


    public static readonly string ON_RefreshMatch = "onRefreshMatch";

    public static readonly string ON_SysChargeResult = "onSysChargeResult";

    public static readonly string ON_NotifyNewMail = "onNotifyNewMail";

    public static readonly string ON_KickByServer = "onKickByServer";

    /// <summary>
    /// The value is onOtherUpgrade.
    /// </summary>
    public static readonly string ON_OtherPlayerLevelUp = "onOtherUpgrade";

    public static readonly string ON_ModifyBag = "onModifyBag";

    public static readonly string ON_ModifyPlayers = "onModifyPlayers";

    public static readonly string ON_ModifyPlayersOnTable = "onModifyPlayersOnTable";

    public static readonly string ON_ResetDailyInfo = "onResetDailyInfo";

    /// <summary>
    /// The value is shortened to onLoopMsg.
    /// </summary>
    public static readonly string ON_LoopMessage = "onLoopMsg";

    public static readonly string ON_OffLine = "onOffLine";


    public static readonly string ON_Mission = "onMission";

    /// <summary>
    /// The field name ends in Infor while the value ends in Info.
    /// </summary>
    public static readonly string ON_ResetMissionInfor = "onResetMissionInfo";

    public static readonly string ON_ChangeGold = "onChangeGold";

    public static readonly string ON_AddAchieve = "onAddAchieve";

    public static readonly string ON_ModAchieve = "onModAchieve";

    public static readonly string ON_DelAchieve = "onDelAchieve";

    public static readonly string ON_RecommendChange = "onRecommendChange";

    public static readonly string ON_UseProps = "onUseProps";

    public static readonly string ON_GetSpecialItem = "onGetSpecialItem";

    public static readonly string ON_QuitGame = "onQuitGame";

    public static readonly string ON_RefreshAwardPool = "onRefreshAwardPool";

    public static readonly string ON_ModifyEquipment = "onModifyEquipment";
	
    public static readonly string ON_RefLuckyAward = "onRefLuckyAward";

    public static readonly string ON_SpecialOnLine = "onSpecialOnLine";
	public static readonly string ON_ActivityTitleOnline = "onActivityTitleOnline";
	public static readonly string ON_ActivityTitleSitDown = "onActivityTitleSitDown";

    public static readonly string ON_SendChatMsgNew = "onSendChatMsgNew";

    /// <summary>
    /// The value is onReleaseSkill, not onPlayerUseSkill.
    /// </summary>
    public static readonly string ON_PlayerUseSkill = "onReleaseSkill";

    public static readonly string ON_DealLateAction = "onDealLateAction";

    public static readonly string ON_NotifyMaintainTime = "onNotifyMaintainTime";

    public static readonly string ON_TableExpire = "onTableExpire";

    public static readonly string ON_GuildMessage = "onGuildMessage";
    public static readonly string ON_GuildEvent = "onGuildEvent";
    public static readonly string ON_GuildTask = "onGuildTask";

    /// <summary>
    /// Both match room values use race wording in place of MatchRoom: onRaceRoomStatus and
    /// onRaceCalculate.
    /// </summary>
    public static readonly string ON_MatchRoomStatus = "onRaceRoomStatus";
    public static readonly string ON_MatchRoomSettle = "onRaceCalculate";

    /// <summary>
    /// The value is enterSuccess with no prefix, a different string from ON_USERCOME's onUserCome.
    /// </summary>
    public static readonly string ON_USERENTER = "enterSuccess";

    public static readonly string ON_BossSpeedUp = "onBossSpeedUp";

	/// <summary>
	/// A different string from ON_ChangeGold: onChangeUserGold versus onChangeGold, so the two
	/// fields name separate events.
	/// </summary>
	public static readonly string ON_FreshMoney = "onChangeUserGold";
    public static readonly string ON_DelActivity = "onDelActivity";
    public static readonly string ON_KillAwardFish = "onKillAwardFish";
    public static readonly string ON_ModActivity = "onModActivity";
    public static readonly string ON_NewActivity = "onNewActivity";
    public static readonly string ON_RefActivity = "onRefActivity";
    public static readonly string ON_RefreshClientStatus = "onRefreshClientStatus";


    public static readonly string ON_USERCOME = "onUserCome";

}
