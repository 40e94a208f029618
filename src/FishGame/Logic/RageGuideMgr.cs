/*
 * Records, per guide step, which account uids have already seen it, using Unity PlayerPrefs so the
 * record outlasts a session. Each step key stores a count, and keys made of the step key plus an
 * index 0..count-1 hold one uid each. CheckAcount reloads the whole record into AccountDic before
 * each lookup, and SetGuideData relies on that reload to learn the current count.
 */
using System.Collections.Generic;
using UnityEngine;
using FrameWork;
using SimpleJson;

public class RageGuideMgr : Singleton<RageGuideMgr>
{
    public const string RAGEGUIDEUI = "rageGuide_UI";
    public const string RAGEGUIDESCENCE = "rageGuide_scenes";
    public const string RAGEGUIDEUPSTARSCENES = "rageGuideUpstar_scenes";
    public const string RAGEGUIDEUPSTARSELECT = "rageGuideUpStar_select";
    public const string RAGEGUIDEUPSTARUI = "rageGuideUpStar_UI";

    private const string GUIDETOTALNUM = "guideTotalNum";
    private const string GUIDEEACHNUM = "guideEachNum";

    private Dictionary<string, List<int>> AccountDic;
    private List<string> GuideList;
    public RageGuideMgr()
    {
        AccountDic = new Dictionary<string, List<int>>();

        List<string> list = new List<string>();
        list.Add(RAGEGUIDEUI);
        list.Add(RAGEGUIDESCENCE);
        list.Add(RAGEGUIDEUPSTARSCENES);
        list.Add(RAGEGUIDEUPSTARSELECT);
        list.Add(RAGEGUIDEUPSTARUI);

        GuideList = list;
    }

    /// <summary>
    /// 存放玩家指引
    /// </summary>
    public void SetGuideData(string s, int uid)
    {
        // s must be one of the five guide keys, because CheckAcount loads AccountDic only for
        // those. With a stored count of 2 the uid goes to key s+"2" and the count becomes 3.
        if (!CheckAcount(s, uid))
        {
            PlayerPrefs.SetInt(s + AccountDic[s].Count, uid);
            PlayerPrefs.SetInt(s, AccountDic[s].Count + 1);
        }
    }


    /// <summary>
    /// 取玩家指引信息
    /// </summary>
    private void GetGuideData(string s)
    {
        int i = PlayerPrefs.GetInt(s);
        List<int> list = new List<int>();
        for (int count = 0; count < i; count++)
        {
            list.Add(PlayerPrefs.GetInt(s + count));
        }
        // Add throws on a key already present, which is why CheckAcount clears the dictionary
        // before loading.
        AccountDic.Add(s, list);
    }

    /// <summary>
    /// 查询是否有玩家指引
    /// </summary>
    public bool CheckAcount(string s, int uid)
    {
        AccountDic.Clear();
        foreach(var item in GuideList)
        {
            GetGuideData(item);
        }

        if (AccountDic.ContainsKey(s))
        {
            if (AccountDic[s].Contains(uid))
                return true;
        }
        return false;
    }

    public void Clear()
    {
        // Only the counts are reset; the indexed uid entries stay in PlayerPrefs but are no longer
        // read, since loading stops at the count.
        PlayerPrefs.SetInt(RAGEGUIDEUI, 0);
        PlayerPrefs.SetInt(RAGEGUIDESCENCE, 0);
        PlayerPrefs.SetInt(RAGEGUIDEUPSTARSCENES, 0);
        PlayerPrefs.SetInt(RAGEGUIDEUPSTARSELECT, 0);
        PlayerPrefs.SetInt(RAGEGUIDEUPSTARUI, 0);
        AccountDic.Clear();
    }
}
