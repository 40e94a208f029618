/*
 * Keeps on/off settings per Toggle in PlayerPrefs and caches them in the inherited data
 * dictionary. Get loads a value on first access, and SaveToggleDB writes the preference and the
 * cache together and reports the change with the toggle's Description text.
 */
using System;
using System.ComponentModel;
using UnityEngine;

/// <summary>
/// 设置管理器
/// </summary>
public class SetMgr : GameData<SetMgr, Toggle, bool>
{

    /// <summary>
    /// Stored int meaning true; false is stored as myTrue + 1 (1), and any stored value other than
    /// 0 reads as false.
    /// </summary>
    private const int myTrue = 0;
    #region 重写父类

    public override bool Get(Toggle key)
    {
        // The first access loads with default true and caches the result, including the forced
        // false for Sound.
        if (!data.ContainsKey(key))
        {
            data[key] = LoadFormDB(key,true);
        }
        return data[key];
      
    }

    #endregion

    #region 自定义方法
    /// <summary>
    /// 保存设置状态
    /// </summary>
    /// <param name="togglekey"></param>
    /// <param name="toggle"></param>
    public void SaveToggleDB(Toggle togglekey,bool toggle)
    {
        PlayerPrefs.SetInt(togglekey.ToString(), toggle ? myTrue : SetMgr.myTrue + 1);
        data[togglekey] = toggle;

        MonoSingleton<TalkingDataCommonApi>.Instance().SettingOnOffEvents(GetDescription(togglekey), toggle);
    }

    /// <summary>
    /// 从数据库中加载
    /// </summary>
    /// <param name="togglekey"></param>
    /// <param name="defaultVlaue"></param>
    /// <returns></returns>
    public bool LoadFormDB(Toggle togglekey, bool defaultVlaue)
    {
        // When LAUGUAGEFILE equals Language_xj, Sound reads as off whatever preference is saved.
        if (togglekey == Toggle.Sound && FrameWork.Define.LAUGUAGEFILE == "Language_xj")
        {
            //新疆版本需关闭
            return false;
        }
        // An unsaved key returns the encoded default: default true gives 0, which equals myTrue,
        // so the result is true.
        return PlayerPrefs.GetInt(togglekey.ToString(), defaultVlaue ? myTrue : SetMgr.myTrue + 1) == myTrue;
    }

    //获取枚举描述，普遍做法
    public static string GetDescription(object v)
    {
        try
        {
            Type type = typeof(Toggle);
            // If v does not name a Toggle member, GetName returns null and GetField throws, so the
            // catch returns UNKNOWN.
            System.Reflection.FieldInfo field = type.GetField(Enum.GetName(type, v));
            DescriptionAttribute[] objs = (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);
            // Falls back to the member name when no Description attribute is present.
            return objs.Length > 0 ? objs[0].Description : Enum.GetName(type, v);
        }
        catch
        {
            return "UNKNOWN";
        }
    }
    #endregion
}
