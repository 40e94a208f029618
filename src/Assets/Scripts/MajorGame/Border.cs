using UnityEngine;

/// <summary>
/// 格子的边框
/// </summary>
public class Border : MonoBehaviour
{
    private EN_BORDER_COLOR m_color;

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

    public EN_BORDER_COLOR Color
    {
        get { return m_color; }
    }

    public void Show(EN_BORDER_COLOR color)
    {
        m_color = color;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
