using System;
/// <summary>
/// Attribute for Ngui UI Object Remember not to Remove the ui but use setactive invisible.
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
class NguiBufFieldAttribute : Attribute
{
    private int[] mIndexs;
    /// <summary>
    /// Indexes are stored as given; with no arguments, params passes an empty array rather than
    /// null.
    /// </summary>
    public NguiBufFieldAttribute(params int[] indexs)
    {
        mIndexs = indexs;
    }
    public int[] Index
    {
        get { return mIndexs; }
    }
}
