/*
 * Spawns background fish at random intervals, keeping at most 15 alive. Update waits m_createRate
 * seconds, then picks a random prefab, side, height, scale and speed, and calls CreateFish.
 * CreateFish hands each fish the deletfish callback, which lowers the live count when that fish is
 * disabled.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//鱼生成器
public class UIBGFishCreator : MonoBehaviour {
    private float m_time;         // 时间计数
    public float m_createRate = 1f;
    private int m_curfishNum;
    /// <summary>
    /// Upper bound on live fish; Update stops counting time while it is reached.
    /// </summary>
    private int m_maxfishNum = 15;
	
    public List<Transform> m_fishPrefabs = new List<Transform>();

    private enum Direction
    {
        Letf,
        Right,
    }

	void Start () 
    {
        m_time = 0;
        m_curfishNum = 0;
	}

    void CreateFish(int fishId, Direction dir, Vector3 pos, Vector3 scale, float speed)
    {
        // Out-of-range ids create nothing and leave the count unchanged.
        if (fishId >= m_fishPrefabs.Count || fishId < 0)
        {
            return;
        }
		
        GameObject go = GameObject.Instantiate(m_fishPrefabs[fishId].gameObject) as GameObject;//创建
        go.transform.parent = this.transform;
        go.transform.localPosition = pos;
        go.transform.localScale = scale;
        // deletfish runs from the fish's OnDisable, which keeps m_curfishNum matched to the live
        // fish.
        go.transform.TryGetComponents<UIBGfish>().Init((int)dir, speed, new Action(deletfish));
        ++m_curfishNum;
    }

    private void deletfish()
    {
        --m_curfishNum;
    }
	// Update is called once per frame
	void Update () 
    {
        if (m_curfishNum >= m_maxfishNum)
        {
            return;
        }

        m_time += Time.deltaTime;

        if (m_time >= m_createRate)
        {
            // Range(0, 2) gives 0 or 1. A value of 1 (Right) spawns at x = 760 and faces left; 0
            // spawns at x = -760 and faces right.
            int dir = UnityEngine.Random.Range(0, 2);
            int fishId = UnityEngine.Random.Range(0, m_fishPrefabs.Count);
            int height = UnityEngine.Random.Range(-300, 0);
            float scale = UnityEngine.Random.Range(0.2f, 0.5f);
            int width = 760; 

            #region  设置初始的位置
            if (dir == 1)
            {
                width = 760;
            }
            else
            {
                width = -760;
            }
            Vector3 pos = new Vector3(width, height, 0);
            #endregion

            float speed = UnityEngine.Random.Range(0.1f, 0.22f);
            // Scale 0.2–0.5 times 100 gives a local scale of 20 to 50.
            CreateFish(fishId, (Direction)dir, pos, Vector3.one * scale * 100, speed);
            // After the first spawn, the next interval is re-rolled between 2 and 3 seconds.
            m_createRate = UnityEngine.Random.Range(2f, 3f);
            m_time = 0;
        }
	}
}
