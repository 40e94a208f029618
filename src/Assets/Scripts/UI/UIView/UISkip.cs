/*
 * Drives the load-scene progress bar. Set(true) steps it up from 0 by 0.04 every 0.05 s and hides
 * this object once it reaches 1. Set(false) only resets the bar to 0.
 */
using UnityEngine;

public class UISkip : MonoBehaviour {

    private Transform mTransformLoadScene;
    private UILoadScene mLoadScene;
    private float percent;
	
    void Awake()
    {
        mTransformLoadScene = transform.FindChild("PriLoadScene");
        mLoadScene = mTransformLoadScene.GetComponent<UILoadScene>();
    }

    public void Set(bool b)
    {
        percent = 0;
        if (b)
        {
            InvokeRepeating("Skip", 0.01f, 0.05f);
        }
        else
        {
            mLoadScene.SetPress(percent);
        }
    }

    private void Skip()
    {
        mLoadScene.SetPress(percent);
        // The check runs before the increment, so the bar is drawn at 1 once before hiding.
        // Getting there takes about 25 ticks.
        if (percent >= 1)
        {
            gameObject.SetActive(false);
            CancelInvoke("Skip");
        }
        percent = Mathf.Clamp(percent + 0.04f, 0, 1);
    }
}
