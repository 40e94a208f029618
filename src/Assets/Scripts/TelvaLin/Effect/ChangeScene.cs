/*
 * Runs the animated background change of the fishing scene. Awake sets up the renderers, shows the
 * first background template, subscribes to the clear and quit-room messages, and preloads each
 * template's network textures. A clear message picks a new template, puts it on the rolling Bg
 * child, and tweens this object from iniRollBgPos to endRollBgPos, with OnRoll turning the x
 * position into a texture offset. OnRollEnd then copies the template onto the sea background. If a
 * game is running, it also clears the fish and shows a formation three seconds later. Quitting the
 * room stops the tween and coroutines and resets the position and offset.
 */
using UnityEngine;
using System.Collections;
using FrameWork;

public class ChangeScene : MonoBehaviour {
    private float RollDelayTime;
	// Use this for initialization
    public GameObject bg;
    /// <summary>
    /// Only the first instance to wake is kept; later ones do not replace it.
    /// </summary>
    static ChangeScene G_ChangeBg = null;
    BGTemplate SceneIndex;
    ParticleSystem paopao0;
    ParticleSystem paopao1;

    public Vector3 iniRollBgPos = new Vector3(1, 0, 0);     //滚动背景的起始位置  
    public Vector3 endRollBgPos = Vector3.zero;               //滚动背景的结束位置
    public float rollBgTime = 2;                       //滚动背景的时间 s
    public float RollBgOffset = 0.2f;                   //滚动背景的偏移量
    MeshRenderer _SeaBg;
    MeshRenderer _childBg;
    MeshRenderer _shadownBg;
    float lengthPercent = 15.8f;//背景长度 

    public static ChangeScene GetSingleton()
    {
        return G_ChangeBg;
    }
    void Awake () {

        if (null == G_ChangeBg)
            G_ChangeBg = this;

        bg = GameObject.Find("BGs");
        _childBg = transform.FindChild("Bg").GetComponent<MeshRenderer>();
        _SeaBg = GameObject.Find("BGs").GetComponent<MeshRenderer>();
        _shadownBg = _SeaBg.transform.FindChild("Quad").GetComponent<MeshRenderer>();

        paopao0 = transform.FindChild("paopao0").GetComponent<ParticleSystem>();
		paopao1 = transform.FindChild("paopao1").GetComponent<ParticleSystem>();
        
        // The bubbles at 643 draw above the rolling background at 642, while the sea background at
        // -1 sits behind both.
        paopao0.transform.GetComponent<Renderer>().sortingOrder = 643;
        paopao1.transform.GetComponent<Renderer>().sortingOrder = 643;

        SetSeaWave(false);

        _SeaBg.sortingOrder = -1;
        _childBg.sortingOrder = 642;
       
        // Template 0 stays on screen until the first change.
        BGTemplate Index = TemplateMgr<BGTemplateMgr, BGTemplate>.Dic[0];
        Utils.SetIcon(_SeaBg, Index.Path, Index.NetPath);
        Utils.SetIcon(_shadownBg, Index.LightPath, Index.LightNetPath);
        _SeaBg.material.renderQueue = 2001;

        GameMgr.Instance().Register(UIGameMsgType.UINotify_Clear_To_Client, this, OnChangeBG);
        GameMgr.Instance().Register(UIGameMsgType.UINotify_Player_Quit_Room, this, ReturnChangeBg);


        //加载所有模版内容
        foreach (BGTemplate info in TemplateMgr<BGTemplateMgr, BGTemplate>.Dic.GetTotalDic)
        {
            // Empty paths are skipped, so only templates with network textures are fetched.
            if (!string.IsNullOrEmpty(info.NetPath))
            {
                string url = HotFix.GetDataPath(FIX_TYPE.texture) + info.NetPath;
                MonoSingleton<ResourceMgr>.Instance().LoadSinglePic(url);
            }


            if (!string.IsNullOrEmpty(info.LightNetPath))
            {
                string url = HotFix.GetDataPath(FIX_TYPE.texture) + info.LightNetPath;
                MonoSingleton<ResourceMgr>.Instance().LoadSinglePic(url);
            }
        }
    }

    //播放水波效果
    void SetSeaWave(bool isPlay)
    {
        paopao0.gameObject.SetActive(isPlay);
        paopao1.gameObject.SetActive(isPlay);

        if(isPlay)
        {
            paopao0.Stop();
            paopao1.Stop();

            paopao0.Play();
            paopao1.Play();
        }
    }

