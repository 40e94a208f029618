/*
 * Keeps a static Count of enabled pops. Each enable requests the shared pop background and pushes
 * this pop's back-key handler. When the last pop disables, the background is destroyed.
 */
using UnityEngine;
using FrameWork;

/// <summary>
/// 弹框的母类.
/// </summary>
public class UIPopView : MonoBehaviour
{
    public static int Count = 0;

    protected virtual void OnEnable()
    {
        Count++;
        MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UIPOPBACKGROUND);
        MonoSingleton<BackEventMgr>.Instance().PushStack(transform, OnBackEvent);
    }

    protected virtual void OnDisable()
    {
        if (--Count <= 0)
        {
            // Clamped so that an extra disable cannot leave Count negative.
            Count = 0;
            MonoSingleton<UIMgr>.Instance().DestoryUI(EN_UI_TYPE.UIPOPBACKGROUND);
        }
    }

    protected virtual void OnBackEvent(object obj)
    {
        Utils.SetActive(transform, false);
    }
}
