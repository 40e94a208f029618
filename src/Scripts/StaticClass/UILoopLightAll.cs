/*
 * Blinks all child sprites together by flipping each one's active state every 0.4 seconds. Sprites
 * that start in different states therefore stay opposite to each other.
 */
using FrameWork;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 控制灯组灯交替闪烁
/// </summary>
public class UILoopLightAll : MonoBehaviour
{

    private UISprite[] m_uiSprite;

    private void Awake()
    {
        m_uiSprite = transform.GetComponentsInChildren<UISprite>();
    }

    void OnEnable()
    {
        // The loop restarts on every enable, since deactivation ends the coroutine.
        StartCoroutine(LoopLightAll());
    }

    IEnumerator LoopLightAll()
    {
        while (true)
        {
            Utils.ForEach(m_uiSprite.Length, s =>
            {
                // Each sprite's new state is the inverse of its current activeInHierarchy.
                Utils.SetActive(m_uiSprite[s], !m_uiSprite[s].gameObject.activeInHierarchy);
            });

            yield return new WaitForSeconds(0.4f);
        }
    }
}
