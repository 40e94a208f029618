/// <summary>
/// 新手礼包物品属性
/// </summary>
public class RookiePackageItem
{
    private int m_id;
    private int m_num;
    private int m_price;

    /// <summary>
    /// Leaves id, number and price at 0 until the setters assign them.
    /// </summary>
    public RookiePackageItem()
    {

    }

    /// <summary>
    /// Stores all three values at once with no range checks, so negative counts or prices are kept
    /// as given.
    /// </summary>
    public RookiePackageItem(int id, int num, int price)
    {
        m_id = id;
        m_num = num;
        m_price = price;
    }

    /// <summary>
    /// 物品ID
    /// </summary>
    public int Id
    {
        get { return m_id; }
        set { m_id = value; }
    }


    /// <summary>
    /// 物品数量
    /// </summary>
    public int Num
    {
        get { return m_num; }
        set { m_num = value; }
    }


    /// <summary>
    /// 物品价格
    /// </summary>
    public int Price
    {
        get { return m_price; }
        set { m_price = value; }
    }
}
