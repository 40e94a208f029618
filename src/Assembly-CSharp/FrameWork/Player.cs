/*
 * Holds one seated player's data, for the local player or another seat. SetPlayerData fills it
 * from a server JSON object, and callers read it back through the properties. Many setters raise
 * UI notifications through Utils.Notify or GameMgr.Notify. Some fire only on a real change and
 * others on every assignment, and several fire only when IsPlayer is true. IsPlayer therefore has
 * to be set before SetPlayerData for the local player; otherwise the diamond, fatigue, VIP and
 * charge notifications, the level-up SDK report and the Equipments lookup are skipped.
 */
using System;

namespace FrameWork
{
    public class Player
    {
        private bool m_isActivityCharge;
        /// <summary>
        /// True for the local player. It gates the notifications in FirstAcitivity, Fatigue,
        /// Diamond and VIP, the SDK report in Level, and which Equipment object SetPlayerData
        /// assigns.
        /// </summary>
        private bool m_isPlayer;
        private bool m_isRobot;
        private int m_sex;
        private int m_icon;
        private int m_title;
        private int m_level;
        private int m_VIPlevel;
        private int m_vipExp;
        private int m_championPoint;
        private int m_fatigue;
        private int m_trailTimes;
        private int m_almsTimes;
        private int m_chairId;
        private int m_curGunRate;
        private int m_chips;
        private int m_nuclearGunLevel;
        private int m_isGetReward;        //不为0代表不能领取
        private int m_loginDays;//已登陆天数
        private int m_boxRewardId;//宝箱id
        private int m_getOnLineReward;//今天领取的奖励
        private int m_playeruId;
        private string m_nickName;
        private string m_nuclearGunId;
        private string m_BindPhone;
        private int m_exchangePoint;
        private int m_lastWeekRankAward;
        private int m_UserPanTimes;
        /// <summary>
        /// Currency and progress counters are unsigned 64-bit and cannot hold negative values;
        /// SetPlayerData reads them with Utils.GetULong.
        /// </summary>
        private ulong m_money;
        private ulong m_diamod;
        private ulong m_score;
        private ulong m_nuclearEnergy;
        private ulong m_Exp;
        private Equipment m_equipment;
        private SinglRageSkill m_CurRageSkill;
        /// <summary>
        /// Starts as an empty BulletSkillMessage, so CurSkill is non-null until something assigns
        /// null to it.
        /// </summary>
        private BulletSkillMessage m_skill = new BulletSkillMessage();
        /// <summary>
        /// 玩家当前怒气技能
        /// </summary>
        public SinglRageSkill CurRageSkill
        {
            get { return m_CurRageSkill; }
            set
            {
                m_CurRageSkill = value;
            }
        }
        public BulletSkillMessage CurSkill
        {
            get
            {
                return m_skill;
            }
            set
            {
                m_skill = value;
            }
        }
        /// <summary>
        /// 玩家当前装配武器
        /// </summary>
        public Equipment Equipment
        {
            get { return m_equipment; }
            set
            {
                m_equipment = value;
            }
        }
        /// <summary>
        /// 每日免费领取次数
        /// </summary>
        public int AlmsTimes
        {
            get { return m_almsTimes; }
            set
            {
                m_almsTimes = value;
            }
        }
        /// <summary>
        /// 每日免费盘奖次数
        /// </summary>
        public int UserPanTimes
        {
            get
            {
                return m_UserPanTimes;
            }
            set
            {
                m_UserPanTimes = value;
            }
        }
        /// <summary>
        /// 首充活动
        /// </summary>
        public bool FirstAcitivity
        {
            get { return m_isActivityCharge; }
            set
            {
                // Only a real change is stored. The local player's UI then gets
                // UINotify_ShowChargeBtn with true, whether the flag went on or off.
                if (m_isActivityCharge != value)
                {
                    m_isActivityCharge = value;
                    if (m_isPlayer) Utils.Notify(UIGameMsgType.UINotify_ShowChargeBtn, true);
                }
            }
        }
        /// <summary>
        /// 当前VIP经验
        /// </summary>
        public int VipExp
        {
            get { return m_vipExp; }
            set
            {
                // An equal value is ignored, so resending the same VIP experience raises no
                // notification. A change notifies for any player, not only the local one.
                if (value != m_vipExp)
                {
                    m_vipExp = value;
                    Utils.Notify(UIGameMsgType.UINotify_Change_VIPExp);
                }
            }
        }
        /// <summary>
        /// 签到活动
        /// </summary>
        public int GetReward
        {
            get
            {
                return m_isGetReward;
            }
            set
            {
                // A value of 0 also resets AccountMgr.AuthenTime to 0 before storing. The
                // sign-view notification fires on every assignment, changed or not.
                if (value == 0)
                {
                    Singleton<AccountMgr>.Instance().AuthenTime = 0;
                }
                m_isGetReward = value;
                Utils.Notify(UIGameMsgType.UINotify_SignView_Status);
            }
        }
        /// <summary>
        /// 签到天数
        /// </summary>
        public int LoginDays
        {
            get { return m_loginDays; }
            set
            {
                m_loginDays = value;
            }
        }
        /// <summary>
        /// 连续登陆获取宝箱
        /// </summary>
        public int BoxRewardId
        {
            // Only the read is clamped: a stored 0 reads as 1 and a stored 12 reads as 8, while
            // the field keeps the raw value it was given.
            get { return UnityEngine.Mathf.Clamp(m_boxRewardId, 1, 8); }
            set
            {
                m_boxRewardId = value;
            }
        }
        /// <summary>
        /// 领取在线奖励活动
        /// </summary>
        public int GetOnLineReward
        {
            get
            {
                return m_getOnLineReward;
            }
            set
            {
                m_getOnLineReward = value;
            }
        }

