using UnityEngine;
using FrameWork;
using FrameWork.Debuger;

public enum UIOpenParamsType
{
    NONE,
    INT,
    FLOAT,
    BOOL,
}

public delegate void UIRequestDeleg(params object[] args);
