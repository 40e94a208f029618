/*
 * Loads the main lobby and decides what to open from static fields that persist across scene
 * loads. After building the main view and marquee, removing the loading-wait UI and preloading, it
 * branches on BackFromAnotherGame. Depending on that value, it re-enters a room, opens a game
 * selector, shows a bankrupt guide or force-quit popup, or queues lobby popups through
 * UIActionBase. The Cptest build skips all of this and sends a quick-start notification. Every
 * other build resets BackFromAnotherGame to Room_Max afterwards.
 */
using UnityEngine;
using System.Collections;
using SimpleJson;

public class UIMainScene : UIPreLoadScene {

	/// <summary>
	/// Set when the novice award opens. Afterwards, a return from a regular room queues the
	/// turntable instead of re-entering the room.
	/// </summary>
	public static bool IsNovice = false;
	/// <summary>
	/// Chooses the view OnGuideGetAward opens; it is reset to NONE after use.
	/// </summary>
	public static FrameWork.GuideGetAwardType GuidType = FrameWork.GuideGetAwardType.NONE;

	/// <summary>
	/// Room_Max is the plain-arrival case, so the lobby popups are queued.
	/// </summary>
	public static FrameWork.GameType BackFromAnotherGame = FrameWork.GameType.Room_Max;

	/// <summary>
	/// Only read by OnRoomForceQuit to choose the popup text.
	/// </summary>
	public static FrameWork.QuitRoomType ForceQuitType = FrameWork.QuitRoomType.NONE;

