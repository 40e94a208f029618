/*
 * Builds one level definition from the "PopGameData" table: cost, a spawn-order set, a goal, a 7
 * by 7 grid of creator templates, the colours used by colour-matching creators, and a reward list
 * taken from the "PopGameAward" table. Analysic reads the static configuration and resolves every
 * referenced id through the set, creator and goal managers, so those tables must already hold the
 * ids when a level is parsed. AddInfoToTemplate later overlays per-level data onto the same object
 * and fills in the player's rank and the leaderboard. A logout handler registered during parsing
 * clears the rank data.
 */
using System.Collections.Generic;
using FrameWork;
using SimpleJson;
using System;

// 这个模板中记录的是等级相关的东西，对于一个游戏来说是
// 由若干个等级组成的，每个等级都有自己的目标，配置方式，
// 以及更重要的是地图。
namespace PopGame
{
    public class PopGameDataTemplate : ITemplate
    {
        // 等级的ID，用于告知服务器
        public int ID { get; private set; }

        // 等级的生成方式，根据什么样的随机方式
        public PopGameSetTemplate Creator { get; private set; }

        // 等级的目标，需要达到什么条件才能打完等级
        public PopGameGoalTemplate Goal { get; private set; }

        // 地图
        public PopGameCreatorTemplate[,] Map { get; private set; }

        // 自己排行榜排名信息
        public PopGameRank SelfRank { get; private set; }

        // 消除需要消耗的数值
        public JsonObject Cost { get; private set; }

        // 奖励等级
        public string Reward { get; private set; }
        public List<Item> AwardList { get; private set; }

        // 排行榜信息
        public List<PopGameRank> ListRank { get; private set; }

        // 彩色的几个规则
        public List<int> ColorCheckGroup { get; private set; }

        public void Analysic(int id, JsonObject js)
        {
            ID = id;
            Cost = js.GetJson("Cost");
            // Creator, Goal and each Map cell are the shared instances from their managers, not
            // copies. Changes made through them therefore reach every level that uses the same id.
            Creator = TemplateMgr<PopGameSetTemplateMgr, PopGameSetTemplate>.Dic[js.GetInt("checkpointSet")];
            Map = new PopGameCreatorTemplate[7, 7];
            var split = js.GetArray("map");
            int index = 0;
            // Consumes one "map" entry for each cell the ForEach extension visits, in its visiting
            // order, so the array needs an entry for each of the 49 cells.
            Map.ForEach((p, i, j) => Map[i, j] = TemplateMgr<PopGameCreatorTemplateMgr, PopGameCreatorTemplate>.Dic[split[index++].TryParseInt()]);

            Goal = TemplateMgr<PopGameGoalTemplateMgr, PopGameGoalTemplate>.Dic[js.GetInt("target")];
            // Registered once per parse. On logout it clears the self rank, if one was set, and
            // empties the rank list, so the previous player's standings are not kept.
            Singleton<GameMgr>.Instance().AddIntoLogoutDelegate(() =>
            {
                if (SelfRank.nickName != null)
                {
                    SelfRank.Clear();
                }
                if (ListRank != null)
                {
                    ListRank.Clear();
                }
            });

            ColorCheckGroup = new List<int>();

            js.GetArray("colorGroup").ForEach(o => ColorCheckGroup.Add(o.TryParseInt()));

            Reward = js.GetString("reward");
            AwardList = new List<Item>();
            // An empty reward key leaves AwardList empty. Otherwise "props" and "num" are paired
            // by position and the shorter array bounds the loop, so 3 props with 2 counts give 2
            // items.
            if (Reward != string.Empty)
            {
                SimpleJson.JsonObject json = Singleton<JsonMgr>.Instance().Get("PopGameAward");
                JsonObject awardJson = json.GetJson(Reward);
                JsonArray ids = awardJson.GetArray("props");
                JsonArray nums = awardJson.GetArray("num");
                for (int i = 0; i < (ids.Count > nums.Count ? nums.Count : ids.Count); i++)
                {
                    AwardList.Add(new Item(ids[i].TryParseInt(), nums[i].TryParseInt()));
                }
            }
        }

        /// <summary>
        /// Overlays new values onto an already parsed level. The set and goal are updated only when
        /// their objects are non-empty, and the colour list is replaced only when the new one is
        /// non-empty. The map, however, is always rebuilt from "map", so the input must carry a
        /// full map each time.
        /// </summary>
        public void AddInfoToTemplate(JsonObject js)
        {
            JsonObject json; // 需要填的东西

            // Updates the shared set template itself, so other levels that point at the same set
            // id also see the new spawn order.
            if ((json = js.GetJson("checkpointSet")).Count > 0)
            {
                // 随机较正天才的方式 
                Creator.AddInfoToTemplate(json);
            }

            if ((json = js.GetJson("target")).Count > 0)
            {
                // 这个等级的需求
                Goal.AddInfoToTemplate(json);
            }

            // 游戏地图
            Map = new PopGameCreatorTemplate[7, 7];
            var split = js.GetArray("map");

            if (js.GetArray("colorGroup").Count > 0)
            {
                ColorCheckGroup.Clear();
                js.GetArray("colorGroup").ForEach(o => ColorCheckGroup.Add(o.TryParseInt()));
            }

            int index = 0;
            Map.ForEach((p, i, j) => Map[i, j] = TemplateMgr<PopGameCreatorTemplateMgr, PopGameCreatorTemplate>.Dic[split[index++].TryParseInt()]);

            if (js.ContainsKey("selfRank"))
            {
                var tmp = js.GetJson("selfRank");
                // The self rank takes its nickname from the logged-in player, not from the input.
                SelfRank = new PopGameRank(tmp.GetInt("rank"), Singleton<GameMgr>.Instance().Self.NickName, tmp.GetInt("score"));
            }

            if (js.ContainsKey("listRank"))
            {
                var tmp = js.GetArray("listRank");
                ListRank = new List<PopGameRank>();
                for (int i = 0; i < tmp.Count; i++)
                {
                    var jsontmp = (JsonObject)tmp[i];
                    // Rank numbers come from array position starting at 1, so the array must
                    // already be in rank order.
                    ListRank.Add(new PopGameRank(i + 1, jsontmp.GetString("nickName"), jsontmp.GetInt("score")));
                }
            }
        }
    }

    public class PopGameDataTemplateMgr : TemplateMgr<PopGameDataTemplateMgr, PopGameDataTemplate>
    {
        public PopGameDataTemplateMgr()
        {
            m_templates = new Dictionary<int, PopGameDataTemplate>();
            Load("PopGameData");
        }
    }
}
