/// <summary>
/// Gathers request route strings as public static readonly fields. Each value has three
/// dot-separated parts: a server group such as gate, connector, gameFrame, plaza or guild, then a
/// handler, then the method name. Field names often differ from the method part, so the string
/// value, not the field name, decides which method is reached. The same method name can appear
/// under two handlers, and those are separate routes.
/// </summary>
public class RequestPro
{
	public static readonly string requsetNewEntry = "connector.entryHandler.newEntry";//登录
	/// <summary>
	/// Same connector entryHandler as requsetNewEntry, with the method reconnectEntry.
	/// </summary>
	public static readonly string reconnetEntry = "connector.entryHandler.reconnectEntry";

	/// <summary>
	/// The only route in the gate group.
	/// </summary>
	public static readonly string entry = "gate.entryHandler.entry";//进服
	public static readonly string testForCharge = "gameFrame.frameHandler.testForCharge";
	public static readonly string getRoomList = "gameFrame.frameHandler.getRoomList";//获取房间列表
	public static readonly string entryRoom = "gameFrame.frameHandler.entryRoom";//进入房间
	public static readonly string getRoomDetail = "gameFrame.frameHandler.getRoomDetail";//获取房间详细信息
	public static readonly string enterPrizeRoomAgain = "gameFrame.frameHandler.enterPrizeRoomAgain";//比赛

	public static readonly string cancelRegistration = "gameFrame.frameHandler.cancelRegistration";
	public static readonly string requestSitDown = "gameFrame.frameHandler.requestSitDown";//请求入座
	public static readonly string gunShoot = "gameFrame.frameHandler.gunShoot";//发炮弹
	public static readonly string gunSkill = "gameFrame.frameHandler.releaseGunSkill";//使用技能
	public static readonly string NotifyBossPosition = "gameFrame.frameHandler.NotifyBossPosition";
	public static readonly string hurtFish = "gameFrame.frameHandler.hurtFish";
	/// <summary>
	/// The method is skillCal, not a name containing hurtFish.
	/// </summary>
	public static readonly string hurtFishBySkill = "gameFrame.frameHandler.skillCal";
	public static readonly string buySkill = "gameFrame.frameHandler.buyGunSkill";//买技能
	public static readonly string leaveRoom = "gameFrame.frameHandler.leaveRoom";//离开房间
	public static readonly string leaveServer = "gameFrame.frameHandler.leaveServer";//离开游戏
	public static readonly string registration = "gameFrame.frameHandler.registration";
	public static readonly string getWaterMarginRecord = "gameFrame.frameHandler.getWaterMarginRecord";
	public static readonly string waterMarginStart = "gameFrame.frameHandler.waterMarginStart";

	/// <summary>
	/// The field says welfare while the method is getTomorrowGiftInfo; the award route below is
	/// getTomorrowGiftAward.
	/// </summary>
	public static readonly string getWelfareAwardData = "gameFrame.frameHandler.getTomorrowGiftInfo";
	public static readonly string getWelfareAward = "gameFrame.frameHandler.getTomorrowGiftAward";

	public static readonly string getMonthCardData = "gameFrame.frameHandler.getMonthCardInfo";
	/// <summary>
	/// The method is the bare getAward on frameHandler, separate from getMissionAward,
	/// getImageAward and the other award routes.
	/// </summary>
	public static readonly string getMonthCardAward = "gameFrame.frameHandler.getAward";

	public static readonly string dealLateAction = "gameFrame.frameHandler.dealLateAction";//处理滞后事件

	public static readonly string SendChatMsgNew = "gameFrame.frameHandler.sendChatMsgNew";//发送聊天信息
	public static readonly string RequestInviteRankData = "gameFrame.frameHandler.requestInviteRankData";//获取邀请排行

	/// <summary>
	/// The method is hRoomStatus; many routes below, including the nuclear match rankings and guild
	/// calls, also prefix methods with h.
	/// </summary>
	public static readonly string GetMatchRoomStatus = "gameFrame.frameHandler.hRoomStatus";//获取核弹赛房间状态

	public static readonly string ModifyPlayerInfo = "gameFrame.playerHandler.modifyPlayerInfo";
	public static readonly string GetPagePermission = "gameFrame.playerHandler.getPagePermission";

	/// <summary>
	/// The method is usePropOnTable, a separate route from useMultiProps further down.
	/// </summary>
	public static readonly string UseProp = "gameFrame.playerHandler.usePropOnTable";
	public static readonly string buyBattery = "gameFrame.playerHandler.buyBattery";

	public static readonly string changeEquipment = "gameFrame.playerHandler.changeEquipment"; //切换枪台

