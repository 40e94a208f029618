/*
 * Shows a localized tip that scales in each time the object is enabled. Once that scale-in
 * finishes, it waits two seconds, shrinks to nothing over half a second and then destroys its own
 * game object.
 */
using UnityEngine;

public class UIFinishMissionPop : MonoBehaviour {

    Transform m_transform;
    UILabel m_tipMsg;
    TweenScale m_tweenScale;

    void Awake() {
        m_transform = transform;
        m_tipMsg = m_transform.FindChild("Tipstring").GetComponent<UILabel>();
        m_tweenScale = m_transform.FindChild("Tipstring").GetComponent<TweenScale>();
        m_tweenScale.AddOnFinished(OnFinished);
    }
    
    /// <summary>
    /// When args is null the localized text is shown as is; otherwise it is used as a format string
    /// filled from args.
    /// </summary>
    public void InitMsg(string key, object[] args = null) {
        if (args == null) {
            m_tipMsg.text = Localization.Get(key);
        } else {
            m_tipMsg.text = string.Format(Localization.Get(key), args);
        }
    }

    void OnEnable() {
        m_tweenScale.ResetToBeginning();
        m_tweenScale.PlayForward();
    }

    public void OnFinished() {
        iTween.ScaleTo(m_tipMsg.gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f,
                                                         "delay", 2.0f, "oncomplete", "CloseEnd", "oncompletetarget", this.gameObject));
    }

    void CloseEnd() {
        GameObject.DestroyObject(this.gameObject);
    }
}
