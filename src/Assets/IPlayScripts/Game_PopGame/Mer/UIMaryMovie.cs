/*
 * Plays a short sequence: a dragon animation, then two flags sliding toward each other, with
 * callbacks at the midpoint and at the end. Play shows the object, resets the flags to the
 * positions recorded in Awake and starts the coroutine. ForceStop or Hide ends it early.
 */
using UnityEngine;
using System.Collections;

public class UIMaryMovie : MonoBehaviour
{
    /// <summary>
    /// Raised halfway through the flag slide, just before the dragon is hidden.
    /// </summary>
    public System.Action OnMiddle;
    public System.Action OnEnd;

    Animator _dragonAnimation;
    Transform _leftFlag;
    Vector3 _leftFlagInitPos;
    Transform _rightFlag;
    Vector3 _rightFlagInitPos;

    /// <summary>
    /// Handle of the running sequence. Null means nothing is playing, which is what ForceStop
    /// checks.
    /// </summary>
    Coroutine _coroutine;

    void Awake()
    {
        _dragonAnimation = transform.Find("Dragon").GetComponent<Animator>();
        _leftFlag = transform.Find("LeftFlag");
        _leftFlagInitPos = _leftFlag.localPosition;
        _rightFlag = transform.Find("RightFlag");
        _rightFlagInitPos = _rightFlag.localPosition;
    }

    public void Play()
    {

        gameObject.SetActive(true);
        _dragonAnimation.gameObject.SetActive(true);

        // Resets the flags, because an earlier run left them at the tween targets.
        _leftFlag.localPosition = _leftFlagInitPos;
        _rightFlag.localPosition = _rightFlagInitPos;
        _coroutine = StartCoroutine(_doPlay());
    }

    /// <summary>
    /// Does nothing when no sequence is running. Otherwise it stops the sequence and hides the
    /// object without raising OnEnd.
    /// </summary>
    public void ForceStop()
    {
        if (_coroutine == null)
        {
            return;
        }
        StopCoroutine(_coroutine);
        _coroutine = null;
        gameObject.SetActive(false);
    }

    public void Hide()
    {
        ForceStop();
    }

    /// <summary>
    /// Timeline: 1.5 s of dragon, then a 3 s linear local move of the flags to x 16 and -16.
    /// OnMiddle fires 1.5 s into the move, and OnEnd fires 3 s into it, 4.5 s after the start.
    /// </summary>
    IEnumerator _doPlay()
    {
        _dragonAnimation.Play("dragon_movie");
        yield return new WaitForSeconds(1.5f);

        float flagTime = 3f;
        iTween.MoveTo(_leftFlag.gameObject, iTween.Hash("x", 16f, "time", flagTime, "islocal", true, "easetype", iTween.EaseType.linear));
        iTween.MoveTo(_rightFlag.gameObject, iTween.Hash("x", -16f, "time", flagTime, "islocal", true, "easetype", iTween.EaseType.linear));

        yield return new WaitForSeconds(flagTime / 2);
        if (OnMiddle != null)
        {
            OnMiddle();
        }

        _dragonAnimation.gameObject.SetActive(false);
        yield return new WaitForSeconds(flagTime / 2);

        // Cleared before the object is deactivated, so a later ForceStop sees no running sequence.
        _coroutine = null;
        gameObject.SetActive(false);
        if (OnEnd != null)
        {
            OnEnd();
        }
    }
}