	protected override IEnumerator LoadingResources() {

		FrameWork.Player m_player = Singleton<GameMgr>.Instance().Self;

		MusicMngr.Instance().PlayBGM(EN_MUSIC_TYPE.MUSIC_BG_DENGLU, true);

		FrameWork.TimeDebug.Log ("已经进入游戏主场景，开始加载一些必须的预制件，时间：{0}");
		MonoSingleton<UIMgr>.Instance ().ShowGameManager ();
		yield return new WaitForEndOfFrame ();
		
		MonoSingleton<UIMgr>.Instance ().CreateUI (EN_UI_TYPE.MAINVIEW);
		yield return new WaitForEndOfFrame ();

		MonoSingleton<UIMgr>.Instance ().CreateUI (EN_UI_TYPE.PAOMADENG);
		yield return new WaitForEndOfFrame ();
		
		MonoSingleton<UIMgr>.Instance ().DestoryUI (EN_UI_TYPE.LOADINGWAIT);
		yield return new WaitForEndOfFrame ();

		PreLoad ();
		yield return new WaitForEndOfFrame ();
		isLoadingReady = true;
		FrameWork.TimeDebug.Log ("完全进入，时间：{0}");

		// This branch neither dispatches nor resets BackFromAnotherGame.
		if (FrameWork.Define.VERSION_TYPE == FrameWork.VersionType.Cptest) {
			MonoSingleton<UIMgr>.Instance().DestoryUI(EN_UI_TYPE.ANNOUNCEMENT);
			Singleton<GameMgr>.Instance().Notify(FrameWork.UIGameMsgType.UINotify_Room_Quickstart, true);
		} else {
			switch (BackFromAnotherGame) {
			case FrameWork.GameType.Major_Room:
			case FrameWork.GameType.Pop_Room:
				MonoSingleton<UIMgr> .Instance ().CreateUI (EN_UI_TYPE.UISELECTGAMES);
				break;
			case FrameWork.GameType.Regular_Room:
				// The turntable is queued only for a novice who has not taken the reward
				// (GetReward not 1) and has a level above 0. Otherwise the client goes back into
				// the regular room.
				if (IsNovice && m_player != null && m_player.GetReward != 1 && m_player.Level > 0 && FrameWork.Define.VERSION_TYPE != FrameWork.VersionType.Cptest) {
					UIActionBase.ClearAction();
					UIActionBase.AddAction(delegate() {
						MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UITURNTABLE);
					});
				} else {
					MonoSingleton<NetMgr>.Instance().RequestEnterRoom (BackFromAnotherGame);
				}
				break;
			case FrameWork.GameType.Boss_room:
			case FrameWork.GameType.Prize_Room:
			case FrameWork.GameType.Free_Room:
				MonoSingleton<NetMgr>.Instance().RequestEnterRoom (BackFromAnotherGame);
				break;
			case FrameWork.GameType.Room_Max:
				// The novice award opens only when the switch allows it and the player has level 1
				// or lower, no exp and no VIP.
				if (Singleton<VersionSwitch>.Instance().ShowNoviceAward && Singleton<GameMgr>.Instance().Self.Level <= 1 && Singleton<GameMgr>.Instance().Self.Exp <= 0 && Singleton<GameMgr>.Instance().Self.VIP <= 0) {
					IsNovice = true;
					MonoSingleton<UIMgr> .Instance ().CreateUI (EN_UI_TYPE.UINOVICEAWARD);
				} else {
					// Earlier queued actions are cleared before this arrival's popups are added.
					// They are queued as announcement, activity, daily sign or turntable,
					// authentication, then tomorrow award.
					UIActionBase.ClearAction();
					JsonObject annouceJson = MonoSingleton<NetMgr>.Instance().AnnouceJson;
					if (Singleton<VersionSwitch>.Instance().ShowAnnoucement && annouceJson != null && annouceJson.Count > 0) {
						UIActionBase.AddAction(delegate() {
							MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.ANNOUNCEMENT);
						});
					}
					string path = HotFix.GetDataPath(FIX_TYPE.active)+"source";
					// The activity view is queued only if the hotfix "source" folder exists and
					// holds at least one file.
					if (System.IO.Directory.Exists(path) && System.IO.Directory.GetFiles(path).Length>0) {
						UIActionBase.AddAction(delegate() {
							MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UIACTIVITYSHOW);
						});
					}
					// Players with UserPanTimes of 0 get the daily sign task; others get the
					// turntable. Both require GetReward not 1 and a level above 0.
					if (Singleton<GameMgr>.Instance().Self.UserPanTimes == 0) {
						if (m_player != null && m_player.GetReward != 1 && m_player.Level > 0 && FrameWork.Define.VERSION_TYPE != FrameWork.VersionType.Cptest) {
							UIActionBase.AddAction(delegate() {
								MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.DAILYSIGNTASK);
							});
						}
					} else if (m_player != null && m_player.GetReward != 1 && m_player.Level > 0 && FrameWork.Define.VERSION_TYPE != FrameWork.VersionType.Cptest) {
						UIActionBase.AddAction(delegate() {
							MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UITURNTABLE);
						});
					}
					if (Singleton<AccountMgr>.Instance().AuthenType == AccountMgr.Authen_Type.uncheck) {
						UIActionBase.AddAction(delegate() {
							MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UIAUTHENTICATION);
						});
					}
					if (Singleton<UITommorrowMgr>.Instance().mTommorrowAward != null
					                    && Singleton<UITommorrowMgr>.Instance().mTommorrowAward.IsShow
					    	&& Singleton<UITommorrowMgr>.Instance().mTommorrowAward.AwardStatus == FrameWork.WelFareAwardStatus.CANGET) {
						UIActionBase.AddAction(delegate() {
							MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UITOMORROW)
								.GetComponent<UITomorrowAward>().Init(UITomorrowAward.INIT_TYPE.SHOW_AWARD);
						});
					}
				}
				break;
			case FrameWork.GameType.Room_Bankrupt:
				OnGuideGetAward();
				break;
			case FrameWork.GameType.Room_ForceQuit:
				OnRoomForceQuit ();
				break;
			default:
				break;
			}
			// Resetting makes the next main-scene load behave as a plain arrival.
			BackFromAnotherGame = FrameWork.GameType.Room_Max;
			//请求下次刷新鱼王时间
 			Singleton<FishKingMgr> .Instance ().GetNextTime ();
		}
	}


	/// <summary>
	/// Runs after a bankrupt return and opens the view selected by GuidType; NONE and unknown types
	/// open nothing.
	/// </summary>
	void OnGuideGetAward() {
		switch (GuidType) {
		case FrameWork.GuideGetAwardType.TURNTABLE:
			MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UITURNTABLE);
			break;
		case FrameWork.GuideGetAwardType.DAILYSIGN:
			MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.DAILYSIGNTASK);
			break;
		case FrameWork.GuideGetAwardType.LUCKYPACKET:
			Utils.Notify (FrameWork.UIGameMsgType.UINotify_LuckyPacketView_Toggle, true);
			break;
		case FrameWork.GuideGetAwardType.MISSION:
			Utils.Notify(FrameWork.UIGameMsgType.UINotify_Mission_View , true);
			break;
		default:
			break;
		}
		GuidType = FrameWork.GuideGetAwardType.NONE;
	}

	void OnRoomForceQuit () {
		// Room and table ids are set to int.MaxValue so the player no longer counts as seated. The
		// popup key then follows ForceQuitType, with a default key for any other type.
		Singleton<GameMgr>.Instance().ClrearList();
		Singleton<GameMgr>.Instance().IsPlaying = false;
		Singleton<GameMgr>.Instance().RoomId = int.MaxValue;
		Singleton<GameMgr>.Instance().TableId = int.MaxValue;
		PopObj popObj; 
		popObj = new PopObj ();
		switch (ForceQuitType) {
		case FrameWork.QuitRoomType.FORCE_QUITGAME:
			popObj.TextKey = "TEXT_FORCE_QUITGAME";
			break;
		case FrameWork.QuitRoomType.INVITEROOM_KICKBYROOMOWNER:
			popObj.TextKey = "TEXT_INVITEROOM_KICKBYROOMOWNER";
			break;
		case FrameWork.QuitRoomType.INVITEROOM_EXPIRE:
			popObj.TextKey = "TEXT_INVITEROOM_EXPIRE";
			break;
		default:
			popObj.TextKey = "TEXT_QUITGAME_DEFAULT";
			break;
		}
		popObj.Type = FrameWork.PopType.Button1PopView;
		Singleton<UIPopsMgr>.Instance ().CreatePop (popObj);
	}
}