        /// <summary>
        /// 代币场代币
        /// </summary>
        public int Chips
        {
            get { return m_chips; }
            set
            {
                // Notifies UINotify_Change_Chips on every assignment and for any player, even when
                // the amount is unchanged.
                m_chips = value;
                Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Change_Chips);
            }
        }

        /// <summary>
        /// 核弹类型ID传值是字符串
        /// </summary>
        public string NuclearGunId
        {
            get { return m_nuclearGunId; }
            set
            {
                m_nuclearGunId = value;
            }
        }

        /// <summary>
        /// 军火库存值
        /// </summary>
        public int NuclearGunLevel
        {
            get { return m_nuclearGunLevel; }
            set
            {
                m_nuclearGunLevel = value;
            }
        }

        /// <summary>
        /// 初始核弹能量
        /// </summary>
        public ulong NuclearEnergy
        {
            get { return m_nuclearEnergy; }
            set
            {
                // Notifies on every assignment, for any player.
                m_nuclearEnergy = value;
                Utils.Notify(UIGameMsgType.UINotify_Change_NuclearEnergy);
            }
        }

        /// <summary>
        /// 当前玩家当前炮倍
        /// </summary>
        public int CurGunRate
        {
            get { return m_curGunRate; }
            set
            {
                m_curGunRate = value;
            }
        }

        /// <summary>
        /// 玩家性别
        /// </summary>
        public int Sex
        {
            get { return m_sex; }
            set { m_sex = value; }
        }

        /// <summary>
        /// 冠军初赛场积分
        /// </summary>
        public int MatchPoint
        {
            get { return m_championPoint; }
            set { m_championPoint = value; }
        }

        /// <summary>
        /// 玩家土豪积分
        /// </summary>

