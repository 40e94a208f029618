namespace DragonBones
{
    /// <summary>
    /// 动画时钟：累计推进的时间
    /// </summary>
    public class WorldClock : IAnimateble
    {
        public float time;

        public WorldClock clock { get; set; }

        public void AdvanceTime(float passedTime)
        {
            time += passedTime;
        }
    }
}
