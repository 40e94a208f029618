/*
 * Drives startup loading and a few file-level asset jobs from one persistent MonoBehaviour
 * singleton. CheckVersion builds the CDN URLs and runs GetVersion, which either copies settings
 * from local define data or downloads the version JSON into FrameWork.Define, retrying on error.
 * GetVersion then hands control to the caller's callback or to an update notice. LoadResource runs
 * loader once per process: it reads sensitive-word and encrypted JSON files from the hot-fix
 * config folder one at a time and advances the loading screen as it goes. The remaining methods
 * cache images read from disk in NetPic, free unused assets and save a full-screen JPG capture.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using FrameWork;
using SimpleJson;
using UnityEngine;

public class ResourceMgr : MonoSingleton<ResourceMgr>
{
   

    public static String ResourceVersionURL;
    public static String ResourceNoticeURL;
    public static String ResourcePMDURL;

    /// <summary>
    /// Cache of textures decoded by ILoadSingleFile, keyed by the exact file path passed in; this
    /// class only adds or overwrites entries.
    /// </summary>
    public  Dictionary<String, Texture2D> NetPic = new Dictionary<string, Texture2D>();
    /// <summary>
    /// Static, so once loader finishes, every later LoadResource call in the process runs its
    /// callback immediately instead of loading again.
    /// </summary>
    static bool resourcesLoadingEnd = false;

    /// <summary>
    /// Entry count of the config source folder, set before the per-file loop; it is the divisor for
    /// the loading-bar fraction.
    /// </summary>
    private int m_totlelength = 0;
    /// <summary>
    /// Number of files that have reported progress so far in the current loader run.
    /// </summary>
    private int m_progres = 0;

    /// <summary>
    /// Consecutive failed version requests; kept on the instance so it carries across the restarted
    /// GetVersion coroutines, and reset to 0 on success.
    /// </summary>
    private int requestTime = 0;

    void Awake()
    {
        // Keeps the first instance assigned to _instance; a later component's Awake leaves it
        // untouched.
        if (_instance == null)
        {
            _instance = this;
        }
    }


    public void  ResoureceGC()
    {
        Debuger.Log("StartTOGC");
        // Unloads unreferenced Unity assets first, then forces a managed collection;
        // SceneLoadManager calls this before each scene load.
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    public void CheckVersion(Action action)
    {

       // The string keeps a literal {0} placeholder so each string.Format below inserts a
       // different config path, and it ends with Clock.TIMERequestId as the query string.
       var serverUrl = FrameWork.Define.CDN_URL_PRE + MonoSingleton<SDKManager>.Instance().GAME_CDN_URL + 
        MonoSingleton<SDKManager>.Instance().PACKAGE_VERSION_CODE + "/" + FrameWork.Define.VERSIONURL + "{0}?" + Clock.TIMERequestId;

        ResourceVersionURL = string.Format(serverUrl, "/ConfigurationFiles/version/version.txt");
        ResourceNoticeURL = string.Format(serverUrl, "/ConfigurationFiles/notice/notice.txt");
        ResourcePMDURL = string.Format(serverUrl, "/ConfigurationFiles/message/message.txt");

        NGUIDebug.Log("Start Check CDN,CDN URL:" + ResourceVersionURL);
        Debuger.Log("Start Check CDN,CDN URL:" + ResourceVersionURL);
        // The URLs must be set before GetVersion runs, because it reads ResourceVersionURL.
        StartCoroutine(GetVersion(action));

    }

    public void LoadSinglePic(string filePath, Action LoadEnd = null)
    {
        StartCoroutine(ILoadSingleFile(filePath, LoadEnd));
    }

    /// <summary>
    /// Skips the read when a non-null texture is already cached for this path or the file does not
    /// exist; LoadEnd is invoked in every case, so a caller cannot tell a cache hit from a missing
    /// file.
    /// </summary>
    IEnumerator ILoadSingleFile(string filePath, Action LoadEnd = null) {
        if (!(NetPic.ContainsKey(filePath) && NetPic[filePath] != null) && File.Exists(filePath))
        {
            // Waits one frame before the blocking file read.
            yield return null;
            using (FileStream sr = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                sr.Seek(0, SeekOrigin.Begin);


                byte[] bytes = new byte[sr.Length];
                sr.Read(bytes, 0, (int)sr.Length);

                // Created at 1x1; LoadImage replaces the size with that of the decoded image.
                Texture2D txt2d = new Texture2D(1, 1, FrameWork.Define.GetTextureFormat, false);
                txt2d.LoadImage(bytes);
                txt2d.Apply();
                Debuger.Log("Start Load Image & Img Name URL :" + filePath);
                // Overwrites any null entry previously stored for the same path.
                NetPic[filePath] = txt2d;
                sr.Flush();
                sr.Close();

            }
        }

       
        if (LoadEnd != null)
        {
            LoadEnd();
        }

    }


    /// <summary>
    ///  获取版本
    /// </summary>
    /// <returns></returns>
    IEnumerator GetVersion(Action action) {

        // Local mode reads the same settings from the CheckDefine section of DefineReader instead
        // of the CDN; REPORT_URL and EXTENDINFO are not set on this path, and the version switch
        // is given null.
        if (FrameWork.Define.ReadLocalCDN)
        {
            NGUIDebug.Log("Read Local CDN Data");
            FrameWork.Define.SEVERID = Convert.ToInt32(DefineReader.Instance()["CheckDefine", "serverId"]);
            FrameWork.Define.WEB_SERVER_URL = DefineReader.Instance()["CheckDefine", "ip"].ToString();
            FrameWork.Define.EXCHANGE_WEB = DefineReader.Instance()["CheckDefine", "exchangeweb"].ToString();
            FrameWork.Define.HOTFIX_WEB = DefineReader.Instance()["CheckDefine", "hotfixweb"].ToString();
            FrameWork.Define.RECHARGEREGISTER_WEB = DefineReader.Instance()["CheckDefine", "rechargeRegister"].ToString();
            FrameWork.Define.DOWNLOAD_URL = DefineReader.Instance()["CheckDefine", "downLoadURL"].ToString();
            FrameWork.Define.VERSION = DefineReader.Instance()["Define", "Version"].ToString();
            VersionSwitch.Instance().SetVersionSwitch(null);

            if (action != null)
            {
                action();
            }


            yield break;
        }

        WWW www = new WWW(ResourceVersionURL);
        yield return www;
        if (www.error != null)
        {
            NGUIDebug.Log("@ERROR : tryTimes:" + requestTime +  "  error:" + www.error);
            // Post-increment: the check sees 0 on the first failure, so the popup appears on the
            // sixth consecutive failure, after five retries and six requests in all.
            if (requestTime++ >= 5)//retry 5 times
            {
                PopObj pop = new PopObj();
                pop.Type = PopType.Button1PopView;
                pop.TextKey = "TEXT_CHECK_VERSION_FAIL";
                pop.CallBack = (o)=>{
                    // Confirming the popup quits the application except in Cptest builds, and
                    // action is not called on this path.
                    if (Define.VERSION_TYPE != VersionType.Cptest)
                    {
                        Application.Quit();
                    }
                };
                UIPopsMgr.Instance().CreatePop(pop);
                yield break;
            }
            else
            {
                // Retries by starting a fresh coroutine a frame later and ending this one;
                // requestTime carries the attempt count across.
                yield return new WaitForEndOfFrame();
                StartCoroutine(GetVersion(action));
                yield break;
            }
        }
        requestTime = 0;//resets the counter when success

        // The response must be a JSON object; each missing key falls back to the default given to
        // its Utils getter, for example serverId becomes -1.
        var cdnData = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(www.text);

        NGUIDebug.Log("cdnData:" + cdnData);
        Debuger.Log("cdnData:" + cdnData);
        FrameWork.Define.SEVERID = Utils.GetInt(cdnData, "serverId", -1);
        FrameWork.Define.WEB_SERVER_URL = Utils.GetString(cdnData, "ip", string.Empty);
        FrameWork.Define.EXCHANGE_WEB = Utils.GetString(cdnData, "exchangeweb", string.Empty);
        FrameWork.Define.HOTFIX_WEB = Utils.GetString(cdnData, "hotfixweb", string.Empty);
        FrameWork.Define.RECHARGEREGISTER_WEB = Utils.GetString(cdnData, "rechargeRegister", string.Empty);
        FrameWork.Define.REPORT_URL = Utils.GetString(cdnData, "reportURL", "http://stats.studio.example:18888/statistics/operation");

        FrameWork.Define.EXTENDINFO = Utils.GetString(cdnData, "extendinfo", string.Empty);

        VersionSwitch.Instance().SetVersionSwitch(Utils.GetJson(cdnData, "versionSwitch"));

        // hotFix.type decides the next step: missing (-1) or 0 goes straight to the callback,
        // while any other value opens the version notice board with type 2 passed as its boolean
        // flag, and the callback is handed to the board instead of being called here.
        var updateJson = Utils.GetJson(cdnData, "hotFix");
        var versionType = Utils.GetInt(updateJson, "type", -1);
        var promotContent = Utils.GetString(updateJson, "content", string.Empty);
        FrameWork.Define.DOWNLOAD_URL = Utils.GetString(updateJson, "downloadURL", "http://www.studio.example");
        if (versionType != -1 && versionType != 0)
        {
            MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UINOTICEVERSIONBOARD).GetComponent<UINoticeVersionBoardView>().InitView(promotContent, versionType == 2, FrameWork.Define.DOWNLOAD_URL, action);
            yield break;
        }

        if (action != null)
        {
            action();
        }
        
        yield break;

   
    }


    /// <summary>
    /// Runs the callback at once if loading has already completed; otherwise starts loader, which
    /// calls it when done.
    /// </summary>
    public void LoadResource(Action action)
    {
        if (resourcesLoadingEnd)
        {
            if (action != null)
            {
                action();
            }
        }
        else
        {
            StartCoroutine(loader(action));
        }


    }

    public IEnumerator loader(Action action) {
        FrameWork.TimeDebug.Log("加载本地资源，时间：{0}");
        // Opens the loading screen that LoadSingleFile advances.
        UILoadScene go = MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.LOADSCENE).GetComponent<UILoadScene>();

        string JsonPath = HotFix.GetDataPath(FIX_TYPE.config) + "source";
        if (Directory.Exists(JsonPath)) {


            // Directories and files are counted alike, but only existing files advance progress.
            m_totlelength = Directory.GetFileSystemEntries(JsonPath).Length;
            m_progres = 0;
            

            foreach (string filePath in Directory.GetFileSystemEntries(JsonPath)) {
                // Each file finishes before the next starts, because the nested coroutine is
                // yielded.
                yield return StartCoroutine(LoadSingleFile(filePath, go));

            }
            
        }
        yield return new WaitForEndOfFrame();//Json读取完成后再下来
        resourcesLoadingEnd = true;
        // Schedules UnloadUnusedAssets five seconds later without waiting for it.
        ClearCache();
		MonoSingleton<PlayerHandleGet>.Instance().UpLoad(EN_PLAYER_HANDLE_TYPE.PackageInfo, "资源加载成功");

        if (action != null)
        {
            action();
        }
    }

    IEnumerator  LoadSingleFile(string filePath, UILoadScene go) {
        //LoadText/Json
        if (File.Exists(filePath))
        {
            // Only paths containing SensitiveWord or TYDBYEN are opened; any other file is skipped
            // but still counted toward progress.
            if (filePath.Contains("SensitiveWord") || filePath.Contains("TYDBYEN"))
            {
                yield return null;
               using (StreamReader sr = new StreamReader(filePath)) {

                   // A path containing both names is handled as a sensitive-word file, and a
                   // TYDBYEN path that also contains channelConfig is left unread.
                   if (filePath.Contains("SensitiveWord"))
                   {
                       SensitiveWordMgr.Instance().LoadWordFile(sr.ReadToEnd());
                   }
                   else if (filePath.Contains("channelConfig"))
                   {
                       //渠道ID是特殊读取
                   }
                   else if (Path.GetFileNameWithoutExtension(filePath).Contains("TYDBYEN"))
                   {
                       try{
                           // Registers the text under the file name with TYDBYEN removed, after
                           // passing it through Decrypto; for example fooTYDBYEN.json is stored
                           // under key foo. A failure is logged and loading continues with the
                           // next file.
                           JsonMgr.Instance().AddJson(Path.GetFileNameWithoutExtension(filePath).Replace("TYDBYEN", string.Empty),
                               SecurityUtils.Instance().Decrypto(sr.ReadToEnd()));
                       }catch(Exception e){
                           Debuger.LogError(filePath + " " + e);
                       }
                   }
                   
               }
            }
              



            // Progress maps into the first quarter of the bar: with 4 files the values passed are
            // 0, 0.0625, 0.125 and 0.1875. The total is at least 1 here because this runs only
            // inside the loop.
            go.SetPress(0.25f * m_progres++ / m_totlelength, null);
        }
    }

    public void ClearCache()
    {
        StartCoroutine(_ClearCache());
    }

    IEnumerator _ClearCache(){
        yield return new WaitForSeconds(5);
        Resources.UnloadUnusedAssets();
    }



    public void GetScreen()
    {
        StartCoroutine(IEGetCurScreen());
    }
    IEnumerator IEGetCurScreen()
    {
        // Covers the whole screen from the origin; the multipliers leave width and height
        // unchanged.
        Rect rect = new Rect(Screen.width * 0f, Screen.height * 0f, Screen.width * 5 / 5f, Screen.height * 5 / 5f);

        Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        yield return new WaitForEndOfFrame();//解决webp格式导致崩溃问题
        screenShot.ReadPixels(rect, 0, 0);  //读取屏幕图像在自己建立的Texture2D里 
        screenShot.Apply();

        byte[] bytes = screenShot.EncodeToJPG();
        // Each capture gets a distinct name from Clock.TIMERequestId and goes in the screenshot
        // data folder, which is created below if it is missing.
        string filename = HotFix.GetDataPath(FIX_TYPE.screenshot) + "Screenshot" + Clock.TIMERequestId + ".jpg";
        if (!Directory.Exists(HotFix.GetDataPath(FIX_TYPE.screenshot)))
        {
            Directory.CreateDirectory(HotFix.GetDataPath(FIX_TYPE.screenshot));
        }
        // A write failure is only logged; the log line and popup after it still run.
        try
        {
            File.WriteAllBytes(filename, bytes);
        }
        catch (Exception ex)
        {
            Debuger.Log("ex==" + ex);
        }
        Debuger.Log(string.Format("截屏了一张图片: {0}", filename));
        UIPopsMgr.Instance().CreateNormalPop("Screen_Capture",new string[]{});

    }
}
