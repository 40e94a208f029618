// Stands in for the game's servers: one player's state on the server, and its shapes as the client reads them
// (playerInfo -> Player.SetPlayerData, bagInfo -> Bag.Refresh, myAllGun -> Equipments.GetEquipmengList).
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace Servers
{
    internal sealed class Gun
    {
        public int Level = 1;
        public int AwardLevel;
    }

    internal sealed class Mission
    {
        public int Status;
        public int Progress;
    }

    internal sealed class Player
    {
        /// <summary>Bag ids the client reads as gold and diamond.</summary>
        public const int GoldId = 1001;
        public const int DiamondId = 2001;
        /// <summary>The gun every player starts with (the client's default equipment).</summary>
        public const int FirstGun = 6001;

        public int Uid;
        public string NickName;
        public int Sex;
        public int FaceId = 1;
        public int Level = 1;
        public long Exp;
        public int Vip;
        public int VipExp;
        public long Gold = 1000;
        public long Diamond;
        public readonly Dictionary<int, int> Items = new Dictionary<int, int>();
        public int EquippedGun = FirstGun;
        public readonly Dictionary<int, Gun> Guns = new Dictionary<int, Gun>();
        public readonly Dictionary<int, Mission> Missions = new Dictionary<int, Mission>();
        /// <summary>Age from the real-name check; 0 while the player has not passed it.</summary>
        public int Age;

        public Player(int uid, string nickName)
        {
            Uid = uid;
            NickName = nickName;
            Guns[FirstGun] = new Gun();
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
                ["vip_level"] = Vip,
                ["vip_exp"] = VipExp,
                ["gold"] = Gold,
                ["diamond"] = Diamond,
                ["equipment"] = equipment,
            };
        }

        public JsonObject Bag()
        {
            JsonObject bag = new JsonObject { [GoldId.ToString()] = Gold, [DiamondId.ToString()] = Diamond };
            foreach (KeyValuePair<int, int> item in Items)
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
                    ["skillAwardLv"] = new JsonArray(),
                    ["skillId"] = new JsonArray(),
                };
            }
            return guns;
        }

        public JsonObject AllMissions()
        {
            JsonObject missions = new JsonObject();
            foreach (KeyValuePair<int, Mission> mission in Missions)
            {
                missions[mission.Key.ToString()] = new JsonObject { ["status"] = mission.Value.Status, ["progress"] = mission.Value.Progress };
            }
            return missions;
        }
    }
}
