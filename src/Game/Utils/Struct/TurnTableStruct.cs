/*
 * Holds one day's turntable rewards parsed from a template table, along with a manager that loads
 * the table named lunpan when it is constructed. Analysic takes the template id as the day and
 * fills three lists: all prizes, top prizes, and prizes for display.
 */
using System.Collections.Generic;
using FrameWork;
using SimpleJson;

public class TurnTableTemplate : ITemplate
{
    // 第几天数据
    public int Day
    {
        get;
        private set;
    }
    // 当天玩家的奖励奖品奖池
    private List<Item> m_Award = new List<Item>();

    public List<Item> Award
    {
        get { return m_Award; }
        set { m_Award = value; }
    }

    // 免费玩的次数
    public int Times
    {
        get;
        private set;
    }

    // VIP玩的次数
    public int VipTimes
    {
        get;
        private set;
    }

    private List<Item> m_BigAward = new List<Item>();

    public List<Item> BigAward
    {
        get { return m_BigAward; }
        set { m_BigAward = value; }
    }

    private List<Item> m_BigAwardShow = new List<Item>();

    public List<Item> BigAwardShow
    {
        get { return m_BigAwardShow; }
        set { m_BigAwardShow = value; }
    }


    /// <summary>
    /// The lists are appended to, not cleared, so running this twice on one instance doubles every
    /// entry.
    /// </summary>
    public void Analysic(int templateId, JsonObject templateJson)
    {
        Day = templateId;                                                  //第几天

        // 奖品奖池json数组对象
        JsonArray plantArray = Utils.GetArray(templateJson, "plant");

        foreach (JsonObject tempobj in plantArray)
        {
            JsonObject plantJson = Utils.GetJson(tempobj, "award");
            m_Award.Add(Item.CreateItemFromJson(plantJson));
            // A top prize is parsed a second time from the same award JSON, giving BigAward its
            // own Item separate from the one in Award; isTopPrize counts as false when absent.
            if (Utils.GetBool(tempobj, "isTopPrize", false))
            {
                m_BigAward.Add(Item.CreateItemFromJson(plantJson));
            }
        }

        JsonArray showArray = Utils.GetArray(templateJson, "bigAwardShow");
        foreach (JsonObject tempobj in showArray)
        {
            // Display entries are item objects themselves, not wrapped in an award key.
            m_BigAwardShow.Add(Item.CreateItemFromJson(tempobj));
        }
    }
}
public class TurnTableTemplateMgr : TemplateMgr<TurnTableTemplateMgr, TurnTableTemplate>
{
    public TurnTableTemplateMgr()
    {
        Load("lunpan");
    }
}
