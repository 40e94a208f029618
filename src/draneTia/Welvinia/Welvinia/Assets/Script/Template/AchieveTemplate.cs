/****************************************************************
 * 
 * 动态加载成就配置文件
 * 
 * ***************************************************************/
using System;
using System.Collections.Generic;
using Debuger = FrameWork.Debuger;

public class AchieveTemplate : IComparable, FrameWork.ITemplate, IComparable<AchieveTemplate>
{
    /// <summary>
    /// Fills one achievement from an id and a JSON object. The name is localized, a type of 1 marks
    /// the achievement as time-limited, and group is parsed entry by entry into ints.
    /// </summary>
    public void Analysic(int id, SimpleJson.JsonObject js)
    {
        TemplateId = id;
        Name = Localization.Get(Utils.GetString(js, "name"));
        iconName = Utils.GetString(js, "iconName");
        Level = Utils.GetInt(js, "level");
        UnlockDes = Utils.GetString(js, "unlockDes");
        EquipEffectDes = Utils.GetString(js, "equipEffectDes");
        MedalDes = Utils.GetString(js, "medalDes");
        Permutation = Utils.GetInt(js, "permutation");
        IsTimeLimit = Utils.GetInt(js, "type") == 1;
        // The frame icon index is Level - 1 kept within 1 to 4. Levels 1 and 2 both give
        // VIP_Kuang1, level 4 gives VIP_Kuang3, and level 7 gives VIP_Kuang4.
        FaceIcon = "VIP_Kuang" + UnityEngine.Mathf.Clamp(Level - 1, 1, 4);
        group = new List<int>();
        Utils.GetArray(js, "group").ForEach(g =>
        {
            group.Add(Utils.TryParseInt(g));
        });
    }

    public List<int> group { get; private set; }

    public bool IsTimeLimit { get; private set; }

    public int TemplateId { get; private set; }

    public string FaceIcon { get; private set; }

    public string Name { get; private set; }

    public string iconName { get; private set; }

    public int Level { get; private set; }

    public string UnlockDes { get; private set; }

    public string EquipEffectDes { get; private set; }

    public string MedalDes { get; private set; }

    public int Permutation { get; private set; }

    /// <summary>
    /// Orders by Permutation ascending. obj must be an AchieveTemplate, because any other value
    /// makes the as-cast null and the member access throws.
    /// </summary>
    public int CompareTo(object obj)
    {
        // Comparing rather than subtracting keeps extreme values such as int.MinValue in the
        // correct order.
        if (Permutation > (obj as AchieveTemplate).Permutation)
            return 1;
        if (Permutation < (obj as AchieveTemplate).Permutation)
            return -1;
        return 0;
    }

    /// <summary>
    /// Typed form with the same ordering, which Comparer&lt;AchieveTemplate&gt;.Default uses when
    /// sorting a List&lt;AchieveTemplate&gt;. Equal Permutation values return 0.
    /// </summary>
    public int CompareTo(AchieveTemplate other)
    {
        if (Permutation > other.Permutation)
            return 1;
        if (Permutation < other.Permutation)
            return -1;
        return 0;
    }
}
