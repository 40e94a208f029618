/*
 * Drives the cannon list, the forge, growth awards, rage skills, the nuclear cannon and the
 * in-room cannon menus through the UI. Each test starts its own servers, boots the client and
 * enters the hall with its own account. The helpers click and then step once, read labels by
 * screen and path, claim the login mission for gold, and set diamonds through a GM request. Most
 * checks pump until a server answer changes the GameMgr player, the bag or a screen, then compare
 * labels with gold, diamonds, equipment and rage skill. The two tests that enter a room leave it
 * through NetMgr at the end.
 */
using FrameWork;
using SimpleJson;
using UnityEngine;
using UnityStandIn;
using Xunit;

// Cannons, forge and rage skills, from the hall a registered player reaches, against the servers' stand-in.
public class EquipmentTests
{
    /// <summary>
    /// Steps the engine once after the click so the caller can read the screen it opened without
    /// pumping.
    /// </summary>
    static void Click(Transform button)
    {
        UICamera.Click(button.gameObject);
        Engine.Step();
    }

    /// <summary>
    /// Reads the UILabel text of the child at path under the given screen.
    /// </summary>
    static string Text(EN_UI_TYPE screen, string path)
    {
        return GameWorld.Child(screen, path).GetComponent<UILabel>().text;
    }

    /// <summary>
    /// Boots the client against the given servers and asserts that the account reaches the hall.
    /// </summary>
    static void Hall(Servers.GameServers servers, string account)
    {
        GameWorld.Boot(servers);
        Assert.True(GameWorld.EnterHall(account));
    }

    // the daily login mission's 5000 gold, claimed as the mission view does
    static void ClaimLoginMission()
    {
        // The mission claim answers in two ways: the callback sets paid, and the player's gold
        // changes. The pump waits for both, so a later check sees the 6000.
        bool paid = false;
        Singleton<MissionMgr>.Instance().GainAward(21001, (data) => paid = true);
        // 6000 is the starting 1000 plus the mission's 5000, which is what pays the forge's first
        // level of 2000.
        Assert.True(GameWorld.Pump(() => paid && Singleton<GameMgr>.Instance().Self.Money == 6000UL));
    }