	public static readonly string getAllChargeStatus = "gameFrame.playerHandler.getAllChargeStatus";//获取充值状态
	public static readonly string gianGoodsByCost = "gameFrame.playerHandler.gainGoodsByCost";

	public static readonly string getEquipmentList = "gameFrame.playerHandler.myAllGun";//获取装备信息
	/// <summary>
	/// Equipment level routes reach gun methods: equipmentLevelUp calls updateMyGun and
	/// equipmentSkillLevelUp calls updateMyGunLv, both on playerHandler.
	/// </summary>
	public static readonly string equipmentLevelUp = "gameFrame.playerHandler.updateMyGun";
	public static readonly string equipmentSkillLevelUp = "gameFrame.playerHandler.updateMyGunLv";

	public static readonly string equipmentSkillGetAward = "gameFrame.playerHandler.gunTechAward"; //领取科技解锁奖励
	public static readonly string equipmentGunAward = "gameFrame.playerHandler.gunAward";//领取枪解锁奖励

	public static readonly string playersBack = "gameFrame.playerHandler.playersBack";//大回馈活动

	public static readonly string packageCode = "gameFrame.playerHandler.packageCode";//创客大赛

	public static readonly string recommendHomePage = "gameFrame.playerHandler.recommendHomePage";//推荐

	public static readonly string getAchievementList = "gameFrame.playerHandler.getAchievementList";//主播称号
	public static readonly string changeAchievement = "gameFrame.playerHandler.changeAchievement";//主播称号

	public static readonly string achievementPlayed = "gameFrame.playerHandler.achievementPlayed";

	public static readonly string recommendToFriends = "gameFrame.playerHandler.recommendToFriends"; //推荐好友
	public static readonly string beRecommend = "gameFrame.playerHandler.beRecommend"; //推荐好友

	public static readonly string buyGoodsFromShop = "gameFrame.playerHandler.buyGoodsFromShop"; //购买商品

	public static readonly string donateByNickName = "gameFrame.playerHandler.donateByNickName";//赠送功能
	public static readonly string queryDailyChargeInfo = "gameFrame.playerHandler.queryDailyChargeInfo";//查询充值情况
	public static readonly string preventAddiction = "gameFrame.playerHandler.preventAddiction";//防沉迷

	public static readonly string queryPreventAddictionInfo = "gameFrame.playerHandler.queryPreventAddictionInfo";

	public static readonly string useMultiProps = "gameFrame.playerHandler.useMultiProps";
	public static readonly string getExchangeGoods = "gameFrame.playerHandler.getExchangeGoodsList";
	public static readonly string getExchangeRecord = "gameFrame.playerHandler.getExchangeGoodsRecord";

	public static readonly string getRookiePackageID = "gameFrame.playerHandler.getRookiePackageID";
	public static readonly string checkVipLevel = "gameFrame.playerHandler.checkVipLevel";//检查Vip等级

	public static readonly string getImage = "gameFrame.playerHandler.getImage";
	public static readonly string clickImagePiece = "gameFrame.playerHandler.clickImagePiece";
	public static readonly string getImageAward = "gameFrame.playerHandler.getImageAward";
	public static readonly string checkPlayerNickName="gameFrame.playerHandler.checkPlayerNickName";
	public static readonly string KickPlayer = "gameFrame.playerHandler.kickPlayer";//后台管理员踢人

	/// <summary>
	/// The method is hComposeNuclear on playerHandler, the same handler as NuclearWarConvert and
	/// NuclearWarUpdate further down.
	/// </summary>
	public static readonly string NuclearCompose = "gameFrame.playerHandler.hComposeNuclear";

	/// <summary>
	/// Reward claims share getRewardHandler; gainAlms here is a different route from getAlmsAward
	/// under missionHandler at the end.
	/// </summary>
	public static readonly string gainAlms = "gameFrame.getRewardHandler.gainAlms";
	public static readonly string gainDailyReward = "gameFrame.getRewardHandler.gainDailyReward";
	public static readonly string gainBoxReward = "gameFrame.getRewardHandler.gainBoxReward";
	public static readonly string gainOnLineReward = "gameFrame.getRewardHandler.gainOnLineReward";
	public static readonly string gainPanReward = "gameFrame.getRewardHandler.gainPanReward";
	public static readonly string panRewardBigHistory = "gameFrame.getRewardHandler.panRewardBigHistory";
	public static readonly string isXinShou = "gameFrame.getRewardHandler.isXinShou";

	/// <summary>
	/// The method is getBonusAward on getRewardHandler, while the other fish king routes sit on
	/// plazaHandler.
	/// </summary>
	public static readonly string FishKingGetAward = "gameFrame.getRewardHandler.getBonusAward";

