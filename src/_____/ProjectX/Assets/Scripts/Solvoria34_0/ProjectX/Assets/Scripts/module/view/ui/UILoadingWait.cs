/*
 * Shows a waiting overlay whose circle appears after one second and keeps spinning. If the overlay
 * is still shown five seconds later, it raises a reconnect-failed popup whose button logs out,
 * then hides itself. Disabling the overlay before then stops the timer.
 */
using UnityEngine;
using System.Collections;
using FrameWork;

public class UILoadingWait : MonoBehaviour {
    private Transform m_transform;
    private Transform m_circle;

    void Awake() {
        m_transform = transform;
        m_circle = m_transform.FindChild("rotate");
    }

    void OnEnable() {
        m_circle.gameObject.SetActive(false);
        // The coroutine is started by name so that OnDisable can stop it with the same string.
        StartCoroutine("Close");
    }

    void OnDisable() {
        StopCoroutine("Close");
    }

    void FixedUpdate() {
        if (m_transform.gameObject.activeSelf) {
            m_circle.Rotate(0f, 0f, -6f);
        }
    }

    IEnumerator Close() {
        StopCoroutine("Close");
        yield return new WaitForSeconds(1f);
        m_circle.gameObject.SetActive(true);
        yield return new WaitForSeconds(5f);//5秒钟之后
        PopObj pop = new PopObj();
        pop.Type = PopType.Button2PopView;
        pop.TextKey = GameStatus.GameStatus_ReconnectFailed.ToString();
        pop.CallBack = (obj) => 
        {
            MonoSingleton<SDKManager>.Instance().Logout();
        };
        Singleton<UIPopsMgr>.Instance().CreatePop(pop);
        m_transform.gameObject.SetActive(false);
    }
}
