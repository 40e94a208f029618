/*
 * Hides this object and all its children on Start, then shows them again after delayTime seconds.
 */
using UnityEngine;

public class Delay : MonoBehaviour {

    public float delayTime = 1.0f;
	// Use this for initialization
	void Start () {
        this.gameObject.SetActiveRecursively(false);

        Invoke("DelayFunc", this.delayTime);
	}

    void DelayFunc()
    {
        this.gameObject.SetActiveRecursively(true);
    }
}
