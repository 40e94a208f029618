/*
 * Drives one slot cell. While m_rolling is set, Update swaps in a random icon every frame;
 * RollingEnd stops that and sets the final icon through ResetCell. Setting CellType also renames
 * the UISprite after the enum value, so each sprite name must equal a CellType name. PlayState
 * schedules onCelebrateEnd when the state is CELEBRATE, and the Border child is shown or hidden on
 * request.
 */
using System;
using UnityEngine;

/// <summary>
/// 武器世界、玛丽世界里的一个格子：图标类型（格子的图片名），动画状态（normal、gray、flash、celebrate），边框
/// </summary>
public class Cell : MonoBehaviour
{
    //庆祝动画播放一次的时长
    private const float CELEBRATE_TIME = 3.2f;

    /// <summary>
    /// 一次庆祝动画播完
    /// </summary>
    public Action<Cell> onCelebrateEnd;

    private CellType m_cellType = CellType.None;
    private bool m_rolling;
    private Border m_border;

    public CellType CellType
    {
        get { return m_cellType; }
        private set
        {
            m_cellType = value;
            GetComponent<UISprite>().spriteName = value.ToString();
        }
    }

    void Awake()
    {
        // Needs a child named Border that carries a Border component; if FindChild finds nothing,
        // GetComponent runs on null and Awake throws.
        m_border = transform.FindChild("Border").GetComponent<Border>();
    }

    void Update()
    {
        //转动中，不停换图标
        if (m_rolling)
        {
            CellType = MajorDefine.RandomType;
        }
    }

    /// <summary>
    /// 停止转动，播放常规动画，type 不为 None 时换成该图标
    /// </summary>
    public void ResetCell(CellType type)
    {
        m_rolling = false;
        PlayState(MajorDefine.NORMAL, type);
    }

    /// <summary>
    /// 播放动画状态，type 不为 None 时换成该图标
    /// </summary>
    public void PlayState(string state, CellType type = CellType.None)
    {
        // Passing None keeps the current icon, so ResetCell(CellType.None) only stops rolling and
        // changes nothing visible.
        if (type != CellType.None)
        {
            CellType = type;
        }
        // Cancelling first means any new state drops a pending end callback. Replaying CELEBRATE
        // restarts the 3.2 s timer rather than firing twice.
        CancelInvoke("CelebrateEnd");
        if (state == MajorDefine.CELEBRATE)
        {
            Invoke("CelebrateEnd", CELEBRATE_TIME);
        }
    }

    void CelebrateEnd()
    {
        if (onCelebrateEnd != null)
        {
            onCelebrateEnd(this);
        }
    }

    public void RolllingStart()
    {
        HideBorder();
        PlayState(MajorDefine.NORMAL);
        m_rolling = true;
    }

    public void RollingEnd(CellType type)
    {
        ResetCell(type);
    }

    public void ShowBorder(EN_BORDER_COLOR color)
    {
        m_border.Show(color);
    }

    public void HideBorder()
    {
        m_border.Hide();
    }

    public bool SameAs(Cell other)
    {
        // The stored type changes every frame while rolling, so matches are meaningful only after
        // RollingEnd.
        return m_cellType == other.m_cellType;
    }
}
