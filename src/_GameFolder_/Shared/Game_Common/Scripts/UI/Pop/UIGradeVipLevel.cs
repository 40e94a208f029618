/// <summary>
/// VIP升级动画弹框：同升级弹框，显示新VIP等级
/// </summary>
public class UIGradeVipLevel : UIGradeUpView
{
    /// <summary>
    /// Makes the base Awake read its label from the VipLevel child.
    /// </summary>
    protected override string LevelPath
    {
        get { return "VipLevel"; }
    }
}
