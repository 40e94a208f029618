/*
 * Specializes the fishing room for boss fights. On init it finds the rank panel and top bar, then
 * subscribes to four game messages. The kill and escape handlers get the end view from the UI
 * manager, set the outcome and boss id, and call RoomEndMsg. The award handler passes its data to
 * AwardMessage, so the end view opens only after both parts have arrived. ResetRoom refreshes the
 * room name and the rank panel for the current boss.
 */
using SimpleJson;
using UnityEngine;
using Debuger = FrameWork.Debuger;
using FrameWork;

[AddComponentMenu("Game/UIBossRoom")]
public class UIBossRoom : UIFishingRoom
{
    private UIBossRoomRank m_rank;
    private Transform m_bossFail;
    private Transform m_top;

    private GameObject m_leaveRoomPop;

    protected override void InitRoom()
    {
        base.InitRoom();
        // Rank and top are looked up by child name here, and ResetRoom dereferences both, so it
        // relies on InitRoom having run first.
        m_rank = transform.FindChild("Rank").GetComponent<UIBossRoomRank>();
        m_top = transform.FindChild("top");
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Boss_Been_Killed, this, OnBossKilled);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Boss_Escape, this, OnBossEscape);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_BossAwardMessage, this, BossAwardMsg);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Close_BossRoom, this, CloseBossRoom);
    }

    private void CloseBossRoom(object obj)
    {
        UIBossRoomEndView bossRoomEnd = MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UIBOSSROOMENDVIEW).GetComponent<UIBossRoomEndView>();
        bossRoomEnd.CloseBossRoom(obj);
    }

    protected override void ResetRoom(bool isReconnnet)
    {
        base.ResetRoom(isReconnnet);
        // The displayed name comes from the room template keyed by the game manager's current room
        // id.
        m_top.FindChild("RoomName").GetComponent<UILabel>().text = TemplateMgr<RoomTemplateMgr, RoomTemplate>.Dic[Singleton<GameMgr>.Instance().RoomId].Name;
        m_rank.InitRankView(Singleton<BossRoomMgr>.Instance().CurBossId);
    }

    private void OnBossEscape(object obj)
    {
        // Escape events that arrive while the room is hidden are ignored, so no end view is
        // created for a room the player has already left.
        if (gameObject.activeInHierarchy == false)
        {
            return;
        }
        if (obj == null) return;
        // The escape payload is the boss id as a boxed int, while the kill payload is the Fish
        // itself.
        int bossId = (int)obj;
        MusicMngr.Instance().PlayBossGameSound(EN_MUSIC_TYPE.MUSIC_007_FISH_SPECH, false);
        UIBossRoomEndView bossRoomEnd = MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UIBOSSROOMENDVIEW).GetComponent<UIBossRoomEndView>();
        bossRoomEnd.m_playerIsSuccess = false;
        bossRoomEnd.m_bossID = bossId;
        bossRoomEnd.RoomEndMsg();
    }

    private void OnBossKilled(object obj)
    {
        MusicMngr.Instance().PlayBossGameSound(EN_MUSIC_TYPE.MUSIC_006_NMW_DEFEAT, false);
        if (gameObject.activeInHierarchy == false)
        {
            return;
        }
        if (obj == null) return;
        // The killed Fish's FishId becomes the boss id that the end view reports.
        Fish fish = (Fish)obj;
        UIBossRoomEndView bossRoomEnd = MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UIBOSSROOMENDVIEW).GetComponent<UIBossRoomEndView>();
        bossRoomEnd.m_playerIsSuccess = true;
        bossRoomEnd.m_bossID = fish.FishId;
        bossRoomEnd.RoomEndMsg();
    }

    private void BossAwardMsg(object obj)
    {
        // The award payload is passed through untouched; the end view casts it to a JsonObject.
        UIBossRoomEndView bossRoomEnd = MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UIBOSSROOMENDVIEW).GetComponent<UIBossRoomEndView>();
        bossRoomEnd.AwardMessage(obj);
    }
}
