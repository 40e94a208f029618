/*
 * Defines the type tags for parameters passed when opening UI, and a request callback that takes
 * any number of arguments.
 */
using UnityEngine;
using FrameWork;

public enum UIOpenParamsType
{
    NONE,
    INT,
    FLOAT,
    BOOL,
}

public delegate void UIRequestDeleg(params object[] args);
