/*
 * Checks game code that depends on the plug-in replacements. Config templates are loaded from
 * their JSON files, and server answers are parsed from SimpleJson objects, including failing
 * input. A finish-mission view is destroyed after its tween, and UI click sounds are taken from
 * and returned to a pool. Each test boots the world and a player first.
 */
using System.Collections.Generic;
using System.IO;
using FrameWork;
using SimpleJson;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The game's own code that rests on the plug-in replacements: config tables and server messages read
// through SimpleJson, a view closed by its iTween callback, fish following their path out of the pool.
public class PluginsTests
{
    /// <summary>
    /// Starts the world, creates the player and steps one frame before any template or view is
    /// used.
    /// </summary>
    static void Boot()
    {
        GameWorld.Start();
        Singleton<GameMgr>.Instance().InitPlayer();
        Engine.Step();
    }

    [Fact]
    public void BulletTable_IsReadFromItsJsonFile()
    {
        Boot();
        // Template 2 covers each field kind read from JSON: ints, floats, a string path and
        // booleans.
        BulletTemplate bullet = TemplateMgr<BulletTemplateMgr, BulletTemplate>.Dic[2];

        Assert.Equal(2, bullet.ID);
        Assert.Equal(3, bullet.bulletNum);
        Assert.Equal(15, bullet.bulletRadian);
        Assert.Equal("Prefabs/Bullet/Bullet2", bullet.bulletPath);
        Assert.Equal(9.5f, bullet.bulletSpeed);
        Assert.Equal(0.8f, bullet.netRange);
        Assert.True(bullet.isTrigger);
        Assert.False(bullet.isTarget);
        Assert.Equal(10f, bullet.bulletTime);
    }

    [Fact]
    public void FishTable_ReadsNestedObjectsAndArrays()
    {
        Boot();
        FishTemplate fish = TemplateMgr<FishTemplateMgr, FishTemplate>.Dic[1];

        Assert.Equal(2, fish.FishExpMax);
        Assert.Equal(10, fish.MaxFishNum);
        Assert.Equal(0.1f, fish.FishBornSpeakRate);
        Assert.Equal(2f, fish.FishHitSpeakTime);
        Assert.Equal("来抓我呀！", fish.FishBornSpeakContent);
    }

    [Fact]
    public void RankAnswer_IsReadFromTheServersJson()
    {
        Boot();
        // awardPoolValue is beyond int range, so it tests a ulong read. lastWeekPoolValue is
        // absent from the message yet expected to be 1000.
        JsonObject js = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(
            "{\"result\":true,\"message\":{\"remainTime\":3600,\"awardPoolValue\":12345678901,\"selfRank\":{\"rank\":4,\"value\":88},\"rankList\":[{\"uid\":7},{\"uid\":9}]}}");

        requestRank rank = new requestRank(js);

        Assert.True(rank.AnalysisDone);
        Assert.True(rank.result);
        Assert.Equal(3600, rank.remainTime);
        Assert.Equal(12345678901UL, rank.awardPoolValue);
        Assert.Equal(4, rank.selfRank);
        Assert.Equal(88UL, rank.selfValue);
        Assert.Equal(2, rank.rankList.Count);
        Assert.Equal(1000UL, rank.lastWeekPoolValue);
    }

    [Fact]
    public void GuildList_ReadsEachEntryAndItsNestedObjects()
    {
        Boot();
        // exp 9000000000 exceeds int. The second entry holds an escaped quote and no
        // entryCriteria, and its level limit is expected to read as 0.
        JsonObject js = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(
            "{\"result\":0,\"data\":[{\"id\":12,\"name\":\"海王\",\"level\":2,\"exp\":9000000000,\"entryCriteria\":{\"level\":5,\"vip_level\":1}," +
            "\"presidentInfo\":{\"nickName\":\"老张\",\"vip_level\":3},\"member\":8},{\"id\":13,\"name\":\"a\\\"b\"}]}");

        GuildExtend answer = new GuildExtend(js);

        Assert.True(answer.AnalysisDone);
        Assert.Equal(2, answer.list.Count);
        GuildInfo guild = answer.list[0];
        Assert.Equal(12, guild.ID);
        Assert.Equal("海王", guild.Name);
        Assert.Equal(9000000000UL, guild.Experience);
        Assert.Equal(5, guild.MemberLevelLimit);
        Assert.Equal(1, guild.MemberVipLimit);
        Assert.Equal("老张", guild.President.NickName);
        Assert.Equal(3, guild.President.VipLevel);
        Assert.Equal(8, guild.MemberNumber);
        Assert.Equal("a\"b", answer.list[1].Name);
        Assert.Equal(0, answer.list[1].MemberLevelLimit);
    }

    [Fact]
    public void GuildList_WithAnEntryThatIsNoObject_IsAnAnalysisError()
    {
        Boot();
        // A number where an entry object belongs makes analysis fail and leaves the list empty,
        // with no partial entries.
        JsonObject js = SimpleJson.SimpleJson.DeserializeObject<JsonObject>("{\"result\":0,\"data\":[5]}");

        GuildExtend answer = new GuildExtend(js);

        Assert.False(answer.AnalysisDone);
        Assert.Empty(answer.list);
    }

    [Fact]
    public void FinishMissionPop_ClosesItselfWhenItsTweenEnds()
    {
        Boot();
        Singleton<UIPopsMgr>.Instance().OnFinishMission(new PopObj { TextKey = "MISSION_FINISH" });
        Engine.Step();
        GameObject view = MonoSingleton<UIMgr>.Instance().GetLoad(EN_UI_TYPE.FINISHMISSION);
        Assert.True(view.activeInHierarchy);
        Transform tip = view.transform.Find("Tipstring");

        // After 2 s the view still exists. By 5 s it is destroyed, which Unity's overloaded ==
        // reports as null, and the tip has been scaled to zero.
        Engine.RunSeconds(2f);
        Assert.True(view != null);

        Engine.RunSeconds(3f);
        Assert.True(view == null);
        Assert.Equal(Vector3.zero, tip.localScale);
    }

    [Fact]
    public void ClickSounds_ComeFromTheSoundPool_AndGoBackWhenDone()
    {
        Boot();
        // as its prefab: with the AudioSource the music plays on (a later test's hall may still reach this one)
        GameObject music = new GameObject("MusicMngr");
        music.AddComponent<AudioSource>();
        music.AddComponent<MusicMngr>();
        MusicMngr.Instance().isPlayingSound = true;

        // The first sound takes one pooled child, which is inactive again 2 frames later. Two
        // overlapping sounds reuse that child and add a second, and both go inactive after 2
        // frames.
        MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Transform pool = GameObject.Find("SoundPool").transform;
        Assert.Equal(1, pool.childCount);
        Transform sound = pool.GetChild(0);
        Engine.Step(2);
        Assert.False(sound.gameObject.activeSelf);

        MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Assert.Equal(2, pool.childCount);
        Assert.True(sound.gameObject.activeSelf);
        Engine.Step(2);
        Assert.False(pool.GetChild(0).gameObject.activeSelf);
        Assert.False(pool.GetChild(1).gameObject.activeSelf);
    }
}
