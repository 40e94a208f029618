/*
 * Holds shared callback shapes: a Unity object paired with a callback, and popup settings whose
 * Type comes from FrameWork.PopType.
 */
using UnityEngine;
using FrameWork;

/// <summary>
/// T is constrained to Component, so only Unity component types can be passed.
/// </summary>
public delegate bool GetComponentDele<T>(T comp) where T : Component;

public delegate void NotifyCallBack(object obj);

public struct NotifyObject
{
    public UnityEngine.Object Instance;

    public NotifyCallBack CallBack;
}

public struct PopObj
{
    public PopType Type;
    public string TitleKey;

    public string TextKey;

    //功能按钮回调函数
    public NotifyCallBack CallBack;

    //取消按钮回调函数
    public NotifyCallBack CallBackOnCancel;

    //文本参数
    public string[] args;

    //按钮文字
    public string okKey;

    /// <summary>
    /// Holds the key for the cancel button's text, just as okKey does for the function button.
    /// </summary>
    public string cancelKey;
}
