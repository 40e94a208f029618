/*
 * A grid coordinate whose comparisons with a single int test both axes. ToString joins x and y
 * with an underscore, for example 3_6.
 */
namespace PopGame
{
    /// <summary>
    /// 消除格子坐标，(14,14) 表示没有位置
    /// </summary>
    public struct Pos
    {
        public int x;
        public int y;

        public Pos(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        //与单个数比较：两个坐标都等于它
        public static bool operator ==(Pos p, int v)
        {
            return p.x == v && p.y == v;
        }

        public static bool operator !=(Pos p, int v)
        {
            return !(p == v);
        }

        //与单个数比较大小：两个坐标都小于（大于）它，如 p < 7 表示在 7x7 的格子内
        public static bool operator <(Pos p, int v)
        {
            // These are not complements: Pos(3,9) is neither < 7 nor > 7, while Pos(14,14) == 14
            // is true.
            return p.x < v && p.y < v;
        }

        public static bool operator >(Pos p, int v)
        {
            return p.x > v && p.y > v;
        }

        public override string ToString()
        {
            return x + "_" + y;
        }
    }
}
