/// <summary>
/// 月卡类型
/// </summary>
public class MonthCardType
{
    /// <summary>
    /// 无
    /// </summary>
    public const int NONE = 0;

    /// <summary>
    /// 周卡
    /// </summary>
    public const int WEEK = 1;

    /// <summary>
    /// 月卡
    /// </summary>
    public const int MONTH = 2;

    /// <summary>
    /// 年卡
    /// </summary>
    public const int YEAR = 3;

    /// <summary>
    /// Indexed by the constants above, so NONE maps to "none" and YEAR to the last entry.
    /// </summary>
    public static string[] types = new string[] { "none", "50000", "50001", "50002" };
}
