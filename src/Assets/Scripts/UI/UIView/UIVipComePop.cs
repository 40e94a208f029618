/*
 * Destroys its own game object when OnFinished is called.
 */
using UnityEngine;

public class UIVipComePop : MonoBehaviour 
{
	public void OnFinished ()
	{
        DestroyObject(gameObject);
	}
}
