/*
 * Defines the spawn-order set, block and score-reward templates, each loaded by its own manager
 * into a static table keyed by id. PopGameSetTemplate maps a running spawn index to a creator
 * template id. The id comes either from a table of fixed special positions or cyclically from a
 * normal list, and the indexer returns the block that creator produces for the given colours.
 * PopLineTemplate holds one block's display, interaction, explosion and drop settings read from
 * the "PopSquare" table. PopScoreAwardTemplate pairs a score with the items it grants.
 */
using System.Collections.Generic;
using FrameWork;
using UnityEngine;
using SimpleJson;

// 为了使得前端界面加载更具有灵活性，对于关卡现在全部使用template
namespace PopGame
{
    // 用于定义多样式关卡的生成，使用‘策划算法’
    public class PopGameSetTemplate : ITemplate
    {
        public int ID { get; private set; }
        /// <summary>
        /// Spawn indices with a fixed creator id; these take priority over NormalBorn.
        /// </summary>
        private Dictionary<int, int> SpecialBorn { get; set; }

        // 常规配置的设定， 最后使用模取得出生点
        private List<int> NormalBorn { get; set; }
        /// <summary>
        /// Cached NormalBorn.Count, used as the modulo divisor. Both parse methods refresh it after
        /// refilling the list, and it must stay in step with the list.
        /// </summary>
        private int Length { get; set; }

        /// <summary>
        /// Example: with NormalBorn [5, 6, 7] and curIndex 4 not in SpecialBorn, 4 % 3 = 1, so
        /// creator 6 is asked. If NormalBorn is empty, any index missing from SpecialBorn causes a
        /// division by zero and throws.
        /// </summary>
        public int this[int curIndex, List<int> checkGoup]
        {
            get
            {
                int index = 0;
                if (SpecialBorn.ContainsKey(curIndex))
                {
                    // 此处的关卡是特殊关卡
                    index = SpecialBorn[curIndex];
                }
                else
                {
                    // 此处的关卡是普通关卡，采用正常的顺序
                    index = NormalBorn[curIndex % Length];
                }

                return TemplateMgr<PopGameCreatorTemplateMgr, PopGameCreatorTemplate>.Dic[index].CreateSinglePop(checkGoup);
            }
        }

        public void Analysic(int id, JsonObject js)
        {
            ID = id;
            SpecialBorn = new Dictionary<int, int>();
            // Reads the "specailBorn" key as written: keys are spawn indices and values are
            // creator ids.
            js.GetJson("specailBorn").ForEach((k, v) => SpecialBorn[k.TryParseInt()] = v.TryParseInt());
            NormalBorn = new List<int>();
            js.GetArray("normalBorn").ForEach(p => NormalBorn.Add(p.TryParseInt()));
            Length = NormalBorn.Count;
        }

        /// <summary>
        /// Replaces both tables wholesale rather than merging them, so positions absent from the
        /// new data lose their special creator.
        /// </summary>
        public void AddInfoToTemplate(JsonObject js)
        {
            SpecialBorn.Clear();
            NormalBorn.Clear();
            js.GetJson("specailBorn").ForEach((k, v) => SpecialBorn[k.TryParseInt()] = v.TryParseInt());
            js.GetArray("normalBorn").ForEach(p => NormalBorn.Add(p.TryParseInt()));
            Length = NormalBorn.Count;
        }
    }

    public class PopGameSetTemplateMgr : TemplateMgr<PopGameSetTemplateMgr, PopGameSetTemplate>
    {
        public PopGameSetTemplateMgr()
            : base()
        {
            this.Load("PopGameSetting");
        }
    }

    public class PopLineTemplate : ITemplate
    {
        public int ID { get; private set; }
        public string BasePic { get; private set; }
        public string AnotherPic { get; private set; }
        public bool CanTouch { get; private set; }
        public string TouchEffect { get; private set; }

        // 点击的规则
        public bool CanClick { get; private set; }

        // 下落后时候产生爆炸的概率规则,包括炸弹爆炸一直到
        // 掉下来触发的情况
        public bool CanDropDownTrigger { get; private set; }

        // 当爆炸的时候是否遮蔽该方块
        public bool CanBlock { get; private set; }

        // 是否可以触发
        public bool CanTrigger { get; private set; }

        // 方块的颜色类型
        public int ColorType { get; private set; }
        // 方块被击碎后出现的下一块方块的ID
        public int ChangeWhenDie { get; private set; }
        public string DieMusic { get; private set; }
        public string DieEffect { get; private set; }

        // 爆炸的类型
        public int BombType { get; private set; }
        // 有几个单位会被消除
        public int BombRange { get; private set; }
        // 会掉落的道具
        public Item DropItem { get; private set; }
        public int AddStep { get; private set; }
        public int AddTimes { get; private set; }
        // 两个图片都为空就说明为空
        public bool IsNull { get; private set; }

        public void Analysic(int id, JsonObject js)
        {
            ID = id;
            BasePic = js.GetString("basePic");
            AnotherPic = js.GetString("anotherPic");
            // IsNull is derived once here from the two picture names.
            IsNull = string.IsNullOrEmpty(BasePic) && string.IsNullOrEmpty(AnotherPic);
            CanTouch = js.GetBool("canTouch");
            TouchEffect = js.GetString("touchEffect");
            CanClick = js.GetBool("canClick");
            CanDropDownTrigger = js.GetBool("canDropDownTrigger");
            CanBlock = js.GetBool("canBlock");
            CanTrigger = js.GetBool("canTrigger");
            ColorType = js.GetInt("colorType");
            ChangeWhenDie = js.GetInt("changeWhenDie", 1);
            DieMusic = js.GetString("dieMusic");
            DieEffect = js.GetString("dieEffect");
            BombType = js.GetInt("bombType");
            BombRange = js.GetInt("bombRange");
            // DropItem stays null when "dropItem" is absent; otherwise it is one unit of the given
            // item id.
            DropItem = js.ContainsKey("dropItem") ? new Item(js["dropItem"].TryParseInt(), 1) : null;
            AddStep = js.GetInt("addStep");
            AddTimes = js.GetInt("addTimes");
        }
    }

    public class PopLineTemplateMgr : TemplateMgr<PopLineTemplateMgr, PopLineTemplate>
    {
        public PopLineTemplateMgr()
            : base()
        {
            this.Load("PopSquare");
        }
    }


    // 积分领取奖励表
    public class PopScoreAwardTemplate : ITemplate
    {
        public int ID { get; private set; }
        public int Score { get; private set; }
        public List<Item> AwardList { get; private set; }
        public string Icon { get; private set; }
        public void Analysic(int id, JsonObject js)
        {
            ID = id;
            Score = js.GetInt("score");
            Icon = js.GetString("icon");
            JsonObject awardJson = js.GetJson("award");
            AwardList = new List<Item>();
            // Each "award" key is an item id and its value is the quantity.
            awardJson.ForEach((s, o) => AwardList.Add(new Item(s.TryParseInt(), o.TryParseInt())));
        }
    }

    public class PopScoreAwardTemplateMgr : TemplateMgr<PopScoreAwardTemplateMgr, PopScoreAwardTemplate>
    {
        public PopScoreAwardTemplateMgr()
            : base()
        {
            this.Load("PopScoreAward");
        }
    }
}
