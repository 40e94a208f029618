/*
 * Downloads resource updates for each FIX_TYPE into the persistent data folder, and also holds an
 * Escape-key back handler and a frame-rate governor. CreateHotFix spawns one HotFix object per
 * type. That object fetches a remote check descriptor and compares it with the stored one. If they
 * differ, it fetches the file list, sums the bytes that differ from the local list, and starts one
 * download coroutine per changed file. All requests share one retry budget, and DownLoadFail ends
 * the run when it runs out. On success the caller's callback runs before the queued RealFinish
 * closures persist the new check and list files.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;
using System.Collections.Generic;
using SimpleJson;
using FrameWork;
/// <summary>
/// Each instance handles one run for one FIX_TYPE and destroys its own GameObject when the run
/// ends. The static dictionaries are shared by all runs in the process.
/// </summary>
public class HotFix : MonoBehaviour {

    /// <summary>
    /// The caller's callback, run once through DoFinishDeleg: on success, when nothing needs
    /// updating, or on a failure that does not force a quit.
    /// </summary>
    private Action FinishDeleg;
    /// <summary>
    /// Closures queued by DownCheck and DownList that write the new check and list files.
    /// CheckHotFixOver runs them once, in the order they were added, and only on success.
    /// </summary>
    private Action RealFinish;
    private HotFixFileNameCheck HotFixFileNameCheck;
    /// <summary>
    /// Each failed request clears this and each successful file download sets it again, so
    /// CheckHotFixOver sees the outcome of the latest request.
    /// </summary>
    private bool m_fixSuccess;
    private UILoadScene m_loadScene;
    private bool m_hasLoadSecen;
    private bool m_clearOld;
    /// <summary>
    /// When set, a failure shows a popup whose button quits the application instead of calling the
    /// finish callback.
    /// </summary>
    private bool m_mustVic;

    /// <summary>
    /// Both byte counts come from the sizes declared in the list, not from received data; curLength
    /// grows per finished file.
    /// </summary>
    private UInt64 totalLength;
    private UInt64 curLength;

    /// <summary>
    /// One retry budget shared by the check, list and every file request. Each error subtracts one,
    /// and the next attempt at zero goes to DownLoadFail, so with tryTime 1 the first error already
    /// ends the run.
    /// </summary>
    private int m_mainTryTimes;

    private FIX_TYPE curType;
    private HotFixData m_hotFixData;
    private string m_localCheckFile;

    private static NotifyCallBack asl;

    /// <summary>
    /// Per type: true once a check found nothing to update or an update wrote its files; false
    /// while a run is in progress or after a failure.
    /// </summary>
    private static Dictionary<FIX_TYPE, bool> checkFixOver = new Dictionary<FIX_TYPE, bool>();
    /// <summary>
    /// Per type: set when a run starts and never cleared here, so each type runs at most once per
    /// process.
    /// </summary>
    private static Dictionary<FIX_TYPE, bool> alreadyCheckThisTime = new Dictionary<FIX_TYPE, bool>();
    /// <summary>
    /// Progress label format taking downloaded and total megabytes; GetDownLoadURL swaps it
    /// according to the language.
    /// </summary>
    private static string downLoadLoadStr = "资源加载中 {0:F}M/{1:F}M";

    /// <summary>
    /// If hot fixing is switched off, no server is set, or this type was already started, the
    /// finish callback runs at once and no object is created. Otherwise the type is marked before
    /// the run starts, so a second call during the run is skipped too.
    /// </summary>
    public static void CreateHotFix( string objectName, FIX_TYPE type, bool clearOld = false, bool loadScene = false, bool mustVic = false, int tryTime = 1, HotFixFileNameCheck hotfixFileNameCheck = null, Action finishDeleg = null, string localCheckFile = null )
    {
        if ( Define.CloseHotFix || string.IsNullOrEmpty(Define.HOTFIX_WEB) || CheckIsDownThisTime(type) )
        {
            if ( finishDeleg != null )
                finishDeleg();
            if ( Define.VERSION_TYPE == VersionType.Debug || Define.VERSION_TYPE == VersionType.Alpha )
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("End HotFix Right Now");
            return;
        }
        alreadyCheckThisTime[type] = true;
        GameObject hotfix = new GameObject(objectName);
        var fixhot = hotfix.AddComponent<HotFix>();
        fixhot.CheckAndDownLoad(type, clearOld, loadScene, mustVic, tryTime, hotfixFileNameCheck, finishDeleg, localCheckFile);
        GameObject.DontDestroyOnLoad(hotfix);
    }

    public static string DownLoadPath
    {
        get
        {
            return Application.persistentDataPath;
        }
    }

    /// <summary>
    /// For a type T on a build whose language file is not Language_zh, this gives
    /// persistentDataPath/xjT/checkDate. QA, test and Language_zh builds drop the xj prefix.
    /// </summary>
    public static string GetCheckPath( FIX_TYPE type )
    {
        if ( MonoSingleton<SDKManager>.Instance().IsQA || MonoSingleton<SDKManager>.Instance().IsTest )
        {
            return DownLoadPath + "/" + type.ToString() + "/checkDate";
        }
        string baseChannelName = Define.LAUGUAGEFILE == "Language_zh" ? string.Empty : "xj";
        return DownLoadPath + "/" + baseChannelName + type.ToString() + "/checkDate";
    }

    /// <summary>
    /// Same layout as GetCheckPath, so the list file sits beside the check file.
    /// </summary>
    public static string GetListPath( FIX_TYPE type )
    {
        if ( MonoSingleton<SDKManager>.Instance().IsQA || MonoSingleton<SDKManager>.Instance().IsTest )
        {
            return DownLoadPath + "/" + type.ToString() + "/listDate";
        }
        string baseChannelName = Define.LAUGUAGEFILE == "Language_zh" ? string.Empty : "xj";
        return DownLoadPath + "/" + baseChannelName + type.ToString() + "/listDate";
    }

    /// <summary>
    /// Root folder for downloaded files. It ends with a slash because list paths are appended to it
    /// directly.
    /// </summary>
    public static string GetDataPath( FIX_TYPE type )
    {
        if ( MonoSingleton<SDKManager>.Instance().IsQA || MonoSingleton<SDKManager>.Instance().IsTest )
        {
            return DownLoadPath + "/" + type.ToString() + "/Data/";
        }
        string baseChannelName = Define.LAUGUAGEFILE == "Language_zh" ? string.Empty : "xj";
        return DownLoadPath + "/" + baseChannelName + type.ToString() + "/Data/";
    }

    public static string GetDownLoadURL( FIX_TYPE type )
    {
        // Side effect: resets the progress label format to match the build's language, independent
        // of the URL being built.
        downLoadLoadStr = Define.LAUGUAGEFILE == "Language_zh" ? "资源加载中 {0:F}M/{1:F}M" : "download {0:F}M/{1:F}M";

        // QA and test builds put the type, platform and a branch number (0 for Language_zh, 1
        // otherwise) into the path. Other builds use the prefixed type and branch 0. In both cases
        // Clock.TIMERequestId fills the query string.
        if ( MonoSingleton<SDKManager>.Instance().IsQA || MonoSingleton<SDKManager>.Instance().IsTest )
        {
            string url = "{0}/update/{1}/{2}/{3}/V2.0.19/null?{4}";
            int type_Branch = Define.LAUGUAGEFILE == "Language_zh" ? 0 : 1;
            string platform = "android";
            return string.Format(url, Define.HOTFIX_WEB, type.ToString(), platform, type_Branch, Clock.TIMERequestId);
        }
        string baseChannelName = Define.LAUGUAGEFILE == "Language_zh" ? string.Empty : "xj";
        return Define.HOTFIX_WEB + "/update/" + baseChannelName + type.ToString() + "/android/0/V2.0.19/null?" + Clock.TIMERequestId;
    }

    public static bool CheckIsDown( FIX_TYPE type )
    {
        // A type that was never started reads as not done.
        if ( !checkFixOver.ContainsKey(type) )
            return false;
        return checkFixOver[type];
    }

    //只允许Check一次
    private static bool CheckIsDownThisTime( FIX_TYPE type )
    {
        if ( !alreadyCheckThisTime.ContainsKey(type) )
            return false;
        return alreadyCheckThisTime[type];
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
    //更新数据
    void CheckAndDownLoad( FIX_TYPE type, bool clearOld = false, bool loadScene = false, bool mustVic = false, int tryTime = 1, HotFixFileNameCheck hotfixFileNameCheck = null, Action finishDeleg = null, string localcheckfile = null)
    {
        // Starts out as success; requests clear it on error.
        m_fixSuccess = true;
        m_mainTryTimes = tryTime;
        m_hasLoadSecen = loadScene;
        m_clearOld = clearOld;
        m_mustVic = mustVic;
        curLength = 0;
        curType = type;
        m_localCheckFile = localcheckfile;
        if ( finishDeleg != null )
            this.FinishDeleg += finishDeleg;
        if ( hotfixFileNameCheck != null )
            this.HotFixFileNameCheck = hotfixFileNameCheck;
        NGUIDebug.Log("Start Check HotFix Type is:" + type.ToString());
        m_hotFixData = new HotFixData(type);
        // Marks the type unfinished before any request is made, so CheckIsDown reads false during
        // the run.
        checkFixOver[curType] = false;
        StartCoroutine(DownCheck());
    }

    /// <summary>
    /// Ends a run: records the failure and destroys the object, which stops its coroutines. Then it
    /// either calls the finish callback or, when m_mustVic is set, shows a one-button popup keyed
    /// by s whose button quits the application except on Cptest builds.
    /// </summary>
    void DownLoadFail(string s)
    {
        if ( Define.VERSION_TYPE == VersionType.Debug || Define.VERSION_TYPE == VersionType.Alpha )
            Singleton<UIPopsMgr>.Instance().CreateNormalPop(s + " " + curType.ToString());
        m_fixSuccess = false;
        checkFixOver[curType] = false;
        DestroyImmediate(gameObject);

        if ( !m_mustVic )
        {
            DoFinishDeleg();
            return;
        }

        PopObj popObj = new PopObj();
        popObj.Type = PopType.Button1PopView;
        popObj.TextKey = s;
        popObj.CallBack = ( o ) =>
        {
            if ( Define.VERSION_TYPE != VersionType.Cptest )
            {
                Application.Quit();
            }
        };
        Singleton<UIPopsMgr>.Instance().CreatePop(popObj);
    }
    /// <summary>
    /// Fetches the remote check descriptor and compares it with the stored one. On an error it
    /// waits one second and starts a fresh DownCheck while budget remains.
    /// </summary>
    IEnumerator DownCheck()
    {
        if ( m_mainTryTimes > 0 )
        {
            WWW w = new WWW(m_hotFixData.CheckURL);
            NGUIDebug.Log("CheckListFromNetURL:" + m_hotFixData.CheckURL);
            yield return w;
            if ( w.error != null )
            {
                m_mainTryTimes--;
                m_fixSuccess = false;
                NGUIDebug.Log("@ERROR <color=red>DownCheck:" + w.error + " m_tryTimes:" + m_mainTryTimes + "</color>");
                yield return new WaitForSeconds(1);
                //下个check继续检查
                StartCoroutine(DownCheck());
            }
            else
            {
                // A missing local file reads as an empty JSON object. That parses to empty fields,
                // which never match a remote descriptor that has its timestamp and hash.
                string localCheckString = "{}";
                if ( File.Exists(m_hotFixData.CheckPath) )
                {
                    using ( StreamReader sr = new StreamReader(m_hotFixData.CheckPath) )
                    {
                        localCheckString = sr.ReadToEnd();
                        sr.Dispose();
                        sr.Close();
                    }
                }

                NGUIDebug.Log("LocalCheckData:" + localCheckString);
                NGUIDebug.Log("NetCheckData" + w.text + " CheckDataUrl:" + m_hotFixData.CheckURL);

                // When CheckCode returns false it has already started DownList. Writing the check
                // file is only queued here, so an interrupted download leaves the old check file
                // and the next launch checks again.
                if ( !CheckCode(new UpdateCheck(localCheckString), new UpdateCheck(w.text)) )
                {
                    RealFinish += () =>
                    {
                        if ( Define.VERSION_TYPE == VersionType.Debug || Define.VERSION_TYPE == VersionType.Alpha )
                            Singleton<UIPopsMgr>.Instance().CreateNormalPop("Down Load Success " + curType.ToString());

                        DirectoryInfo cfgDirectory = new DirectoryInfo(System.IO.Path.GetDirectoryName(m_hotFixData.CheckPath));
                        if ( !cfgDirectory.Exists )
                        {
                            cfgDirectory.Create();
                        }
                        using ( FileStream fs = new FileStream(m_hotFixData.CheckPath, FileMode.Create) )
                        {
                            fs.Write(w.bytes, 0, w.bytes.Length);
                            fs.Flush();
                            fs.Dispose();
                            fs.Close();
                            NGUIDebug.Log("Congratulations!HotFix Compleate,Write Local Check Path Success!");
                        }
                        // Only this closure marks an update as finished and destroys the object.
                        // It runs before the list-writing closure that DownList adds later.
                        checkFixOver[curType] = true;
                        DestroyImmediate(gameObject);
                    };
                }
                else
                {
                    // Nothing to update: the caller is notified and the type counts as done.
                    m_fixSuccess = false;
                    DoFinishDeleg();
                    checkFixOver[curType] = true;
                    DestroyImmediate(gameObject);
                }
            }
        }
        else
        {
            DownLoadFail("TEXT_HOTFIX_CHECK_VERSION_FAIL");
        }
    }

    /// <summary>
    /// Returns true when no update is needed, either because timestamp and hash match or because
    /// the remote descriptor lacks one of its three fields. Otherwise it empties the data folder
    /// when m_clearOld is set, starts DownList on the remote url, and returns false.
    /// </summary>
    bool CheckCode( UpdateCheck localCK, UpdateCheck realCk )
    {
        if ( localCK.Equals(realCk) || realCk.IsEmpty )
        {
            NGUIDebug.Log("CheckEnd:No Need To HotFix");
            return true;
        }
        else
        {
            NGUIDebug.Log("CheckEnd:Need To HotFix");

            if ( m_clearOld )
            {
                DeleteFolder(m_hotFixData.DataPath);
            }

            StartCoroutine(DownList(realCk.url));
            return false;
        }
    }

    /// <summary>
    /// Empties dir recursively but keeps dir itself. Read-only files are reset to Normal first so
    /// File.Delete can remove them, and a missing dir is a no-op.
    /// </summary>
    void DeleteFolder( string dir )
    {
        if ( Directory.Exists(dir) )
        {
            foreach ( string d in Directory.GetFileSystemEntries(dir) )
            {
                if ( File.Exists(d) )
                {
                    FileInfo fi = new FileInfo(d);
                    if ( fi.Attributes.ToString().IndexOf("ReadOnly") != -1 )
                        fi.Attributes = FileAttributes.Normal;
                    File.Delete(d);
                }
                else
                {
                    DirectoryInfo d1 = new DirectoryInfo(d);
                    // Subfolders are emptied first because Directory.Delete without the recursive
                    // flag fails on a folder that is not empty.
                    if ( d1.GetFileSystemInfos().Length != 0 )
                    {
                        DeleteFolder(d1.FullName);
                    }
                    Directory.Delete(d);
                }
            }

        }
    }

    /// <summary>
    /// Fetches the remote file list, builds the local list, sets the byte total, and then either
    /// finishes at once or starts the file downloads.
    /// </summary>
    IEnumerator DownList(string listDownLoadurl)
    {
        if ( m_mainTryTimes > 0 )
        {
            WWW w = new WWW(listDownLoadurl);
            yield return w;
            if ( w.error != null )
            {
                m_mainTryTimes--;
                m_fixSuccess = false;
                yield return new WaitForSeconds(1);
                NGUIDebug.Log("@ERROR DownList:<color=red>" + w.error + "  " + listDownLoadurl + "</color>");
                StartCoroutine(DownList(listDownLoadurl));
            }
            else
            {
                string localListPathString = "[]";
                if ( File.Exists(m_hotFixData.ListPath) )
                {
                    using ( StreamReader sr = new StreamReader(m_hotFixData.ListPath) )
                    {
                        localListPathString = sr.ReadToEnd();
                        sr.Dispose();
                        sr.Close();
                    }
                }

                // An optional list bundled in Resources names files shipped with the app. Its
                // entries are flagged local, then overlaid with the stored list, which updates
                // their fields but keeps the local flag on paths they share.
                string localConfigListPathString = "[]";
                if ( !string.IsNullOrEmpty(m_localCheckFile) )
                {
                    localConfigListPathString = Resources.Load<TextAsset>( m_localCheckFile ).text;
                }

                PathList LocalPathList;
                if ( !string.IsNullOrEmpty(localConfigListPathString) && !localConfigListPathString.Equals("[]") )
                {
                    LocalPathList = PathList.AnyasicPathList(localConfigListPathString, true);
                    LocalPathList.AddNewPathList(localListPathString);
                }
                else
                {
                    LocalPathList = PathList.AnyasicPathList(localListPathString);
                }

                PathList realPathList = PathList.AnyasicPathList(w.text);

                // With m_clearOld the folder was just emptied, so the whole remote size counts.
                // Otherwise only the entries CaculateTotalSize finds missing or changed count.
                totalLength = m_clearOld ? realPathList.totalSize : CaculateTotalSize(LocalPathList, realPathList);
                NGUIDebug.Log("Tolal Lenth To DownLoad:" + totalLength);

                // Queued after DownCheck's closure, so the list file is written only on success
                // and after the check file.
                RealFinish += () =>
                {
                    DirectoryInfo cfgDirectory = new DirectoryInfo(Path.GetDirectoryName(m_hotFixData.ListPath));
                    if ( !cfgDirectory.Exists )
                    {
                        cfgDirectory.Create();
                    }
                    using ( FileStream fs = new FileStream(m_hotFixData.ListPath, FileMode.Create) )
                    {
                        fs.Write(w.bytes, 0, w.bytes.Length);
                        fs.Flush();
                        fs.Dispose();
                        fs.Close();
                        NGUIDebug.Log("DownLoad All Files,Write Local List Path Success!");
                    }
                };

                // Nothing to fetch: the run ends here, and RealFinish still writes the new check
                // and list files.
                if ( totalLength <= 0 )
                {
                    NGUIDebug.Log("zero files need to reDownLoad");
                    m_fixSuccess = true;
                    CheckHotFixOver();
                    yield break;
                }

                if ( m_hasLoadSecen )
                {
                    m_loadScene = MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.LOADSCENE).GetComponent<UILoadScene>();
                    // Shows megabytes with two decimals by default, so a total of 5242880 bytes
                    // reads as 0.00M/5.00M.
                    m_loadScene.SetPress(0, string.Format(downLoadLoadStr, 0, totalLength / (Mathf.Pow(1024, 2))));
                }
                StartCoroutine(DownLoad(LocalPathList, realPathList));
            }
        }
        else
        {
            DownLoadFail("TEXT_HOTFIX_CHECK_LIST_FAIL");
        }
    }

    /// <summary>
    /// Sums the declared sizes of remote entries that must be fetched. An entry is skipped when the
    /// local list has the same path with equal size and hash and the entry is bundled or its file
    /// exists, or when HotFixFileNameCheck rejects its name. Example: remote a (100, h1) and b (50,
    /// h2) against local a (100, h1) with a's file present gives 50.
    /// </summary>
    UInt64 CaculateTotalSize( PathList LocalPathList, PathList realPathList )
    {
        UInt64 retVal = 0;
        foreach ( var pair in realPathList.pathDic )
        {
            FileInfo fi = new FileInfo(m_hotFixData.DataPath + pair.Key);
            if ( LocalPathList.pathDic.ContainsKey(pair.Key) && pair.Value.Equals(LocalPathList.pathDic[pair.Key]) )
            {
                if ( LocalPathList.pathDic[pair.Key].local || fi.Exists )
                    continue;
            }
            if ( HotFixFileNameCheck != null && HotFixFileNameCheck(pair.Key) )
                continue;
            retVal += pair.Value.size;
        }
        return retVal;
    }

    /// <summary>
    /// Uses the same skip rules as CaculateTotalSize and starts one concurrent DownLoadSingle per
    /// remaining file without waiting for any of them.
    /// </summary>
    IEnumerator DownLoad( PathList LocalPathList, PathList realPathList )
    {
        int index = 0;
        foreach ( var pair in realPathList.pathDic )
        {
            FileInfo fi = new FileInfo(m_hotFixData.DataPath + pair.Key);
            if ( LocalPathList.pathDic.ContainsKey(pair.Key) && pair.Value.Equals(LocalPathList.pathDic[pair.Key]) )
            {
                if ( LocalPathList.pathDic[pair.Key].local || fi.Exists )
                {
                    NGUIDebug.Log("Already Exist:" + m_hotFixData.DataPath + pair.Key);
                    continue;
                }
            }
            if ( HotFixFileNameCheck != null && HotFixFileNameCheck(pair.Key) )
            {
                NGUIDebug.Log("Wrong File:" + m_hotFixData.DataPath + pair.Key);
                continue;
            }

            ++index;
            // Yields one frame after every tenth started download, spreading request creation over
            // several frames.
            if ( index % 10 == 0 )
                yield return null;
            StartCoroutine(DownLoadSingle(pair.Value.url, pair.Key, pair.Value.size));
        }
    }

    void DoFinishDeleg()
    {
        // The delegate is cleared after the call, so the caller is notified only once even if a
        // run ends through more than one path.
        if ( FinishDeleg != null )
        {
            FinishDeleg();
            FinishDeleg = null;
        }
    }

    void DoRealFinishDeleg()
    {
        if ( RealFinish != null )
        {
            RealFinish();
            RealFinish = null;
        }
    }

    /// <summary>
    /// Called when the total is reached or nothing needs fetching. On success the caller's callback
    /// runs before the queued file writes.
    /// </summary>
    void CheckHotFixOver()
    {
        if ( m_fixSuccess )
        {
            DoFinishDeleg();
            DoRealFinishDeleg();
        }
        else
        {
            DownLoadFail("TEXT_HOTFIX_DOWNLODA_FAIL");
        }
    }
    /// <summary>
    /// Fetches one file and writes it under DataPath, creating subfolders as needed. On an error it
    /// retries the same file after one second while budget remains.
    /// </summary>
    IEnumerator DownLoadSingle( string url, string filePath, UInt64 size )
    {
        if ( m_mainTryTimes > 0 )
        {
            WWW w = new WWW(url);
            yield return w;
            if ( w.error != null )
            {
                m_mainTryTimes--;
                m_fixSuccess = false;
                yield return new WaitForSeconds(1);
                NGUIDebug.Log("@ERROR:<color=red>" + w.url + "\n" + w.error + "\n" + m_hotFixData.DataPath + Path.GetDirectoryName(filePath) + "</color>");
                StartCoroutine(DownLoadSingle(url, filePath, size));
            }
            else
            {
                NGUIDebug.Log("Start DownLoad:" + m_hotFixData.DataPath + filePath);

                DirectoryInfo di = new DirectoryInfo(m_hotFixData.DataPath + Path.GetDirectoryName(filePath));
                if ( !di.Exists )
                {
                    di.Create();
                }

                FileStream fs = new FileStream(m_hotFixData.DataPath + filePath, FileMode.Create);
                fs.Write(w.bytes, 0, w.bytes.Length);
                fs.Flush();
                fs.Dispose();
                fs.Close();
                // Progress advances by the declared size, which matches how totalLength was
                // summed. Example: files of 30 and 20 in a total of 50 give 0.6 after the first
                // file and end the run after the second.
                curLength += size;
                m_fixSuccess = true;
                if ( m_hasLoadSecen )
                {
                    m_loadScene.SetPress((float)curLength / (float)totalLength, string.Format(downLoadLoadStr, curLength / (Mathf.Pow(1024, 2)), totalLength / (Mathf.Pow(1024, 2))));
                }
                if ( curLength >= totalLength )
                {
                    CheckHotFixOver();
                }
            }
        }
        else
        {
            DownLoadFail("TEXT_HOTFIX_DOWNLODA_FAIL");
        }
    }
}


/// <summary>
/// A check descriptor, remote or stored, parsed from JSON into timestamp, url and hash strings.
/// </summary>
public class UpdateCheck : IEquatable<UpdateCheck>
{
    public string timestamp = string.Empty;
    public string url = string.Empty;
    public string hash = string.Empty;
    public UpdateCheck( string str )
    {
        try
        {
            var item = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(str);
            timestamp = Utils.GetString(item, "timestamp", string.Empty);
            url = Utils.GetString(item, "url", string.Empty);
            hash = Utils.GetString(item, "hash", string.Empty);
        }
        catch
        {
            timestamp = string.Empty;
            url = string.Empty;
            hash = string.Empty;
        }
    }

    public bool IsEmpty
    {
        get
        {
            // True if any field is missing; CheckCode treats an empty remote descriptor as meaning
            // no update.
            return string.IsNullOrEmpty(timestamp) || string.IsNullOrEmpty(url) || string.IsNullOrEmpty(hash);
        }
    }
    #region IEquatable<UpdateCheck> Members

    public bool Equals( UpdateCheck other )
    {
        // Compares only timestamp and hash, so a changed url alone does not trigger an update.
        return timestamp == other.timestamp && hash == other.hash;
    }

    #endregion
}
/// <summary>
/// One file-list entry; local marks entries that came from the list bundled in Resources.
/// </summary>
public class PathSingleList : IEquatable<PathSingleList>
{
    public string path = string.Empty;
    public string hash = string.Empty;
    public string url = string.Empty;
    public string timestamp = string.Empty;
    public UInt64 size;
    public bool local;

    #region IEquatable<PathSingleList> Members

    public bool Equals( PathSingleList other )
    {
        // Equal when size and hash match; path, url and timestamp are ignored.
        return size == other.size && hash == other.hash;
    }

    #endregion
}
/// <summary>
/// File list keyed by path, with totalSize holding the running sum of entry sizes.
/// </summary>
public class PathList
{
    public UInt64 totalSize;
    public Dictionary<string, PathSingleList> pathDic = new Dictionary<string, PathSingleList>();
    /// <summary>
    /// Parses a JSON array of entry objects, serializing each element again and parsing it as an
    /// object. Missing fields fall back to empty strings and size 0, and every entry gets the
    /// islocal flag.
    /// </summary>
    public static PathList AnyasicPathList( string str, bool islocal = false )
    {
        PathList retVal = new PathList();
        var pathArr = SimpleJson.SimpleJson.DeserializeObject<JsonArray>(str);

        foreach ( var o in pathArr )
        {
            var itemObj = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(o.ToString());
            string path = Utils.GetString(itemObj, "path", string.Empty);
            retVal.pathDic[path] = new PathSingleList()
            {
                path = path,
                hash = Utils.GetString(itemObj, "hash", string.Empty),
                url = Utils.GetString(itemObj, "url", string.Empty),
                timestamp = Utils.GetString(itemObj, "timestamp", string.Empty),
                size = Utils.GetULong(itemObj, "size", 0),
                local = islocal
            };

            retVal.totalSize += Utils.GetULong(itemObj, "size", 0);
        }
        return retVal;
    }

    /// <summary>
    /// Overlays another list. An existing path is updated in place and keeps its local flag, with
    /// its old size swapped for the new one in totalSize; a new path is added with local false.
    /// Example: when a grows from 100 to 120, the total rises by 20.
    /// </summary>
    public PathList AddNewPathList( string str )
    {
        var pathArr = SimpleJson.SimpleJson.DeserializeObject<JsonArray>(str);

        foreach ( var o in pathArr )
        {
            var itemObj = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(o.ToString());
            string path = Utils.GetString(itemObj, "path", string.Empty);
            if ( pathDic.ContainsKey(path) )
            {
                totalSize -= pathDic[path].size;

                pathDic[path].path = path;
                pathDic[path].hash = Utils.GetString(itemObj, "hash", string.Empty);
                pathDic[path].url = Utils.GetString(itemObj, "url", string.Empty);
                pathDic[path].timestamp = Utils.GetString(itemObj, "timestamp", string.Empty);
                pathDic[path].size = Utils.GetULong(itemObj, "size", 0);
            }
            else
            {
                pathDic[path] = new PathSingleList()
                {
                    path = path,
                    hash = Utils.GetString(itemObj, "hash", string.Empty),
                    url = Utils.GetString(itemObj, "url", string.Empty),
                    timestamp = Utils.GetString(itemObj, "timestamp", string.Empty),
                    size = Utils.GetULong(itemObj, "size", 0)
                };

            }
            totalSize += Utils.GetULong(itemObj, "size", 0);
        }
        return this;
    }
}
/// <summary>
/// Pairs a UI transform with the callback that Escape should run while that UI is active.
/// </summary>
public class BackStackObject
{
    public Transform m_obj;
    public Action<object> m_backEvent;
    public BackStackObject( Transform obj, Action<object> bevent )
    {
        m_obj = obj;
        m_backEvent = bevent;
    }
}
/// <summary>
/// Routes the Escape key. Registered open UIs close first; otherwise the current scene decides
/// between exiting, logging out and leaving the room.
/// </summary>
public class BackEventMgr : MonoSingleton<BackEventMgr> {

    public bool StopBack=false;

    void Update()
    {
        // Cptest builds ignore Escape entirely.
        if ( Define.VERSION_TYPE == VersionType.Cptest )
            return;

        if ( Input.GetKeyDown(KeyCode.Escape))
        {
            if ( StopBack )
                return;
            // While any of these loading, waiting or popup UIs is showing, Escape does nothing: it
            // neither pops the stack nor opens a quit prompt.
            if ( MonoSingleton<UIMgr>.Instance().IsShow(EN_UI_TYPE.LOADINGWAIT) || MonoSingleton<UIMgr>.Instance().IsShow(EN_UI_TYPE.UISKIP) || MonoSingleton<UIMgr>.Instance().IsShow(EN_UI_TYPE.LOADSCENE) ||  MonoSingleton<UIMgr>.Instance().IsShow(EN_UI_TYPE.LILIANCHANGMAXGOLD) ||  MonoSingleton<UIMgr>.Instance().IsShow(EN_UI_TYPE.TWOBUTTONPOPVIEW) || MonoSingleton<UIMgr>.Instance().IsShow(EN_UI_TYPE.ONEBUTTONPOP) || MonoSingleton<UIMgr>.Instance().IsShow(EN_UI_TYPE.UIBIGMESSAGEBOX) || MonoSingleton<UIMgr>.Instance().IsShow(EN_UI_TYPE.RANKINGLIST) || MonoSingleton<UIMgr>.Instance().IsShow(EN_UI_TYPE.RECONNECTINGTIP) || MonoSingleton<UIMgr>.Instance().IsShow(EN_UI_TYPE.UIWAITING) || MonoSingleton<UIMgr>.Instance().IsShow(EN_UI_TYPE.UIMARY))
                return;
            // Scenes not listed here ignore Escape.
            switch ( Singleton<GameMgr>.Instance().CurScene )
            {
                // On the login scene the stack is not consulted; Escape exits the game directly.
                case EN_SCENE_TYPE.LOGIN:
                    Singleton<GameMgr>.Instance().ExitGame();
                    break;
                case EN_SCENE_TYPE.HALL:
                    if ( PopStack() )
                    {
                        return;
                    }
                    Singleton<GameMgr>.Instance().InstantiateLogOutGameUI();
                    break;
                case EN_SCENE_TYPE.FISHING:
                case EN_SCENE_TYPE.MAJOR:
                case EN_SCENE_TYPE.POP:
                    if ( PopStack() )
                    {
                        return;
                    }
                    Singleton<GameMgr>.Instance().InstantiateQuitRoomUI();
                    break;
            }
        }
    }


    private Stack<BackStackObject> m_backEventStack = new Stack<BackStackObject>();

    /// <summary>
    /// 加入到Back栈里面
    /// </summary>
    public void PushStack( Transform obj, Action<object> bEvent )
    {
        // Entries with a null transform or callback are never pushed.
        if ( obj == null || bEvent == null )
            return;
        m_backEventStack.Push(new BackStackObject(obj, bEvent));
    }

    //切换场景时，清空之前的界面
    public void ClearStack()
    {
        m_backEventStack.Clear();
    }

    /// <summary>
    /// 出栈并且执行Back事件
    /// </summary>
    /// <returns> 如果栈中没有没有元素</returns>
    private bool PopStack()
    {
        // Pops until it finds an entry whose transform still exists and is active in the
        // hierarchy, runs that entry's callback with null and returns true. Stale entries are
        // dropped along the way, and an empty stack returns false.
        if ( m_backEventStack.Count == 0 )
            return false;
        var backObj = m_backEventStack.Pop();
        if ( backObj.m_obj != null && backObj.m_backEvent != null && backObj.m_obj.gameObject.activeInHierarchy )
        {
            backObj.m_backEvent(null);
            return true;
        }
        else
        {
            return PopStack();
        }

    }
}



namespace DevelopTool
{
    /// <summary>
    /// FPS 控制器
    /// </summary>
    public class FPSControllor : MonoSingleton<FPSControllor>
    {

        /// <summary>
        /// The counter is drawn only in Debug and Alpha builds.
        /// </summary>
        bool showFPS = false;
        /// <summary>
        /// Upper cap for the target frame rate and also its starting value.
        /// </summary>
        public static int FPS = 35;
        float lastInterval;
        int frames = 0;
        float fps;
        /// <summary>
        /// Seconds of real time between measurements.
        /// </summary>
        float updateInterval = 1.5f;
        float lastFPS;
        void Start()
        {
            showFPS = Define.VERSION_TYPE == VersionType.Debug || Define.VERSION_TYPE == VersionType.Alpha;
            bb.normal.background = null;
            bb.fontSize = Screen.height / 30;
            bb.alignment = TextAnchor.LowerRight;
            lastInterval = Time.realtimeSinceStartup;
            frames = 0;
            // The smoothed value starts at the cap, so the target drops only after measured rates
            // fall.
            lastFPS = Application.targetFrameRate = FPS;
        }

        void FPSChange( int changing )
        {
            // Assigns only when the value changes.
            if ( Application.targetFrameRate != changing )
            {
                Application.targetFrameRate = changing;
            }
        }

        GUIStyle bb = new GUIStyle();
        void OnGUI()
        {
            if ( showFPS )
            {
                // Above 24 is green, above 10 is yellow, and anything lower is red.
                if ( fps > 24 )
                {
                    bb.normal.textColor = Color.green;
                }
                else if ( fps > 10 )
                {
                    bb.normal.textColor = Color.yellow;
                }
                else
                {
                    bb.normal.textColor = Color.red;
                }
                GUILayout.Label(string.Format("FPS:{0:F3}", fps), bb, GUILayout.Width(Screen.width));
            }
        }
        /// <summary>
        /// Counts frames, and every 1.5 real seconds turns the count into an average fps and sets
        /// the target frame rate from a smoothed value.
        /// </summary>
        void Update()
        {
            frames++;
            float timeNow = Time.realtimeSinceStartup;
            if ( timeNow > lastInterval + updateInterval )
            {
                fps = (float)frames / (timeNow - lastInterval);
                frames = 0;
                lastInterval = timeNow;
                // Weights history 15 to 1, adds a bias of 4/16 frame, and clamps to 0..FPS.
                // Example: lastFPS 35 and a measured 20 give (525 + 20 + 4) / 16 = 34.31, so the
                // target becomes 34. A measured rate equal to the smoothed one raises it by 0.25
                // per interval, letting the target climb back toward the cap.
                lastFPS = Mathf.Clamp((lastFPS * 15 + fps + 4) / 16, 0, FPS);
                FPSChange((int)lastFPS);
            }
        }
    }
}
