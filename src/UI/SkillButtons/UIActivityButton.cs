/*
 * Shows this button only when VersionSwitch's OpenActive flag is set.
 */
using UnityEngine;

public class UIActivityButton : UIOpenHelper {

    protected override void Onload()
    {
        gameObject.SetActive(Singleton<VersionSwitch>.Instance().OpenActive);
    }
}
