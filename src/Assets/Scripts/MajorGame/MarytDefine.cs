/*
 * Data types and constant tables for the game's records and rounds. RecordMessage parses one JSON
 * award record and turns its numeric award type into display text through
 * MajorDefine.GetAwardString. MarySingleRound splits a comma-separated string into six-value
 * groups, and each group becomes a MarySingleTurn of a stop cell, four cells and a win amount.
 * MajorDefine holds animation state names, an award-to-music lookup, the nine lines as coordinate
 * pairs, a rate table and a random cell type.
 */
using System;
using System.Collections.Generic;
using SimpleJson;

public struct RecordMessage
{
    //时间
    public string time;
    //玩家昵称
    public string nickName;
    //奖项类型
    public string awardType;
    //获取的金币数
    public string awardNum;

    public RecordMessage(string str)
    {
        // str must be a JSON object with time, nickName and awardType keys and an award object.
        JsonObject obj = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(str);
        time = obj["time"].ToString();
        nickName = obj["nickName"].ToString();
        // Only awardType values 27 to 37 get a name; any other number becomes "--".
        awardType = MajorDefine.GetAwardString(Convert.ToInt32(obj["awardType"]));
        // This default stays when the award object has no entries.
        awardNum = "0000";

        //获得详细奖励信息
        JsonObject content = obj["award"] as JsonObject;
        // Only the first entry's value is used, whatever its key: an award of {"gold":500} gives
        // "500".
        foreach (KeyValuePair<string, object> item in content)
        {
            awardNum = item.Value.ToString();
            break;
        }
    }
}

/// <summary>
/// Keeps the turns of one round in input order.
/// </summary>
public struct MarySingleRound
{
    public List<MarySingleTurn> marySingleRoundList;

    /// <summary>
    /// str holds turns back to back, six comma-separated values each, so twelve values give two
    /// turns.
    /// </summary>
    public MarySingleRound(string str)
    {
        marySingleRoundList = new List<MarySingleTurn>();

        string[] data = str.Split(',');
        // i steps by six to the start of each turn, and each group is copied into tempData; the
        // value count must be a multiple of six.
        for (int i = 0; i < data.Length; i = i + 6)
        {
            string[] tempData = new string[6];
            for (int j = 0; j < tempData.Length; j++)
            {
                tempData[j] = data[i + j];
            }
            marySingleRoundList.Add(new MarySingleTurn(tempData));
        }
    }
}

public struct MarySingleTurn
{
    public CellType stopCells;
    public List<CellType> cells;
    public ulong winGold;

    public MarySingleTurn(string[] list)
    {
        // Layout of one turn: value 0 is the stop cell, values 1 to 4 are the four cells in order,
        // and value 5 is the win. For "3,1,2,4,5,100" this gives stopCells 3, cells [1,2,4,5] and
        // winGold 100.
        stopCells = (CellType)Convert.ToInt32(list[0]);

        cells = new List<CellType>();
        cells.Add((CellType)Convert.ToInt32(list[1]));
        cells.Add((CellType)Convert.ToInt32(list[2]));
        cells.Add((CellType)Convert.ToInt32(list[3]));
        cells.Add((CellType)Convert.ToInt32(list[4]));

        // Parsed as an unsigned 64-bit number, so a negative amount fails to convert.
        winGold = Convert.ToUInt64(list[5]);
    }
}


/// <summary>
/// All members are static, so the class is used through its type name alone.
/// </summary>
public class MajorDefine
{
    //动画状态名
    public static readonly string NORMAL = "normal";
    public static readonly string GARY = "gray";
    public static readonly string FLASH = "flash";
    public static readonly string CELEBRATE = "celebrate";
    //跳转动画
    public static readonly string BOUNCE = "bounce";
    public static readonly string SHINE = "shine";

