/*
 * Shows a localized title and message in a frame. When OnFinished is called it collapses the frame
 * with two scale tweens and then destroys the object.
 */
using UnityEngine;

[AddComponentMenu("Game/UISecondPopingView")]
public class UISecondPopingView : MonoBehaviour {

	// Use this for initialization
	void Awake () {
	    m_transform = transform ;
        m_frame = m_transform.FindChild("Frame") ;
        m_title = m_frame.FindChild("Title").GetComponent<UILabel>();
        m_tipMsg = m_frame.FindChild("TipMsg").GetComponent<UILabel>();
	}

    public void InitMsg(string titleKey,string msgKey)
    {
        m_title.text = Localization.Get(titleKey);
        m_tipMsg.text = Localization.Get(msgKey);
    }

    public void OnFinished()
    {
        // The tweens overlap. Height shrinks from 2 s to 2.5 s and width from 2.3 s to 2.5 s, and
        // CloseOnEnd destroys the object when the first tween completes at 2.5 s.
        iTween.ScaleTo(m_frame.gameObject, iTween.Hash("scale", new Vector3(1f, 0f, 1f), "time", 0.5f, "delay", 2f,
           "oncomplete", "CloseOnEnd", "oncompletetarget", gameObject));
        iTween.ScaleTo(m_frame.gameObject,iTween.Hash("scale",new Vector3(0f,0f,1f),"time",0.2f,"delay",2.3f));
    }
   

    void CloseOnEnd()
    {
        DestroyObject(gameObject);
    }
	
    Transform m_transform ;

    Transform m_frame;

    UILabel m_title;

    UILabel m_tipMsg;
}
