/*
 * Holds static guild settings loaded by Init from a config JSON object; Init must run before any
 * property is read, since until then they are 0 or null. Init parses the show and create limits
 * and the first entry of the create and upgrade cost lists, along with those entries' item
 * templates. It also parses the promote table keyed by its JSON keys, then fills the numeric
 * settings with defaults. CheckOperateInterval uses the shared last-operation time to throttle
 * guild actions and shows a popup when one comes too soon.
 */
using System.Collections.Generic;
using FrameWork;
using SimpleJson;
using UnityEngine;

public class GuildConfig {
	public const int LevelMax = 40;
	public const int VipLevelMax = 12;
    public static Dictionary<string, PromoteTemplate> PromoteTemplateDic;
    
    private static float m_lastOperateTime = 0;
	public static void Init(JsonObject jo) {
        PromoteTemplateDic = new Dictionary<string, PromoteTemplate>();
        ShowCondition = GuildLimit.CreateFromJsonObject(Utils.GetJson(jo, "show_condition"));
        CreateCondition = GuildLimit.CreateFromJsonObject(Utils.GetJson(jo, "create_condition"));
        // Only the first item of each cost list is kept, and its template is looked up straight
        // away, so the item table must be loaded first.
        CreateCost = Item.CreateItemListFromJson(Utils.GetJson(jo, "create_cost"))[0];
        CreateCostTemplate = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[CreateCost.ItemTemplateId];
        UpdateCost = Item.CreateItemListFromJson(Utils.GetJson(jo, "update_cost"))[0];
        UpdateCostTemplate = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[UpdateCost.ItemTemplateId];
        
        JsonObject json = Utils.GetJson (jo , "promote_active");
        // Rebuilt from scratch on each Init; each key becomes the template ID, paired with its
        // active value and the first item of its cost list.
        foreach (string str in json.Keys) {
            JsonObject jo2 = Utils.GetJson(json,str);
            PromoteTemplate pt = new PromoteTemplate();
            pt.ID = str;
            pt.Value = Utils.GetInt(jo2, "active");
            pt.CostItem = Item.CreateItemListFromJson(Utils.GetJson(jo2, "cost"))[0];
            PromoteTemplateDic.Add(str,pt);
        }

        // Missing fields fall back to 30, 5, 180 and 5; resetting the timer lets the next
        // operation through at once.
        MessageQuantity = Utils.GetInt(jo, "message_quantity",30);
        OperateInterval = Utils.GetInt(jo, "operate_interval", 5);
        CacheInterval = Utils.GetInt(jo, "cache_interval", 3 * 60);
        RecommendPerPageLimit = Utils.GetInt(jo, "recommend_perpage_limit", 5);
        m_lastOperateTime = 0;

        PuzzleUnlockLevel = Utils.GetInt(jo, "puzzle_unlock_level", 2);
	}

    /// <summary>
    /// Returns true and records the time when no operation has been accepted yet, or when more than
    /// OperateInterval seconds of Time.time have passed since the last accepted one. Otherwise it
    /// shows a popup and keeps the old time. Example: with interval 5 and an accepted call at 10.0,
    /// a call at 14.0 is refused and one at 15.1 is accepted.
    /// </summary>
    public static bool CheckOperateInterval()
    {
        float timeCur = Time.time;
        bool isInv = m_lastOperateTime == 0 || timeCur - m_lastOperateTime > OperateInterval;
        if (!isInv)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("POPS_GUILD_OPERATE_FREQUENT");
        }
        else
        {
            m_lastOperateTime = timeCur;
        }
        return isInv;
    }
    public static int MessageQuantity { get; set; }
	public static int OperateInterval { get; set; }
	public static int CacheInterval { get; set; }
	public static int RecommendPerPageLimit { get; set; }
	public static GuildLimit ShowCondition { get; set; }
	public static GuildLimit CreateCondition { get; set; }
	public static Item CreateCost { get; set; }
	public static ItemTemplate CreateCostTemplate { get; set; }
	public static Item UpdateCost { get; set; }
    public static ItemTemplate UpdateCostTemplate { get; set; }
    public static int PuzzleUnlockLevel { get; set; }
}
