/*
 * When this label is clicked, finds the link under the last touch position and, if there is one,
 * sends it out as an open-url notification.
 */
using FrameWork;
using UnityEngine;

/// <summary>
/// 打开网页
/// </summary>
public class OpenUrl : MonoBehaviour 
{
    void OnClick() 
    {
        UILabel lbl = GetComponent<UILabel>();
        if (lbl != null) 
        {            
            string url = lbl.GetUrlAtPosition (UICamera.lastWorldPosition);
            if (!string.IsNullOrEmpty (url)) 
            {                
                Utils.Notify (UIGameMsgType.UINotify_Open_Url, url);
            }
        }
    }
}
