/*
 * Collects static helpers and extension methods for the game's UI and data code: enum parsing,
 * loops, cloning Transforms, reading typed values out of SimpleJson objects, number and time
 * formatting, icon loading and checks of the player's resources. Most helpers read shared
 * singletons: GameMgr.Self for player stats, Bag for item counts, the template dictionaries for
 * item data, UIPopsMgr for popups and Localization for text keys. The parsing helpers feed the
 * check routines. CheckLimit and CheckLimitInPopGame turn each requirement value into a number
 * with TryParseInt or TryParseUlong and build messages with FormartGoldNum. The nested SimplePool
 * keeps one cloned component per key, creating it on first use and reusing it afterwards.
 */
using UnityEngine;
using System.Collections.Generic;
using FrameWork;
using SimpleJson;
using System;
using System.Text;
/// <summary>
/// 公共方法扩展
/// </summary>
public static class Utils
{
    /// <summary>
    /// 获取用户头像ICON
    /// </summary>
    /// <param name="faceId"></param>
    /// <returns></returns>
    public static string GetFaceId(int faceId)
    {
        // Looks the template up with faceId and the fixed second argument 1 and reads Icon
        // directly, with no null check on the result.
        PlayerIconTemplate template = TemplateMgr<PlayerIconTemplateMgr, PlayerIconTemplate>.Dic[faceId, 1];

        return template.Icon;
    }

