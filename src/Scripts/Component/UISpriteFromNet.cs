/*
 * Downloads an image in a coroutine and shows it on a UITexture of this object. It can resize the
 * texture to a square, and it hides any UISprite on the same object so the texture takes its
 * place. A new Init cancels any earlier download.
 */
using System.Collections;
using FrameWork;
using UnityEngine;

/// <summary>
/// 从网络下载图片，显示在同一物体的 UITexture 上（图集中没有的图标）
/// </summary>
public class UISpriteFromNet : MonoBehaviour
{
    public void Init(string url, int targetRound = -1)
    {
        if (string.IsNullOrEmpty(url))
        {
            return;
        }
        StopAllCoroutines();
        StartCoroutine(Load(url, targetRound));
    }

    IEnumerator Load(string url, int targetRound)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.error != null)
        {
            Debuger.LogError("UISpriteFromNet " + url + " " + www.error);
            yield break;
        }

        UITexture texture = transform.TryGetComponents<UITexture>();
        texture.mainTexture = www.texture;
        texture.enabled = true;
        // Values of 0 or below, including the default -1, keep the downloaded size.
        if (targetRound > 0)
        {
            texture.ResizeTexture(targetRound, targetRound);
        }
        UISprite sprite = GetComponent<UISprite>();
        if (sprite != null)
        {
            sprite.enabled = false;
        }
    }
}
