using System.Collections.Generic;
using FrameWork;
using SimpleJson;
using UnityEngine;
using UnityStandIn;
using Xunit;

// Props, skills and special fish in a regular room, against the servers' stand-in: the props bar's props and their
// effect on the fish and the gold, the lock-fish prop, the bomb and special fish.
public class PropsTests
{
    /// <summary>
    /// This is the room's path under UI Root, with the "(Clone)" suffix Unity gives instantiated
    /// prefabs.
    /// </summary>
    const string Room = "UI Root/RegularRoom(Clone)";
    const string Bar = Room + "/m_uiItemList/";

    // from the hall up to the seated room, a new player of that level
    static Servers.GameServers InRoom(string account, int level)
    {
        Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0);
        servers.PlayerLevel = level;
        GameWorld.Boot(servers);
        Assert.True(GameWorld.EnterHall(account));
        Assert.True(GameWorld.EnterRegularRoom());
        return servers;
    }

    // the room's leave, so that the next start finds no game going on
    static void Leave()
    {
        MonoSingleton<NetMgr>.Instance().OnQuitFromRoom(null);
    }

    static Player Self
    {
        get { return Singleton<GameMgr>.Instance().Self; }
    }

    /// <summary>
    /// Live fish are keyed by fish id. A key dropping out is how these tests see a fish die or
    /// leave.
    /// </summary>
    internal static Dictionary<int, GameObject> Fish
    {
        get { return FishPoolMngr.Instance().Fish_ID_Dictionary; }
    }

    static void Click(string path)
    {
        UICamera.Click(GameObject.Find(path));
    }

    // items into the bag, as the GM console gives them
    internal static void Give(int itemId, int count)
    {
        JsonObject award = new JsonObject();
        award[itemId.ToString()] = count;
        JsonObject js = new JsonObject();
        js["award"] = award;
        bool answered = false;
        int had = Singleton<Bag>.Instance().GetItemNum(itemId);
        MonoSingleton<Net>.Instance().Request("gameFrame.gmHandler.gainAward", js, res => answered = true);
        Assert.True(GameWorld.Pump(() => answered && Singleton<Bag>.Instance().GetItemNum(itemId) == had + count));
    }

    // a tap at a point of the sea, on the screen
    internal static void Tap(Vector3 sea)
    {
        // Press must report the screen point as taken.
        Assert.True(UICamera.Press(Camera.main.WorldToScreenPoint(sea)));
        UICamera.Release();
    }

    /// <summary>
    /// Waits for the reply only; callers pump for the effect they need.
    /// </summary>
    internal static void Request(string route, JsonObject js)
    {
        bool answered = false;
        MonoSingleton<Net>.Instance().Request(route, js, res => answered = true);
        Assert.True(GameWorld.Pump(() => answered));
    }

    // lets in a fish of that type, as the GM console does
    static void Call(FishType type)
    {
        JsonObject js = new JsonObject();
        js["fishType"] = (int)type;
        Request("gameFrame.gmHandler.callFishByType", js);
    }

    // lets in a fish of that type and, with the lock prop (used again once its time is out),
    // fires at it until it dies (another comes in should one swim out first)
    static void Catch(FishType type)
    {
        bool caught = false;
        GameObject listener = new GameObject("catch");
        // Only a hit on this type from chair 0, this player's seat, counts.
        Utils.Register(UIGameMsgType.UINotify_Hit_To_Client, listener, o => caught |= ((Fish)o).FishType == type && ((Fish)o).ChairId == 0);
        for (int tries = 0; tries < 3 && !caught; tries++)
        {
            Call(type);
            GameObject fish = null;
            Assert.True(GameWorld.Pump(() =>
            {
                // Only a fish with |x| < 5 is taken, so that the tap lands on the screen.
                fish = new List<GameObject>(Fish.Values).Find(f => f.GetComponent<NormalFish>().FishType == type && Mathf.Abs(f.transform.position.x) < 5f);
                return fish != null;
            }));
            int id = fish.GetComponent<NormalFish>().FishId;
            // The lock may have timed out since the last try; a running lock is kept as is.
            if (!Singleton<GameMgr>.Instance().UIPlayerList[0].LockFishSkill.isLockState)
                Lock();
            Tap(fish.transform.Find("Fish").position);
            Assert.True(GameWorld.Pump(() => !Fish.ContainsKey(id)));
        }
        Assert.True(caught);
        Object.Destroy(listener);
    }

    // the lock prop on (the robot, whose shots could take the fish, out of gold as if spent)
    internal static void Lock()
    {
        // Seat 1 is emptied before the lock, so its shots cannot take the target.
        Singleton<GameMgr>.Instance().GetPlayer(1).Money = 0;
        Give(4011, 1);
        Click(Room + "/m_propLockFish");
        Assert.True(GameWorld.Pump(() => Singleton<GameMgr>.Instance().UIPlayerList[0].LockFishSkill.isLockState));
    }

    /// <summary>
    /// The template's FishExpMin serves as the fish's worth here; the torpedo takes fish worth up
    /// to 20.
    /// </summary>
    static int Rate(GameObject fish)
    {
        return TemplateMgr<FishTemplateMgr, FishTemplate>.Dic[(int)fish.GetComponent<NormalFish>().FishType].FishExpMin;
    }

    [Fact]
    public void ThePropsBarsPropsAreUsed_TheStandInAnswers_TheirEffectReachesTheFishAndTheGold()
    {
        using (InRoom("propsplayer", 5))
        {
            Give(4001, 1);
            Give(4020, 1);
            Give(4014, 10);
            Give(4012, 1);
            Give(4013, 1);

            // double exp, then the torpedo: the fish worth up to 20 die, their gold comes in with twice its exp
            Click(Bar + "DoubleExp(Clone)");
            // Waits until the double exp is spent and there is at least one fish for the torpedo
            // to take.
            Assert.True(GameWorld.Pump(() => Singleton<Bag>.Instance().GetItemNum(4001) == 0 && new List<GameObject>(Fish.Values).Exists(f => Rate(f) <= 20)));
            List<int> small = new List<int>();
            foreach (KeyValuePair<int, GameObject> fish in Fish)
                if (Rate(fish.Value) <= 20) small.Add(fish.Key);
            ulong gold = Self.Money, exp = Self.Exp;
            Click(Bar + "BombSelect(Clone)/m_tween/Torpedo");
            Assert.True(GameWorld.Pump(() => Self.Money > gold));
            Assert.DoesNotContain(small, id => Fish.ContainsKey(id));
            // Under double exp, exp rises by twice the gold gained: 300 gold gives 600 exp.
            Assert.Equal(exp + 2 * (Self.Money - gold), Self.Exp);
            Assert.Equal(0, Singleton<Bag>.Instance().GetItemNum(4020));

            // energy: the cannon turns to the energy cannon, whose bullets (as many as the room lets fly) end on the fish
            UIPlayer seat = Singleton<GameMgr>.Instance().UIPlayerList[0];
            Click(Bar + "EnergyState(Clone)");
            Assert.True(GameWorld.Pump(() => seat.EnergySkill.IsEnergyState));
            // Eleven taps, a quarter-second apart.
            for (int shot = 0; shot < 11; shot++)
            {
                Tap(Vector3.zero);
                Engine.RunSeconds(0.25f);
            }
            // Every energy bullet must be gone, and RoundTrip must hold, before the next prop is
            // used.
            Assert.True(GameWorld.RealTime(() => seat.BulletAmount == 0) && GameWorld.RoundTrip());

            // ten full-screen bombs from the bomb's count bar: every fish dies, ten times its gold comes in
            Click(Bar + "BombSelect(Clone)/m_tween/FullScreenBomb");
            // A sea with no fish would leave worth at 0 and prove nothing.
            Assert.True(GameWorld.Pump(() => Fish.Count > 0));
            gold = Self.Money;
            ulong worth = 0;
            foreach (GameObject fish in Fish.Values)
                worth += (ulong)Rate(fish) * 10;
            // The ids are snapshotted before the bomb; fish that come in afterwards need not die.
            List<int> sea = new List<int>(Fish.Keys);
            Click(Bar + "BombSelect(Clone)/m_tween/FullScreenBomb/SelectBar/Grid/10");
            Assert.True(GameWorld.RealTime(() => !sea.Exists(Fish.ContainsKey)));
            Assert.True(Self.Money - gold >= worth);
            Assert.Equal(0, Singleton<Bag>.Instance().GetItemNum(4014));
            // the sea fills again within a few seconds
            List<int> left = new List<int>(Fish.Keys);
            Assert.True(GameWorld.RealTime(() => new List<int>(Fish.Keys).Exists(id => !left.Contains(id)), 5000));

            // the freeze: the fish stop where they are, the sea's countdown shows
            Assert.True(GameWorld.Pump(() => Fish.Count > 0));
            Click(Bar + "FixScreenBomb(Clone)");
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.FIXSCREENCD) != null));
            GameObject frozen = new List<GameObject>(Fish.Values)[0];
            Vector3 at = frozen.transform.position;
            Engine.RunSeconds(1f);
            // The position is compared exactly, so any drift over the second fails.
            Assert.Equal(at, frozen.transform.position);
            // The room is left inside the using, before the servers are disposed.
            Leave();
        }
    }

    [Fact]
    public void TheLockFishPropLocksTheCannonOnATappedFish_WhichItsBulletsFollowUntilItDies()
    {
        using (InRoom("lockplayer", 5))
        {
            Give(4011, 1);
            Click(Room + "/m_propLockFish");
            LockFishSkill skill = Singleton<GameMgr>.Instance().UIPlayerList[0].LockFishSkill;
            Assert.True(GameWorld.Pump(() => skill.isLockState));
            GameObject target = null;
            Assert.True(GameWorld.Pump(() =>
            {
                // A fish under |x| < 4 is taken, so that it stays on the screen while locked.
                target = new List<GameObject>(Fish.Values).Find(f => Mathf.Abs(f.transform.position.x) < 4f);
                return target != null;
            }));
            Tap(target.transform.Find("Fish").position);
            // This is checked right after the tap, with no pump: the lock target is set in the tap
            // itself.
            Assert.Same(target.GetComponent<NormalFish>(), skill.lockFish);

            // the cannon keeps firing at it by itself, until it dies or swims out
            ulong gold = Self.Money;
            Engine.RunSeconds(0.5f);
            Assert.True(skill.isLocking);
            // Gold falls within half a second, since the locked cannon fires, and pays, by itself.
            Assert.True(Self.Money < gold);
            // The lock ends once the fish dies or swims out.
            Assert.True(GameWorld.Pump(() => !skill.IsLockFishActive));
            Leave();
        }
    }

    [Fact]
    public void ALockedPropShowsItsLevel_APropNotHeldIsBoughtOrSaysWhatIsShort()
    {
        using (InRoom("shortplayer", 1))
        {
            // level 1: the energy prop opens at level 3
            Click(Bar + "EnergyState(Clone)");
            // At level 1 the energy prop only gives its guide toast.
            Assert.Equal(Localization.Get("TEXT_PROP_GUIDE3"), GameWorld.PopText());
            // no double exp and no diamond to buy one: what is short, then the recharge view for it
            Click(Bar + "DoubleExp(Clone)");
            Assert.Equal(string.Format(Localization.Get("LACK_OF_ITEM"), "钻石"), GameWorld.PopText());
            Assert.NotNull(GameWorld.Screen(EN_UI_TYPE.RECHARGEVIEW));
            // no torpedo, and no shop sells one
            Click(Bar + "BombSelect(Clone)/m_tween/Torpedo");
            Assert.Equal("道具数量不足", GameWorld.PopText());
            // with the diamonds, the double exp is bought, and used: its cool-down runs
            JsonObject diamonds = new JsonObject();
            diamonds["userParam"] = new JsonObject { ["diamond"] = 10 };
            Request("gameFrame.gmHandler.setPlayerInfo", diamonds);
            Assert.True(GameWorld.Pump(() => Self.Diamond == 10));
            Click(Bar + "DoubleExp(Clone)");
            UISprite cd = GameObject.Find(Bar + "DoubleExp(Clone)/CD").GetComponent<UISprite>();
            // A cool-down fill above 0 shows the prop was used, not just bought.
            Assert.True(GameWorld.Pump(() => cd.fillAmount > 0));
            Assert.Equal(0UL, Self.Diamond);
            Leave();
        }
    }

    [Fact]
    public void TheBombFishTakeOtherFishWithThem_TheFreezeBombStopsTheSea()
    {
        using (InRoom("bombplayer", 5))
        {
            // the full-screen bomb: every fish of the sea dies with it
            List<int> sea = null;
            GameObject listener = new GameObject("listener");
            Utils.Register(UIGameMsgType.UINotify_Hit_To_Client, listener, o =>
            {
                // The snapshot is taken when the bomb's hit reaches the client; empty means no
                // fish was left by then.
                if (((Fish)o).FishType == FishType.fullScreen_Bomb) sea = new List<int>(Fish.Keys);
            });
            Catch(FishType.fullScreen_Bomb);
            Assert.NotNull(sea);
            Assert.Empty(sea);

            // the similar bomb takes every fish of its kind
            Call(FishType.Fish_BigEars);
            // A BigEars must be in the sea before the similar bomb is caught, or there would be
            // nothing for it to take.
            Assert.True(GameWorld.Pump(() => new List<GameObject>(Fish.Values).Exists(f => f.GetComponent<NormalFish>().FishType == FishType.Fish_BigEars)));
            Catch(FishType.similarBomb_BigEars);
            Assert.DoesNotContain(new List<GameObject>(Fish.Values), f => f.GetComponent<NormalFish>().FishType == FishType.Fish_BigEars);

            // the freeze bomb
            Catch(FishType.fixScreen_Bomb);
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.FIXSCREENCD) != null));
            Leave();
        }
    }

    [Fact]
    public void ThePokerFishFlipsItsHandForItsRate_TheCrabSpinsItsRouletteIntoTheBag()
    {
        using (InRoom("pokerplayer", 5))
        {
            Catch(FishType.Fish_Poker);
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.UIFISHPOKERACTION) != null));
            UILabel rate = GameWorld.Child(EN_UI_TYPE.UIFISHPOKERACTION, "m_tfAwardRate").GetComponent<UILabel>();
            // The label reads "翻牌中..." while the cards flip.
            Assert.True(GameWorld.Pump(() => rate.text != "翻牌中..."));
            // The hand's name, then its total rate.
            Assert.Matches(@"^(散牌|对子|顺子|同花|同花顺|豹子[JQKA]?) 总倍率x\d+$", rate.text);
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.UIFISHPOKERACTION) == null));

            // the crab: its roulette, then what it stopped at into the bag (gold, diamonds or a prop)
            System.Func<ulong> held = () => Self.Money + Self.Diamond + (ulong)(Singleton<Bag>.Instance().GetItemNum(4011) + Singleton<Bag>.Instance().GetItemNum(4012)
                + Singleton<Bag>.Instance().GetItemNum(4013) + Singleton<Bag>.Instance().GetItemNum(4014));
            Catch(FishType.PangXie);
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.UIPRECIOUS) != null));
            // This is taken while the roulette is up, before its prize lands.
            ulong before = held();
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.GETITEMANI) != null));
            // The roulette closes as the item animation opens.
            Assert.Null(GameWorld.Screen(EN_UI_TYPE.UIPRECIOUS));
            Assert.True(GameWorld.Pump(() => held() > before));
            Leave();
        }
    }

    [Fact]
    public void TheGunSkillIsBoughtWithDiamonds_ATapFiresItsBullet_WhoseHitIsPaidAndEndsIt()
    {
        using (InRoom("skillplayer", 1))
        {
            UIPlayer seat = Singleton<GameMgr>.Instance().UIPlayerList[0];
            // no diamonds: the skill can't be bought
            Click(Room + "/Right/BulletSkill");
            // The buy fails and opens the recharge view, which is closed before the buy is tried
            // again.
            Assert.True(GameWorld.Pump(() => GameWorld.PopText() == Localization.Get("TEXT_BUY_SKILL_-8")));
            UICamera.Click(GameWorld.Child(EN_UI_TYPE.RECHARGEVIEW, "BgFrame/Head/BackButton").gameObject);
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.RECHARGEVIEW) == null));

            JsonObject diamonds = new JsonObject();
            diamonds["userParam"] = new JsonObject { ["diamond"] = 100 };
            Request("gameFrame.gmHandler.setPlayerInfo", diamonds);
            Assert.True(GameWorld.Pump(() => Self.Diamond == 100));
            Engine.RunSeconds(1.1f);
            Click(Room + "/Right/BulletSkill");
            // The skill costs 10 diamonds, so 100 goes to 90. CLICK is the wait for a tap.
            Assert.True(GameWorld.Pump(() => Self.CurSkill.curType == EN_SKILL_STATUS.CLICK && Self.Diamond == 90));
            Assert.NotNull(seat.CurSkill);
            Assert.True(GameObject.Find(Room + "/Right/BulletSkill/CanUse").activeSelf);
            Assert.Equal("30", GameObject.Find(Room + "/Right/BulletSkill/Time").GetComponent<UILabel>().text);

            // a tap fires the skill's bullet; its hit is paid, and the skill ends
            Tap(Vector3.zero);
            Assert.Equal(EN_SKILL_STATUS.FIRE, Self.CurSkill.curType);
            // On the tap the skill is FIRE at once, and the seat no longer holds it.
            Assert.Null(seat.CurSkill);
            Assert.True(GameWorld.Pump(() => Self.CurSkill.curType == EN_SKILL_STATUS.END));
            // the cannon fires its own bullets again
            Engine.RunSeconds(3f);
            ulong gold = Self.Money;
            Tap(Vector3.zero);
            // An ordinary shot costs 1 gold.
            Assert.Equal(gold - 1, Self.Money);
            Leave();
        }
    }

    [Fact]
    public void TheRageSkillFillsWithShots_ThenItsIconCoolsDownWhileItsBulletsHitTheFish()
    {
        using (Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0))
        {
            GameWorld.Boot(servers);
            Assert.True(GameWorld.EnterHall("rageplayer"));
            // the cannon to level 2 (2000 gold, as the forge asks), which installs the first rage skill
            JsonObject gold = new JsonObject();
            // 5000 gold covers the 2000 the level-up asks.
            gold["userParam"] = new JsonObject { ["money"] = 5000 };
            Request("gameFrame.gmHandler.setPlayerInfo", gold);
            JsonObject gun = new JsonObject();
            gun["gunId"] = 6001;
            Request(RequestPro.equipmentLevelUp, gun);
            bool known = false;
            Singleton<RageSkillMgr>.Instance().GetSkillInfo(() => known = true);
            // The skill info must have answered and the rage skill be set before the room is
            // entered.
            Assert.True(GameWorld.Pump(() => known && Self.CurRageSkill != null));
            Assert.True(GameWorld.EnterRegularRoom());

            // held fire fills the energy bar, then the skill starts: its icon and cooldown show, its bullets go out
            SinglRageSkill rage = Self.CurRageSkill;
            Assert.True(UICamera.Press(Camera.main.WorldToScreenPoint(new Vector3(0f, 1f, 0f))));
            // A negative time with energy above 0 is the bar filling; a positive time is the skill
            // running.
            Assert.True(GameWorld.Pump(() => rage.time < 0 && rage.energy > 0));
            Assert.True(GameWorld.Pump(() => rage.time > 0));
            Assert.Equal(rage.template.Name, GameObject.Find(Room + "/RageSkillIcon/Main/Label").GetComponent<UILabel>().text);
            UISprite cd = GameObject.Find(Room + "/RageSkillIcon/Main/cd").GetComponent<UISprite>();
            Engine.RunSeconds(2f);
            UICamera.Release();
            // After 2 s of the skill, the cooldown fill must be between 0.05 and 0.5.
            Assert.InRange(cd.fillAmount, 0.05f, 0.5f);
            Assert.True(GameWorld.Pump(() => rage.time < 0));
            // its missiles ended on the fish they met; the cannon fires (and pays) again, and its shots fill the bar again
            UIPlayer seat = Singleton<GameMgr>.Instance().UIPlayerList[0];
            Assert.True(GameWorld.RealTime(() => seat.BulletAmount == 0) && GameWorld.RoundTrip());
            ulong money = Self.Money;
            Tap(Vector3.zero);
            Assert.Equal(money - 1, Self.Money);
            // Fire is held again, and the bar refills until the skill runs once more.
            Assert.True(UICamera.Press(Camera.main.WorldToScreenPoint(new Vector3(0f, 1f, 0f))));
            Assert.True(GameWorld.Pump(() => rage.time > 0));
            UICamera.Release();
            Leave();
        }
    }

    [Fact]
    public void TheFishKingComes_ItsPoolAndRanksShow_TheBestBetterClaimsItsPool()
    {
        using (Servers.GameServers servers = InRoom("kingplayer", 5))
        {
            // the GM console's king, staying 6 s here: its view shows the pool and, once this player's bets land on it, its rank
            servers.KingSeconds = 6;
            JsonObject js = new JsonObject();
            js["fishType"] = (int)FishType.FishKing_Gold;
            Request("gameFrame.gmHandler.startFishKingSystem", js);
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.UIFISHKINGROOMINFO) != null));
            Assert.True(Singleton<FishKingMgr>.Instance().IsAlive);
            Transform view = GameWorld.Screen(EN_UI_TYPE.UIFISHKINGROOMINFO).transform;
            // The pool starts at 5000.
            Assert.True(GameWorld.Pump(() => view.Find("m_labGoldNum").GetComponent<UILabel>().text == "5000"));
            Lock();
            GameObject king = null;
            Assert.True(GameWorld.Pump(() =>
            {
                king = new List<GameObject>(Fish.Values).Find(f => f.GetComponent<NormalFish>().FishType == FishType.FishKing_Gold && Mathf.Abs(f.transform.position.x) < 5f);
                return king != null;
            }));
            Tap(king.transform.Find("Fish").position);
            // Rank 1 follows from this player's bets landing on the king.
            Assert.True(GameWorld.Pump(() => view.Find("m_labSelfRank").GetComponent<UILabel>().text == "1"));

            // its time out, the pool waits for this player: claimed, it comes into the gold
            Assert.True(GameWorld.Pump(() => view.gameObject.activeInHierarchy && view.Find("m_tfGetAward").gameObject.activeSelf));
            ulong pool = ulong.Parse(view.Find("m_labGoldAward").GetComponent<UILabel>().text), gold = Self.Money;
            // A pool above 5000 shows the bets raised it.
            Assert.True(pool > 5000);
            UICamera.Click(view.Find("m_tfGetAward").gameObject);
            // The test uses >=, since other gold may come in meanwhile.
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.GETITEMANI) != null && Self.Money >= gold + pool));
            Leave();
        }
    }

    [Fact]
    public void TheRoomsLotteryBarShowsTheFishCardsTowardsTheNextDraw_ThenFoldsAway()
    {
        using (InRoom("barplayer", 1))
        {
            // a new player's 150 fish cards, past the bronze draw's 100: the bar slides out with its name and the tip
            Transform bar = GameWorld.Child(EN_UI_TYPE.HALLBUTTONS, "Anchors/LotteryBar");
            // CanGet, together with the button's collider on, means the bar is out.
            Assert.True(GameWorld.Pump(() => LotteryMgr.Instance().CanGet && bar.Find("Button").GetComponent<BoxCollider>().enabled));
            Assert.Equal("150/100", bar.Find("Button/InFormation/Slider/Label").GetComponent<UILabel>().text);
            Assert.Equal("青铜抽奖", bar.Find("Button/InFormation/Label").GetComponent<UILabel>().text);
            Assert.True(bar.Find("Button/InFormation/Tip").gameObject.activeSelf);
            // it folds back by itself, and its label opens it again
            Engine.RunSeconds(5.5f);
            // The collider off means the bar has folded back.
            Assert.False(bar.Find("Button").GetComponent<BoxCollider>().enabled);
            // Which label opens the bar depends on ShowVoucherLottery.
            UICamera.Click(bar.Find(VersionSwitch.Instance().ShowVoucherLottery ? "Label" : "Label2").gameObject);
            Assert.True(bar.Find("Button").GetComponent<BoxCollider>().enabled);
            Assert.False(bar.Find("Button/InFormation/Tip").gameObject.activeSelf);
            Leave();
        }
    }
}