    /// <summary>
    /// 获取用户头像框
    /// </summary>
    /// <returns></returns>
    public static string GetHeadFrame(int achieveId)
    {
        AchieveTemplate headframe = TemplateMgr<AchieveTemplateMgr, AchieveTemplate>.Dic[achieveId];
        // A missing achievement template gives an empty string rather than an icon name.
        if (headframe != null)
        {
            return TemplateMgr<AchieveTemplateMgr, AchieveTemplate>.Dic[achieveId].FaceIcon;
        }
        else
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// int类型的循环扩展
    /// </summary>
    /// <param name="target"></param>
    /// <param name="action"></param>
    public static void ForEach(this int target, Action<int> action)
    {
        // Calls action with 0 through target - 1, so 3.ForEach(f) calls f(0), f(1), f(2); zero or
        // a negative count makes no calls.
        for (int i = 0; i < target; i++)
        {
            action.Invoke(i);
        }
    }

    /// <summary>
    /// 字符串转枚举类型 - 音频类型
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    public static EN_MUSIC_TYPE ParseMusicEnum(this string target)
    {
        // Enum.IsDefined matches names case-sensitively, so the input is upper-cased and prefixed
        // before both the check and the parse; "001_button" becomes "MUSIC_001_BUTTON". Null,
        // empty or unknown input gives MUSIC_NONE instead of throwing.
        if (string.IsNullOrEmpty(target) || !Enum.IsDefined(typeof(EN_MUSIC_TYPE), "MUSIC_" + target.ToUpper()))
        {
            return EN_MUSIC_TYPE.MUSIC_NONE;
        }
        else
        {
            return (EN_MUSIC_TYPE)Enum.Parse(typeof(EN_MUSIC_TYPE), "MUSIC_" + target.ToUpper());
        }
    }

    /// <summary>
    /// 字符串转枚举预制体类型
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    public static EN_PREFAB_TYPE ParsePrefabEnum(this string target)
    {
        // Same pattern as ParseMusicEnum but with no prefix: only upper-casing is applied, and an
        // unknown name falls back to NONE.
        if (string.IsNullOrEmpty(target) || !Enum.IsDefined(typeof(EN_PREFAB_TYPE), target.ToUpper()))
        {
            return EN_PREFAB_TYPE.NONE;
        }
        else
        {
            return (EN_PREFAB_TYPE)Enum.Parse(typeof(EN_PREFAB_TYPE), target.ToUpper());
        }
    }

    /// <summary>
    /// 字符串转枚举
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="target"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public static T ParseEnum<T>(this string target, T value)
    {
        // Returns the caller's fallback when T is not an enum, when the text is empty or when it
        // is not an exact, case-sensitive member name. The lookup is by name, so a numeric string
        // such as "3" is not matched.
        if (!typeof(T).IsEnum || string.IsNullOrEmpty(target) || !Enum.IsDefined(typeof(T), target))
        {
            return value;
        }
        else
        {
            return (T)Enum.Parse(typeof(T), target);
        }
    }

    /// <summary>
    /// Converts a number to the enum member with that value, or returns the fallback when T is not
    /// an enum or no member has that value.
    /// </summary>
    public static T ParseEnum<T>(this int target, T value)
    {
        if (typeof(T).IsEnum && Enum.IsDefined(typeof(T), target))
        {
            return (T)Enum.ToObject(typeof(T), target);
        }
        else
        {
            return value;
        }
    }

    /// <summary>
    /// 二维数组的循环扩展
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="target"></param>
    /// <param name="action"></param>
    public static void ForEach<T>(this T[,] target, Action<T, int, int> action)
    {
        // Walks the array row by row: the outer index is dimension 0 and the inner index is
        // dimension 1. Both indices go to the action along with the element.
        for (int i = 0; i < target.GetLength(0); i++)
        {
            for (int j = 0; j < target.GetLength(1); j++)
            {
                action.Invoke(target[i, j], i, j);
            }
        }
    }

    /// <summary>
    /// 克隆
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="instantiate"></param>
    /// <param name="parent"></param>
    /// <param name="location"></param>
    /// <returns></returns>
    public static T Clone<T>(this Transform instantiate, Transform parent, Vector3 location) where T : Component
    {
        // Instantiates at the world origin, then reparents and sets local position and unit scale,
        // so the clone sits at location relative to parent whatever the prefab's own transform
        // was.
        Transform trans = GameObject.Instantiate(instantiate, Vector3.zero, Quaternion.identity) as Transform;
        trans.parent = parent;
        trans.localPosition = location;
        trans.localScale = Vector3.one;
        // Returns null when the clone has no component of type T; the clone still exists in the
        // scene.
        return trans.GetComponent<T>();
    }

    /// <summary>
    /// 克隆，返回克隆的 Transform
    /// </summary>
    public static Transform Clone(this Transform instantiate, Transform parent, Vector3 location = default(Vector3))
    {
        // A call with no location places the clone at the parent's local origin, since
        // default(Vector3) is zero.
        return instantiate.Clone<Transform>(parent, location);
    }

    /// <summary>
    /// 列表的尝试添加
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="target"></param>
    /// <param name="t"></param>
    /// <param name="action"></param>
    public static void TryAdd<T>(this List<T> target, T t, Action action = null)
    {
        // Uses the list's equality check, which is a linear scan. action runs only when an item
        // was actually added, not when a duplicate was skipped.
        if (!target.Contains(t))
        {
            target.Add(t);
            action?.Invoke();
        }
    }

    /// <summary>
    /// Json尝试获取Int类型参数的扩展
    /// </summary>
    /// <param name="target"></param>
    /// <param name="key"></param>
    /// <param name="defaultValue"></param>
    /// <returns></returns>
    public static int GetInt(this JsonObject target, string key, int defaultValue = -1)
    {
        // The default fallback is -1, unlike the other Json getters, which default to 0, false or
        // an empty string. Any exception, such as a null target, is swallowed and the fallback is
        // returned.
        int ret = 0;
        try
        {
            // The value is read through its ToString form, so both a boxed number and a numeric
            // string like "42" parse. Values such as "4.5" fail and give the fallback.
            if (target.ContainsKey(key) && target[key] != null && int.TryParse(target[key].ToString(), out ret))
            {
                return ret;
            }
        }
        catch { }
        return defaultValue;
    }

    /// <summary>
    /// get string
    /// </summary>
    /// <param name="target"></param>
    /// <param name="key"></param>
    /// <param name="defaultValue"></param>
    /// <returns></returns>
    public static string GetString(this JsonObject target, string key, string defaultValue = "")
    {
        try
        {
            // A present but null value gives the fallback, while any other value is returned as
            // its ToString text.
            if (target.ContainsKey(key) && target[key] != null)
            {
                return target[key].ToString();
            }
        }
        catch { }

        return defaultValue;
    }

    /// <summary>
    /// get long
    /// </summary>
    /// <param name="target"></param>
    /// <param name="key"></param>
    /// <param name="defaultValue"></param>
    /// <returns></returns>
    public static long GetLong(this JsonObject target, string key, long defaultValue = 0)
    {
        long ret = 0;
        try
        {
            // No separate null check on the value is made here; a null value throws inside the try
            // and the catch turns it into the fallback.
            if (target.ContainsKey(key) && long.TryParse(target[key].ToString(), out ret))
            {
                return ret;
            }
        }
        catch { }

        return defaultValue;
    }

    /// <summary>
    /// get ulong
    /// </summary>
    /// <param name="target"></param>
    /// <param name="key"></param>
    /// <param name="defaultValue"></param>
    /// <returns></returns>
    public static ulong GetULong(this JsonObject target, string key, ulong defaultValue = 0)
    {
        ulong ret = 0;
        try
        {
            if (target.ContainsKey(key) && ulong.TryParse(target[key].ToString(), out ret))
            {
                return ret;
            }
        }
        catch { }

        return defaultValue;
    }

    /// <summary>
    /// Json尝试获取Json类型参数
    /// </summary>
    /// <param name="target"></param>
    /// <param name="key"></param>
    /// <returns></returns>
    public static JsonObject GetJson(this JsonObject target, string key)
    {
        // The nested value is taken as text and parsed again, so a missing key, an empty value or
        // unparsable text all give a new empty JsonObject and never null.
        string jsonString = GetString(target, key, string.Empty);

        if (string.IsNullOrEmpty(jsonString))
        {
            return new JsonObject();
        }
        else
        {
            try
            {
                return SimpleJson.SimpleJson.DeserializeObject<JsonObject>(jsonString);
            }
            catch
            {
                return new JsonObject();
            }
        }
    }

    /// <summary>
    /// get jsonarray
    /// </summary>
    /// <param name="target"></param>
    /// <param name="key"></param>
    /// <returns></returns>
    public static JsonArray GetArray(this JsonObject target, string key)
    {
        try
        {
            // When the key exists, the value is cast with "as", so a value that is not a JsonArray
            // gives null. Only a missing key or an exception gives a new empty array.
            if (target.ContainsKey(key))
            {
                return target[key] as JsonArray;
            }
        }
        catch
        {
            return new JsonArray();
        }

        return new JsonArray();
    }

    /// <summary>
    /// 获取Float
    /// </summary>
    /// <param name="target"></param>
    /// <param name="key"></param>
    /// <param name="defaultValue"></param>
    /// <returns></returns>
    public static float GetFloat(this JsonObject target, string key, float defaultValue = 0)
    {
        float ret = 0f;
        try
        {
            // float.TryParse uses the current culture's decimal separator when it reads the
            // ToString text.
            if (target.ContainsKey(key) && float.TryParse(target[key].ToString(), out ret))
            {
                return ret;
            }
        }
        catch { }
        return defaultValue;
    }

    /// <summary>
    /// 获取bool
    /// </summary>
    /// <param name="target"></param>
    /// <param name="key"></param>
    /// <param name="defaultValue"></param>
    /// <returns></returns>
    public static bool GetBool(this JsonObject target, string key, bool defaultValue = false)
    {
        bool ret = false;
        try
        {
            // bool.TryParse accepts only "True"/"False" text, in any letter case, so a numeric 1
            // or 0 falls back to defaultValue.
            if (target.ContainsKey(key) && bool.TryParse(target[key].ToString(), out ret))
            {
                return ret;
            }
        }
        catch { }
        return defaultValue;
    }

    /// <summary>
    /// Transform的点击事件扩展
    /// </summary>
    /// <param name="target"></param>
    /// <param name="action"></param>
    /// <param name="music"></param>
    public static void OnClick(this Transform target, UIEventListener.VoidDelegate action, EN_MUSIC_TYPE music = EN_MUSIC_TYPE.MUSIC_001_BUTTON)
    {
        // Passing null removes the click handler. Any other action replaces the previous handler,
        // because the delegate is assigned and not added.
        if (action == null)
        {
            UIEventListener.Get(target.gameObject).onClick = null;
        }
        else
        {
            UIEventListener.Get(target.gameObject).onClick = (GameObject o) =>
            {
                // The UI sound plays before the caller's action, so each click plays the button
                // sound even if the action throws.
                MusicMngr.Instance().PlayUISound(music, false);
                action.Invoke(o);
            };
        }
    }

    public static void OnClickNoScale(this Transform target, UIEventListener.VoidDelegate action, EN_MUSIC_TYPE music = EN_MUSIC_TYPE.MUSIC_001_BUTTON)
    {
        // Same wrapping as OnClick but on the onClickNoChangeScare delegate, and with no null
        // branch.
        UIEventListener.Get(target.gameObject).onClickNoChangeScare = (GameObject o) =>
        {
            MusicMngr.Instance().PlayUISound(music, false);
            action.Invoke(o);
        };
    }

    /// <summary>
    /// 设置GameObject的Active
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="target"></param>
    /// <param name="active"></param>
    public static void SetActive<T>(this T target, bool active, bool flag1 = false, bool flag2 = false) where T : Component
    {
        // Only active is used; the call goes straight to the component's GameObject.
        target.gameObject.SetActive(active);
    }

    /// <summary>
    /// 字典的循环扩展
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TValue"></typeparam>
    /// <param name="target"></param>
    /// <param name="action"></param>
    public static void ForEach<TKey, TValue>(this Dictionary<TKey, TValue> target, Action<TKey, TValue> action)
    {
        // The action must not add or remove dictionary entries, because changing a Dictionary
        // during enumeration of its Keys throws InvalidOperationException.
        foreach (var key in target.Keys)
        {
            action.Invoke(key, target[key]);
        }
    }

    /// <summary>
    /// Json字符串的循环扩展
    /// </summary>
    /// <param name="target"></param>
    /// <param name="action"></param>
    public static void ForEach(this JsonObject target, Action<string, object> action)
    {
        // Same key-then-index walk as the Dictionary overload, passing each raw JSON value as
        // object.
        foreach (var key in target.Keys)
        {
            action.Invoke(key, target[key]);
        }
    }

    /// <summary>
    /// 字符串解析为Int
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    public static int TryParseInt(this string target)
    {
        int ret = 0;
        // On failure int.TryParse leaves ret at 0, so an unparsable string gives 0 after the
        // warning is logged.
        if (!int.TryParse(target, out ret))
        {
            Debuger.Log("@WARNING ParseIntError");  // 会有大量输出
        }

        return ret;
    }

    /// <summary>
    /// 字符串解析为Int 默认值0
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    public static int TryParseIntDefault(this string target, int defualt = 0)
    {
        int ret = defualt;
        // A failed TryParse overwrites ret with 0, so the default has to be assigned again inside
        // the branch. "abc".TryParseIntDefault(5) gives 5.
        if (!int.TryParse(target, out ret))
        {
            Debuger.Log("@WARNING ParseIntError");  //会有大量输出
            ret = defualt;
        }

        return ret;
    }

    /// <summary>
    /// 点击按钮组
    /// </summary>
    /// <param name="key"></param>
    /// <param name="action"></param>
    public static void Click(this KeyCode key, Action action)
    {
        // Input.GetKey is true on every frame the key is held, so calling this from per-frame code
        // runs the action once per frame while the key stays down.
        if (Input.GetKey(key) && action != null)
        {
            action.Invoke();
        }
    }

    /// <summary>
    /// 获取百分比
    /// </summary>
    public static string TryParsePerCent(this float target)
    {
        string per = string.Empty;

        // Scales a fraction to percent with one decimal place: 0.256f gives "25.6%".
        per = (target * 100).ToString("#0.0") + "%";

        return per;
    }

    /// <summary>
    /// 字符串解析为Ulong
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    public static ulong TryParseUlong(this string target)
    {
        ulong ret = 0;
        // Returns 0 and logs on text that is not an unsigned integer, including negative numbers.
        if (!ulong.TryParse(target, out ret))
        {
            Debuger.Log("@WARNING ParseIntError");  // 大量输出
        }

        return ret;
    }

    /// <summary>
    /// 解析字符串为float
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    public static float TryParseFloat(this string target)
    {
        float ret = 0f;
        if (!float.TryParse(target, out ret))
        {
            Debuger.Log("@WARNING ParseFloatError"); // 大量输出
        }

        return ret;
    }

    /// <summary>
    /// 对象解析为Int
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    public static int TryParseInt(this object target)
    {
        int ret = 0;
        // A null object gives 0 without logging; anything else is parsed through its ToString
        // text.
        if (target != null)
        {
            ret = TryParseInt(target.ToString());
        }
        return ret;
    }

    /// <summary>
    /// 对象解析为Int 默认值0
    /// </summary>
    public static int TryParseIntDefault(this object target, int def = 0)
    {
        // Goes through the object's ToString text and the string overload, so the default applies
        // only when that text is not an integer.
        return TryParseIntDefault(target.ToString(), def);
    }

    /// <summary>
    /// 对象解析为Ulong
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    public static ulong TryParseUlong(this object target)
    {
        return TryParseUlong(target.ToString());

    }

    /// <summary>
    /// 对象解析为Float
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    public static float TryParseFloat(this object target)
    {
        return TryParseFloat(target.ToString());
    }

    /// <summary>
    /// 监听 UI系统消息类型
    /// </summary>
    /// <param name="target"></param>
    /// <param name="uo"></param>
    /// <param name="ncb"></param>
    public static void Register(this UIGameMsgType target, UnityEngine.Object uo, NotifyCallBack ncb)
    {
        // Forwards to GameMgr, which keeps the registration for this message type together with
        // the Unity object passed in.
        Singleton<GameMgr>.Instance().Register(target, uo, ncb);
    }

    /// <summary>
    /// 发送通知
    /// </summary>
    /// <param name="target"></param>
    /// <param name="o"></param>
    public static void Notify(this UIGameMsgType target, object o = null)
    {
        // Sends the message through GameMgr to whatever was registered for target, with an
        // optional payload.
        Singleton<GameMgr>.Instance().Notify(target, o);
    }

    /// <summary>
    /// 销毁某个组件下所有的子节点
    /// </summary>
    /// <param name="target"></param>
    public static void DestoryAllChild(this Transform target)
    {
        if (target.childCount > 0)
        {
            // Walks from the last child back to the first. Unity's Destroy takes effect later in
            // the frame, so childCount still reports the children directly after this call.
            for (int i = target.childCount - 1; i >= 0; i--)
            {
                GameObject.Destroy(target.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// 判断背包道具是否足够
    /// </summary>
    /// <param name="js"></param>
    /// <returns></returns>
    public static void CheckLimitInPopGame(JsonObject js, bool showCharge, Action<CHARGE_TYPE> afterCheck = null)
    {
        // js maps requirement keys to required amounts. Numeric keys below 1003 are checked
        // against player stats, "1003" to "2003" against currencies, "fatigue"/"1201" against
        // fatigue, and any other key is treated as an item id checked against the bag.
        var player = Singleton<GameMgr>.Instance().Self;

        CHARGE_TYPE chargeType = CHARGE_TYPE.None;

        var ret = "";
        foreach (var k in js)
        {
            // Requirements whose value converts to 0 are skipped entirely, so {"1001":0} imposes
            // nothing.
            if (Convert.ToInt32(k.Value) == 0)
            {
                continue;
            }
            switch (k.Key)
            {
                case "1001":
                    // Each failing check overwrites ret, so when several requirements fail only
                    // the message of the last one in enumeration order is shown.
                    if (player.Level < k.Value.TryParseInt())
                    {
                        ret = Localization.Get("TEXT_UTILSLIMIT_01") + k.Value.TryParseInt();
                    }
                    // Keys 1001 and 1002 set chargeType whether or not the check failed; the other
                    // keys that set it do so only on failure.
                    chargeType = CHARGE_TYPE.Gold;
                    break;

                case "1002":
                    if (player.VIP < k.Value.TryParseInt())
                    {
                        ret = Localization.Get("TEXT_UTILSLIMIT_02") + k.Value.TryParseInt();
                    }
                    chargeType = CHARGE_TYPE.Diamod;
                    break;

                case "1003":
                    // 1003 is the only check that fails when the player has more than the value,
                    // so it acts as an upper limit on Money.
                    if (player.Money > k.Value.TryParseUlong())
                    {
                        ret = Localization.Get("TEXT_UTILSLIMIT_03") + FormartGoldNum(k.Value.TryParseUlong());
                    }
                    break;

                case "1004":
                    if (player.Money < k.Value.TryParseUlong())
                    {
                        ret = Localization.Get("TEXT_UTILSLIMIT_04") + FormartGoldNum(k.Value.TryParseUlong());
                    }
                    break;

                case "1005":
                    if (player.Diamond < k.Value.TryParseUlong())
                    {
                        ret = Localization.Get("TEXT_UTILSLIMIT_05") + k.Value.TryParseUlong();
                    }
                    break;

                case "2001":
                    if (player.Money < k.Value.TryParseUlong())
                    {
                        ret = Localization.Get("TEXT_UTILSLIMIT_06") + FormartGoldNum(k.Value.TryParseUlong());
                        chargeType = CHARGE_TYPE.Gold;
                    }
                    break;

                case "2002":
                    if (player.Diamond < k.Value.TryParseUlong())
                    {
                        ret = Localization.Get("TEXT_UTILSLIMIT_07") + k.Value.TryParseUlong();
                        chargeType = CHARGE_TYPE.Diamod;
                    }
                    break;

                case "2003":
                    if (player.ExchangePoint < k.Value.TryParseInt())
                    {
                        ret = Localization.Get("TEXT_UTILSLIMIT_08") + k.Value.TryParseInt();
                    }
                    break;

                case "fatigue":
                case "1201":
                    if (player.Fatigue < k.Value.TryParseInt())
                    {
                        ret = Localization.Get("TEXT_UTILSLIMIT_09") + k.Value.TryParseInt();
                        chargeType = CHARGE_TYPE.Shop;
                    }
                    break;

                default:
                    // A non-numeric key parses to 0 and logs a warning. When no template exists
                    // for the id, the key is ignored.
                    ItemTemplate template = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[k.Key.TryParseInt()];
                    if (template != null)
                    {
                        if (Singleton<Bag>.Instance().GetItemNum(k.Key.TryParseInt()) < k.Value.TryParseInt())
                        {
                            ret = template.Name + Localization.Get("TEXT_UTILSLIMIT_10") + template.Name + k.Value.TryParseInt();
                        }
                    }
                    break;
            }
        }

        // Failures with no charge route only show the message and return early, so afterCheck is
        // not called on this path.
        if (!string.IsNullOrEmpty(ret) && chargeType == CHARGE_TYPE.None)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop(ret);
            return;
        }

        // Reached on success as well. When chargeType is set, the charge flow opens even if ret is
        // empty, because 1001 and 1002 set it unconditionally.
        if (chargeType != CHARGE_TYPE.None)
        {
            if (chargeType == CHARGE_TYPE.Shop)
            {
                // Goods id 30036 is read from the mall templates both for the popup text, as cost
                // and goods counts, and for the purchase request sent from the callback.
                MallTemplate mallTemplate = TemplateMgr<MallTemplateMgr, MallTemplate>.Dic[30036];

                PopObj obj = new PopObj();

                obj.Type = PopType.Button2PopGameView;

                obj.TextKey = string.Format(Localization.Get("TEXT_POP_TOBUYFATIGUE"), mallTemplate.CostItemNums,
                                                                                       mallTemplate.GoodsItemNums);
                obj.CallBack = (o) =>
                {
                    JsonObject request = new JsonObject();
                    request["uid"] = Singleton<GameMgr>.Instance().Self.Uid;
                    request["goodsId"] = 30036;
                    // The purchase result is checked only for failure, which shows a popup with a
                    // fixed key; success needs no handling here.
                    MonoSingleton<Net>.Instance().Request(RequestPro.buyGoodsFromShop, request, (j) =>
                    {
                        buyGoodsFromShop result = new buyGoodsFromShop(j);
                        if (!result.result)
                        {
                            Singleton<UIPopsMgr>.Instance().CreateNormalPop("DIAMOND_LIMIT_01");
                        }
                    }, true);
                };
                Singleton<UIPopsMgr>.Instance().CreatePop(obj);
            }
            else
            {
                // Gold and Diamod routes both go through the UI message system with the charge
                // type as payload.
                UIGameMsgType.UINotify_Open_RechargeView.Notify(chargeType);
            }
        }

        // Runs with CHARGE_TYPE.None when every requirement passed, or with the chosen route after
        // the charge UI was started.
        afterCheck?.Invoke(chargeType);
    }

    /// <summary>
    /// Runs the same requirement keys as CheckLimitInPopGame but without charge routing. For
    /// example {"1001":10} with player level 8 fails, optionally shows a popup and never calls
    /// afterCheck; afterCheck runs only when every check passes.
    /// </summary>
    public static void CheckLimit(JsonObject js, Action afterCheck, bool showPop = true)
    {
        var player = Singleton<GameMgr>.Instance().Self;

        var ret = "";
        foreach (var k in js)
        {
            if (Convert.ToInt32(k.Value) == 0)
            {
                continue;
            }
            switch (k.Key)
            {
                case "1001":
                    if (player.Level < k.Value.TryParseInt())
                    {
                        ret = Localization.Get("TEXT_UTILSLIMIT_01") + k.Value.TryParseInt();
                    }
                    break;

                case "1002":
                    if (player.VIP < k.Value.TryParseInt())
                    {
                        ret = Localization.Get("TEXT_UTILSLIMIT_02") + k.Value.TryParseInt();
                    }
                    break;

                case "1003":
                    if (player.Money > k.Value.TryParseUlong())
                    {
                        ret = Localization.Get("TEXT_UTILSLIMIT_03") + FormartGoldNum(k.Value.TryParseUlong());
                    }
                    break;

                case "1004":
                    if (player.Money < k.Value.TryParseUlong())
                    {
                        ret = Localization.Get("TEXT_UTILSLIMIT_04") + FormartGoldNum(k.Value.TryParseUlong());
                    }
                    break;

                case "1005":
                    if (player.Diamond < k.Value.TryParseUlong())
                    {
                        ret = Localization.Get("TEXT_UTILSLIMIT_05") + k.Value.TryParseUlong();
                    }
                    break;

                case "2001":
                    if (player.Money < k.Value.TryParseUlong())
                    {
                        ret = Localization.Get("TEXT_UTILSLIMIT_06") + FormartGoldNum(k.Value.TryParseUlong());
                    }
                    break;

                case "2002":
                    if (player.Diamond < k.Value.TryParseUlong())
                    {
                        ret = Localization.Get("TEXT_UTILSLIMIT_07") + k.Value.TryParseUlong();
                    }
                    break;

                case "2003":
                    if (player.ExchangePoint < k.Value.TryParseInt())
                    {
                        ret = Localization.Get("TEXT_UTILSLIMIT_08") + k.Value.TryParseInt();
                    }
                    break;

                case "fatigue":
                case "1201":
                    if (player.Fatigue < k.Value.TryParseInt())
                    {
                        ret = Localization.Get("TEXT_UTILSLIMIT_09") + k.Value.TryParseInt();
                    }
                    break;

                default:
                    ItemTemplate template = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[k.Key.TryParseInt()];
                    if (template != null)
                    {
                        if (Singleton<Bag>.Instance().GetItemNum(k.Key.TryParseInt()) < k.Value.TryParseInt())
                        {
                            ret = template.Name + Localization.Get("TEXT_UTILSLIMIT_10") + template.Name + k.Value.TryParseInt();
                        }
                    }
                    break;
            }
        }

        // Only the last failing message is kept, as in CheckLimitInPopGame; showPop false makes
        // the failure silent.
        if (!string.IsNullOrEmpty(ret))
        {
            if (showPop)
            {
                Singleton<UIPopsMgr>.Instance().CreateNormalPop(ret);
            }
        }
        else
        {

            if (afterCheck != null)
            {
                afterCheck.Invoke();
            }
        }
    }

    public static string CheckLimitFont(List<Item> js)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        // Entries whose IsExist is false, or whose id has no template, add nothing. Ids not listed
        // in GetLabelById add an empty label.
        js.ForEach((Item k) =>
        {
            if (k.IsExist)
            {
                ItemTemplate template = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[k.ItemTemplateId];
                if (template != null)
                {
                    // Each entry adds a leading space, the label, the literal separator text in
                    // this line and the count.
                    sb.Append(" " + GetLabelById(k.ItemTemplateId) + "0x0" + k.Num);
                }
            }
        });

        return sb.ToString();
    }

    /// <summary>
    /// 时间格式化
    /// </summary>
    /// <param name="second"></param>
    /// <returns></returns>
    public static string FomatTime(this int second)
    {
        // The seconds are split into TimeSpan parts and only the two largest units are shown:
        // 90061 seconds is 1 day, 1 hour, 1 minute and 1 second, and takes the first branch with
        // Days 1 and Hours 1.
        TimeSpan span = new TimeSpan(0, 0, second);

        if (span.Days >= 1)
        {
            return string.Format(Localization.Get("TEXT_FOMAT_TIME_01"), span.Days, span.Hours);
        }
        else if (span.Hours >= 1)
        {
            return string.Format(Localization.Get("TEXT_FOMAT_TIME_02"), span.Hours, span.Minutes);
        }
        else
        {
            return string.Format(Localization.Get("TEXT_FOMAT_TIME_03"), span.Minutes, span.Seconds);
        }
    }

    public static string FomatTimeType1(int second)
    {
        TimeSpan span = new TimeSpan(0, 0, second);

        // Minutes are total minutes, not the minutes part, so 3700 seconds shows 61 and 40 with no
        // hours field.
        return string.Format(Localization.Get("TEXT_FOMAT_TIME_03"), (int)span.TotalMinutes, span.Seconds);

    }

    public static string FomatTimeType2(int second)
    {
        TimeSpan span = new TimeSpan(0, 0, second);
        // Uses the minutes part only, so hours and days are dropped: 3700 seconds shows 1 and 40.
        return string.Format(Localization.Get("TEXT_FOMAT_TIME_03"), span.Minutes, span.Seconds);

    }

    public static string FomatTimeType3(int second)
    {
        TimeSpan span = new TimeSpan(0, 0, second);
        // Fills all four units into one localized format.
        return string.Format(Localization.Get("TEXT_FOMAT_TIME_04"), span.Days, span.Hours, span.Minutes, span.Seconds);
    }

    public static string FomatTimeType4(int second)
    {
        TimeSpan span = new TimeSpan(0, 0, second);
        // Shows the hours part, not total hours, so whole days are left out of the text.
        return string.Format(Localization.Get("TEXT_FOMAT_TIME_08"), span.Hours, span.Minutes, span.Seconds);
    }

    public static string EmailFomatTime(int second)
    {
        TimeSpan span = new TimeSpan(0, 0, second);

        // Only the largest nonzero unit is shown; under an hour the result is in minutes, so 59
        // seconds shows 0 minutes.
        if (span.Days >= 1)
        {
            return string.Format(Localization.Get("TEXT_FOMAT_TIME_05"), span.Days);
        }
        else if (span.Hours >= 1)
        {
            return string.Format(Localization.Get("TEXT_FOMAT_TIME_06"), span.Hours);
        }
        else
        {
            return string.Format(Localization.Get("TEXT_FOMAT_TIME_07"), span.Minutes);
        }
    }

    public static string FomatLoginTime(int second)
    {
        TimeSpan span = new TimeSpan(0, 0, second);
        // Same largest-unit choice as EmailFomatTime with a different set of localized formats.
        if (span.Days >= 1)
        {
            return string.Format(Localization.Get("TEXT_FORMAT_DIFFTIME_01"), span.Days);
        }
        else if (span.Hours >= 1)
        {
            return string.Format(Localization.Get("TEXT_FORMAT_DIFFTIME_02"), span.Hours);
        }
        else
        {
            return string.Format(Localization.Get("TEXT_FORMAT_DIFFTIME_03"), span.Minutes);
        }
    }

    /// <summary>
    /// ticks => datetime
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    public static DateTime ParseDateTime(this long target)
    {
        // Takes target as milliseconds since 1970-01-01, converted to local time first, so
        // 86400000 gives one day after the local-time epoch.
        DateTime beginTime = System.TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));

        TimeSpan toNow = TimeSpan.FromMilliseconds(target);

        return beginTime + toNow;
    }

    public static string FormatSystemTime(this DateTime time)
    {
        DateTime now = DateTime.Now;


        // Same calendar day of the current year uses format 01, another day of the same year uses
        // 02 and another year uses 03. The strings from Localization are used as DateTime format
        // patterns.
        if (now.Year == time.Year)
        {
            if (now.Month == time.Month && now.Day == time.Day)
            {
                return time.ToString(Localization.Get("TEXT_FORMAT_DATETIME_01"));
            }
            else
            {
                return time.ToString(Localization.Get("TEXT_FORMAT_DATETIME_02"));
            }
        }
        else
        {
            return time.ToString(Localization.Get("TEXT_FORMAT_DATETIME_03"));
        }
    }

    /// <summary>
    /// 字符串格式化的扩展
    /// </summary>
    public static string FormatString(this string format, params object[] args)
    {
        // Throws FormatException when format refers to more arguments than are given, as
        // string.Format does.
        return string.Format(format, args);
    }

    /// <summary>
    /// 把金币数量转化为带有汉字/Kw计数的字符串
    /// </summary>
    /// <param name="numbers"></param>
    /// <param name="checkMin">超过某个值才转化</param>
    /// <returns></returns>
    public static string SwitchMoneyNumbers(int numbers, int checkMin = 1000000)
    {
        string switchStr;
        // Integer division is positive only when numbers is at least checkMin for a positive
        // checkMin, so below 1000000 the plain digits are returned.
        if (numbers / checkMin > 0)
        {
            if (Define.LAUGUAGEFILE == "Language_zh")
            {
                // Divides to one decimal place: 1234567 becomes 123.5 in the Chinese language file
                // and 1234.6 in the others, each inserted into a localized format.
                float tempNumbers = numbers / 10000.0f;
                switchStr = Localization.Get("{0}万").FormatString(Math.Round(tempNumbers, 1));
            }
            else
            {
                float tempNumbers = numbers / 1000.0f;
                switchStr = Localization.Get("{0}K").FormatString(Math.Round(tempNumbers, 1));
            }
        }
        else
        {
            switchStr = numbers.ToString();
        }

        return switchStr;
    }

    /// <summary>
    /// 金币数量格式化
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    public static string FormartGoldNum(this ulong num)
    {
        if (num < 0)
        {
            return "0";
        }

        string numstr = num.ToString();

        // Below 100000 the digits are shown unchanged. From 100000 up to but not including
        // 1000000000 the number is shown in ten-thousands or thousands, and above that in
        // hundred-millions or millions, chosen by the language file.
        if (num < 100000 && num >= 0)
        {
            numstr = num.ToString();
        }
        else if (num < 1000000000 && num >= 100000)
        {
            if (FrameWork.Define.LAUGUAGEFILE == "Language_zh")
            {
                // 250000 becomes 25 in ten-thousands, shown with one decimal by the F1 format, or
                // 250 with the K suffix in other languages.
                numstr = Localization.Get("{0:F1}万").FormatString(Math.Round(((float)num) / 10000, 1));
            }
            else
            {
                numstr = Localization.Get("{0}K").FormatString(Math.Round(((float)num) / 1000, 1));
            }
        }
        else if (num >= 1000000000)
        {
            if (FrameWork.Define.LAUGUAGEFILE == "Language_zh")
            {
                float tempnum = num / 100000000.0f;
                numstr = Localization.Get("{0:F1}亿").FormatString(Math.Round(tempnum, 1));
            }
            else
            {

                float tempnum = num / 1000000.0f;
                numstr = Localization.Get("{0}M").FormatString(Math.Round(tempnum, 1));
            }
        }

        return numstr;
    }

    public static string FormartGoldNum(int num)
    {
        var numstr = num.ToString();

        // Negative values match none of the ranges and keep their plain ToString text.
        if (num < 100000 && num >= 0)
        {
            numstr = num.ToString();
        }
        else if (num < 1000000000 && num >= 100000)
        {
            if (FrameWork.Define.LAUGUAGEFILE == "Language_zh")
            {
                numstr = Localization.Get("{0:F1}万").FormatString(Math.Round(((float)num) / 10000, 1));
            }
            else
            {
                numstr = Localization.Get("{0}K").FormatString(Math.Round(((float)num) / 1000, 1));
            }
        }
        else if (num >= 1000000000)
        {
            if (FrameWork.Define.LAUGUAGEFILE == "Language_zh")
            {
                float num1 = num / 100000000.0f;
                numstr = Localization.Get("{0:F1}亿").FormatString(Math.Round(num1, 1));
            }
            else
            {
                float num2 = num / 1000000.0f;
                numstr = Localization.Get("{0}M").FormatString(Math.Round(num2, 1));
            }
        }

        return numstr;
    }

    /// <summary>
    /// Resize Texture 根据传入参数 对长宽做最大化拉伸并保持长宽比 
    /// </summary>
    /// <param name="s">UITexture</param>
    /// <param name="target_w">最大限制宽</param>
    /// <param name="target_h">最大限制比</param>
    public static void ResizeTexture(this UITexture s, int target_w, int target_h)
    {
        // Forces Simple type and native pixel size first, so the scaling below starts from the
        // texture's real dimensions.
        if (s.type != UIBasicSprite.Type.Simple)
        {
            s.type = UIBasicSprite.Type.Simple;
        }
        s.MakePixelPerfect();
        float w = s.width;
        float h = s.height;
        float ratio = 0.0f;

        // Fits inside target_w by target_h and keeps aspect: native 200x100 into 100x100 has ratio
        // 2 > 1, so it scales by 0.5 to 100x50; native 100x200 scales by target_h / h to 50x100.
        if (w / h > (float)target_w / target_h)
        {
            ratio = (float)target_w / w;
        }
        else
        {
            ratio = (float)target_h / h;
        }
        // Casting truncates, so the result can be one pixel smaller than the exact scaled size.
        s.width = (int)(w * ratio);
        s.height = (int)(h * ratio);
    }


    /// <summary>
    /// 数字的动态变化
    /// </summary>
    /// <param name="label"></param>
    /// <param name="num"></param>
    public static void NumAnim(ref UILabel label, ulong num, Action action)
    {
        UINumAnim cNum = null;

        // Reuses an existing UINumAnim on the label so repeated calls restart one animator and
        // don't stack several of them.
        if (label.GetComponent<UINumAnim>())
        {
            cNum = label.GetComponent<UINumAnim>();

        }
        else
        {
            cNum = label.gameObject.AddComponent<UINumAnim>();
        }

        cNum.Init(label, num, action);
    }

    /// <summary>
    /// UISprite 根据传入参数 对长宽做最大化拉伸并保持长宽比 
    /// </summary>
    /// <param name="s">UISprite</param>
    /// <param name="target_w">最大限制宽</param>
    /// <param name="target_h">最大限制比</param>
    public static void ResizeSprit(this UISprite s, int target_w, int target_h)
    {
        if (s.type != UIBasicSprite.Type.Simple)
        {
            s.type = UIBasicSprite.Type.Simple;
        }
        s.MakePixelPerfect();
        float w = s.width;
        float h = s.height;
        float ratio = 0.0f;

        // Same fit-inside scaling as ResizeTexture, applied to the sprite's native size.
        if (w / h > (float)target_w / target_h)
        {
            ratio = target_w / w;
        }
        else
        {
            ratio = target_h / h;
        }
        s.width = (int)(w * ratio);
        s.height = (int)(h * ratio);
        // A UITexture on the same object is resized to the same bounds as well.
        if (s.GetComponent<UITexture>())
        {
            s.GetComponent<UITexture>().ResizeTexture(target_w, target_h);
        }
    }

    public static void SetIcon(this UITexture sprite, string path, string netpath, int targetRound = -1)
    {
        // An empty path loads from netpath through a UISpriteFromNet component, which is added if
        // it is missing; otherwise the texture is loaded from Resources.
        if (string.IsNullOrEmpty(path))
        {
            sprite.transform.TryGetComponents<UISpriteFromNet>().Init(netpath, targetRound);
        }
        else
        {
            sprite.mainTexture = Resources.Load<Texture2D>(path);
        }
    }

    public static void SetIcon(this Renderer sprite, string path, string netpath)
    {
        // Here netpath decides the branch: an empty netpath loads path from Resources, otherwise
        // TexutreFromNet loads netpath.
        if (string.IsNullOrEmpty(netpath))
        {
            sprite.material.mainTexture = Resources.Load<Texture2D>(path);
        }
        else
        {
            sprite.transform.TryGetComponents<TexutreFromNet>().Init(netpath);
        } 
    }

    public static void SetIcon(this UISprite sprite, Item it, int targetRound = -1)
    {
        sprite.SetIcon(it.ItemTemplateId, it.Num, targetRound);
    }

    public static void SetIcon(this UISprite sprite, int id, int num, int targetRound = -1)
    {
        // Unknown item ids log an error and leave the sprite as it was.
        if (!TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic.CheckID(id))
        {
            Debuger.LogError("itemID=" + id);
            return;
        }

        string icon = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[id].Icon;
        // Ids 1001 and 2001 pick one of several icon names by amount. A count of 1 uses the single
        // icon; other counts are compared as a fraction of 5000000 or 5000.
        if (id == 1001)
        {
            if (num == 1)
            {
                icon = "JinBi";
            }
            else
            {
                // For example 200000 gives 0.04, which is below 0.05, so "JinBi2"; 1000000 gives
                // 0.2, so "JinBi4"; 4000000 or more reaches 0.8 and uses "JinBi6".
                float per = (float)num / 5000000;
                if (per < 0.05f)
                {
                    icon = "JinBi2";
                }
                else if (per < 0.24f)
                {
                    icon = "JinBi4";
                }
                else if (per < 0.8f)
                {
                    icon = "JinBi5";
                }
                else
                {
                    icon = "JinBi6";
                }
            }
        }
        else if (id == 2001)
        {
            if (num == 1)
            {
                icon = "ZuanShi";
            }
            else
            {
                float per = (float)num / 5000;
                if (per < 0.05f)
                {
                    icon = "ZuanShi2";
                }
                else if (per < 0.24f)
                {
                    icon = "ZuanShi3";
                }
                else if (per < 0.8f)
                {
                    icon = "ZuanShi5";
                }
                else
                {
                    icon = "ZuanShi6";
                }
            }
        }

        // The atlas is used only when it exists and contains the chosen name; otherwise the item's
        // NetIcon is loaded through UISpriteFromNet.
        if (sprite.atlas != null && sprite.atlas.GetSprite(icon) != null)
        {
            sprite.spriteName = icon;
            sprite.enabled = true;

            if (targetRound > 0)
            {
                sprite.ResizeSprit(targetRound, targetRound);
            }

            if (sprite.GetComponent<UITexture>())
            {
                // Disables any UITexture on the same object when the atlas sprite is used.
                sprite.GetComponent<UITexture>().enabled = false;
            }
        }
        else
        {
            sprite.transform.TryGetComponents<UISpriteFromNet>().Init(TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[id].NetIcon, targetRound);
        }

    }

    /// <summary>
    /// 做本地化语言
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static string GetLabelById(int id)
    {
        // Returns a fixed display string for each of the nine listed ids and an empty string for
        // any other id.
        switch (id)
        {
            case 1001:
                return "金币";

            case 2001:
                return "钻石";

            case 3001:
                return "渔卡";

            case 1201:
                return "疲劳值";

            case 1101:
                return "门票";

            case 4014:
                return "全屏炸弹";

            case 5001:
                return "冠军奖杯";

            case 5002:
                return "竞技勋章";
            case 2003:
                return "大师分";
            default:
                return string.Empty;

        }
    }

    /// <summary>
    /// 尝试获取或添加Component
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="tf"></param>
    /// <returns></returns>
    public static T TryGetComponents<T>(this Transform tf) where T : Component
    {
        // Adds the component only when none exists, so repeated calls return the same instance
        // rather than stacking copies.
        if (!tf.GetComponent<T>())
        {
            tf.gameObject.AddComponent<T>();
        }

        return tf.GetComponent<T>();
    }

    /// <summary>
    /// 获取GameObject包含Component的子节点集合
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="tf"></param>
    /// <param name="gcd"></param>
    /// <returns></returns>
    public static List<T> GetAllComponents<T>(this Transform tf, GetComponentDele<T> gcd = null) where T : Component
    {
        List<T> ret = new List<T>();
        // Fills one shared list through the private recursive overload, so results come in
        // depth-first order with each parent before its children.
        GetAllComponents<T>(tf, ref ret, gcd);

        return ret;
    }

    private static void GetAllComponents<T>(this Transform tf, ref List<T> ret, GetComponentDele<T> gcd = null) where T : Component
    {
        // With no predicate every match is added and the search keeps going into children. With a
        // predicate, an accepted node is added and its subtree is skipped, while a rejected node
        // is not added and its children are still searched.
        if (tf.GetComponent<T>())
        {
            // target will hold all components
            if (gcd == null)
            {
                ret.Add(tf.GetComponent<T>());
            }
            else if (gcd(tf.GetComponent<T>())) // check logic outer
            {
                ret.Add(tf.GetComponent<T>());
                return;
            }
        }

        if (tf.childCount > 0)
        {
            // capture all children if any children has the given component
            for (int i = 0; i < tf.childCount; i++)
            {
                GetAllComponents(tf.GetChild(i), ref ret, gcd);
            }
        }
    }

    /// <summary>
    /// 根据路径检查是否在层级图上
    /// </summary>
    /// <param name="tf"></param>
    /// <returns></returns>
    public static bool CheckInHierarchy(Transform tf)
    {
        // A null Transform gives false instead of throwing; otherwise the result is whether the
        // object is active in the scene hierarchy.
        return tf != null && tf.gameObject.activeInHierarchy ? true : false;
    }

    /// <summary>
    /// 组件激活扩展
    /// </summary>
    /// <param name="target"></param>
    /// <param name="indicator"></param>
    public static void StateController(string indicator, params Transform[] target)
    {
        // indicator must have one character per Transform and at least one Transform. Every
        // character is validated before any object changes, so bad input leaves all objects as
        // they were.
        if (target.Length < 1 || target.Length != indicator.Length)
        {
            Debuger.LogError("两序列的元素个数必须相等");
            return;
        }

        foreach (char c in indicator)
        {
            if (c != '0' && c != '1')
            {
                Debuger.LogError("控制位向量格式错误");
                return;
            }
        }

        for (int i = 0; i < target.Length; ++i)
        {
            // "101" with three Transforms activates the first and third and deactivates the
            // second.
            target[i].gameObject.SetActive(indicator[i] == '1' ? true : false);
        }
    }

    /// <summary>
    /// 把数值转化为字符串表示形式
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    public static string NumberNormalize(long num)
    {
        float numValue = num;

        string numstr = numValue.ToString();

        // The thousands scale applies above 10000 and is replaced by the millions scale above
        // 100000000. The "n1" format uses the current culture, so 12345 gives 1.2 with the
        // ten-thousands unit for Chinese and 12.3K otherwise.
        if (num > 10000)
        {
            if (FrameWork.Define.LAUGUAGEFILE == "Language_zh")
            {
                numValue = num / 10000.0f;
                numstr = string.Format("{0:n1}", numValue) + "万";
            }
            else
            {
                numValue = num / 1000.0f;
                numstr = string.Format("{0:n1}", numValue) + "K";
            }
        }

        if (num > 100000000)
        {
            if (FrameWork.Define.LAUGUAGEFILE == "Language_zh")
            {
                numValue = num / 100000000.0f;
                numstr = string.Format("{0:n1}", numValue) + "亿";
            }
            else
            {
                numValue = num / 1000000.0f;
                numstr = string.Format("{0:n1}", numValue) + "M";
            }
        }

        return numstr;
    }

    /// <summary>
    /// 把数字替换为文字大写形式
    /// </summary>
    /// <returns></returns>
    public static string NumToChina(int num)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        string ChinaNums = "零一二三四五六七八九";
        // Loops once per character of the decimal text. Each digit character is boxed, parsed back
        // to its value and used as an index into ChinaNums, so 305 uses indices 3, 0 and 5.
        num.ToString().Length.ForEach((i) =>
        {
            sb.Append(ChinaNums[Utils.TryParseInt(num.ToString()[i])]);
        });
        return sb.ToString();
    }
    /// <summary>  
    /// 计算两个日期间隔秒数，正值时间前大与时间后，负值时间前小于时间后  
    /// </summary>  
    /// <param name="dateBegin">开始时间</param>  
    /// <param name="dateEnd">结束时间</param>  
    /// <returns>间隔秒数</returns>  
    public static int DataDiff(DateTime dateBegin, DateTime dateEnd)
    {
        TimeSpan t1 = new TimeSpan(dateBegin.Ticks);
        TimeSpan t2 = new TimeSpan(dateEnd.Ticks);
        // Duration drops the sign, so swapping the arguments gives the same result. Dividing
        // milliseconds by 1000 and casting truncates partial seconds: 2.9 seconds gives 2.
        TimeSpan currTime = t1.Subtract(t2).Duration();
        return (int)(currTime.TotalMilliseconds / 1000);
    }


