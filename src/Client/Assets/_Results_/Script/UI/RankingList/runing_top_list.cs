/*
 * Shows a name-and-id banner that scales in, hands the name to a newly created ranking UI, then
 * animates away and destroys its own game object. Awake caches the child transforms and registers
 * OnFinish on the label's TweenScale, so Awake must run before SetLastInfo. SetLastInfo starts the
 * grow-in and schedules End half a second later. End starts the exit tweens, and the end of the
 * scale tween triggers OnFinish.
 */
using System;
using FrameWork;

using UnityEngine;

public class RankingList : MonoBehaviour
{
    private Transform m_transform;
    private Transform m_title;//排行榜标题
    private Transform m_bg;//背景
    private Transform m_ee;
    private UILabel m_nameLabel;
    private Transform m_light;
    private string m_lastName;
    private TweenPosition m_tp;
    private TweenScale m_ts;     
    private int m_loopCount;

	private void Awake()
    {       
        m_transform = transform;
        m_bg = m_transform.FindChild("BG");
        m_title = m_transform.FindChild("Title");
        m_light = m_transform.FindChild("EE/Light");
        m_ee = m_transform.FindChild("EE");

        m_nameLabel = m_transform.FindChild("Label").GetComponent<UILabel>();

        m_tp = m_nameLabel.GetComponent<TweenPosition>();
        m_ts = m_nameLabel.GetComponent<TweenScale>();
        // OnFinish runs once this tween completes, and End is what starts it with PlayForward.
        m_ts.AddOnFinished(OnFinish);

           
    }


    private void OnFinish()
    {
        // Drops any End call that is still pending before the object is destroyed.
        CancelInvoke("End");
        UnityEngine.Object.DestroyObject(gameObject);
    }


    public void SetLastInfo(string name, string id)
    {
         
        m_nameLabel.transform.localScale = Vector3.one * 0.3f;
        m_ee.localScale = Vector3.one * 0.3f;         
        iTween.ScaleTo(m_nameLabel.gameObject, Vector3.one, 0.5f);
        iTween.ScaleTo(m_ee.gameObject, Vector3.one, 0.5f);
        m_nameLabel.text = name + id;
        // Kept so that End can pass the same text to the ranking UI.
        m_lastName = name + id;
        m_loopCount = 0;  
        // The 0.5 s delay matches the iTween scale duration, so End runs after the grow-in has
        // finished.
        Invoke("End", 0.5f);        
    }

    private void End()
    {         
        m_ee.gameObject.SetActive(false);
        m_title.gameObject.SetActive(false);
        m_bg.gameObject.SetActive(false);
        // The ranking UI is created and given the name before the exit tweens start.
        MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.RANKING).GetComponent<Ranking>().SetRankingName(m_lastName);
       
        m_tp.PlayForward();
        m_ts.PlayForward();
    }

}
