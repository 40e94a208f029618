/*
 * Represents one room-type button on the home screen. Its GameType comes from the GameObject's
 * name. The button shows a lock, or the armature and effect, depending on RoomMgr.CheckRoomLimits.
 * Level or info change messages can only remove the lock, and a click asks NetMgr to enter the
 * room once the limit check passes.
 */
using UnityEngine;
using FrameWork;

/// <summary>
/// UI房间种类.
/// </summary>
[AddComponentMenu("Game/UIKindItem")]
public class UIKindItem : MonoBehaviour
{
    private GameType m_gameType;

    [NguiBufField(0)]
    private Transform m_armature;
    [NguiBufField(1)]
    private Transform m_vfxBowen;

    Transform m_lock;//锁

    Player m_player = Singleton<GameMgr>.Instance().Self;

    /// <summary>
    /// 初始化.
    /// </summary>
    void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);
        // The room type is read from the object's name through Utils.TryParseInt and
        // Utils.ParseEnum, with GameType.Room_Max as the other argument.
        m_gameType = Utils.ParseEnum(Utils.TryParseInt(transform.name), GameType.Room_Max);
        m_lock = transform.FindChild("lock");
        Utils.Register(UIGameMsgType.UINotify_Change_level, this, OnChangeLock);
        Utils.Register(UIGameMsgType.UINotify_Change_Info, this, OnChangeLock);

        if (m_gameType == GameType.Boss_room)
        {
            // The boss room button is hidden while OpenAppraisal is on.
            gameObject.SetActive(!Singleton<VersionSwitch>.Instance().OpenAppraisal);
        } 

        Utils.OnClick(transform, OnOpenGame, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    void Start()
    {
        // The lock shows when the limit check fails; the armature and effect show when it passes.
        Utils.SetActive(m_lock, !Singleton<RoomMgr>.Instance().CheckRoomLimits(m_gameType));

        bool b = Singleton<RoomMgr>.Instance().CheckRoomLimits(m_gameType);
        // m_vfxBowen is toggled only when m_armature exists, so both fields are expected to be set
        // together.
        if (m_armature != null)
        {
            Utils.SetActive(m_armature, b);
            Utils.SetActive(m_vfxBowen, b);
        }        
    }

    void OnChangeLock(object obj)
    {
        // This only unlocks: nothing happens unless the lock is currently visible and the check
        // now passes.
        if (m_lock.gameObject.activeInHierarchy && Singleton<RoomMgr>.Instance().CheckRoomLimits(m_gameType))
        {
            if (m_armature != null)
            {
                Utils.SetActive(m_armature, true);
                Utils.SetActive(m_vfxBowen, true);
            }
            
            m_lock.gameObject.SetActive(false);
        }
    }

    void OnOpenGame(GameObject go)
    {
        MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_002_SELECTROOM);

        // The second argument true is passed only on click; a failed check stops the enter
        // request.
        if (!Singleton<RoomMgr>.Instance().CheckRoomLimits(m_gameType, true))
        {
            return;
        }

        MonoSingleton<NetMgr>.Instance().RequestEnterRoom(m_gameType);
    }
}
