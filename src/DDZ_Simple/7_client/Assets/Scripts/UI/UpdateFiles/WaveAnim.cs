/*
 * Cycles the frames array into the material's _HuiDu texture at up to ten frames per second,
 * wrapping to the first frame after the last.
 */
using UnityEngine;

public class WaveAnim : MonoBehaviour
{

    public Texture2D[] frames;
    Renderer r;
    float time = 0;
    int nframesPerSecond = 10;
    int curIndex;

    void Awake()
    {
        r = GetComponent<Renderer>();
        r.sortingOrder = 643;
    }

    void Update()
    {
        time += Time.deltaTime;
        // Resetting time to zero instead of subtracting discards the leftover, so the real rate
        // runs slightly under ten frames per second.
        if (time > 1.0f / nframesPerSecond)
        {
            time = 0;
            curIndex++;
            if (curIndex >= frames.Length)
            {
                curIndex = 0;
            }
            r.material.SetTexture("_HuiDu", frames[curIndex]);
        }
    }

}
