/*
 * A UIWaiting subclass whose Awake only runs the base Awake.
 */
using UnityEngine;

public class UIRechargeWaiting : UIWaiting
{
    void Awake()
    {
        base.Awake();
    }
}
