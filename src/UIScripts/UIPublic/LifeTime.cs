/*
 * Shows its GameObject and, if lifeTime is positive, hides it after that many seconds; Hide also
 * stops any pending timer.
 */
using UnityEngine;
using System.Collections;

public class LifeTime : MonoBehaviour {

    public float lifeTime = -1;

    private IEnumerator IHide()
    {
        yield return new WaitForSeconds(lifeTime);
        Hide();
    }

    public void Show()
    {
        base.gameObject.SetActive(true);
        if(lifeTime >0)
            StartCoroutine(IHide());
    }

    public void Hide()
    {
        base.gameObject.SetActive(false);
        base.StopAllCoroutines();
    }
}
