/*
 * A marquee message that pairs text with a VIP level. Both comparison forms order by VipLevel
 * ascending, which is the order List.Sort applies to the queue.
 */
using System;
using System.Collections.Generic;

public class PaoMaoDengMessage : IComparer<PaoMaoDengMessage>, IComparable<PaoMaoDengMessage>
{
    public int VipLevel;
    public string MessageData;
    public PaoMaoDengMessage(int vip, string msg)
    {
        VipLevel = vip;
        MessageData = msg;
    }

    public int Compare(PaoMaoDengMessage x, PaoMaoDengMessage y)
    {
        return x.VipLevel.CompareTo(y.VipLevel);
    }

    public int CompareTo(PaoMaoDengMessage other)
    {
        return VipLevel.CompareTo(other.VipLevel);
    }
}
