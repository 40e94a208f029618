/*
 * Shows the fixed-time red packets as a fan of cells and counts down to the current round's close
 * or the next round's opening. InitView takes the packet map and starts the countdown through
 * SetTime. It then clears old cells, and CreatePackets builds one UIPacketCell per packet, kept
 * sorted by Id. RepositionPackets hands off to Rotation, which reveals and swings the cells one at
 * a time by chaining iTween completion callbacks. A System.Timers timer ticks once a second, and
 * CutTime moves each tick's work onto the main thread; OnDisable destroys the cells and stops the
 * timer.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Timers;

/// <summary>
/// 定点红包.
/// </summary>
[AddComponentMenu("Game/UIView")]
public class UILuckyPacketVIew : UIPopView {

    private Transform m_transform;
    private Transform m_packetsRoot;
    private Transform m_moveTtarget;
    private Transform m_cancel;

    /// <summary>
    /// Cell prefab; each copy must carry a UIPacketCell, since CreatePackets calls
    /// GetComponent&lt;UIPacketCell&gt;() on it without a null check.
    /// </summary>
    public Transform m_pakcetPref;

    public int m_redus = 2000;//半径

    /// <summary>
    /// Degrees between neighbouring cells in the fan, used both for the start angle and for each
    /// step in Rotation.
    /// </summary>
    public float m_angle = 2;//角度

    Dictionary<uint, LuckyPacket> m_allPackets = new Dictionary<uint, LuckyPacket>();//礼包列表
    /// <summary>
    /// Kept sorted ascending by the numeric GameObject name (the packet Id), so Rotation fans the
    /// cells out in Id order.
    /// </summary>
    List<Transform> m_packetsTrans = new List<Transform>();//按顺序放好的礼包

    /// <summary>
    /// Seconds each single-cell rotation tween takes; a fan of n cells takes about n times this to
    /// finish.
    /// </summary>
    public float time = 0.08f;

    void Awake()
    {
        // Cached child lookups; InitView, SetTime and OnDisable all use these, so Awake must run
        // before InitView.
        m_transform = transform;
        m_packetsRoot = m_transform.FindChild("Packets");
        m_nextRoundTime = m_transform.FindChild("nextRound");
        m_curRoundTime = m_transform.FindChild("currentRound");
        m_moveTtarget = m_transform.FindChild("target");
        m_cancel = m_transform.FindChild("Frame/cancel");
    }

    void Start()
    {
        Utils.OnClick(m_cancel, OnBackEvent, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    /// <summary>
    /// 初始化界面.
    /// </summary>
    /// <param name="map">Map.</param>
    public void InitView(Dictionary<uint, LuckyPacket> map)
    {
        // A null or empty map shows a normal pop with an empty string and hides the view; the
        // timer is not started in that case.
        if (map == null || map.Count <= 0)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop(string.Empty);
            this.transform.gameObject.SetActive(false); ;
            return;
        }
       
        
        // Cleared before new cells are created so the sort and Rotation see only this call's
        // packets.
        m_packetsTrans.Clear();
        m_allPackets = map;

        SetTime(); 

        //删除所有礼包
        for (int i = 0; i < m_packetsRoot.childCount; i++)
        {
            // Destroy is deferred until the end of the frame, so childCount stays fixed while this
            // loop walks the children by index.
            GameObject.DestroyObject(m_packetsRoot.GetChild(i).gameObject);
        }

        //删除所有目标容器
        for (int j = 0; j < m_moveTtarget.childCount; j++)
        { 
            GameObject.DestroyObject(m_moveTtarget.GetChild(j).gameObject);
        }

        
        foreach (LuckyPacket item in map.Values)
        {
            CreatePackets(item);
        }

        // Runs only after every cell exists, because the start angle depends on the total count.
        RepositionPackets();
    }
     
    private UnityEngine.Transform m_nextRoundTime;
    private UnityEngine.Transform m_curRoundTime;

    private UILabel m_h;
    private UILabel m_m;
    private UILabel m_s;

    Timer m_timer = new Timer(1000);
    /// <summary>
    /// Remaining milliseconds, shared between SetTime, which sets it, and CutTime, which decrements
    /// it.
    /// </summary>
    long m_millSecond;
    TimeSpan ts;

    //定时器
    void SetTime()
    {
        //显示本轮还是下轮开启
        m_curRoundTime.gameObject.SetActive(Singleton<LuckyPaketMgr>.Instance().HasPacket);
        m_nextRoundTime.gameObject.SetActive(!Singleton<LuckyPaketMgr>.Instance().HasPacket);

        // With a live packet the countdown is to NetCloseTime under "currentRound"; otherwise it
        // is to NextOpenTime under "nextRound".
        if (Singleton<LuckyPaketMgr>.Instance().HasPacket)
        {
            m_millSecond = Singleton<LuckyPaketMgr>.Instance().NetCloseTime;
            m_h = m_curRoundTime.FindChild("time").GetComponent<UILabel>();
        }
        else
        {
            m_millSecond = Singleton<LuckyPaketMgr>.Instance().NextOpenTime;
            m_h = m_nextRoundTime.FindChild("time").GetComponent<UILabel>();
        }

        // Negative values are clamped so the label shows "0 : 0 : 0" rather than negative parts.
        if (m_millSecond <= 0L)
        {
            m_millSecond = 0L;
        }

        ts = TimeSpan.FromMilliseconds(m_millSecond);
        // Example: 3,661,000 ms gives "1 : 1 : 1". Parts are not zero-padded, and only the hours
        // component of the TimeSpan is shown, without whole days.
        m_h.text = string.Format("{0} : {1} : {2}", ts.Hours, ts.Minutes, ts.Seconds);
        m_timer = new Timer(1000);
        m_timer.Elapsed += new ElapsedEventHandler(CutTime);
        m_timer.Start();
        m_timer.AutoReset = true;
    }
    /// <summary>
    /// 倒计时
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    void CutTime(object sender, ElapsedEventArgs args)
    {
        // Elapsed runs on a thread-pool thread, so the decrement and the label write are passed to
        // Loom.CallInForeground.
        Loom.CallInForeground(delegate(SimpleJson.JsonObject data)
        {
            // The final partial second is dropped and the timer stops. Example: 1,500 ms ticks to
            // 500, then to 0, and the timer stops.
            if (m_millSecond < 1000)
            {
                m_millSecond = 0;
                m_timer.Stop();
                m_timer.Close();
                m_timer.Dispose();
            }
            else
            {
                m_millSecond -= 1000;
            }

            ts = TimeSpan.FromMilliseconds(m_millSecond);
            m_h.text = string.Format("{0} : {1} : {2}", ts.Hours, ts.Minutes, ts.Seconds);
        });
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Cells and target children are removed on every hide, so InitView must run again before
        // the view shows packets.
        for (int i = 0; i < m_packetsRoot.childCount; i++)
        {
            GameObject.DestroyObject(m_packetsRoot.GetChild(i).gameObject);
        }

        //删除所有目标容器
        for (int j = 0; j < m_moveTtarget.childCount; j++)
        {
            GameObject.DestroyObject(m_moveTtarget.GetChild(j).gameObject);
        }

        m_millSecond = 0;
        //倒计时
        m_timer.Stop();
        m_timer.Close();
        m_timer.Dispose();
    }



    /// <summary>
    /// 创建礼包.
    /// </summary>
    /// <param name="packet">Packet.</param>
    private void CreatePackets(LuckyPacket packet)
    {
        GameObject go = GameObject.Instantiate(m_pakcetPref.gameObject) as GameObject;
        go.transform.parent = m_packetsRoot;
        go.transform.localPosition = UnityEngine.Vector3.zero;
        go.transform.localScale = UnityEngine.Vector3.one;

        // The name carries the packet Id because the sort below parses it back with int.Parse.
        go.name = packet.Id.ToString();
        // Target is set before InitPacket; its setter writes into the cell's Units tween, which
        // the cell's Awake looks up.
        go.GetComponent<UIPacketCell>().Target = m_moveTtarget;
        go.GetComponent<UIPacketCell>().InitPacket(packet);

        m_packetsTrans.Add(go.transform);

        // The list is re-sorted after every add, so it is ordered at any point during InitView.
        m_packetsTrans.Sort((a, b) =>
        {
            return int.Parse(a.name).CompareTo(int.Parse(b.name));
        });
    }

    /// <summary>
    /// 重新排列礼包.
    /// </summary>
    private void RepositionPackets()
    {
        // Start angle of the fan. Example with m_angle 2: 3 cells give 3*2/2 = 3; 4 cells give
        // 3*2/2 = 3.
        float a = 0;
        if (m_packetsTrans.Count % 2 == 0)
        {
            a = (m_packetsTrans.Count - 1) * m_angle;
        }
        else
        {
            a = m_packetsTrans.Count * m_angle;
        }
        

        a /= 2;

        for (int i = 0; i < m_packetsTrans.Count; i++)
        {
            // Every cell starts stacked at the start angle and hidden; Rotation reveals them in
            // order.
            m_packetsTrans[i].localEulerAngles = new Vector3(0, 0, a);
            m_packetsTrans[i].gameObject.SetActive(false);
        }

        Rotation();
    }

    /// <summary>
    /// 旋转.
    /// </summary>
    /// <param name="i">The index.</param>
    private void Rotation(int i = 0)
    {
        // An index past the last cell ends the callback chain.
        if (i < 0 || i >= m_packetsTrans.Count)
        {
            return;
        }

        m_packetsTrans[i].gameObject.SetActive(true);

        // The first cell is tweened to the angle it already has, so it only waits `time` seconds
        // before chaining to index 1.
        if (i == 0)
        {
            float z = 0;

            if (m_packetsTrans.Count % 2 == 0)
            {
                z = (m_packetsTrans.Count - 1) * m_angle;
            }
            else
            {
                z = m_packetsTrans.Count * m_angle;
            }

            z /= 2;

            // iTween calls Rotation by name on this GameObject when the tween ends, passing the
            // incremented index as its argument.
            iTween.RotateTo(m_packetsTrans[i].gameObject, iTween.Hash("z", z, "islocal",
                true, "time", time, "oncomplete",
                "Rotation", "oncompletetarget",
                this.gameObject, "oncompleteparams", ++i,
                "easetype", iTween.EaseType.linear));

        }
        else
        {
            // Later cells start from the previous cell's angle; the rest are moved there too so
            // they stay stacked behind it. The current cell then swings m_angle further. Example
            // with 3 cells and m_angle 2: 3, 1, -1.
            float z = m_packetsTrans[i - 1].localEulerAngles.z;
            for (int j = i; j < m_packetsTrans.Count; j++)
            {
                m_packetsTrans[j].localEulerAngles = new Vector3(0, 0, z);
            }

            iTween.RotateTo(m_packetsTrans[i].gameObject, iTween.Hash("z", z - m_angle, "islocal",
                        true, "time", time, "oncomplete",
                        "Rotation", "oncompletetarget",
                        this.gameObject, "oncompleteparams", i >= m_packetsTrans.Count ? -1 : ++i,
                        "easetype", iTween.EaseType.linear));
        }
    }
}
