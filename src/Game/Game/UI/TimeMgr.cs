/*
 * Runs a callback once after a delay in seconds, using a coroutine started on this singleton; a
 * null callback is skipped.
 */
using UnityEngine;
using System.Collections;
using System;

public class TimeMgr : MonoSingleton<TimeMgr>
{
    public void Do(float time, Action action)
    {
        StartCoroutine(IDo(time, action));
    }

    IEnumerator IDo(float time, Action action)
    {
        yield return new WaitForSeconds(time);
        if(action!=null)
        {
            action();
        }
    }
}
