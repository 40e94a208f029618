// Stands in for the game's servers: one player's state on the server, and its shapes as the client reads them
// (playerInfo -> Player.SetPlayerData, bagInfo -> Bag.Refresh, myAllGun -> Equipments.GetEquipmengList).
// What no request of the client changes here (exp) is left out: the client keeps its zeros.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace Servers
{
    internal sealed class Gun
    {
        public int Level = 1;
        /// <summary>The last level whose growth award was claimed (0: none yet).</summary>
        public int AwardLevel;
        /// <summary>The gun's weapon skill (a Skill table id), and the last skill level whose forge award was claimed.</summary>
        public int SkillId;
        public int SkillAward;
    }

    internal sealed partial class Player
    {
        /// <summary>Bag id the client reads as gold.</summary>
        public const int GoldId = 1001;
        /// <summary>The gun every player starts with (the client's default equipment).</summary>
        public const int FirstGun = 6001;

        public int Uid;
        public string NickName;
        public int FaceId = 1;
        public int Level = 1;
        public long Gold = 1000;
        public int EquippedGun = FirstGun;
        public readonly Dictionary<int, Gun> Guns = new Dictionary<int, Gun>();

        public Player(int uid, string nickName)
        {
            Uid = uid;
            NickName = nickName;
            Guns[FirstGun] = NewGun(FirstGun);
            Items[ExchangePointId] = StartingExchangePoints;
            Items[PhoneCardId] = StartingPhoneCards;
            Items[StrongStoneId] = StartingStrongStones;
            Items[NuclearChipId] = StartingNuclearChips;
            Items[FatigueId] = StartingFatigue;
            Items[LockId] = StartingLocks;
            Items[RageId] = StartingRage;
            Items[FirstGun] = 1;
        }

        public JsonObject Info()
        {
            JsonObject equipment = new JsonObject();
            foreach (int id in Guns.Keys)
            {
                equipment[id.ToString()] = id == EquippedGun ? 1 : 0;
            }
            return new JsonObject
            {
                ["uid"] = Uid,
                ["nickName"] = NickName,
                ["sex"] = Sex,
                ["faceID"] = FaceId,
                ["level"] = Level,
                ["exp"] = Exp,
                ["gold"] = Gold,
                ["diamond"] = Diamond,
                ["entityScore"] = Count(ExchangePointId),
                ["vip_level"] = Vip,
                ["fatigue"] = Count(FatigueId),
                ["achievementID"] = Title,
                ["equipment"] = equipment,
                ["nuclearGun"] = new JsonObject { [NuclearGunId.ToString()] = NuclearGunLevel },
                ["batteryLv"] = NuclearGunLevel,
                ["nuclear"] = Nuclear,
                ["loginDays"] = LoginDays,
                ["isGetReward"] = DailyRewardTaken ? 1 : 0,
                ["newUserPanTimes"] = PanTimes,
                ["boxRewardId"] = BoxRewardId,
                ["onLineRewardID"] = OnlineRewardId,
            };
        }

        public JsonObject Bag()
        {
            JsonObject bag = new JsonObject { [GoldId.ToString()] = Gold, [DiamondId.ToString()] = Diamond };
            foreach (KeyValuePair<int, long> item in Items)
            {
                bag[item.Key.ToString()] = item.Value;
            }
            return bag;
        }

        public JsonObject AllGuns()
        {
            JsonObject guns = new JsonObject();
            foreach (KeyValuePair<int, Gun> gun in Guns)
            {
                guns[gun.Key.ToString()] = new JsonObject
                {
                    ["state"] = gun.Key == EquippedGun ? 1 : 0,
                    ["lv"] = gun.Value.Level,
                    ["awardLv"] = gun.Value.AwardLevel,
                    ["skillAwardLv"] = new JsonArray(gun.Value.SkillAward),
                    ["skillId"] = new JsonArray(gun.Value.SkillId),
                };
            }
            return guns;
        }
    }
}
