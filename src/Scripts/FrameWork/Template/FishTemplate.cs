/*
 * Fills one fish type from an id and a JSON object, including the nested speak.born and speak.hit
 * blocks. It then serves random speech lines and a random gold-round roll from that data. Analysic
 * must run before any getter, because the speech lists start empty and only Analysic appends to
 * them.
 */
using FrameWork;
using System.Collections.Generic;
using SimpleJson;
using Debuger = FrameWork.Debuger;

public class FishTemplate : ITemplate
{
    /// <summary>
    /// Holds the localized born-speech lines. The list is never cleared, so a second Analysic on
    /// the same instance appends a second copy; the hit list behaves the same way.
    /// </summary>
    private List<string> fishBornSpeakContentList = new List<string>();

    private List<string> fishHitSpeakContentList = new List<string>();

    public void Analysic(int id, SimpleJson.JsonObject js)
    {
        FishType = id;
        FishIcon = Utils.GetString(js, "icon");
        FishExpMax = Utils.GetInt(js, "expMax");
        FishExpMin = Utils.GetInt(js, "expMin");
        FishName = Localization.Get(Utils.GetString(js, "name"));
        FishDepth = Utils.GetInt(js, "depth", 0);
        // born and hit are both looked up inside speak, not at the top level of the entry.
        JsonObject speak = Utils.GetJson(js, "speak");
        JsonObject born = Utils.GetJson(speak, "born");
        FishBornSpeakRate = Utils.GetFloat(born, "rate");
        Utils.GetArray(born, "content").ForEach(
            a=>
            {
                fishBornSpeakContentList.Add(Localization.Get(a.ToString()));
            });
        FishBornSpeakTime = Utils.GetFloat(born, "time");

        JsonObject hit = Utils.GetJson(speak, "hit");
        FishHitSpeakRate = Utils.GetFloat(hit, "rate");
        Utils.GetArray(hit, "content").ForEach(
            a =>
            {
                fishHitSpeakContentList.Add(Localization.Get(a.ToString()));
            });
        FishHitSpeakTime = Utils.GetFloat(hit, "time");
        MaxFishNum = Utils.GetInt(js, "maxNum");
        goldRound = Utils.GetFloat(js, "goldRound");
    }
    public string FishHitSpeakContent
    {
        get
        {
            // Random.Range with ints excludes the upper bound, so with 3 lines the index is 0, 1
            // or 2. With no lines the index is 0 and the indexer throws.
            return fishHitSpeakContentList[UnityEngine.Random.Range(0, fishHitSpeakContentList.Count)];
        }
    }

    float goldRound { get; set; }

    public bool CanRound {
		get {
            // A goldRound of zero or less never rounds. Otherwise each read draws anew, so 0.25
            // gives true on about a quarter of reads, and any value above 1 always gives true.
            if (goldRound <= 0)
                return false;
            return goldRound > UnityEngine.Random.value;
		}
	}

    public int MaxFishNum { get; private set; }

    public float FishHitSpeakRate { get; private set; }

    public float FishHitSpeakTime { get; private set; }

    public string FishBornSpeakContent
    {
        get
        {
            return fishBornSpeakContentList[UnityEngine.Random.Range(0, fishBornSpeakContentList.Count)];
        }
    }

    public float FishBornSpeakRate { get; private set; }

    public float FishBornSpeakTime { get; private set; }

    public string FishName { get; private set; }

    public int FishExpMax { get; private set; }

    public int FishExpMin { get; private set; }

    public int FishType { get; private set; }

    public string FishIcon { get; private set; }

    public int FishDepth { get; private set; }
}