    /// <summary>
    /// 客户端购买物品消耗的检查，提示消耗道具不足
    /// </summary>
    /// <param name="id">消耗道具id</param>
    /// <param name="number">消耗道具数目</param>
    /// <returns>消耗道具是否足够，true足够</returns>
    public static bool CheckCostItem(int id, int number)
    {
        var player = Singleton<GameMgr>.Instance().Self;
        UInt64 value = 0;
        // Id 2001 is read from player Diamond and id 1001 from player Money; any other id is
        // counted in the bag.
        switch (id)
        {
            case 2001:
                value = player.Diamond;
                break;
            case 1001:
                value = player.Money;
                break;
            default:
                value = (UInt64)Singleton<Bag>.Instance().GetItemNum(id);
                break;
        }
        if (value < (ulong)number)
        {
            ItemTemplate template = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[id];
            // Shows the item name when a template exists, or a fixed fallback phrase, then reports
            // false.
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("{0}不足", template == null ? "所需道具" : template.Name);
            return false;
        }
        return true;
    }

    public static string GetResponseMessage(int code, string pre, string success)
    {
        string key = String.Empty;
        // Code 0 uses the success key, a negative code uses pre + "F" + its absolute value and a
        // positive code uses pre + the code: with pre "ERR", -3 gives "ERRF3" and 7 gives "ERR7".
        if (code == 0)
            key = success;
        else
        {
            if (code < 0)
                key = pre + "F" + (code * -1).ToString();
            else
                key = pre + code.ToString();
        }
        return Localization.Get(key);
    }