        public int ExchangePoint
        {
            get
            {
                return m_exchangePoint;
            }
            set
            {
                // Only a change triggers UINotify_Lottery_CanGet, and this is not limited to the
                // local player.
                if (value != m_exchangePoint)
                {
                    m_exchangePoint = value;
                    Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Lottery_CanGet);
                }
            }
        }

        /// <summary>
        /// 玩家疲劳度
        /// </summary>
        public int Fatigue
        {
            get { return m_fatigue; }
            set
            {
                // Stored only when different; the notification is then sent only for the local
                // player.
                if (value != m_fatigue)
                {
                    m_fatigue = value;
                    if (m_isPlayer)
                    {
                        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Change_Fatigue);
                    }
                }

            }
        }

        /// <summary>
        /// 当前钻石数量
        /// </summary>
        public ulong Diamond
        {
            get { return m_diamod; }
            set
            {
                // Same rule as Fatigue: stored only on change and announced only for the local
                // player.
                if (value != m_diamod)
                {
                    m_diamod = value;
                    if (m_isPlayer)
                    {
                        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Change_Diamond);
                    }
                }
            }
        }

        /// <summary>
        /// 玩家当前的等级
        /// </summary>
        public int Level
        {
            get { return m_level; }
            set
            {
                // The level-up path needs both a rise and a positive old level. Going from 4 to 5
                // reports LEVELUP for the local player and notifies UINotify_Change_level with
                // m_isPlayer. A first assignment from 0 to 5, an equal value or a drop takes the
                // else branch and is stored silently.
                if (value - m_level > 0 && m_level > 0)
                {
                    m_level = value;
                    if (m_isPlayer) MonoSingleton<SDKManager>.Instance().Report(SDKReportType.LEVELUP);
                    Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Change_level, m_isPlayer);
                }
                else
                {
                    m_level = value;
                }
            }
        }

        /// <summary>
        /// 玩家当前经验
        /// </summary>
        public ulong Exp
        {
            get { return m_Exp; }
            set
            {
                // Every assignment notifies UINotify_Change_Exp with false, for any player.
                m_Exp = value;
                Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Change_Exp, false);
            }
        }

        /// <summary>
        /// 玩家称号ID
        /// </summary>
        public int Title
        {
            get { return m_title; }
            set { m_title = value; }
        }

        /// <summary>
        /// 玩家VIP
        /// </summary>
        public int VIP
        {
            get { return m_VIPlevel; }
            set {
            // Only increases are stored. After 3, a later 2 or 3 is dropped, so SetPlayerData can
            // never lower the VIP level. The notification goes to the local player only.
            if (value - m_VIPlevel > 0)
            {
                m_VIPlevel = value;
                if (m_isPlayer) Utils.Notify(UIGameMsgType.UINotify_ChangeVipLevel);
            }
            }
        }

        /// <summary>
        /// 玩家昵称
        /// </summary>
        public string NickName
        {
            get { return m_nickName; }
            set { m_nickName = value; }
        }

        /// <summary>
        /// 玩家座位
        /// </summary>
        public int ChairId
        {
            get { return m_chairId; }
            set
            {
                m_chairId = value;
            }
        }

        /// <summary>
        /// 是否是当前玩家
        /// </summary>
        public bool IsPlayer
        {
            get { return m_isPlayer; }
            set { m_isPlayer = value; }
        }

        /// <summary>
        /// 玩家头像
        /// </summary>
        public int Icon
        {
            get { return m_icon; }
            set { m_icon = value; }
        }

        /// <summary>
        /// 玩家当前金钱
        /// </summary>
        public ulong Money
        {
            get { return m_money; }
            set
            {
                if (value > ulong.MaxValue)
                {
                    m_money = ulong.MaxValue;
                    Singleton<UIPopsMgr>.Instance().CreateNormalPop("Too_Much_Gold");
                }
                else m_money = value;
                // Money notifies UINotify_Change_Money on every assignment, for any player.
                Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Change_Money);
            }
        }

        /// <summary>
        /// 玩家累积积分
        /// </summary>
        public ulong Score
        {
            get { return m_score; }
            set
            {
                // Score notifies UINotify_Calculate_Score on every assignment, changed or not.
                m_score = value;
                Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Calculate_Score);
            }
        }

        /// <summary>
        /// 玩家ID
        /// </summary>
        public int Uid
        {
            get { return m_playeruId; }
            set { m_playeruId = value; }
        }

        /// <summary>
        /// 机器人标示
        /// </summary>
        public bool IsRobot
        {
            get { return m_isRobot; }
            set { m_isRobot = value; }
        }
        public int LastWeekRankAward
        {
            get
            {
                return m_lastWeekRankAward;
            }
            set
            {
                m_lastWeekRankAward = value;
            }
        }

        /// <summary>
        /// 更新玩家数据
        /// </summary>
        /// <param name="js">接收服务器端的信息.</param>
        public void SetPlayerData(SimpleJson.JsonObject js)
        {
            // Each key is applied only when present, so a partial update leaves the other fields
            // as they were. The setters run in this order and fire their notifications one by one
            // as fields are written.
            Debuger.Log("Set Player Data <color=orange>" + js.ToString() + "</color>");
            if (js.ContainsKey("chairID")) ChairId = Utils.GetInt(js, "chairID");
            if (js.ContainsKey("uid")) Uid = Utils.GetInt(js, "uid");
            if (js.ContainsKey("nickName")) NickName = Utils.GetString(js, "nickName");
            if (js.ContainsKey("sex")) Sex = Utils.GetInt(js, "sex");
            // Diamond, score, exp and money use GetULong to match the unsigned fields; the other
            // counters are read as int.
            if (js.ContainsKey("diamond")) Diamond = Utils.GetULong(js, "diamond");
            if (js.ContainsKey("matchScore")) MatchPoint = Utils.GetInt(js, "matchScore");
            if (js.ContainsKey("entityScore")) ExchangePoint = Utils.GetInt(js, "entityScore");
            if (js.ContainsKey("score")) Score = Utils.GetULong(js, "score");
            if (js.ContainsKey("faceID")) Icon = Utils.GetInt(js, "faceID");
            // Level is set before Exp, so within one update the level notification is raised
            // before the exp notification.
            if (js.ContainsKey("level")) Level = Utils.GetInt(js, "level");
            if (js.ContainsKey("exp")) Exp = Utils.GetULong(js, "exp");
            if (js.ContainsKey("achievementID")) Title = Utils.GetInt(js, "achievementID");
            // VIP is written before VipExp, and a lower vip_level is dropped by the VIP setter.
            if (js.ContainsKey("vip_level"))
            {
                VIP = Utils.GetInt(js, "vip_level");
            }
            if (js.ContainsKey("vip_exp"))
            {
                VipExp = Utils.GetInt(js, "vip_exp");
            }
            if (js.ContainsKey("fatigue"))
            {
                Fatigue = Utils.GetInt(js, "fatigue");
            }
            // isFirstCharged is read with Convert.ToInt32 rather than Utils.GetInt, and any
            // nonzero number becomes true.
            if (js.ContainsKey("isFirstCharged")) FirstAcitivity = System.Convert.ToInt32(js["isFirstCharged"]) != 0;
            if (js.ContainsKey("isGetReward")) GetReward = Utils.GetInt(js, "isGetReward");
            if (js.ContainsKey("newUserPanTimes")) UserPanTimes = Utils.GetInt(js, "newUserPanTimes");
            if (js.ContainsKey("loginDays")) LoginDays = Utils.GetInt(js,"loginDays");
            if (js.ContainsKey("onLineRewardID")) GetOnLineReward = Utils.GetInt(js,"onLineRewardID");
            // "token" writes Chips here; the "gold" branch below checks for this key in prize and
            // free rooms.
            if (js.ContainsKey("token")) Chips = Utils.GetInt(js, "token");
            if (js.ContainsKey("newRankAward")) LastWeekRankAward = Utils.GetInt(js, "newRankAward");
            // "money" writes Money first. If "gold" is also present outside prize and free rooms,
            // the gold value written below replaces it.
            if (js.ContainsKey("money")) Money = Utils.GetULong(js, "money");
            if (js.ContainsKey("almsTimes"))
            {
                AlmsTimes = Utils.GetInt(js, "almsTimes");
            }
            if (js.ContainsKey("boxRewardId"))
            {
                BoxRewardId = Utils.GetInt(js, "boxRewardId");
            }
            if (js.ContainsKey("gold"))
            {
                // The current room kind decides where "gold" goes. In Prize_Room or Free_Room it
                // fills Chips only when no "token" key was sent, so a token value is never
                // overwritten. In every other room kind it becomes Money.
                if (Singleton<GameMgr>.Instance().RoomKindId == GameType.Prize_Room || Singleton<GameMgr>.Instance().RoomKindId == GameType.Free_Room)//奖池场和体验场读取token参数
                {
                    if (!js.ContainsKey("token")) { Chips = Utils.GetInt(js, "gold"); }
                }
                else
                {
                    Money = Utils.GetULong(js, "gold");
                }
            }
            if (js.ContainsKey("equipment"))
            {
                // 6001 is the fallback gun id when no entry qualifies. An entry qualifies when its
                // key parses to an id known to GunTemplateMgr and its value parses to 1; if
                // several qualify, the one visited last wins.
                var id = 6001;
                Utils.ForEach(Utils.GetJson(js, "equipment"), (k, v) =>
                {
                    if (TemplateMgr<GunTemplateMgr, GunTemplate>.Dic.CheckID(Utils.TryParseInt(k)) && Utils.TryParseInt(v) == 1)
                    {
                        id = Utils.TryParseInt(k);
                    }
                });
                // For the local player, the object stored in Equipments.Data is taken and marked
                // Equipped in place, so that collection sees the change. Other players get a new
                // Equipment built from the id.
                if (IsPlayer)
                {
                    this.Equipment = Singleton<Equipments>.Instance().Data[id];
                    this.Equipment.EquipmentState = EquipmentState.Equipped;
                }
                else this.Equipment = new Equipment(id, EquipmentState.Equipped);
            }
            // Nuclear energy and the battery id and level are applied last; NuclearEnergy notifies
            // on each write.
            if (js.ContainsKey("nuclear")) NuclearEnergy = Utils.GetULong(js, "nuclear");

            if (js.ContainsKey("batteryID")) NuclearGunId = Utils.GetString(js, "batteryID");
            if (js.ContainsKey("batteryLv")) NuclearGunLevel = Utils.GetInt(js, "batteryLv");
        }
    }
}