	/// <summary>
	/// Mission routes on missionHandler; the guild task routes further down are on guildHandler
	/// instead.
	/// </summary>
	public static readonly string getAllMissions = "gameFrame.missionHandler.getAllMissions";
	public static readonly string getRookieMissionId = "gameFrame.missionHandler.getRookieMissionId";
	public static readonly string getMissionAward = "gameFrame.missionHandler.getMissionAward";
	public static readonly string share = "gameFrame.missionHandler.share";

	public static readonly string addPush = "gameFrame.mailHandler.addPush";
	public static readonly string quitPush = "gameFrame.mailHandler.quitPush";

	public static readonly string eliminationStartLevel = "gameFrame.eliminationHandler.eliminationStartLevel";
	public static readonly string eliminationFinishLevel = "gameFrame.eliminationHandler.eliminationFinishLevel";
	public static readonly string eliminationGetRankInfo = "gameFrame.eliminationHandler.eliminationGetRankInfo";
	public static readonly string eliminationDropProps = "gameFrame.eliminationHandler.eliminationDropProps";
	//在该协议中客户端需要上传，还东西，得到的和掉落的东西
	public static readonly string eliminationGainTotalScoreAward = "gameFrame.eliminationHandler.eliminationGainTotalScoreAward";


	public static readonly string getSkillInfo = "gameFrame.skillHandler.getSkillInfo";
	public static readonly string changeSkill = "gameFrame.skillHandler.changeSkill";
	public static readonly string upgradeSkill = "gameFrame.skillHandler.upgradeSkill";

	/// <summary>
	/// Plaza routes; RequirLuckyPackets reaches the method getLuckyInfo.
	/// </summary>
	public static readonly string RequirLuckyPackets = "plaza.plazaHandler.getLuckyInfo";//请求红包信息
	public static readonly string openLuckyAward = "plaza.plazaHandler.openLuckyAward";//开奖
	public static readonly string requestRank = "plaza.plazaHandler.requestRank";//排行榜
	public static readonly string rotatingDisk = "plaza.plazaHandler.rotatingDisk";//开始转盘
	public static readonly string getGroundInfo = "plaza.plazaHandler.getGroundInfo";//天榜信息
	public static readonly string dealLuckyDraw = "plaza.plazaHandler.dealLuckyDraw"; //领取掉落物

	public static readonly string CreateInviteTable = "plaza.plazaHandler.createInviteTable"; //创建房间邀请
	public static readonly string VerifyInviteCode = "plaza.plazaHandler.verifyInviteCode"; //匹配验证码
	public static readonly string FindInviteTableByUid = "plaza.plazaHandler.findInviteTableByUid";//取消房间
	public static readonly string RiskControl = "plaza.plazaHandler.riskControl";//下一关

	/// <summary>
	/// Fish king timing and room info live on plazaHandler, unlike the fish king award claim on
	/// getRewardHandler.
	/// </summary>
	public static readonly string FishKingNextTime = "plaza.plazaHandler.requestFishKingTime";
	public static readonly string FishKingRoomInfo = "plaza.plazaHandler.requestFishKingRoomInfo";

	/// <summary>
	/// Match ranking routes use Race in their method names, the same wording as the match room
	/// event values in NotifyPro.
	/// </summary>
	public static readonly string NuclearMatchRankDaily = "plaza.plazaHandler.hDailyRaceRankList";
	public static readonly string NuclearMatchRankWeekly = "plaza.plazaHandler.hWeeklyRaceRankList";
	public static readonly string NuclearMatchRankAwardList = "plaza.plazaHandler.hRaceRankAwardList";
	public static readonly string NuclearMatchGetRankAward = "plaza.plazaHandler.hGainRaceRankAward";

	public static readonly string GetRandZone = "plaza.plazaHandler.hRandZone";

