/*
 * Checks the game's JSON config tables, the received-award pop and room-kind unlocking by player
 * level, all through the game's own managers rather than by reading fields directly. For each
 * table, the test compares two things: the IDs the template manager reports and the top-level keys
 * read straight from the file by `Rows`. Because xUnit builds a new instance for every fact, the
 * constructor boots the world, signs in a player and pumps a frame before each test body. The last
 * two facts rely on that signed-in player through `GameMgr.Self` and on the tables the boot makes
 * available.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using FrameWork;
using PopGame;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The config tables (Resources/Json) as the game reads them: through each template manager.
public class TemplateTests
{
    /// <summary>
    /// Root that `Rows` joins with "Json" and the table name, so "goods" resolves to
    /// Resources/Json/goods.json under this path.
    /// </summary>
    static readonly string s_resources = GameWorld.ResourcesPath;

    /// <summary>
    /// The world must be started before `InitPlayer` so the player has a game to join. The single
    /// `Engine.Step` lets that first frame run before any fact reads UI or managers.
    /// </summary>
    public TemplateTests()
    {
        GameWorld.Start();
        Singleton<GameMgr>.Instance().InitPlayer();
        Engine.Step();
    }

    /// <summary>
    /// Builds the expected ID list independently of the game code. Each top-level property name of
    /// the table file becomes one ID, so {"1":{...},"7":{...}} yields [1, 7]. A non-numeric key
    /// makes `int.Parse` throw and fails the test. An empty object yields an empty list, which
    /// `Assert.All` accepts.
    /// </summary>
    static List<int> Rows(string table)
    {
        List<int> ids = new List<int>();
        // The using block disposes the `JsonDocument` once the keys are copied out, since it holds
        // pooled buffers.
        using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(s_resources, "Json", table + ".json"))))
        {
            foreach (JsonProperty p in doc.RootElement.EnumerateObject()) ids.Add(int.Parse(p.Name));
        }
        return ids;
    }

    [Fact]
    public void EveryTableLoadsThroughItsManager()
    {
        // touching Dic loads the table (TemplateMgr.Load): a file that is missing or fails to parse throws here
        var tables = new Dictionary<string, Func<int, bool>>
        {
            { "item", id => TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic.CheckID(id) },
            { "goods", id => TemplateMgr<GoodsTemplateMgr, GoodsTemplate>.Dic.CheckID(id) },
            { "mall", id => TemplateMgr<MallTemplateMgr, MallTemplate>.Dic.CheckID(id) },
            { "monthCard", id => TemplateMgr<MonthCardTemplateMgr, MonthCardTemplate>.Dic.CheckID(id) },
            { "rookiePackage", id => TemplateMgr<RookiePackageTemplateMgr, RookiePackageTemplate>.Dic.CheckID(id) },
            { "gun", id => TemplateMgr<GunTemplateMgr, GunTemplate>.Dic.CheckID(id) },
            { "gunAttitude", id => TemplateMgr<GunAttitudeTemplateMgr, GunAttitudeTemplate>.Dic.CheckID(id) },
            { "Skill", id => TemplateMgr<SkillTemplateMgr, SkillTemplate>.Dic.CheckID(id) },
            { "Bullet", id => TemplateMgr<BulletTemplateMgr, BulletTemplate>.Dic.CheckID(id) },
            { "pubSkill", id => TemplateMgr<RageSkillTemplateMgr, RageSkillTemplate>.Dic.CheckID(id) },
            { "room", id => TemplateMgr<RoomTemplateMgr, RoomTemplate>.Dic.CheckID(id) },
            { "gameType", id => TemplateMgr<GametypeTempalteMgr, GametypeTempalte>.Dic.CheckID(id) },
            { "nuclearGun", id => TemplateMgr<NuclearGunTemplateMgr, NuclearGunTemplate>.Dic.CheckID(id) },
            { "inviteRoomScoreLevel", id => TemplateMgr<InviteRoomScoreLevelTemplateMgr, InviteRoomScoreLevelTemplate>.Dic.CheckID(id) },
            { "level", id => TemplateMgr<LevelTemplateMgr, LevelTemplate>.Dic.CheckID(id) },
            { "playerIcon", id => TemplateMgr<PlayerIconTemplateMgr, PlayerIconTemplate>.Dic.CheckID(id) },
            { "vip", id => TemplateMgr<VipTemplateMgr, VipTemplate>.Dic.CheckID(id) },
            { "Achieve", id => TemplateMgr<AchieveTemplateMgr, AchieveTemplate>.Dic.CheckID(id) },
            { "mission", id => TemplateMgr<MissionTemplateMgr, MissionTemplate>.Dic.CheckID(id) },
            { "task", id => TemplateMgr<TaskTemplateMgr, TaskTemplate>.Dic.CheckID(id) },
            { "taskBox", id => TemplateMgr<TaskBoxTemplateMgr, TaskBoxTemplate>.Dic.CheckID(id) },
            { "signAward", id => TemplateMgr<SignTemplateMgr, SignTemplate>.Dic.CheckID(id) },
            { "active", id => TemplateMgr<ActivityTemplateMgr, ActivityTemplate>.Dic.CheckID(id) },
            { "activityTitle", id => TemplateMgr<ActivityTitleTemplateMgr, ActivityTitleTemplate>.Dic.CheckID(id) },
            { "awardConfig", id => TemplateMgr<AwardTemplateMgr, AwardTemplate>.Dic.CheckID(id) },
            { "share", id => TemplateMgr<ShareTemplateMgr, ShareTemplate>.Dic.CheckID(id) },
            { "fifteenRecharge", id => TemplateMgr<FifteenRechargeTemplate.FifteenRechargeTemplateMgr, FifteenRechargeTemplate>.Dic.CheckID(id) },
            { "lunpan", id => TemplateMgr<TurnTableTemplateMgr, TurnTableTemplate>.Dic.CheckID(id) },
            { "lottery", id => TemplateMgr<LotteryTemplateMgr, LotteryTemplate>.Dic.CheckID(id) },
            { "onLine", id => TemplateMgr<OnLineTemplateMgr, OnLineTemplate>.Dic.CheckID(id) },
            { "luckyPacket", id => TemplateMgr<LuckyPacketTemplateMgr, LuckyPacketTemplate>.Dic.CheckID(id) },
            { "notification", id => TemplateMgr<NotificationTemplateMgr, NotificationTemplate>.Dic.CheckID(id) },
            { "quickchat", id => TemplateMgr<QuickchatTemplateMgr, QuickchatTemplate>.Dic.CheckID(id) },
            { "emoji", id => TemplateMgr<EmojiTemplateMgr, EmojiTemplate>.Dic.CheckID(id) },
            { "Mail", id => TemplateMgr<EmailTemplateMgr, EmailTemplate>.Dic.CheckID(id) },
            { "puzzle", id => TemplateMgr<PuzzleTemplateMgr, PuzzleTemplate>.Dic.CheckID(id) },
            { "rank", id => TemplateMgr<RankTemplateMgr, RankTemplate>.Dic.CheckID(id) },
            { "rankAwardPool", id => TemplateMgr<CaiJinTemplateMgr, CaiJinTemplate>.Dic.CheckID(id) },
            { "nuclearMatchDailyRank", id => TemplateMgr<NuclearMatchDailyRankTemplateMgr, NuclearMatchDailyRankTemplate>.Dic.CheckID(id) },
            { "nuclearMatchWeeklyRank", id => TemplateMgr<NuclearMatchWeeklyRankTemplateMgr, NuclearMatchWeeklyRankTemplate>.Dic.CheckID(id) },
            { "guildBadge", id => TemplateMgr<GuildBadgeTemplateMgr, GuildBadgeTemplate>.Dic.CheckID(id) },
            { "guildLevel", id => TemplateMgr<GuildLevelTemplateMgr, GuildLevelTemplate>.Dic.CheckID(id) },
            { "fishtemplate", id => TemplateMgr<FishTemplateMgr, FishTemplate>.Dic.CheckID(id) },
            { "fishKing", id => TemplateMgr<FishKingTemplateMgr, FishKingTemplate>.Dic.CheckID(id) },
            { "Boss", id => TemplateMgr<BossTemplateMgr, BossTemplate>.Dic.CheckID(id) },
            { "bgConfig", id => TemplateMgr<BGTemplateMgr, BGTemplate>.Dic.CheckID(id) },
            { "PopSquare", id => TemplateMgr<PopSquareTemplateMgr, PopSquareTemplate>.Dic.CheckID(id) },
            { "PopGameCreator", id => TemplateMgr<PopGameCreatorTemplateMgr, PopGameCreatorTemplate>.Dic.CheckID(id) },
            { "PopGameSetting", id => TemplateMgr<PopGameSetTemplateMgr, PopGameSetTemplate>.Dic.CheckID(id) },
            { "PopGameGoal", id => TemplateMgr<PopGameGoalTemplateMgr, PopGameGoalTemplate>.Dic.CheckID(id) },
            { "PopGameData", id => TemplateMgr<PopGameDataTemplateMgr, PopGameDataTemplate>.Dic.CheckID(id) },
            { "PopGameDestory", id => TemplateMgr<PopGameDestoryTemplateMgr, PopGameDestoryTemplate>.Dic.CheckID(id) },
            { "PopScoreAward", id => TemplateMgr<PopScoreAwardTemplateMgr, PopScoreAwardTemplate>.Dic.CheckID(id) },
        };
        // Tables are checked one at a time, so a load failure is reported against the first table
        // whose manager throws.
        foreach (var table in tables)
        {
            // The result is thrown away. The call only forces the manager's `Dic` to load, so a
            // missing or unparsable file throws here, before any row is checked.
            table.Value(0);
            // Every key in the file must be known to the manager. The message names the table and
            // row, for example "goods 11", so a failure points at the exact entry.
            Assert.All(Rows(table.Key), id => Assert.True(table.Value(id), table.Key + " " + id));
        }
        // tables read whole through JsonMgr by the templates above
        Assert.Equal(2, TemplateMgr<VipTemplateMgr, VipTemplate>.Dic[1].AwardList.Count);        // VIPinfo
        // Row 1 of the PopGameData table must end up with four awards, which comes from the award
        // table read alongside it.
        Assert.Equal(4, TemplateMgr<PopGameDataTemplateMgr, PopGameDataTemplate>.Dic[1].AwardList.Count); // PopGameAward
        // The PopLine manager has no file checked above; its IDs must cover every row key of the
        // PopSquare file.
        Assert.All(Rows("PopSquare"), id => Assert.True(TemplateMgr<PopLineTemplateMgr, PopLineTemplate>.Dic.CheckID(id)));
        // Likewise, the AwardRank manager must hold an entry for every row key of the
        // rankAwardPool file.
        Assert.All(Rows("rankAwardPool"), id => Assert.True(TemplateMgr<AwardRankTemplateMgr, AwardRankTemplate>.Dic.CheckID(id)));
    }

    [Fact]
    public void ReceivedItemShowsItsNameAndIcon()
    {
        // Item 4011 with count 3: the expected label contains the count 3, and the icon sprite
        // name is built from the item ID as "Prop_4011".
        Singleton<UIPopsMgr>.Instance().OnTipReceiveAward(new Item(4011, 3));
        // The pop is created during this frame, so `FindObjectOfType` would find nothing without
        // the step.
        Engine.Step();
        UIReceiveAwardPop pop = UnityEngine.Object.FindObjectOfType<UIReceiveAwardPop>();
        Assert.Equal("获得3个锁定", pop.transform.FindChild("Frame/text").GetComponent<UILabel>().text);
        Assert.Equal("Prop_4011", pop.transform.FindChild("Frame/icon").GetComponent<UISprite>().spriteName);
    }

    [Fact]
    public void RoomKindLockFollowsGameTypeTable()
    {
        // `Self` is the player created by the constructor's `InitPlayer`, and changing its `Level`
        // takes effect at once for the limit checks below.
        Player self = Singleton<GameMgr>.Instance().Self;
        self.Level = 1;
        // At level 1 the boss room is refused while the regular room is open. Together with the
        // level-8 check below, this bounds the boss room's unlock level in the gameType table to
        // above 1 and no more than 8.
        Assert.False(Singleton<RoomMgr>.Instance().CheckRoomLimits(GameType.Boss_room));
        Assert.True(Singleton<RoomMgr>.Instance().CheckRoomLimits(GameType.Regular_Room));
        self.Level = 8;
        Assert.True(Singleton<RoomMgr>.Instance().CheckRoomLimits(GameType.Boss_room));
    }
}
