/*
 * Nuclear war room view built on UIFishingRoom. InitRoom binds the NGUI fields after the base
 * setup, loads room template 1070 and makes the change-table button show a "HopeOpen" popup.
 * ResetRoom switches to the Nuclear_War scene and, on a fresh entry rather than a reconnect, sets
 * the room name and background music.
 */
using UnityEngine;
using FrameWork;

public class UINuclearWarRoom : UIFishingRoom
{
    [NguiBufField(0)]
    UILabel m_labRoomName;

    [NguiBufField(1)]
    Transform m_tfChangeTable;

    RoomTemplate m_roomTemplate;

    void OnEnable()
    {
    }

    protected override void InitRoom()
    {
        base.InitRoom();

        NguiBuf.Instance.DeSerilize(this, gameObject);

        TemplateMgr<RoomTemplateMgr, RoomTemplate>.Dic.CheckAndGet(1070, ref m_roomTemplate);

        Utils.OnClick(m_tfChangeTable, (GameObject go) =>
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("HopeOpen");
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    protected override void UIListener()
    {
        // base.UIListener is not called, so quitting the room is the only message this override
        // subscribes to. On quit it closes the hall buttons and hides the room.
        Utils.Register(UIGameMsgType.UINotify_Player_Quit_Room, this, OnQuitRoom);
    }

    void OnQuitRoom(object obj)
    {
        MonoSingleton<UIMgr>.Instance().DestoryUI(EN_UI_TYPE.HALLBUTTONS);
        gameObject.SetActive(false);
    }

    protected override void ResetRoom(bool isReconnect)
    {
        base.ResetRoom(isReconnect);
        ChangeScene.GetSingleton().ChangeCurrentScene((int)GameType.Nuclear_War, isReconnect);

        if (!isReconnect)
        {
            // m_roomTemplate is set only if CheckAndGet found template 1070 in InitRoom.
            m_labRoomName.text = m_roomTemplate.Name;
            MusicMngr.Instance().PlayBGM(EN_MUSIC_TYPE.MUSIC_BG_NUCLEARWAR);

        }

    }
}
