/*
 * Holds the download URL and the check, list and data paths that HotFix returns for one FIX_TYPE.
 */
using UnityEngine;
public struct HotFixData
{
    public string CheckURL;
    public string CheckPath;
    public string ListPath;
    public string DataPath;

    /// <summary>
    /// All four fields come from HotFix lookups on the same type.
    /// </summary>
    public HotFixData(FIX_TYPE type)
    {
        CheckURL = HotFix.GetDownLoadURL(type);
        CheckPath = HotFix.GetCheckPath(type);
        ListPath = HotFix.GetListPath(type);
        DataPath = HotFix.GetDataPath(type);
    }
}
