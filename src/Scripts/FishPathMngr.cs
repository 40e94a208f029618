/*
 * Collects the path objects placed under a scene object named "FishPool" into one array per group
 * and hands out their PathManager components by index. Awake fills all five arrays from the
 * children of the matching child object, in hierarchy order, and registers the first instance as
 * the static one. The getters only read those arrays, so they work only after Awake has run.
 * Indices are not range-checked.
 */
using UnityEngine;
public class FishPathMngr : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake to run; any later instance fills its own arrays but is never returned
    /// by Instance().
    /// </summary>
    private static FishPathMngr _instance;
    private GameObject BossPartpath = null;
    private GameObject _FishPool=null;
    //小鱼路径
    private GameObject[] _AllFishPath;
    private GameObject[] _SmallFishPath;
    //大鱼路径
    private GameObject[] _BossFishPath;
    private GameObject[] _BossPartFishPath;
    private GameObject[] _FishKingPath;

    private int _AllPathLength;
    private int _AllBossPathLength;
    private int _AllSmallPathLength;
    private int _AllFishKingPathLength;

    /// <summary>
    /// Each counts the slots filled so far in its array; after Awake each equals that array's
    /// length.
    /// </summary>
    int numFish = 0;
    int numBossFish = 0;
    int numSmallFish = 0;
    int numBossPart = 0;
    int numFishKing = 0;

    /// <summary>
    /// Returns null until some FishPathMngr has run Awake.
    /// </summary>
    public static FishPathMngr Instance()
    {
        return _instance;
    }

    public int GetPathCount()
    {
        return _AllPathLength;
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        // GameObject.Find returns null when no active object has this name, and the next lines
        // would then throw; each FindChild below likewise needs its named child to exist.
        _FishPool = GameObject.Find("FishPool");
        //boss组合部件拼接
        BossPartpath = _FishPool.transform.FindChild("BossPartPath").gameObject;
        GameObject path = _FishPool.transform.FindChild("Path").gameObject;
        // The array is sized from childCount before the loop, so the loop fills it exactly: 12
        // children under "Path" fill slots 0 to 11 in hierarchy order.
        _AllPathLength = path.transform.childCount;
        _AllFishPath = new GameObject[_AllPathLength];
        foreach (Transform child in path.transform)
        {
             _AllFishPath[numFish++] = child.gameObject;
        }
        GameObject BossPath = _FishPool.transform.FindChild("BossFishPath").gameObject;
        _AllBossPathLength = BossPath.transform.childCount;
        _BossFishPath = new GameObject[_AllBossPathLength];
        foreach (Transform child in BossPath.transform)
        {
            _BossFishPath[numBossFish++] = child.gameObject;
        }
        GameObject SmallPath = _FishPool.transform.FindChild("SmallFishPath").gameObject;
        _AllSmallPathLength = SmallPath.transform.childCount;
        _SmallFishPath = new GameObject[_AllSmallPathLength];
        foreach (Transform child in SmallPath.transform)
        {
            _SmallFishPath[numSmallFish++] = child.gameObject;
        }
        //组合boss
        int BossPartNum = BossPartpath.transform.childCount;
        _BossPartFishPath = new GameObject[BossPartNum];
        foreach (Transform child in BossPartpath.transform)
        {
            _BossPartFishPath[numBossPart++] = child.gameObject;
        }

        GameObject FishKingPath = _FishPool.transform.FindChild("FishKingPath").gameObject;
        _AllFishKingPathLength = FishKingPath.transform.childCount;
        _FishKingPath = new GameObject[_AllFishKingPathLength];
        foreach (Transform child in FishKingPath.transform)
        {
            _FishKingPath[numFishKing++] = child.gameObject;
        }
    }
    //替换路径
    public PathManager GetFishPath(int type)
    {
        // type indexes the array directly, so a value outside 0 to GetPathCount() - 1 throws, and
        // GetComponent gives null if that child has no PathManager.
        return _AllFishPath[type].GetComponent<PathManager>();
    }
    //替换路径
    public PathManager GetSmallFishPath(int type)
    {
        return _SmallFishPath[type].GetComponent<PathManager>();
    }
    //替换路径
    public PathManager GetBossFishPath(int type)
    {
        return _BossFishPath[type].GetComponent<PathManager>();
    }
    //替换路径
    public PathManager GetBossPartPath(int type)
    {
        return _BossPartFishPath[type].GetComponent<PathManager>();
    }

    public PathManager GetFishKingPath(int type)
    {
        return _FishKingPath[type].GetComponent<PathManager>();
    }
}
