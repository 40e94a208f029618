/*
 * Panel whose only wired behaviour is a close button that hides it; InitView has an empty body.
 */
using UnityEngine;

public class UIFifteenCost : MonoBehaviour
{

    [NguiBufField(0)]
    private Transform m_tfClose;
    void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);
        Utils.OnClick(m_tfClose, go => {
            this.gameObject.SetActive(false);
        },EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    public void InitView()
    { 
    
    }
}
