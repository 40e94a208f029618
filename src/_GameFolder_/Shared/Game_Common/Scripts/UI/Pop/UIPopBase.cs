/*
 * Base for pops that take turns. Callers enqueue an Action that builds a pop, and PlayNext runs
 * the oldest action only while the static isPlaying flag is false. A pop closing through OnClose
 * hides itself, clears the flag and, after an optional delay, pulls the next action. The queue and
 * the flag are static, so every pop of this kind shares one line.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 弹框母类.
/// </summary>
public class UIPopBase : UIPopView
{
    public static Queue<Action> PopActionQueue = new Queue<Action>();
    public static bool isPlaying = false;
    /// <summary>
    /// 加入讯息弹框的队列
    /// </summary>
    /// <param name="endPopAction">执行的函数</param>
    public static void AddAction(Action endPopAction)
    {
        if (endPopAction != null)
        {
            PopActionQueue.Enqueue(endPopAction);
        }
        PlayNext();
    }

    public static void ClearAction()
    {
        PopActionQueue.Clear();
        isPlaying = false;
    }

    /// <summary>
    /// 执行讯息弹框队列的函数
    /// </summary>
    static void PlayNext()
    {
        if (!isPlaying)
        {
            if (PopActionQueue.Count <= 0)
            {
                ClearAction();
                return;
            }
            // Null entries are dropped and the next entry is tried, so a null does not stall the
            // queue.
            if (PopActionQueue.Peek() == null)
            {
                PopActionQueue.Dequeue();
                PlayNext();
            }
            else
            {
                PopActionQueue.Dequeue()();
            }
        }
    }

    /// <summary>
    /// 关闭时设置状态  并闯进下一个弹框.
    /// </summary>
    protected void OnClose(float deylayTime = 0)
    {
        gameObject.SetActive(false);
        isPlaying = false;

        // A nonzero delay defers the next pop through TimeMgr; zero starts it in the same call.
        if (deylayTime != 0)
        {
            MonoSingleton<TimeMgr>.Instance().Do(deylayTime, () =>
            {
                PlayNext();
            });
        }
        else
        {
            PlayNext();
        }
    }

    protected override void OnBackEvent(object obj)
    {
        // The back key closes through OnClose rather than just hiding, so the queue keeps moving.
        OnClose();
    }
}