    /// <summary>
    /// Maps each award type to the music played on a win; some types share a track, as each
    /// all-same award uses MUSIC_ALLSAME and each dragon award uses MUSIC_DRAGON5.
    /// </summary>
    public static Dictionary<EN_AWARD_TYPE, EN_MUSIC_TYPE> WinMusicDic = new Dictionary<EN_AWARD_TYPE, EN_MUSIC_TYPE>()
    {
        { EN_AWARD_TYPE.Award_ThreeAxe,EN_MUSIC_TYPE.MUSIC_AXE3 },
        { EN_AWARD_TYPE.Award_FourAxe,EN_MUSIC_TYPE.MUSIC_AXE4},
        { EN_AWARD_TYPE.Award_FiveAxe,EN_MUSIC_TYPE.MUSIC_AXE3 },

        { EN_AWARD_TYPE.Award_ThreeSpear, EN_MUSIC_TYPE.MUSIC_SPEAR3 },
        { EN_AWARD_TYPE.Award_FourSpear,EN_MUSIC_TYPE.MUSIC_SPEAR4 },
        { EN_AWARD_TYPE.Award_FiveSpear,EN_MUSIC_TYPE.MUSIC_SPEAR5 },

        { EN_AWARD_TYPE.Award_ThreeSword,EN_MUSIC_TYPE.MUSIC_SWORD3},
        { EN_AWARD_TYPE.Award_FourSword,EN_MUSIC_TYPE.MUSIC_SWORD4},
        { EN_AWARD_TYPE.Award_FiveSword,EN_MUSIC_TYPE.MUSIC_SWORD5},

        { EN_AWARD_TYPE.Award_ThreeLu,EN_MUSIC_TYPE.MUSIC_LU3 },
        { EN_AWARD_TYPE.AWard_FourLu,EN_MUSIC_TYPE.MUSIC_LU4 },
        { EN_AWARD_TYPE.Award_FiveLu,EN_MUSIC_TYPE.MUSIC_LU5 },

        { EN_AWARD_TYPE.Award_ThreeLin,EN_MUSIC_TYPE.MUSIC_LIN3 },
        { EN_AWARD_TYPE.Award_FourLin,EN_MUSIC_TYPE.MUSIC_LIN4 },
        { EN_AWARD_TYPE.Award_FiveLin,EN_MUSIC_TYPE.MUSIC_LIN5 },

        { EN_AWARD_TYPE.Award_ThreeSong,EN_MUSIC_TYPE.MUSIC_SONG3 },
        { EN_AWARD_TYPE.AWard_FourSong,EN_MUSIC_TYPE.MUSIC_SONG4 },
        { EN_AWARD_TYPE.Award_FiveSong,EN_MUSIC_TYPE.MUSIC_SONG5 },

        { EN_AWARD_TYPE.Award_ThreeFlag,EN_MUSIC_TYPE.MUSIC_FLAG3 },
        { EN_AWARD_TYPE.Award_FourFlag,EN_MUSIC_TYPE.MUSIC_FLAG4 },
        { EN_AWARD_TYPE.Award_FiveFlag,EN_MUSIC_TYPE.MUSIC_FLAG5 },

        { EN_AWARD_TYPE.Award_ThreePlaque,EN_MUSIC_TYPE.MUSIC_HALL3 },
        { EN_AWARD_TYPE.Award_FourPlaque,EN_MUSIC_TYPE.MUSIC_HALL4 },
        { EN_AWARD_TYPE.Award_FivePlaque,EN_MUSIC_TYPE.MUSIC_HALL5 },

        { EN_AWARD_TYPE.Award_ThreeDragon,EN_MUSIC_TYPE.MUSIC_DRAGON5 },
        { EN_AWARD_TYPE.Award_FourDragon,EN_MUSIC_TYPE.MUSIC_DRAGON5 },
        { EN_AWARD_TYPE.Award_FiveDragon,EN_MUSIC_TYPE.MUSIC_DRAGON5 },

        { EN_AWARD_TYPE.Award_AllWeapon,EN_MUSIC_TYPE.MUSIC_ALLWEAPON },
        { EN_AWARD_TYPE.Award_AllPerson,EN_MUSIC_TYPE.MUSIC_ALLPERSON },

        { EN_AWARD_TYPE.Award_AllAxe,EN_MUSIC_TYPE.MUSIC_ALLSAME },
        { EN_AWARD_TYPE.Award_AllSpear,EN_MUSIC_TYPE.MUSIC_ALLSAME },
        { EN_AWARD_TYPE.Award_AllSword,EN_MUSIC_TYPE.MUSIC_ALLSAME },

        { EN_AWARD_TYPE.Award_AllLu,EN_MUSIC_TYPE.MUSIC_ALLSAME },
        { EN_AWARD_TYPE.Award_AllLin,EN_MUSIC_TYPE.MUSIC_ALLSAME },
        { EN_AWARD_TYPE.Award_AllSong,EN_MUSIC_TYPE.MUSIC_ALLSAME },
        { EN_AWARD_TYPE.AWard_AllFlag,EN_MUSIC_TYPE.MUSIC_ALLSAME },
        { EN_AWARD_TYPE.Award_AllPlaque,EN_MUSIC_TYPE.MUSIC_ALLSAME },
        { EN_AWARD_TYPE.Award_AllDragon,EN_MUSIC_TYPE.MUSIC_ALLSAME }

    };
    /// <summary>
    /// 检查数组
    /// </summary>
    public static int[, ,] CheckArray =
    {
        {
            { 1, 0 }, { 1, 1 }, { 1, 2 }, { 1, 3 }, { 1, 4 }
        },  //一线横向

        {
            { 0, 0 }, { 0, 1 }, { 0, 2 }, { 0, 3 }, { 0, 4 }
        },  //二线横向

        {
            { 2, 0 }, { 2, 1 }, { 2, 2 }, { 2, 3 }, { 2, 4 }
        },  //三线横向

        {
            { 0, 0 }, { 1, 1 }, { 2, 2 }, { 1, 3 }, { 0, 4 }
        },  //四线

        {
            { 2, 0 }, { 1, 1 }, { 0, 2 }, { 1, 3 }, { 2, 4 }
        },  //五线

        {
           { 0, 0 }, { 0, 1 },{ 1, 2 },{ 0, 3 }, { 0, 4 }
        },     //二次函数向上

        {
           { 2, 0 },{ 2, 1 }, { 1, 2 }, { 2, 3 },{ 2, 4 }
        },       //二二次函数向下

        {
           { 1, 0 },{ 2, 1 },{ 2, 2 },{ 2, 3 },{ 1, 4 }
        },      //三次函数先上拉

        {
           { 1, 0 },{ 0, 1 },{ 0, 2 },{ 0, 3 },{ 1, 4 }
        },       //三次函数先下压
    };


    //每个赔率对应锣的转速
    public static int[] RateArray = { 100, 200, 500, 1000, 2000, 5000, 10000 };

    /// <summary>
    /// 随机一个组织的类型
    /// </summary>
    public static CellType RandomType
    {
        get
        {
            // Unity's integer Random.Range excludes the upper bound, so this yields CellType
            // values 0 through 8.
            return (CellType)(UnityEngine.Random.Range(0, 9));
        }
    }

    //获取对应下标的字符
    public static string GetAwardString(int index)
    {
        // Only indices 27 to 37 have text here; every other index, including 0 to 26, returns
        // "--".
        switch (index)
        {
            case 27:
                return "全盘武器奖";
            case 28:
                return "全盘人物奖";
            case 29:
                return "全盘斧头奖";
            case 30:
                return "全盘银枪奖";
            case 31:
                return "全盘金刀奖";
            case 32:
                return "全盘鲁智深";
            case 33:
                return "全盘林冲奖";
            case 34:
                return "全盘宋江奖";
            case 35:
                return "全替天行道";
            case 36:
                return "全盘忠义堂";
            case 37:
                return "全盘龙头奖";
        }

        return "--";
    }
}
