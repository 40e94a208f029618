/*
 * Level-up popup. Awake finds the label at LevelPath and closes on any click. SetUpType plays the
 * level-up sound, shows the level and schedules Close after 3 seconds, and OnDisable cancels that
 * schedule.
 */
using UnityEngine;

/// <summary>
/// 玩家升级动画弹框：显示新等级，点击或3秒后关闭并播放下一个弹框
/// </summary>
public class UIGradeUpView : UIPopBase
{
    private UILabel m_level;

    protected virtual string LevelPath
    {
        get { return "Level"; }
    }

    void Awake()
    {
        m_level = transform.FindChild(LevelPath).GetComponent<UILabel>();
        Utils.OnClick(transform, o => Close(), EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    public void SetUpType(int level)
    {
        isPlaying = true;
        MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_022_SHENGJI);
        m_level.text = level.ToString();
        // Invoke finds Close by name, so renaming Close breaks the timer.
        Invoke("Close", 3f);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        CancelInvoke("Close");
    }

    private void Close()
    {
        OnClose();
    }
}
