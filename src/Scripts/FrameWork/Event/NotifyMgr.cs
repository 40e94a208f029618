using FrameWork;

/// <summary>
/// 发送界面消息（转给 GameMgr 的消息中心）
/// </summary>
public class NotifyMgr : Singleton<NotifyMgr>
{
    public void NotifyMsg(UIGameMsgType type, object obj = null)
    {
        Singleton<GameMgr>.Instance().Notify(type, obj);
    }
}
