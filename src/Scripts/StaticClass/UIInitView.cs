/*
 * Loads the scene named Loading through the scene load manager as soon as this object starts.
 */
using UnityEngine;
using FrameWork;


public class UIInitView : MonoBehaviour
{

    void Start()
    {
        MonoSingleton<SceneLoadManager>.Instance().LoadSceneRightNow("Loading", null, false);
    }
}