    static void OpenForge()
    {
        // Waits for the forge screen, then steps once more before the callers read its labels.
        Click(GameWorld.Child(EN_UI_TYPE.MAINVIEW, "Left/Forge"));
        Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.FORGEVIEW) != null));
        Engine.Step();
    }

    [Fact]
    public void TheCannonListShowsOwnedAndBuyableCannonsOneIsBoughtWithGoldAndEquipped()
    {
        using (Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0))
        {
            Hall(servers, "cannons01");
            Click(GameWorld.Child(EN_UI_TYPE.MAINVIEW, "Left/Equipment"));
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.EQUIPMENTVIEW) != null));
            Engine.Step();

            // cells are named by their order: the first cannon is equipped, the others say how they are had
            Assert.Equal("已装备", Text(EN_UI_TYPE.EQUIPMENTVIEW, "EquipmentList/View/Grid/1/Button/Equipped/State"));
            // Cell 3 is a cannon sold for gold, and it is the one bought below.
            Assert.Equal("金币购买", Text(EN_UI_TYPE.EQUIPMENTVIEW, "EquipmentList/View/Grid/3/Button/NotHave/State"));

            // 800 diamonds are not had: the game names what is short
            Click(GameWorld.Child(EN_UI_TYPE.EQUIPMENTVIEW, "EquipmentList/View/Grid/4/Button"));
            // The shortage comes back as a popup after the request, so PopText is polled.
            Assert.True(GameWorld.Pump(() => GameWorld.PopText() == "钻石不足"));

            // Buying cell 3 switches its button to the owned state and takes all of the new
            // player's gold. The get-item screen must be confirmed before the next click on the
            // list.
            Click(GameWorld.Child(EN_UI_TYPE.EQUIPMENTVIEW, "EquipmentList/View/Grid/3/Button"));
            Assert.True(GameWorld.Pump(() => GameWorld.Child(EN_UI_TYPE.EQUIPMENTVIEW, "EquipmentList/View/Grid/3/Button/AlreadyHava").gameObject.activeSelf));
            Assert.Equal(0UL, Singleton<GameMgr>.Instance().Self.Money);
            Click(GameWorld.Child(EN_UI_TYPE.GETITEMANI, "SureBtn"));

            // A second click on the now-owned cell equips it: the equipped gun becomes 6003, cell
            // 3 reads equipped, and cell 1 falls back to the owned state with an equip button.
            Click(GameWorld.Child(EN_UI_TYPE.EQUIPMENTVIEW, "EquipmentList/View/Grid/3/Button"));
            Assert.True(GameWorld.Pump(() => Singleton<GameMgr>.Instance().Self.Equipment.GunTemplate.ID == 6003));
            Assert.Equal("已装备", Text(EN_UI_TYPE.EQUIPMENTVIEW, "EquipmentList/View/Grid/3/Button/Equipped/State"));
            Assert.Equal("装备", Text(EN_UI_TYPE.EQUIPMENTVIEW, "EquipmentList/View/Grid/1/Button/AlreadyHava/State"));
            Assert.Empty(Engine.Exceptions);
        }
    }

    static void SetDiamond(ulong diamond)
    {
        // Sends the GM request setPlayerInfo with userParam.diamond. It then waits until the
        // client's player shows the new value, so the checks that follow see it.
        JsonObject param = new JsonObject();
        param["userParam"] = new JsonObject { ["diamond"] = diamond };
        MonoSingleton<Net>.Instance().Request("gameFrame.gmHandler.setPlayerInfo", param);
        Assert.True(GameWorld.Pump(() => Singleton<GameMgr>.Instance().Self.Diamond == diamond));
    }

    [Fact]
    public void TheForgeLevelsUpACannonWithGoldAndAsksForDiamondsAndMaterialsItLacks()
    {
        using (Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0))
        {
            Hall(servers, "forge01");
            ClaimLoginMission();
            OpenForge();
            Assert.Equal("初级炮台", Text(EN_UI_TYPE.FORGEVIEW, "Equipment/Top/PriName"));
            // The label is gold owned over the level's gold cost: 6000 against 2000.
            Assert.Equal("6000/2000", Text(EN_UI_TYPE.FORGEVIEW, "Equipment/Bottom/RightBottom/PriSpendIcon/PriSpendCount"));
            // diamonds coming and going leave a level paid with gold as it is
            SetDiamond(50);
            Assert.Equal("6000/2000", Text(EN_UI_TYPE.FORGEVIEW, "Equipment/Bottom/RightBottom/PriSpendIcon/PriSpendCount"));
            // Diamonds go back to 0 so the third level below shows 0/100 and is refused.
            SetDiamond(0);

            Click(GameWorld.Child(EN_UI_TYPE.FORGEVIEW, "Equipment/Bottom/RightBottom/PriLevelUpBtn"));
            // The level up also unlocks a rage skill, so the pump waits for both the forge pop and
            // CurRageSkill.
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.FORGEPOP) != null && Singleton<GameMgr>.Instance().Self.CurRageSkill != null));
            Assert.Equal("炮台升至2级", Text(EN_UI_TYPE.FORGEPOP, "Title"));
            Assert.Equal("2/3", Text(EN_UI_TYPE.FORGEVIEW, "Equipment/Top/PriCurLevel"));
            // Level 2 cost 2000 gold: 6000 − 2000 = 4000.
            Assert.Equal(4000UL, Singleton<GameMgr>.Instance().Self.Money);
            Click(GameWorld.Child(EN_UI_TYPE.FORGEPOP, "SureBtn"));

            // the third level costs 100 diamonds: the game offers the recharge
            Assert.Equal("0/100", Text(EN_UI_TYPE.FORGEVIEW, "Equipment/Bottom/RightBottom/PriSpendIcon/PriSpendCount"));
            // With 0 of the 100 diamonds, the level button opens a two-button recharge prompt.
            // Cancel closes it without a request.
            Click(GameWorld.Child(EN_UI_TYPE.FORGEVIEW, "Equipment/Bottom/RightBottom/PriLevelUpBtn"));
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.TWOBUTTONPOPVIEW) != null));
            Assert.Equal("升级材料不足，是否前往充值？", Text(EN_UI_TYPE.TWOBUTTONPOPVIEW, "TweenRoot/TipMsg"));
            Click(GameWorld.Child(EN_UI_TYPE.TWOBUTTONPOPVIEW, "TweenRoot/Cancel"));

            // the weapon skill's next level needs two 4201 the bag lacks; the button still asks the server
            Assert.Equal("0/2", Text(EN_UI_TYPE.FORGEVIEW, "ForgeItem/SkillContent/LevelUpMaterialsGid/4201/count"));
            Click(GameWorld.Child(EN_UI_TYPE.FORGEVIEW, "ForgeItem/SkillContent/Other/forginUp"));
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.TWOBUTTONPOPVIEW) != null));
            Assert.Equal("锻造材料不足，是否前往购买？", Text(EN_UI_TYPE.TWOBUTTONPOPVIEW, "TweenRoot/TipMsg"));
            // After the prompt the skill is still at level 1, so nothing was forged.
            Assert.Equal("1", Text(EN_UI_TYPE.FORGEVIEW, "ForgeItem/SkillContent/skillName/skillLevel"));
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void GrowthAwardsAreClaimedForTheCannonLevelAndForTheForgedSkillLevel()
    {
        using (Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0))
        {
            Hall(servers, "growth01");
            ClaimLoginMission();
            OpenForge();
            // The same level up as in the forge test, from 6000 to 4000 gold.
            Click(GameWorld.Child(EN_UI_TYPE.FORGEVIEW, "Equipment/Bottom/RightBottom/PriLevelUpBtn"));
            // level 2 also unlocks a rage skill, which the game asks for before its guide shows
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.FORGEPOP) != null && Singleton<GameMgr>.Instance().Self.CurRageSkill != null));
            Click(GameWorld.Child(EN_UI_TYPE.FORGEPOP, "SureBtn"));

            // level 2's award (two forge materials) can be had, level 3's not yet
            Click(GameWorld.Child(EN_UI_TYPE.FORGEVIEW, "Bnts/AwardBtn"));
            // Cell 0 of the level award grid holds the level 2 award.
            string levelAward = "ForgeAward/AwardContent/LevelAward/levelAwardGrid/0/";
            Assert.Equal("2级奖励", Text(EN_UI_TYPE.FORGEVIEW, levelAward + "Title"));
            // The button sprite is btn_yellow while the award can be claimed and btn_green once it
            // has been claimed.
            Assert.Equal("btn_yellow", GameWorld.Child(EN_UI_TYPE.FORGEVIEW, levelAward + "Btn").GetComponent<UISprite>().spriteName);
            Click(GameWorld.Child(EN_UI_TYPE.FORGEVIEW, levelAward + "Btn"));
            // the bag's push comes before the answer that marks the award claimed
            Assert.True(GameWorld.Pump(() => GameWorld.Child(EN_UI_TYPE.FORGEVIEW, levelAward + "Btn").GetComponent<UISprite>().spriteName == "btn_green"));
            // The award gives exactly the two 4201 that the skill's next level needs.
            Assert.Equal(2, Singleton<Bag>.Instance().GetItemNum(4201));
            Click(GameWorld.Child(EN_UI_TYPE.GETITEMANI, "SureBtn"));

            // the materials forge the skill to level 2, whose award then can be had
            Click(GameWorld.Child(EN_UI_TYPE.FORGEVIEW, "Bnts/ForgeBtn"));
            // Forging uses both materials, so the bag count drops back to 0.
            Click(GameWorld.Child(EN_UI_TYPE.FORGEVIEW, "ForgeItem/SkillContent/Other/forginUp"));
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.FORGEPOP) != null));
            Assert.Equal("技能升至2级", Text(EN_UI_TYPE.FORGEPOP, "Title"));
            Assert.Equal(0, Singleton<Bag>.Instance().GetItemNum(4201));
            Click(GameWorld.Child(EN_UI_TYPE.FORGEPOP, "SureBtn"));
            Click(GameWorld.Child(EN_UI_TYPE.FORGEVIEW, "Bnts/AwardBtn"));
            // Cell 0 of the skill award grid holds the award for forge level 2.
            string forgeAward = "ForgeAward/AwardContent/SkillForgeAward/ForgeAwardGrid/0/";
            Assert.Equal("锻造2级奖励", Text(EN_UI_TYPE.FORGEVIEW, forgeAward + "Title"));
            Click(GameWorld.Child(EN_UI_TYPE.FORGEVIEW, forgeAward + "Btn"));
            Assert.True(GameWorld.Pump(() => GameWorld.Child(EN_UI_TYPE.FORGEVIEW, forgeAward + "Btn").GetComponent<UISprite>().spriteName == "btn_green"));
            // From the 4000 left after the level up, the two claimed awards bring gold to 14000.
            Assert.Equal(14000UL, Singleton<GameMgr>.Instance().Self.Money);
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void ARageSkillUnlockedByTheForgeIsGuidedToInstalledAndUpgraded()
    {
        using (Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0))
        {
            Hall(servers, "rage01");
            // every rage skill is still locked; the first one's star costs 2000 gold, which a new player lacks
            Click(GameWorld.Child(EN_UI_TYPE.MAINVIEW, "Left/RageSkill/m_Button"));
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.UIRAGESKILL) != null));
            Assert.Equal("炮台2级解锁", Text(EN_UI_TYPE.UIRAGESKILL, "m_Button3"));
            // The new player's 1000 gold is short of the 2000 star cost, so the star button is
            // refused with a popup.
            Click(GameWorld.Child(EN_UI_TYPE.UIRAGESKILL, "m_UpButton"));
            Assert.Equal("升星材料不足", GameWorld.PopText());
            Click(GameWorld.Child(EN_UI_TYPE.UIRAGESKILL, "m_BackButton"));

            // a cannon at level 2 unlocks it: after the forge's pop, the first-time guide
            ClaimLoginMission();
            OpenForge();
            Click(GameWorld.Child(EN_UI_TYPE.FORGEVIEW, "Equipment/Bottom/RightBottom/PriLevelUpBtn"));
            // The level up to 2 unlocks the skill; the guide opens only after the forge pop is
            // confirmed.
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.FORGEPOP) != null && Singleton<GameMgr>.Instance().Self.CurRageSkill != null));
            Click(GameWorld.Child(EN_UI_TYPE.FORGEPOP, "SureBtn"));
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.UIRAGEGUID) != null));
            Assert.Equal("解锁怒气技能：狂怒飞弹", Text(EN_UI_TYPE.UIRAGEGUID, "m_Label"));
            // Tapping the guide opens the rage skill screen with its first guide hint showing.
            Click(GameWorld.Child(EN_UI_TYPE.UIRAGEGUID, "m_Box"));
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.UIRAGESKILL) != null));
            Assert.True(GameWorld.Child(EN_UI_TYPE.UIRAGESKILL, "m_GuideHint1").gameObject.activeInHierarchy);
            // Once the guide has run, CheckAcount is asserted true for the rageGuide_UI key and
            // the player's uid.
            Assert.True(Singleton<RageGuideMgr>.Instance().CheckAcount("rageGuide_UI", Singleton<GameMgr>.Instance().Self.Uid));

            // Choosing the first skill makes KUANG_NU_FEI_DAN the player's current rage skill.
            Click(GameWorld.Child(EN_UI_TYPE.UIRAGESKILL, "m_Button1"));
            Assert.True(GameWorld.Pump(() => Singleton<GameMgr>.Instance().Self.CurRageSkill.type == EN_RAGESKILL_TYPE.KUANG_NU_FEI_DAN));
            // The star costs 2000 gold: from 4000 after the level up, 2000 remain, and the skill
            // reaches level 2.
            Click(GameWorld.Child(EN_UI_TYPE.UIRAGESKILL, "m_UpButton"));
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.FORGEPOP) != null));
            Assert.Equal("狂怒飞弹升至2星", Text(EN_UI_TYPE.FORGEPOP, "Title"));
            Assert.Equal(2, Singleton<RageSkillMgr>.Instance().Get(EN_RAGESKILL_TYPE.KUANG_NU_FEI_DAN).level);
            Assert.Equal(2000UL, Singleton<GameMgr>.Instance().Self.Money);
            Assert.Equal(Localization.Get("TEXT_RAGESKILL_017"), Text(EN_UI_TYPE.UIRAGESKILL, "m_upLabel"));
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void TheNuclearCannonIsUpgradedWithStonesUntilTheyRunShortThenGoesToTheNuclearWarRoom()
    {
        using (Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0))
        {
            Hall(servers, "nuclear01");
            Click(GameWorld.Child(EN_UI_TYPE.MAINVIEW, "Left/NuclearForge"));
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.UINUCLEARBATTERYUPDATE) != null));
            // The player starts with 10 strengthening stones.
            Assert.Equal("10", Text(EN_UI_TYPE.UINUCLEARBATTERYUPDATE, "m_labStoneNum"));
            Assert.True(GameWorld.Child(EN_UI_TYPE.UINUCLEARBATTERYUPDATE, "m_paoGrid/1/m_tfLocked").gameObject.activeSelf);

            // Clicking cell 2 asks to spend 10 stones for the 2000-times cannon. Ensure sends the
            // upgrade, and the pump waits for GunLevel 2.
            Click(GameWorld.Child(EN_UI_TYPE.UINUCLEARBATTERYUPDATE, "m_paoGrid/2"));
            Assert.Equal("消耗10个强化石，将核弹炮台提升至2000倍？", Text(EN_UI_TYPE.TWOBUTTONPOPVIEW, "TweenRoot/TipMsg"));
            Click(GameWorld.Child(EN_UI_TYPE.TWOBUTTONPOPVIEW, "TweenRoot/Ensure"));
            Assert.True(GameWorld.Pump(() => Singleton<NuclearWarMgr>.Instance().GunLevel == 2));
            Assert.Equal("核弹炮台已提升至2000倍", GameWorld.PopText());
            // All 10 stones are spent, leaving 0.
            Assert.Equal("0", Text(EN_UI_TYPE.UINUCLEARBATTERYUPDATE, "m_labStoneNum"));
            Assert.True(GameWorld.Child(EN_UI_TYPE.UINUCLEARBATTERYUPDATE, "m_paoGrid/2/m_tfLocked").gameObject.activeSelf);

            // level 3 needs 30 more stones
            Click(GameWorld.Child(EN_UI_TYPE.UINUCLEARBATTERYUPDATE, "m_paoGrid/3"));
            // The shortage opens a one-button pop instead of a popup text.
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.ONEBUTTONPOP) != null));
            Assert.Equal("强化石不足", Text(EN_UI_TYPE.ONEBUTTONPOP, "Frame/TipText"));

            // to war: a zone of the nuclear war room, then its seat
            Click(GameWorld.Child(EN_UI_TYPE.UINUCLEARBATTERYUPDATE, "m_tfGoWar"));
            // Going to war loads FishGame with the nuclear war room, and the room id becomes
            // NUCLEAR_WAR.
            Assert.True(GameWorld.Pump(() => Engine.ActiveScene == "FishGame" && GameWorld.Screen(EN_UI_TYPE.NUCLEARWARROOM) != null));
            Assert.Equal(RoomType.NUCLEAR_WAR, Singleton<GameMgr>.Instance().RoomId);
            // Leaves the room so the servers hold no game for this account when the test ends.
            MonoSingleton<NetMgr>.Instance().OnQuitFromRoom(null);
        }
    }

    [Fact]
    public void InARoomTheOwnCannonsQuickMenuAndTheEquipmentBarOpenTheRageSkillsAndTheForge()
    {
        using (Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0))
        {
            Hall(servers, "quickmenu01");
            Assert.True(GameWorld.EnterRegularRoom());
            // The player's own cannon is found by its scene path under seat Player_0.
            Transform cannon = GameObject.Find("UI Root/RegularRoom(Clone)/Players/Player_0/m_cannon/Gun6001(Clone)").transform;
            // Clicking the own cannon opens its quick menu; the rage entry closes the menu and
            // opens the rage skill screen.
            Click(cannon);
            Assert.NotNull(GameWorld.Screen(EN_UI_TYPE.UIRAGEPAOTAISELECT));
            Click(GameWorld.Child(EN_UI_TYPE.UIRAGEPAOTAISELECT, "m_RageView"));
            Assert.Null(GameWorld.Screen(EN_UI_TYPE.UIRAGEPAOTAISELECT));
            Assert.NotNull(GameWorld.Screen(EN_UI_TYPE.UIRAGESKILL));
            Click(GameWorld.Child(EN_UI_TYPE.UIRAGESKILL, "m_BackButton"));

            // The cannon entry of the menu opens the forge, and one more step runs before its
            // label is read.
            Click(cannon);
            Click(GameWorld.Child(EN_UI_TYPE.UIRAGEPAOTAISELECT, "m_PaoTaiView"));
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.FORGEVIEW) != null));
            Engine.Step();
            Assert.Equal("初级炮台", Text(EN_UI_TYPE.FORGEVIEW, "Equipment/Top/PriName"));

            // the room's equipment bar: its button opens it; with no diamonds for a level, a tap on it opens the forge
            Click(GameWorld.Child(EN_UI_TYPE.FORGEVIEW, "Bnts/Close"));
            // The equipment bar's button opens it. With no diamonds, its label offers the level up
            // to 2.
            Click(GameObject.Find("UI Root/RegularRoom(Clone)/EquipmentBar/mButton").transform);
            Assert.Equal("升至2级", GameObject.Find("UI Root/RegularRoom(Clone)/EquipmentBar/mDiamondlabel").GetComponent<UILabel>().text);
            // Tapping the bar with no diamonds for the level opens the forge.
            Click(GameObject.Find("UI Root/RegularRoom(Clone)/EquipmentBar/mTp").transform);
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.FORGEVIEW) != null));
            // Leaves the room so the servers hold no game for this account when the test ends.
            MonoSingleton<NetMgr>.Instance().OnQuitFromRoom(null);
        }
    }
}