	/// <summary>
	/// Guild routes: every field from here through GetMissionBoxAward targets guild.guildHandler
	/// with an h-prefixed method.
	/// </summary>
	public static readonly string GetSelfGuild = "guild.guildHandler.hGetSelfGuild";
	public static readonly string CreateGuild = "guild.guildHandler.hCreateGuild";
	public static readonly string GetMembersByGuild = "guild.guildHandler.hGetMembersByGuild";
	public static readonly string GuildJoinApply = "guild.guildHandler.hGuildJoinApply";
	public static readonly string GuildRecommend = "guild.guildHandler.hGuildRecommend";
	public static readonly string SearchGuild = "guild.guildHandler.hSearchGuild";
	public static readonly string UpdateGuild = "guild.guildHandler.hUpdateGuild";
	public static readonly string UpgradeGuild = "guild.guildHandler.hUpgradeGuild";
	public static readonly string QuitGuild = "guild.guildHandler.hQuitGuild";
	public static readonly string GetJoinApplyByGuild = "guild.guildHandler.hGetJoinApplyByGuild";
	public static readonly string GuildApplyHandle = "guild.guildHandler.hGuildApplyHandle";
	public static readonly string ResetGuildAdmin = "guild.guildHandler.hResetGuildAdmin";
	public static readonly string RemoveGuildAdmin = "guild.guildHandler.hRemoveGuildAdmin";
	public static readonly string KickGuilder = "guild.guildHandler.hKickGuilder";
	public static readonly string ResetPresident = "guild.guildHandler.hResetPresident";
	public static readonly string GuildExtend = "guild.guildHandler.hGuildExtend";
	/// <summary>
	/// The method is hCurrentPacketInformation, a longer name than the field's GuildPacketInfo.
	/// </summary>
	public static readonly string GuildPacketInfo = "guild.guildHandler.hCurrentPacketInformation";
	public static readonly string GuildPacketRankList = "guild.guildHandler.hGuildPacketRankList";
	public static readonly string GuildInviteMessage = "guild.guildHandler.hInviteMessage";
	public static readonly string GuildPromoteActive = "guild.guildHandler.hGuildPromoteActive";
	public static readonly string GuildPourPacket = "guild.guildHandler.hPourGuildPacket";

	/// <summary>
	/// Despite the Guide prefix, these deal routes are on guildHandler: hProposeDeal, hReceiveDeal,
	/// hFetchPlayerDeal and hDealStatus.
	/// </summary>
	public static readonly string GuideLaunchDeal = "guild.guildHandler.hProposeDeal";
	public static readonly string GuideReceiveDeal = "guild.guildHandler.hReceiveDeal";
	public static readonly string GuideDealRecord = "guild.guildHandler.hFetchPlayerDeal";
	public static readonly string CheckDealStatus = "guild.guildHandler.hDealStatus";

	public static readonly string GuildFetchMessage = "guild.guildHandler.hFetchGuildMessage";

	public static readonly string GetMissionList = "guild.guildHandler.hGuildTaskList";
	/// <summary>
	/// Differs from getMissionAward only in the case of its first letter, yet it is a guild task
	/// route, hGuildTaskAward, not missionHandler's getMissionAward.
	/// </summary>
	public static readonly string GetMissionAward = "guild.guildHandler.hGuildTaskAward";
	public static readonly string GetMissionBoxAward = "guild.guildHandler.hGuildTaskBox";

	/// <summary>
	/// Both nuclear war routes are on playerHandler; hSwitchNuclear carries the h prefix and
	/// updateNuclearGun does not.
	/// </summary>
	public static readonly string NuclearWarConvert = "gameFrame.playerHandler.hSwitchNuclear";
	public static readonly string NuclearWarUpdate = "gameFrame.playerHandler.updateNuclearGun";

	/// <summary>
	/// The method is propChanger on plazaHandler.
	/// </summary>
	public static readonly string LimitEnergy = "plaza.plazaHandler.propChanger";
	/// <summary>
	/// The fifteen routes sit on getRewardHandler with the other reward claims.
	/// </summary>
	public static readonly string FifteenHfMission = "gameFrame.getRewardHandler.fifteenHfMission";
	public static readonly string GetFifteenHf = "gameFrame.getRewardHandler.getFifteenHf";

	public static readonly string getGameConfig = "ggameFrame.playerHandler.getGameConfig";
	public static readonly string getPlayerBagInfo = "gameFrame.playerHandler.getPlayerBagInfo";
	/// <summary>
	/// Same method name as equipmentLevelUp's route but on skillHandler, so it is a different route
	/// string.
	/// </summary>
	public static readonly string updateMyGun = "gameFrame.skillHandler.updateMyGun";

	/*********活动相关协议**********/
	public static readonly string getActivityAward = "plaza.plazaHandler.getActivityAward"; //获取活动奖励
	/// <summary>
	/// Activity routes are on plazaHandler; getAlmsAward and getShareMissions after them are
	/// missionHandler routes.
	/// </summary>
	public static readonly string getActivityList = "plaza.plazaHandler.getActivityList"; //获取活动列表
	public static readonly string checkRankList = "plaza.plazaHandler.checkRankList"; //获取排行榜
	public static readonly string getInitInfo = "plaza.plazaHandler.getInitInfo"; //初始化系统信息
	/// <summary>
	/// A separate route from gainAlms on getRewardHandler.
	/// </summary>
	public static readonly string getAlmsAward = "gameFrame.missionHandler.getAlmsAward";
	public static readonly string getShareMissions = "gameFrame.missionHandler.getShareMissions";
}
