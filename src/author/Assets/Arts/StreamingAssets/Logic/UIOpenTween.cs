/*
 * Replays the alpha and scale tweens every time the object is enabled, giving each UI open the
 * same fade-and-scale animation.
 */
using UnityEngine;
/// <summary>
/// ui打开动画效果
/// </summary>
[RequireComponent(typeof(TweenAlpha))]
[RequireComponent(typeof(TweenScale))]
public class UIOpenTween : MonoBehaviour {
    private TweenAlpha ta;
    private TweenScale ts;
    void Awake() {
        ta = GetComponent<TweenAlpha>();
        ts = GetComponent<TweenScale>();
    }
    void OnEnable() {
        ta.Replay();
        ts.Replay();
    }
    void OnDisable() {
        StopAllCoroutines();
    }

}
