/*
 * Shows or hides a cell's border by switching its GameObject on or off. It also picks a random
 * border color: Random.Range(0, 5) on ints gives 0 to 4, one value for each of the five
 * EN_BORDER_COLOR entries.
 */
using UnityEngine;

/// <summary>
/// 格子的边框
/// </summary>
public class Border : MonoBehaviour
{
    /// <summary>
    /// 随机一个边框颜色
    /// </summary>
    public static EN_BORDER_COLOR RandomColor
    {
        get
        {
            return (EN_BORDER_COLOR)UnityEngine.Random.Range(0, 5);
        }
    }

    public void Show(EN_BORDER_COLOR color)
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
