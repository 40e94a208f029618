/*
 * Moves work between threads. CallInBackground runs an action on the thread pool and logs any
 * exception it throws. CallInForeground queues an action with its JsonObject under a lock, and
 * Update runs the queue on the main thread in the next frame.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using FrameWork;
using SimpleJson;

/// <summary>
/// 线程调度：CallInBackground 在后台线程执行，CallInForeground 交回主线程（帧循环）执行
/// </summary>
public class Loom : MonoSingleton<Loom>
{
    private static List<KeyValuePair<Action<JsonObject>, JsonObject>> m_foreground = new List<KeyValuePair<Action<JsonObject>, JsonObject>>();

    public static void CallInBackground(Action action)
    {
        ThreadPool.QueueUserWorkItem((o) =>
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debuger.LogError("Loom background " + e);
            }
        });
    }

    public static void CallInForeground(Action<JsonObject> action, JsonObject data = null)
    {
        lock (m_foreground)
        {
            m_foreground.Add(new KeyValuePair<Action<JsonObject>, JsonObject>(action, data));
        }
    }

    void Update()
    {
        List<KeyValuePair<Action<JsonObject>, JsonObject>> actions;
        lock (m_foreground)
        {
            if (m_foreground.Count == 0)
            {
                return;
            }
            // Copies and clears the queue inside the lock, then runs the actions outside it. Other
            // threads are not held while actions run, and actions queued meanwhile wait for the
            // next frame.
            actions = new List<KeyValuePair<Action<JsonObject>, JsonObject>>(m_foreground);
            m_foreground.Clear();
        }
        foreach (var item in actions)
        {
            item.Key(item.Value);
        }
    }
}
