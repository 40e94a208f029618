/*
 * Draws short-lived lines from this object to every pooled fish whose type matches the requested
 * one. Matching fish and line objects are collected in lists, and a coroutine clears the line list
 * after the same two seconds the lines live.
 */
using UnityEngine;
using System.Collections.Generic;
using FrameWork;
using System.Collections;

/// <summary>
/// 李连杰技能线.
/// </summary>
public class LLCExplosionLine : MonoBehaviour {

    public Transform m_line;

    public FishType m_type;
    private LineRenderer m_lineRenderer;
    Dictionary<int, GameObject> m_fishDictonary = new Dictionary<int,GameObject>();
    List<GameObject> m_sameFish = new List<GameObject>();
    List<GameObject> m_lineObjList = new List<GameObject>();

    /// <summary>
    /// Iterates FishPoolMngr's live fish dictionary directly. Every fish in it must carry a
    /// NormalFish component.
    /// </summary>
    public void SetExplosionLine(FishType fType) {
        m_sameFish.Clear();
        m_lineObjList.Clear();
        m_fishDictonary = FishPoolMngr.Instance().Fish_ID_Dictionary;
        foreach (int key in m_fishDictonary.Keys)
        {
            GameObject fish = m_fishDictonary[key];
            FishType type = fish.GetComponent<NormalFish>().FishType;
            if (type == fType) {
                m_sameFish.Add(fish);
                // Each match gets its own copy of the m_line prefab, running from this transform
                // to the fish's position at call time. The copy is destroyed after 2 seconds.
                Transform line = Object.Instantiate(m_line) as Transform;
                LineRenderer linepoints = line.GetComponent<LineRenderer>();
                linepoints.SetPosition(0, transform.position);
                linepoints.SetPosition(1, fish.transform.position);    
                Object.DestroyObject(line.gameObject, 2f);
                m_lineObjList.Add(line.gameObject);
            }
        }
        if (m_lineObjList != null)
        {
            StartCoroutine(SetLineDelay());
        }

    }
    /// <summary>
    /// The 2-second wait matches the line destroy delay, so the list is emptied once its objects
    /// are gone.
    /// </summary>
    IEnumerator SetLineDelay()
    {
        yield return new WaitForSeconds(2.0f);
        m_lineObjList.Clear();
    }
    
}
