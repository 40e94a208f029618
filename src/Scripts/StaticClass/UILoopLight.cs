/*
 * Blinks the child sprites in alternation: even-indexed sprites are on while odd ones are off, and
 * the two groups swap every 0.4 seconds. The sprite list is collected once in Awake, and each
 * enable restarts the loop.
 */
using FrameWork;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 控制灯组灯交替闪烁
/// </summary>
public class UILoopLight : MonoBehaviour
{

    private UISprite[] m_uiSprite;

    private void Awake()
    {
        // GetComponentsInChildren without includeInactive returns only active sprites, including
        // one on this object. Sprites that are hidden at Awake therefore never blink.
        m_uiSprite = transform.GetComponentsInChildren<UISprite>();
    }

    void OnEnable()
    {
        // Deactivating the GameObject stops the coroutine, so each activation starts exactly one
        // new loop.
        StartCoroutine(LoopLight());
    }


    IEnumerator LoopLight()
    {
        while (true)
        {
            Utils.ForEach(m_uiSprite.Length, s =>
            {
                // With four sprites, 0 and 2 light first, then 1 and 3, and a full cycle takes 0.8
                // seconds.
                Utils.SetActive(m_uiSprite[s], s % 2 == 0);
            });
            yield return new WaitForSeconds(0.4f);
            Utils.ForEach(m_uiSprite.Length, s =>
            {
                Utils.SetActive(m_uiSprite[s], s % 2 == 1);
            });
            yield return new WaitForSeconds(0.4f);
        }
    }
}
