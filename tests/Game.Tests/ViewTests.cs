/*
 * Opens game views the way the game does, through `UIPopsMgr` calls, `UIMgr.CreateUI` or
 * notifications, then pumps frames and reads their labels, sprites, positions and active states.
 * Each fact starts with `Boot`, which resets static pop state and signs in a fresh player. `View`
 * fetches the loaded instance of a view type, and `Click` sends a click and steps one frame so
 * handlers run. Expected text is built from the same templates and `Localization` keys the views
 * use, so the assertions follow the tables rather than fixed strings. Timed pops are driven with
 * `Engine.RunSeconds` and checked just after their durations.
 */
using System.Collections.Generic;
using System.IO;
using FrameWork;
using PopGame;
using SimpleJson;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The views the game opens through UIPopsMgr / UIMgr.CreateUI: opened the game's way, frames pumped, widgets read.
public class ViewTests
{
    // a fresh frame loop with the UI root and the tables the loading screen registers, and a signed-in player
    static void Boot()
    {
        GameWorld.Start();
        // `ClearAction` and `Count` are static, so queued pop actions and the open-pop count from
        // an earlier fact in the same process are wiped here.
        UIPopBase.ClearAction();
        UIPopView.Count = 0;
        Singleton<GameMgr>.Instance().InitPlayer();
        // Creating `UIMgr` before the step lets its startup run in the boot frame, so `CreateUI`
        // and `GetLoad` work in the fact body.
        MonoSingleton<UIMgr>.Instance();
        Engine.Step();
    }

    static GameObject View(EN_UI_TYPE type)
    {
        // Returns the already-loaded view of that type. The grade-up fact relies on this being
        // null for a view that has not been created yet.
        return MonoSingleton<UIMgr>.Instance().GetLoad(type);
    }

    static string Text(GameObject view, string path)
    {
        // `Find` walks a slash path below the view, such as "Info/Label". A missing node gives
        // null, and the fact then fails with a `NullReferenceException`.
        return view.transform.Find(path).GetComponent<UILabel>().text;
    }

