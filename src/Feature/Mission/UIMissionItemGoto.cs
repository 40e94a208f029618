/*
 * Closes the mission view, then asks for a quick start into a room.
 */
using FrameWork;

public partial class UIMissionItem
{
    /// <summary>
    /// 前往完成任务：关闭任务界面，快速开始进入房间
    /// </summary>
    void OnGoto()
    {
        Utils.Notify(UIGameMsgType.UINotify_Mission_View, false);
        Utils.Notify(UIGameMsgType.UINotify_Room_Quickstart, true);
    }
}
