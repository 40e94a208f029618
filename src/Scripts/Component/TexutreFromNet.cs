/*
 * Downloads an image in a coroutine and puts it on this object's Renderer material. Calling Init
 * again cancels the earlier download first.
 */
using System.Collections;
using FrameWork;
using UnityEngine;

/// <summary>
/// 从网络下载图片，设为同一物体 Renderer 的贴图
/// </summary>
public class TexutreFromNet : MonoBehaviour
{
    public void Init(string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            return;
        }
        // Cancels an earlier download, so only the latest URL can set the texture.
        StopAllCoroutines();
        StartCoroutine(Load(url));
    }

    IEnumerator Load(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.error != null)
        {
            Debuger.LogError("TexutreFromNet " + url + " " + www.error);
            yield break;
        }
        GetComponent<Renderer>().material.mainTexture = www.texture;
    }
}
