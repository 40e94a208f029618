/*
 * Runs a chase light over 24 child tiles found in Awake: each step turns off the lit tile and
 * lights the next, then it stops on the target and fires the callbacks. m_curIndex keeps the lit
 * tile between runs, so the next chase starts where the last one stopped.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 玛丽世界外圈的 24 个格子（Tile_0 ~ Tile_23）：跑灯，最后停在指定格子
/// </summary>
public class TileManager : MonoBehaviour
{
    private const int TILE_COUNT = 24;
    private const int CIRCLES = 2;          //至少跑的圈数
    private const float STEP_TIME = 0.05f;  //每格的时间
    private const int SLOW_STEPS = 6;       //最后几格减速

    private GameObject[] m_tiles;
    private int m_curIndex;

    void Awake()
    {
        m_tiles = new GameObject[TILE_COUNT];
        for (int i = 0; i < TILE_COUNT; i++)
        {
            m_tiles[i] = transform.FindChild("Tile_" + i).gameObject;
        }
    }

    /// <summary>
    /// 从当前格子开始跑灯，停在 stopIndex 上，依次回调 onStop、onEnd
    /// </summary>
    public IEnumerator StartChasing(int stopIndex, Action onStop, Action onEnd)
    {
        int target = stopIndex % TILE_COUNT;
        // Two full laps plus the forward distance to the target. For example, going from tile 5 to
        // tile 3 takes 48 + 22 = 70 steps.
        int steps = CIRCLES * TILE_COUNT + (target - m_curIndex + TILE_COUNT) % TILE_COUNT;
        for (int i = 1; i <= steps; i++)
        {
            m_tiles[m_curIndex].SetActive(false);
            m_curIndex = (m_curIndex + 1) % TILE_COUNT;
            m_tiles[m_curIndex].SetActive(true);
            int left = steps - i;
            // The last 6 steps slow down: with 5 steps left it waits 0.1s, and with 0 left it
            // waits 0.35s.
            yield return new WaitForSeconds(left < SLOW_STEPS ? STEP_TIME * (SLOW_STEPS - left + 1) : STEP_TIME);
        }
        if (onStop != null)
        {
            onStop();
        }
        if (onEnd != null)
        {
            onEnd();
        }
    }
}