    /// <summary>
    /// Keeps at most one component per key, all cloned from the single Transform given to the
    /// constructor.
    /// </summary>
    public class SimplePool<T> where T : Component
    {
        public Dictionary<object, T> Dic = new Dictionary<object, T>();

        private Transform instaniste;

        /// <summary>
        /// The Transform passed here is the template that Create clones on every miss.
        /// </summary>
        public SimplePool(Transform tf)
        {
            instaniste = tf;
        }

        /// <summary>
        /// 按顺序实施某一动作
        /// </summary>
        /// <param name="action"></param>
        public void ForEach(Action<T> action)
        {
            // Visits the pooled components, including inactive ones left by DestoryAll.
            Dic.ForEach((k, v) =>
            {
                action(v);
            });
        }

        public T this[object keyWords]
        {
            get
            {
                // Unknown keys give null instead of throwing.
                if (Dic.ContainsKey(keyWords))
                {
                    return Dic[keyWords];
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// 创建并配置对象池到外部节点
        /// </summary>
        /// <param name="keyWords"></param>
        /// <param name="parent"></param>
        /// <param name="localPosition"></param>
        /// <param name="gameobjectName"></param>
        /// <returns></returns>
        public T Create(object keyWords, Transform parent, Vector3 localPosition = default(Vector3), string gameobjectName = null)
        {
            // A missing key, or a stored component that compares equal to null under Unity's
            // equality (as a destroyed one does), causes a fresh clone; otherwise the existing
            // object is moved and reparented.
            if (!Dic.ContainsKey(keyWords) || Dic[keyWords] == null)
            {
                Dic[keyWords] = Utils.Clone<T>(instaniste, parent, localPosition);
            }
            else
            {
                Dic[keyWords].transform.localPosition = localPosition;
                Dic[keyWords].transform.parent = parent;
            }

            // Reused entries may have been deactivated by DestoryAll, so every Create activates
            // the object again.
            Dic[keyWords].SetActive(true);

            if (!string.IsNullOrEmpty(gameobjectName))
            {
                Dic[keyWords].gameObject.name = gameobjectName;
            }

            return Dic[keyWords];
        }

        /// <summary>
        /// 销毁某个对象池下所有节点
        /// </summary>
        public void DestoryAll()
        {
            // Only deactivates: entries stay in Dic, so a later Create with the same key reuses
            // them.
            Dic.ForEach((k, v) =>
            {
                v.SetActive(false);
            });
        }

        /// <summary>
        /// 清空节点下自身内容及其所有子节点
        /// </summary>
        public void Clear()
        {
            Dic.ForEach((k, v) =>
            {
                // Destroys every pooled object and then empties Dic, so later Create calls clone
                // again.
                GameObject.Destroy(v.gameObject);
            });

            Dic.Clear();
        }

        public int Count
        {
            get
            {
                // Counts keys, active or not.
                return Dic.Count;
            }
        }
    }
}
