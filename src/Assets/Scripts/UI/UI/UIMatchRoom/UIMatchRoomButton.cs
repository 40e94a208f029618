/*
 * Match room entry button that shows a lock overlay while the room limits are not met. OnEnable
 * sets the lock from a fresh check, level and info notices can only remove the lock, and a click
 * checks the limits again before asking MatchRoomMgr for the room status.
 */
using UnityEngine;
using FrameWork;

public class UIMatchRoomButton : MonoBehaviour
{
    [NguiBufField(0)]
    Transform m_tfLock;

    void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);

        Utils.OnClick(transform, OpenMatchEntry);

        Utils.Register(UIGameMsgType.UINotify_Change_level, this, OnChangeLock);
        Utils.Register(UIGameMsgType.UINotify_Change_Info, this, OnChangeLock);
    }    

    void OnEnable()
    {
        Utils.SetActive(m_tfLock, !RoomMgr.Instance().CheckRoomLimits(GameType.Match_Room, false));
    }

    void OpenMatchEntry(GameObject go)
    {
        // Unlike the check in OnEnable, this call passes no second argument and so uses the
        // method's default.
        if (!RoomMgr.Instance().CheckRoomLimits(GameType.Match_Room))
        {
            return;
        }
        MatchRoomMgr.Instance().CheckRoomStatus();
    }

    void OnChangeLock(object obj)
    {
        // Only a visible lock whose limits now pass gets hidden, and this handler never turns the
        // lock back on.
        if (!m_tfLock.gameObject.activeInHierarchy || !RoomMgr.Instance().CheckRoomLimits(GameType.Match_Room, false))
        {
            return;
        }

        m_tfLock.gameObject.SetActive(false);
        
    }
}
