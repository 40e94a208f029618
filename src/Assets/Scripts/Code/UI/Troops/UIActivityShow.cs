/*
 * UIActionBase runs popups one at a time through a static queue. AddAction enqueues a callback and
 * runs the head only when no popup is showing; OnEnable sets the shared isPlaying flag, and
 * closing through OnBackEvent clears it and plays the next entry. UIActivityShow is one such
 * popup. On enable it loads each image in the hot-fix "active" data path's "source" folder,
 * cloning a page and a page dot for each image into two grids, then centers the first page. The
 * arrows, the center callback and the action button all read the centered page's name, which is
 * the image's file name.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using FrameWork;

public class UIActionBase : UIPopView
{
    /// <summary>
    /// The queue and flag are static, so every subclass shares one queue.
    /// </summary>
    public static Queue<System.Action> PopActionQueue = new Queue<System.Action>();

    public static bool isPlaying = false;
    protected override void OnEnable()
    {
        base.OnEnable();
        isPlaying = true;
    }

    protected override void OnBackEvent(object obj)
    {
        base.OnBackEvent(obj);
        isPlaying = false;
        PlayNext();
    }

    /// <summary>
    /// The head is dequeued only while nothing is playing, and the popup it opens is expected to
    /// set isPlaying again through OnEnable. Null entries are discarded and the next entry is
    /// tried.
    /// </summary>
    static void PlayNext()
    {
        if (!isPlaying)
        {
            if (PopActionQueue.Count <= 0)
            {
                return;
            }
            if (PopActionQueue.Peek() == null)
            {
                PopActionQueue.Dequeue();
                PlayNext();
            }
            else{
                PopActionQueue.Dequeue()();
            }
        }
    }
    /// <summary>
    /// A null action is not queued, but it still triggers a PlayNext attempt.
    /// </summary>
    public static void AddAction(System.Action endPopAction)
    {
        if (endPopAction != null)
        {
            PopActionQueue.Enqueue(endPopAction);
        }
        PlayNext();
    }

    /// <summary>
    /// Drops every pending popup and resets the flag, because hiding with SetActive bypasses
    /// OnBackEvent and would leave isPlaying true.
    /// </summary>
    public static void ClearAction()
    {
        PopActionQueue.Clear();
        isPlaying = false;
    }
}

public class UIActivityShow : UIActionBase
{
    UIPart self;
    Transform m_TexutreTf;
    Transform m_Point;
    UICenterOnChild m_center;
    UIGrid m_Grid;
    UIGrid m_PointGrid;
    Transform m_left;
    Transform m_right;
    UILabel m_status;

    /// <summary>
    /// The static list holds the loaded textures. Awake and OnDisable both empty it.
    /// </summary>
    public static List<Texture2D> m_PicDic = new List<Texture2D>();

	void Awake () 
    {
        m_PicDic.Clear();
        self = GetComponent<UIPart>();
        m_TexutreTf = self.Get(0);
        m_Point = self.Get(1);
        // Index 2 holds both the centering component and the grid of pages.
        m_center = self.Get<UICenterOnChild>(2);
        m_Grid = self.Get<UIGrid>(2);
        m_PointGrid = self.Get<UIGrid>(3);
        Utils.OnClick(self.Get(4),OnClickAction,EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        m_left = self.Get(5);
        m_right = self.Get(6);
        Utils.OnClick(self.Get(7), OnRealClose, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        m_status = self.Get<UILabel>(8);

        Utils.OnClick(m_left, OnLeft, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_right, OnRight, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        m_center.onCenter = OnCenter;
	}

    protected override void OnEnable()
    {
        base.OnEnable();
        StartCoroutine(ReadTexture());
    }

    void OnRealClose(GameObject go)
    {
        // Returns without closing when the object is inactive.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        OnBackEvent(null);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        m_PicDic.Clear();
    }

    void OnLeft(GameObject go)
    {
        // Steps to the previous page and stops at the first. This relies on centeredObject being
        // set, which ReadTexture does after loading.
        int index = m_Grid.GetIndex(m_center.centeredObject.transform) - 1;
        if (index < 0)
        {
            return;
        }
        m_center.CenterOn(m_Grid.GetChild(index));
    }

    void OnRight(GameObject go)
    {
        int index = m_Grid.GetIndex(m_center.centeredObject.transform) + 1;
        if (index >= m_Grid.GetChildList().Count)
        {
            return;
        }
        m_center.CenterOn(m_Grid.GetChild(index));
    }

    void OnCenter(GameObject centeredObject)
    {
        int index = m_Grid.GetIndex(centeredObject.transform);
        m_left.gameObject.SetActive(index != 0);
        // Hides each arrow at its end. For example, with 3 pages, index 2 hides right only.
        m_right.gameObject.SetActive(index != (m_Grid.GetChildList().Count-1));

        List<Transform> tfList = m_PointGrid.GetChildList();
        for (int i = 0; i < tfList.Count; i++)
        {
            // Dots are created in the same order as pages, so dot i is highlighted for page i.
            m_PointGrid.GetChild(i).GetComponent<UISprite>().spriteName = index == i ? "YXSM_YeMa2" : "YXSM_YeMa1";
        }

        string name = m_center.centeredObject.name;
        // The first matching substring of the file name picks the status text, so a name
        // containing two keys uses the earlier one.
        if (name.Contains("PAOTAI"))
        {
            m_status.text = "TEXT_ACTIVITYSHOW_01";
        }
        else if (name.Contains("QUANFUZHENGBA"))
        {
            m_status.text = "TEXT_ACTIVITYSHOW_02";
        }
        else if (name.Contains("JINGYINGMOSHI"))
        {
            m_status.text = "TEXT_ACTIVITYSHOW_03";
        }
        else if (name.Contains("CHONGZHI"))
        {
            m_status.text = "TEXT_ACTIVITYSHOW_04";
        }
        else
        {
            m_status.text = "TEXT_ACTIVITYSHOW_05";
        }
    }

    void OnClickAction(GameObject go)
    {
        // Hiding first runs OnDisable, which empties m_PicDic. Then ClearAction drops queued
        // popups, because this action leaves the lobby flow.
        gameObject.SetActive(false);
        // 清空队列
        UIActionBase.ClearAction();

        string name = m_center.centeredObject.name;
        if (name.Contains("PAOTAI"))
        {
            Utils.Notify(UIGameMsgType.UINotify_Equipment_View);
        }
        else if (name.Contains("QUANFUZHENGBA"))
        {
            MonoSingleton<NetMgr>.Instance().RequestEnterRoom(GameType.Prize_Room);
        }
        else if (name.Contains("JINGYINGMOSHI"))
        {
            MonoSingleton<NetMgr>.Instance().RequestEnterRoom(GameType.Boss_room);
        }
        else if (name.Contains("CHONGZHI"))
        {
            Utils.Notify(UIGameMsgType.UINotify_Open_RechargeView,FrameWork.CHARGE_TYPE.Gold);
        }
        else
        {
            MonoSingleton<TalkingDataCommonApi>.Instance().PlayerClickButtonEvents("大厅之【活动】");
            Utils.Notify(UIGameMsgType.UINotify_OPen_Avtivity_View,true);
        }
    }

    /// <summary>
    /// Images are loaded one after another, each waiting for the previous one. A missing or empty
    /// folder closes the popup at once.
    /// </summary>
    private IEnumerator ReadTexture()
    {
        string url = HotFix.GetDataPath(FIX_TYPE.active) + "source";
        if (Directory.Exists(url))
        {
            string[] PicFiles = Directory.GetFiles(url);
            NGUIDebug.Log(url);
            if (PicFiles.Length > 0)
            {
                for (int i = 0; i < PicFiles.Length; i++)
                {
                    yield return StartCoroutine(CreateModelFile(PicFiles[i]));
                }
                if (PicFiles.Length > 0)
                {
                    m_center.CenterOn(m_Grid.GetChild(0));
                }
                // The resource cache is cleared after every image has been loaded.
                MonoSingleton<ResourceMgr>.Instance().ClearCache();
            }
            else
            {
                OnRealClose(null);
            }
        }   
        else
        {
            OnRealClose(null);
        }
    }

    IEnumerator CreateModelFile(string path)
    {
        string url = null;
        url = "file://" + path;
        NGUIDebug.Log(url);
        WWW www = new WWW(url);
        yield return www;
        // A failed load is only logged, so that file gets no page and no dot.
        if (www.error != null)
        {
            NGUIDebug.Log(www.error);
        }
        else
        {
            // The 4x4 texture is only a starting object; LoadImageIntoTexture replaces its size
            // and contents with the loaded image.
            Texture2D txt2d = new Texture2D(4, 4, TextureFormat.ETC_RGB4, false);
            www.LoadImageIntoTexture(txt2d);
            Transform tf = Instantiate(m_TexutreTf) as Transform;
            UITexture ut = tf.GetComponent<UITexture>();
            ut.mainTexture = txt2d;
            tf.parent = m_Grid.transform;
            tf.localScale = Vector3.one;
            // The file name without its extension becomes the page name that OnCenter and
            // OnClickAction match against.
            tf.name = Path.GetFileNameWithoutExtension(url);
            Utils.ResizeTexture(ut, 960, 540);

            Transform pointTf = Instantiate(m_Point) as Transform;
            pointTf.parent = m_PointGrid.transform;
            pointTf.localScale = Vector3.one;
            // Both grids are repositioned after every add, so the layout is right even if a later
            // load fails.
            m_Grid.Reposition();
            m_PointGrid.Reposition();

            m_PicDic.Add(txt2d);
        }
    }
}
