/*
 * Picks the id of one pop block for a board cell by a weighted random draw from configured tables.
 * Analysic chooses the mode: when the "group" table has entries the template works in
 * colour-matching mode. Otherwise it keeps a "highGroup" table, and a draw from it yields the id
 * of another creator template. CreateSinglePop either filters its own entries by the colours
 * passed in and draws among them, or draws a creator id and passes the same colour list to that
 * template's CreateSinglePop. Both paths use the weighted draw in GetIndex.
 */
using System.Collections.Generic;
using FrameWork;
using System;
using SimpleJson;
using UnityEngine;

namespace PopGame
{
    public class PopGameCreatorTemplate : ITemplate
    {
        public struct PopCreatorStruct
        {
            public int popId;
            public int value;

            public PopCreatorStruct(int id, int _value, bool hasColor)
            {
                popId = id;
                value = _value;
            }
        }

        /// <summary>
        /// Entries of the active table: the key is parsed as popId and the value as the draw
        /// weight. The list is rebuilt on every Analysic call.
        /// </summary>
        private List<PopCreatorStruct> baseCheckGroup;

        public int ID { get; private set; }

        /// <summary>
        /// 0 means colour-matching mode fed from "group". 1 means the entries come from "highGroup"
        /// and each drawn popId names another creator template.
        /// </summary>
        private int type = 0;

        /// <summary>
        /// The mode depends only on whether "group" is non-empty. So an empty "group" together with
        /// an empty "highGroup" leaves the list empty, and every later draw falls through to the
        /// fallback id.
        /// </summary>
        public void Analysic(int id, JsonObject js)
        {
            ID = id;
            JsonObject group = js.GetJson("group");
            baseCheckGroup = new List<PopCreatorStruct>();
            if (group.Count > 0)
            {
                // 正常规则
                type = 0;
                group.ForEach((k, v) => baseCheckGroup.Add(new PopCreatorStruct(k.TryParseInt(), v.TryParseInt(), true)));
            }
            else
            {
                // 彩色规则
                type = 1;
                JsonObject highGroup = js.GetJson("highGroup");
                highGroup.ForEach((k, v) => baseCheckGroup.Add(new PopCreatorStruct(k.TryParseInt(), v.TryParseInt(), false)));
            }
        }

        public int CreateSinglePop(List<int> checkGroup)
        {
            // In mode 1 the drawn id is looked up in the creator manager and that template is
            // asked in turn, so its own mode decides the final block. The drawn id must exist in
            // that manager's table.
            if (type == 0)
            {
                // 正常的颜色匹配模式
                return GetIndexInGroup(baseCheckGroup, checkGroup);
            }
            else
            {
                // 彩色模式
                int id = GetIndex(baseCheckGroup);
                // 重新FFrom到‘颜色匹配’模式中去。
                return TemplateMgr<PopGameCreatorTemplateMgr, PopGameCreatorTemplate>.Dic[id].CreateSinglePop(checkGroup);
            }
        }

        /// <summary>
        /// Weighted draw: sums the weights, rolls an int in [0, sum) and walks the cumulative
        /// bands. With weights 3, 1, 6 the sum is 10: rolls 0-2 pick the first entry, 3 picks the
        /// second, and 4-9 pick the third.
        /// </summary>
        private int GetIndex(List<PopCreatorStruct> baseCheckGroup)
        {
            int maxValue = 0;
            baseCheckGroup.ForEach(p => maxValue += p.value);
            int random = UnityEngine.Random.Range(0, maxValue);
            int flag = 0;
            for (int i = 0; i < baseCheckGroup.Count; i++)
            {
                if (random >= flag && random < flag + baseCheckGroup[i].value)
                {
                    return baseCheckGroup[i].popId;
                }
                flag += baseCheckGroup[i].value;
            }
            // Reached when no band holds the roll, for example when the list is empty or all
            // weights are zero.
            return 100001;  // 用于补齐方块，这个方块是空方块
        }

        /// <summary>
        /// Keeps base entries whose block colour equals any colour in checkGroup, and also entries
        /// whose block has a negative ColorType, which pass for every colour. It then draws among
        /// the kept entries using their original weights. An empty checkGroup keeps nothing, not
        /// even colourless blocks, so the draw returns the fallback id.
        /// </summary>
        private int GetIndexInGroup(List<PopCreatorStruct> baseCheckGroup, List<int> checkGroup)
        {
            List<PopCreatorStruct> NewCreatorGroup = new List<PopCreatorStruct>();
            for (int i = 0; i < baseCheckGroup.Count; i++)
                for (int j = 0; j < checkGroup.Count; j++)
                {
                    if (checkGroup[j] != PopSquareTemplateMgr.Dic[baseCheckGroup[i].popId].ColorType && PopSquareTemplateMgr.Dic[baseCheckGroup[i].popId].ColorType >= 0)
                    {
                        continue;
                    }

                    NewCreatorGroup.TryAdd(baseCheckGroup[i]);
                }
            return GetIndex(NewCreatorGroup);
        }
    }

    /// <summary>
    /// Loads the "PopGameCreator" table; other templates reach its entries through the static Dic.
    /// </summary>
    public class PopGameCreatorTemplateMgr : TemplateMgr<PopGameCreatorTemplateMgr, PopGameCreatorTemplate>
    {
        public PopGameCreatorTemplateMgr() : base()
        {
            this.Load("PopGameCreator");
        }
    }
}
