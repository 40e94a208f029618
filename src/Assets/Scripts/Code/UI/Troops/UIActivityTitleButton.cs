/*
 * Empty component: Start and Update contain no code.
 */
using FrameWork;
using UnityEngine;

public class UIActivityTitleButton : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