    //退出房间停止切换背景协程
    void ReturnChangeBg(object obj)
    {
        // Stopping by name only reaches coroutines that were started with a string, as IE_RollEnd
        // is in OnRollEnd.
        iTween.Stop(gameObject, true);
        StopCoroutine("ChangeBg");
        StopCoroutine("IE_RollEnd");
        transform.position = iniRollBgPos;

        _childBg.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0, 0);
    }

    public void OnChangeBG(object obj)
    {
        if (obj == null)
            return;

        // The payload must be a boxed int template id; anything else fails the cast.
        SceneIndex = GetSceneTemplate((int)obj);
        SetSeaWave(true);
        //旋转座位
        _childBg.transform.eulerAngles = new Vector3(0, 0, GameMgr.Instance().IsRotated ? 180 : 0);

        GameMgr.Instance().Notify(UIGameMsgType.UINotify_Fish_Swim_Out, null);

        Utils.SetIcon(_childBg, SceneIndex.Path, SceneIndex.NetPath);

        transform.position = iniRollBgPos;
        iTween.MoveTo(gameObject, iTween.Hash(
            "position", endRollBgPos,
            "easetype",iTween.EaseType.linear,
            "time",rollBgTime,
            "delay", RollDelayTime,
            "onupdate", "OnRoll",
            "onupdateparams", RollBgOffset,
            "onupdatetarget", gameObject,
            "oncomplete", "OnRollEnd",
            "oncompletetarget", gameObject
            ));
    }

    //设置背景
    void OnRoll(float time)
    {
       
        float ChangePointX = transform.position.x;                          //根据当前位置计算背景偏移量
        // At x = 7.9 the offset is 7.9 / 15.8 = 0.5. Positions outside 0 to 15.8 leave the offset
        // unchanged, and the sign is flipped when the seats are rotated.
        float offsetX = (ChangePointX / lengthPercent);
        if (offsetX >= 0 && offsetX <= 1)
        {
            _childBg.material.mainTextureOffset = new Vector2(GameMgr.Instance().IsRotated ? -offsetX : offsetX, 0f);
        }
    }

    //背景切换结束
    public void OnRollEnd()
    {
        // The sea background takes the new template whether or not a game is running; only the
        // fish reset, the bubble stop and the formation depend on IsPlaying.
        ChangeCurrentScene(SceneIndex.ID);
		transform.position = iniRollBgPos;
        if (!GameMgr.Instance().IsPlaying)
            return; 
        // 清空鱼列表 
        FishPoolMngr.Instance().ClearFishList();

        SetSeaWave(false);

        // Stopping first means a repeated roll end restarts the three-second wait rather than
        // queuing a second formation.
        StopCoroutine("IE_RollEnd");
        StartCoroutine("IE_RollEnd");
    }

    IEnumerator IE_RollEnd()
    {
        yield return new WaitForSeconds(3.0f);
        FishPoolMngr.Instance().ShowFormation((FrameWork.FISH_FORMATION)MonoSingleton<NetMgr>.Instance().FishArray, FishType.Fish_Grass);
    }

    /// <summary>
    /// change the background of other scene
    /// </summary>
    /// <param name="templateId"></param>
    /// <param name="isReconnect"></param>
    public void ChangeCurrentScene(int templateId, bool isReconnect = false)
    {
        _SeaBg.transform.localEulerAngles = new Vector3(0f, 0, GameMgr.Instance().IsRotated ? 180 : 0);

        // On reconnect only the rotation is applied, and the current textures stay.
        if (!isReconnect)
        {
            SceneIndex = GetSceneTemplate(templateId);
            Utils.SetIcon(_SeaBg, SceneIndex.Path, SceneIndex.NetPath);
            Utils.SetIcon(_shadownBg, SceneIndex.LightPath, SceneIndex.LightNetPath);
            _SeaBg.material.renderQueue = 2001;
        }
    }

    private BGTemplate GetSceneTemplate(int templateId)
    {
        BGTemplate template;
        System.Random random = new System.Random();
        if (templateId > 9)
        {
            // Ids above 9 pick one of three variants at random, since Next(0,3) yields 0, 1 or 2.
            // Lower ids fold onto ids 0 to 2 with variant 0, so id 4 gives [1,0] and id 12 gives
            // [12, 0..2].
            template = TemplateMgr<BGTemplateMgr, BGTemplate>.Dic[templateId, random.Next(0,3)];
        }
        else
        {
            template = TemplateMgr<BGTemplateMgr, BGTemplate>.Dic[templateId  % 3,0];
        }

        return template;
    }
}
