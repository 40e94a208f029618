/*
 * Closes the guild mission view, then routes by the task's settings: a room id above zero comes
 * first, then a named notification, then a quick start.
 */
using System;
using FrameWork;

public partial class UIGuildMissionItem
{
    /// <summary>
    /// 前往完成任务：关闭公会任务界面，进入任务配置的房间，或发任务配置的界面消息，否则快速开始
    /// </summary>
    void OnGoto()
    {
        Utils.Notify(UIGameMsgType.UINotify_Switch_GuildMission, null);
        if (m_itTask.TurnRoomId > 0)
        {
            Singleton<RoomMgr>.Instance().QuickStart(m_itTask.TurnRoomId);
        }
        else if (!string.IsNullOrEmpty(m_itTask.TurnNotify))
        {
            // Enum.Parse throws if the text is not a UIGameMsgType member name.
            Utils.Notify((UIGameMsgType)Enum.Parse(typeof(UIGameMsgType), m_itTask.TurnNotify), true);
        }
        else
        {
            Utils.Notify(UIGameMsgType.UINotify_Room_Quickstart, true);
        }
    }
}
