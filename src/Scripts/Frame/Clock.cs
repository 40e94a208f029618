/*
 * Keeps at most one countdown per EN_CLOCK_TYPE in a static dictionary and drives them all from
 * one hidden ClockRunner object that survives scene loads. CreateClock replaces any clock of the
 * same type and creates the runner on first use. Each frame the runner hands Time.deltaTime to
 * every clock, which turns whole elapsed seconds into ticks. A tick lowers leftSecond, calls
 * onSecond and sends UINotify_Fresh_Time; at zero it removes the clock, then calls onOver.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using FrameWork;
using UnityEngine;

/// <summary>
/// 倒计时的种类，每种同时只有一个
/// </summary>
public enum EN_CLOCK_TYPE
{
    ONLINE,
    ROOKIE,
    MISSION,
    BULLETSKILL,
    BOSSROOM,
    GRANDPRXIX,
    FISHKINGNEXT,
    FISHKINGCURRENT,
    INVITEROOM,
    MaintainTime,
    BULLETIN,
    AUTHEN,
    PAUSECLOCK,
    GETPHONECODE01,
    GETPHONECODE02,
    GETPHONECODE03,
    GETPHONECODE04,
}

/// <summary>
/// 倒计时：每秒 leftSecond 减一，回调 onSecond 并通知 UINotify_Fresh_Time，到 0 时停止并回调 onOver
/// </summary>
public class Clock
{
    public static class clockType
    {
        public const EN_CLOCK_TYPE GrandPrixRestTime = EN_CLOCK_TYPE.GRANDPRXIX;
    }

    /// <summary>
    /// Type-to-clock table; a clock leaves it only through StopClock, which also marks the clock
    /// stopped.
    /// </summary>
    private static Dictionary<EN_CLOCK_TYPE, Clock> m_clocks = new Dictionary<EN_CLOCK_TYPE, Clock>();
    private static ClockRunner m_runner;

    public EN_CLOCK_TYPE Key;
    public int leftSecond;
    public string extra;

    private Action<Clock> m_onSecond;
    private Action<Clock> m_onOver;
    private Timer m_timer;
    /// <summary>
    /// The fraction of a second carried between frames; it is below 1 after each Update.
    /// </summary>
    private float m_passTime;
    private bool m_stop;

    /// <summary>
    /// 当前时间（毫秒），请求用
    /// </summary>
    public static long TIMERequest
    {
        get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }
    }

    public static string TIMERequestId
    {
        get { return TIMERequest.ToString(); }
    }

    /// <summary>
    /// 当前时间（秒）
    /// </summary>
    public static long GetCurrenSeconds
    {
        get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
    }

    /// <summary>
    /// 创建倒计时，同种的旧倒计时被替换；elapsed 不为空时另起系统计时器每秒回调（切后台时帧循环不跑）
    /// </summary>
    public static void CreateClock(EN_CLOCK_TYPE key, int second, Action<Clock> onSecond = null, Action<Clock> onOver = null, ElapsedEventHandler elapsed = null)
    {
        // Stops and removes the old clock of this type first, so its timer is disposed and it
        // never ticks again.
        StopClock(key);

        Clock clock = new Clock();
        clock.Key = key;
        clock.leftSecond = second;
        clock.m_onSecond = onSecond;
        clock.m_onOver = onOver;
        if (elapsed != null)
        {
            // The optional timer fires every 1000 ms on a thread-pool thread, not the main thread,
            // and repeats until Stop disposes it.
            clock.m_timer = new Timer(1000);
            clock.m_timer.Elapsed += elapsed;
            clock.m_timer.AutoReset = true;
            clock.m_timer.Start();
        }
        m_clocks[key] = clock;

        if (m_runner == null)
        {
            GameObject go = new GameObject("Clock");
            UnityEngine.Object.DontDestroyOnLoad(go);
            m_runner = go.AddComponent<ClockRunner>();
        }
    }

    public static Clock GetClock(EN_CLOCK_TYPE key)
    {
        Clock clock;
        m_clocks.TryGetValue(key, out clock);
        return clock;
    }

    public static bool CheckClock(EN_CLOCK_TYPE key)
    {
        return m_clocks.ContainsKey(key);
    }

    public static void StopClock(EN_CLOCK_TYPE key)
    {
        Clock clock;
        if (m_clocks.TryGetValue(key, out clock))
        {
            m_clocks.Remove(key);
            clock.Stop();
        }
    }

    /// <summary>
    /// 停止所有倒计时，exceptions 中的除外
    /// </summary>
    public static void StopAllClock(EN_CLOCK_TYPE[] exceptions)
    {
        // Copies the keys first because StopClock removes entries while the loop runs.
        List<EN_CLOCK_TYPE> keys = new List<EN_CLOCK_TYPE>(m_clocks.Keys);
        foreach (EN_CLOCK_TYPE key in keys)
        {
            if (exceptions == null || Array.IndexOf(exceptions, key) < 0)
            {
                StopClock(key);
            }
        }
    }

    private void Stop()
    {
        m_stop = true;
        if (m_timer != null)
        {
            m_timer.Stop();
            m_timer.Dispose();
            m_timer = null;
        }
    }

    private void Update(float deltaTime)
    {
        m_passTime += deltaTime;
        // Catches up on several seconds in one frame: a 2.5 s frame from 0 gives two ticks and
        // leaves 0.5. m_stop ends the loop once the clock has been stopped.
        while (!m_stop && m_passTime >= 1f)
        {
            m_passTime -= 1f;
            Tick();
        }
    }

    private void Tick()
    {
        leftSecond--;
        if (m_onSecond != null)
        {
            m_onSecond(this);
        }
        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Fresh_Time, this);

        // Skipped if onSecond already stopped the clock. Otherwise the clock is removed before
        // onOver runs, so onOver can start a new clock of the same type.
        if (!m_stop && leftSecond <= 0)
        {
            StopClock(Key);
            if (m_onOver != null)
            {
                m_onOver(this);
            }
        }
    }

    private class ClockRunner : MonoBehaviour
    {
        void Update()
        {
            // Iterates a copy because ticks can add or remove clocks from the dictionary.
            List<Clock> clocks = new List<Clock>(m_clocks.Values);
            foreach (Clock clock in clocks)
            {
                clock.Update(Time.deltaTime);
            }
        }
    }
}
