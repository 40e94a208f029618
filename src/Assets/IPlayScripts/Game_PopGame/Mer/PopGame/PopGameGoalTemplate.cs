/*
 * Parses a level goal from the "PopGameGoal" table: up to four block-clearing targets plus the
 * step and time limits. Analysic and AddInfoToTemplate share the same parsing. Both the initial
 * load and a later overlay therefore rebuild the whole goal list and overwrite both limits.
 */
using FrameWork;
using SimpleJson;
using System.Collections.Generic;

namespace PopGame
{
    public class PopGameGoalTemplate : ITemplate
    {
        public int ID { get; private set; }

        // 这一关共有几个目标。现阶段最大四个
        public List<PopGameGoal> SinglePopGoal { get; private set; }

        // 总共所给的步数
        public int TotalStep { get; private set; }

        // 总共所给的时间
        public int TotalTime { get; private set; }


        public void Analysic(int id, JsonObject js)
        {
            ID = id;
            this.AddInfoToTemplate(js);
        }

        /// <summary>
        /// Checks keys goal0 to goal3 in order; missing ones are skipped and leave no gap in the
        /// list. Each goal object maps block ids to a count; the ids are collected, and the count
        /// is the value of the last pair visited. A goal with several ids takes its picture from
        /// the next "pic" entry, while a single-id goal uses that block's own pictures. For
        /// example, goal0 {101:5} uses block 101's pictures and goal1 {102:3,103:3} uses pic[0].
        /// Each goal object needs at least one pair.
        /// </summary>
        public void AddInfoToTemplate(JsonObject js)
        {
            SinglePopGoal = new List<PopGameGoal>();
            JsonArray pic = js.GetArray("pic");
            int picIndex = 0;
            for (int i = 0; i < 4; i++)
            {
                if (js.ContainsKey("goal" + i.ToString()))
                {
                    List<int> listGoal = new List<int>();
                    int goalNum = 0;
                    js.GetJson("goal" + i.ToString()).ForEach((k, v) => { listGoal.Add(k.TryParseInt()); goalNum = v.TryParseInt(); });
                    string basePic = listGoal.Count > 1 ? pic[picIndex++].ToString() : PopSquareTemplateMgr.Dic[listGoal[0]].BasePic;
                    string anoPic = listGoal.Count > 1 ? null : PopSquareTemplateMgr.Dic[listGoal[0]].AnotherPic;
                    SinglePopGoal.Add(new PopGameGoal(listGoal, goalNum, basePic, anoPic));
                }
            }
            TotalStep = js.GetInt("step");
            TotalTime = js.GetInt("time");
        }
    }

    public class PopGameGoalTemplateMgr : TemplateMgr<PopGameGoalTemplateMgr, PopGameGoalTemplate>
    {
        public PopGameGoalTemplateMgr()
            : base()
        {
            m_templates = new Dictionary<int, PopGameGoalTemplate>();
            Load("PopGameGoal");
        }
    }
}
