namespace DragonBones
{
    /// <summary>
    /// 动画时钟（IAnimateble.clock 的类型）
    /// </summary>
    public class WorldClock
    {
    }
}
