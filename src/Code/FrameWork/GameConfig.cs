/*
 * Defines build version kinds and welfare award states; MISS, HAVENOTGET and NOTGET all share the
 * value zero.
 */
namespace FrameWork
{
    public enum VersionType
    {
        None = 0,
        Alpha = 1,
        Beta = 2,
        Cptest = 3,
        Debug = 4,
        Release = 5,
    }

    public enum WelFareAwardStatus
    {
        MISS = 0,
        HAVENOTGET = MISS,
        NOTGET = MISS,
        CANGET = 1,
        HASGET = 2,
    }
}
