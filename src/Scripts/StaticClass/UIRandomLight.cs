/*
 * Makes child sprites flicker at random. Every 0.1 seconds, each lit sprite stays lit with
 * probability 0.8 and each dark one lights with probability 0.05.
 */
using FrameWork;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 点光组随机闪烁
/// </summary>
public class UIRandomLight : MonoBehaviour
{
    private UISprite[] m_uiSprite;

    private void Awake()
    {
        m_uiSprite = transform.GetComponentsInChildren<UISprite>();
    }

    void OnEnable()
    {
        // Restarts on each enable; deactivating the object ends the previous loop.
        StartCoroutine(LoopLight());
    }

    IEnumerator LoopLight()
    {
        while (true)
        {
            Utils.ForEach(m_uiSprite.Length, s =>
            {
                // A lit sprite stays on for about five ticks (0.5 seconds) on average. A dark one
                // waits about twenty ticks (2 seconds) before lighting.
                if (m_uiSprite[s].gameObject.activeInHierarchy)
                {
                    Utils.SetActive(m_uiSprite[s], UnityEngine.Random.value <= 0.8f);
                }
                else
                {
                    Utils.SetActive(m_uiSprite[s], UnityEngine.Random.value <= 0.05f);
                }
            });
            yield return new WaitForSeconds(0.1f);
        }
    }
}