    static void AssertNear(Vector3 expected, Vector3 actual)
    {
        // Positions are compared within 0.01 local units; the message prints both vectors on
        // failure.
        Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual);
    }

    static void Click(GameObject view, string path)
    {
        // The step after the click lets the click handlers and any resulting close or open
        // complete before the caller asserts.
        UICamera.Click(view.transform.Find(path).gameObject);
        Engine.Step();
    }

    [Fact]
    public void BenefitPop_ShowsAlmsTimesLeft_AndClosesOnceMoneyComes()
    {
        Boot();
        // The "Times" label is expected to show exactly this count, as "2".
        Singleton<GameMgr>.Instance().Self.AlmsTimes = 2;
        Singleton<UIPopsMgr>.Instance().CreateBenefitPop();
        Engine.Step();

        GameObject view = View(EN_UI_TYPE.BENEFITVALUEPOPS);
        Assert.True(view.activeInHierarchy);
        Assert.Equal("2", Text(view, "Times"));

        // Setting the money alone does nothing visible. The view closes only after the
        // money-change notification is sent and a frame runs.
        Singleton<GameMgr>.Instance().Self.Money = 5000;
        Utils.Notify(UIGameMsgType.UINotify_Change_Money);
        Engine.Step();
        Assert.False(view.activeInHierarchy);
    }

    [Fact]
    public void ChargeSelect_ShowsTheGoodsAndPrice_AndCloses()
    {
        Boot();
        // Goods row 11 must exist; its item's name, its price and its count feed all three
        // expected labels.
        GoodsTemplate goods = TemplateMgr<GoodsTemplateMgr, GoodsTemplate>.Dic[11];
        Singleton<UIPopsMgr>.Instance().CreateJingliChargeView(goods, 0);
        Engine.Step();

        GameObject view = View(EN_UI_TYPE.CHAREGESELECEVIEW);
        Assert.Equal(TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[goods.ItemId].Name, Text(view, "Name"));
        // The price label is the localized format string filled with `goods.Price`. The count
        // label below is "x" followed by the game's own number formatting of `RealNums`.
        Assert.Equal(string.Format(Localization.Get("TEXT_CHARGESUCCESS_05"), goods.Price), Text(view, "Price"));
        Assert.Equal("x" + Utils.SwitchMoneyNumbers(goods.RealNums), Text(view, "Num"));

        Click(view, "CloseButton");
        Assert.False(view.activeInHierarchy);
    }

    [Fact]
    public void GradeUpPops_PlayOneAfterAnother_LevelThenVip()
    {
        Boot();
        // Both pops are queued in the same frame. Only the level box shows first, which is why the
        // VIP view is still unloaded (null) below.
        Singleton<UIPopsMgr>.Instance().CreateUpGradeAnimation(GRADEUP_TYPE.level, 7);
        Singleton<UIPopsMgr>.Instance().CreateUpGradeAnimation(GRADEUP_TYPE.vipLevel, 3);
        Engine.Step();

        GameObject level = View(EN_UI_TYPE.UPGRADEBOX);
        Assert.True(level.activeInHierarchy);
        Assert.Equal("7", Text(level, "Level"));
        Assert.Null(View(EN_UI_TYPE.UPVIPLEVELANI));

        // Just past three seconds the level box is expected to be hidden and the queued VIP pop to
        // be showing.
        Engine.RunSeconds(3.1f);
        Assert.False(level.activeInHierarchy);
        GameObject vip = View(EN_UI_TYPE.UPVIPLEVELANI);
        Assert.True(vip.activeInHierarchy);
        Assert.Equal("3", Text(vip, "VipLevel"));

        // A click on the VIP pop itself closes it. `isPlaying` then being false means no grade-up
        // pop is left running.
        UICamera.Click(vip);
        Engine.Step();
        Assert.False(vip.activeInHierarchy);
        Assert.False(UIPopBase.isPlaying);
    }

    [Fact]
    public void GuidePop_ShowsTheTipBesideItsTarget_ThenHides()
    {
        Boot();
        Transform target = new GameObject("Target").transform;
        target.parent = UIMgr.UIRoot;
        target.localPosition = new Vector3(100, 200, 0);

        // Target at (100, 200) with offset 80 and `LEFT`: the pop sits at x = 100 − 80 = 20 at the
        // target's height, and hides after its 2 s duration.
        Singleton<UIPopsMgr>.Instance().CreateGuidePop(target, "GUIDE_TIP_FAPAO", 80, EN_POS.LEFT, 2f);
        Engine.Step();
        GameObject view = View(EN_UI_TYPE.UIGUIDEPOP);
        Assert.Equal(Localization.Get("GUIDE_TIP_FAPAO"), Text(view, "Info/Label"));
        AssertNear(new Vector3(20, 200, 0), view.transform.localPosition);

        Engine.RunSeconds(2.1f);
        Assert.False(view.activeInHierarchy);

        // the arrow prefab of the hall and room guides carries the same pop; NONE puts it below a high target
        Singleton<UIPopsMgr>.Instance().CreateGuideArrow(target, "GUIDE_TIP_LOCKFISH", 150, EN_POS.NONE, 3.5f);
        Engine.Step();
        GameObject arrow = View(EN_UI_TYPE.UIGUIDEARROW);
        Assert.True(arrow.activeInHierarchy);
        Assert.Equal(Localization.Get("GUIDE_TIP_LOCKFISH"), Text(arrow, "Info/Label"));
        // With `NONE` and offset 150, a target at y = 200 puts the arrow below it at 200 − 150 =
        // 50.
        AssertNear(new Vector3(100, 50, 0), arrow.transform.localPosition);
    }

    [Fact]
    public void GuideOnlyArrow_SitsAboveALowTarget_AndGoesWhenTheTargetHides()
    {
        Boot();
        Transform target = new GameObject("Target").transform;
        target.parent = UIMgr.UIRoot;
        target.localPosition = new Vector3(0, -300, 0);

        // A low target at y = −300 with offset 50 and `NONE` puts the arrow above it, at −300 + 50
        // = −250.
        Singleton<UIPopsMgr>.Instance().CreateGuideOnlyArrow(target, 50, EN_POS.NONE, 5f);
        Engine.Step();
        GameObject view = View(EN_UI_TYPE.UIGUIDEONLYARROW);
        Assert.True(view.activeInHierarchy);
        AssertNear(new Vector3(0, -250, 0), view.transform.localPosition);

        // Moving the target to x = 40 is followed on the next frame, so the arrow keeps tracking
        // its target rather than being placed once.
        target.localPosition = new Vector3(40, -300, 0);
        Engine.Step();
        AssertNear(new Vector3(40, -250, 0), view.transform.localPosition);

        // Deactivating the target hides the arrow on the next frame.
        target.gameObject.SetActive(false);
        Engine.Step();
        Assert.False(view.activeInHierarchy);
    }

    [Fact]
    public void ActionPop_ChatBoxShowsTextOrEmoji_ThenHides()
    {
        Boot();
        Singleton<UIPopsMgr>.Instance().CreateActionPop(1, "hello");
        Engine.Step();
        UIChatBox box = View(EN_UI_TYPE.UIACTIONPOP).GetComponentInChildren<UIChatBox>();
        Assert.True(box.gameObject.activeInHierarchy);
        Assert.Equal("hello", Text(box.gameObject, "Label"));

        // Text starting with "/" is shown as an emoji sprite named by the rest ("smile"), and the
        // text label is turned off. The same chat box is reused for the second message.
        Singleton<UIPopsMgr>.Instance().CreateActionPop(1, "/smile");
        Engine.Step();
        Assert.Equal("smile", box.transform.Find("Emoji").GetComponent<UISprite>().spriteName);
        Assert.False(box.transform.Find("Label").gameObject.activeSelf);

        // The box is expected to be hidden once just over three seconds have run.
        Engine.RunSeconds(3.1f);
        Assert.False(box.gameObject.activeInHierarchy);
    }

    [Fact]
    public void ShareView_ShowsOneCardPerShareTemplate()
    {
        Boot();
        Utils.Notify(UIGameMsgType.UINotify_Switch_ShareView, true);
        // Two frames are pumped before the grid is read.
        Engine.Step(2);

        GameObject view = View(EN_UI_TYPE.SHAREVIEW);
        List<ShareTemplate> templates = TemplateMgr<ShareTemplateMgr, ShareTemplate>.Dic.GetTotalDic;
        Transform grid = view.transform.Find("Scroll View/Grid");
        // One card per share template, in the template list's order, which is why card 0 is
        // matched against `templates[0]`.
        Assert.Equal(templates.Count, grid.childCount);
        GameObject card = grid.GetChild(0).gameObject;
        Assert.Equal(templates[0].Name, Text(card, "Name"));
        Assert.Equal(templates[0].Desc, Text(card, "Desc"));
        // The button label is the localized format filled with 0 and the template's `Count`.
        Assert.Equal(string.Format(Localization.Get("TEXT_LABLE_SHARE"), 0, templates[0].Count), Text(card, "Sure/Label"));
    }

    [Fact]
    public void PrizeRoomTip_ShowsTheEntryConditionsAndFee_AndCancelCloses()
    {
        Boot();
        JsonObject limit = new JsonObject();
        // The room limit entry 1001 → 5 is what the Condition label shows below. The other entries
        // feed the fee label.
        limit["1001"] = 5;
        limit["2001"] = 500;
        limit["2002"] = 0;
        JsonObject special = new JsonObject();
        special["name"] = "Gold Cup";
        special["status"] = -2;
        special["roomLimit"] = limit;
        JsonObject room = new JsonObject();
        room["id"] = 3001;
        room["gameKind"] = (int)GameType.Prize_Room;
        room["minGunType"] = 100;
        room["maxGunType"] = 1000;
        room["defaultGunType"] = 100;
        room["changeGunRange"] = 100;
        room["specialInfo"] = special;
        JsonArray rooms = new JsonArray();
        rooms.Add(room);
        // Registers the hand-built room with `RoomMgr`, so `PrizeRoomById(3001)` can return it
        // below.
        Singleton<RoomMgr>.Instance().OnShowPrizeRoomList(rooms, false);

        GameObject view = MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.AWARDSELECTROOM);
        Engine.Step();
        // The tip opens only on this notification, carrying the room looked up by the ID given in
        // the JSON.
        Utils.Notify(UIGameMsgType.UINotify_Pop_PrizeRoom_TipEnter, Singleton<RoomMgr>.Instance().PrizeRoomById(3001));
        Engine.Step();

        GameObject tip = view.transform.Find("TipIsOrNot").gameObject;
        Assert.True(tip.activeInHierarchy);
        Assert.Equal("Gold Cup", Text(tip, "RoomName"));
        Assert.Equal(string.Format(Localization.Get("TEXT_MATCHCONDITION01"), 5), Text(tip, "Condition"));
        // The fee is checked on the label's `oldText` rather than its `text`.
        Assert.Equal("金币0x0500 ", tip.transform.Find("Cost").GetComponent<UILabel>().oldText);

        Click(tip, "Cancel");
        Assert.False(tip.activeInHierarchy);
    }

    [Fact]
    public void PuzzleExchange_PieceTogglesSelectOneAtATime()
    {
        Boot();
        Singleton<GameMgr>.Instance().Self.Level = 10;
        GameObject view = MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UIPUZZLE);
        Engine.Step();
        GameObject select = view.transform.Find("m_SelectPuzzleView").gameObject;
        select.SetActive(true);
        select.GetComponent<UIPuzzleSelectView>().InitView(1, 0);
        Engine.Step();

        UIBetterToggleGroup group = select.transform.Find("mToggleGroup").GetComponent<UIBetterToggleGroup>();
        // `int.MaxValue` is the group's value for "nothing selected".
        Assert.Equal(int.MaxValue, group.GetSelectIndex());
        // Toggle children are named from 1 while the index is zero-based: "3" gives 2 and "5"
        // gives 4.
        Click(select, "mToggleGroup/3");
        Assert.Equal(2, group.GetSelectIndex());
        Click(select, "mToggleGroup/5");
        Assert.Equal(4, group.GetSelectIndex());
        // Selecting "5" clears "3", both in its state and in its highlight sprite, so only one
        // piece is selected at a time.
        Assert.Equal(EN_BETTER_TOGGLE_STATE.UNSELECT, select.transform.Find("mToggleGroup/3").GetComponent<UIBetterToggle>().state);
        Assert.False(select.transform.Find("mToggleGroup/3/Sprite").gameObject.activeSelf);
        Assert.True(select.transform.Find("mToggleGroup/5/Sprite").gameObject.activeSelf);

        // opened again, nothing is chosen: the exchange is refused with a tip and the selector stays
        select.SetActive(false);
        // Deactivating and reactivating the selector resets its choice to none.
        select.SetActive(true);
        Engine.Step();
        Assert.Equal(int.MaxValue, group.GetSelectIndex());
        // With nothing chosen, Ensure leaves the selector open and shows a normal pop as the
        // refusal tip.
        Click(select, "m_tfEnsure");
        Assert.True(select.activeInHierarchy);
        Assert.True(MonoSingleton<UIMgr>.Instance().IsShow(EN_UI_TYPE.NORMALPOP));
    }

    [Fact]
    public void PopChallengeSucceed_ShowsLevelScoresAndAwards()
    {
        Boot();
        List<Item> awards = new List<Item> { new Item(1001, 500), new Item(2001, 5) };
        GameObject view = MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.POPCHALLENGESUCCEED);
        // Level 3, game score 120 and current score 150 fill RankName, GameScore and CurScore.
        // Each award becomes one grid child.
        view.GetComponent<PopChallengeSucceed>().InitPopSucceed(3, 120, 150, awards, null);
        Engine.Step();

        Assert.Equal(string.Format(Localization.Get("TEXT_POP_LEVEL"), 3), Text(view, "RankName"));
        Assert.Equal("120", Text(view, "GameScore"));
        Assert.Equal("150", Text(view, "CurScore"));
        Transform grid = view.transform.Find("Awards/Grid");
        Assert.Equal(2, grid.childCount);
        // The second child is `Item(2001, 5)`, so its count label reads "X5".
        Assert.Equal("X5", Text(grid.GetChild(1).gameObject, "Num"));
    }

    [Fact]
    public void PopChallengeFailed_ShowsTitleAndAwards_AndFatigueCost()
    {
        Boot();
        // The title is built from `PopGameMgr.CurSelectLevel`, not from anything passed to
        // `InitFailedPopView`.
        Singleton<PopGameMgr>.Instance().CurSelectLevel = 2;
        JsonObject cost = new JsonObject();
        // A fatigue cost of 3 shows as "3" under the "icon_tili" sprite.
        cost["fatigue"] = 3;
        GameObject view = MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.POPCHALLENGEFAILED);
        view.GetComponent<PopChallengeFailed>().InitFailedPopView(new List<PopGoalsItem>(), new List<Item> { new Item(1001, 100) }, cost);
        Engine.Step();

        Assert.Equal(string.Format(Localization.Get("TEXT_POP_LEVEL"), 2), Text(view, "Title"));
        Assert.Equal(1, view.transform.Find("Awards/Grid").childCount);
        Assert.Equal("icon_tili", view.transform.Find("Spend/Icon").GetComponent<UISprite>().spriteName);
        Assert.Equal("3", Text(view, "Spend/Num"));
    }

    [Fact]
    public void PopChallengeBuySteps_ShowsTheStepItemAndItsPrice()
    {
        Boot();
        GameObject view = MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.POPCHALLENGEBUYSTEPS);
        Engine.Step();

        // The text and icon come from item 4015, and the price comes from mall row 30050's
        // `CostItemNums` with an "X" prefix.
        ItemTemplate steps = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[4015];
        Assert.Equal(string.Format(Localization.Get("TEXT_POP_STEP_OVER"), steps.Addition), Text(view, "Des"));
        Assert.Equal(steps.Icon, view.transform.Find("BuyButton/Icon").GetComponent<UISprite>().spriteName);
        Assert.Equal("X" + TemplateMgr<MallTemplateMgr, MallTemplate>.Dic[30050].CostItemNums, Text(view, "BuyButton/Num"));
    }
}
