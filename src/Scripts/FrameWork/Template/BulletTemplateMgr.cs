/*
 * Manager for BulletTemplate entries, passing Bullet to the base Load.
 */
using FrameWork;
using Debuger = FrameWork.Debuger;

public class BulletTemplateMgr : TemplateMgr<BulletTemplateMgr, BulletTemplate>
{
    public BulletTemplateMgr()
    {
        Load("Bullet");
    }
}
