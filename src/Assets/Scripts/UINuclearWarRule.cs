/*
 * Rule popup that hides itself when its close button is clicked.
 */
using UnityEngine;

public class UINuclearWarRule : UIPopView
{
    public Transform m_tfClose;


    void Awake()
    {
        Utils.OnClick(m_tfClose, (GameObject go) => {
            gameObject.SetActive(false);
        },EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }
}
