/*
 * Regular fishing room screen built on UIFishingRoom. InitRoom runs the base setup, then fills the
 * NguiBufField-tagged fields from this GameObject by index. ResetRoom sets up the panels and
 * background music from the room id and kind, but only on a fresh entry. It then clears crit
 * effects, starts room-specific panels and requests fish-king data on every reset. Three handlers
 * are registered in UIListener. A level change queues guide arrows, a mission status toggles the
 * room-name label, and crit messages add or remove one effect object per seat in Id_Trans_Baoji.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


[AddComponentMenu("Game/UIRegularRoom")]
public class UIRegularRoom : UIFishingRoom {

	/// <summary>
	/// Template that OnBaoJiPop clones for each seat showing a crit effect.
	/// </summary>
	public Transform m_itemBaoji;
	// 邀请赛房间信息
	[NguiBufField(0)]
	private Transform m_tfInviteRoomInfo	= null;
	//房间名称
	[NguiBufField(1)]
	private UILabel m_labRoomName			= null;
	// 比赛赛房间信息
	[NguiBufField(2)]
	private Transform m_tfMatchRoomInfo		= null;
	//锁定鱼和自动炮
	[NguiBufField(3)]
	private Transform m_propLockFish		= null;
	// 鱼王信息
	[NguiBufField(4)]
	private Transform m_tfFishKing			= null;
	// 武器
	[NguiBufField(5)]
	private UIItemListView m_uiItemList		= null;

	// 存储 seatid	和	对应show status的obj
	private Dictionary<int, GameObject> Id_Trans_Baoji = new Dictionary<int, GameObject>();




	void OnEnable() {
		// Level-1 players get the firing guide arrow over the players each time the room is
		// enabled.
		if (Singleton<GameMgr>.Instance ().Self.Level == (int)EN_PLAYER_LEVEL.LEVEL_1) {
			Singleton<UIPopsMgr>.Instance().CreateGuideArrow(m_players, "GUIDE_TIP_FAPAO", 150, EN_POS.NONE, 3.5f);
		}
	}

	protected override void InitRoom() {
		base.InitRoom ();
		// The NguiBufField fields stay null until this runs, and ResetRoom and the handlers
		// dereference them.
		NguiBuf.Instance.DeSerilize (this, gameObject);
	}

	protected override void UIListener() {
		Utils.Register (FrameWork.UIGameMsgType.UINotify_Change_level, this, AddIntoGuide);
		Utils.Register (FrameWork.UIGameMsgType.UINotify_Start_Real_Time_Mission, this, OnMissionStatus);
		Utils.Register (FrameWork.UIGameMsgType.UINotify_Display_BaoJiPop, this, OnBaoJiPop);
	}

	protected override void ResetRoom(bool isReconnect) {
		base.ResetRoom (isReconnect);
		// On a reconnect the panels, label and music are left as they are; only the steps after
		// this block run again.
		if (!isReconnect) {
			// Room 1050 shows the invite panel. Room 1060 shows the match panel, hides the
			// fish-king panel and gets its own music and scene.
			Utils.SetActive (m_tfInviteRoomInfo, Singleton<GameMgr>.Instance().RoomId == 1050);
			Utils.SetActive (m_tfMatchRoomInfo, Singleton<GameMgr> .Instance ().RoomId == 1060);
			Utils.SetActive(m_labRoomName.transform, Singleton<GameMgr>.Instance().RoomKindId == FrameWork.GameType.Regular_Room);
			Utils.SetActive (m_tfFishKing, Singleton<GameMgr> .Instance ().RoomId != 1060);
			if (Singleton<GameMgr>.Instance().RoomKindId == FrameWork.GameType.Regular_Room) {
				RoomTemplate template = FrameWork.TemplateMgr<RoomTemplateMgr, RoomTemplate>.Dic[Singleton<GameMgr>.Instance().RoomId];
				// The room-name label is filled only when a template is found for the current room
				// id.
				if (template != null) {
					m_labRoomName.text = template.Name;
				}
			}
			m_uiItemList.InitView();

			if (Singleton<GameMgr> .Instance ().RoomId == 1060) {
				MusicMngr.Instance().PlayBGM(EN_MUSIC_TYPE.MUSIC_BG_NUCLEARMATCH, true);			
			} else {
				// Random.Range with ints excludes the upper bound, so it returns 1 or 2 and picks
				// one of the two tracks.
				MusicMngr.Instance ().PlayBGM ((UnityEngine.Random.Range (1, 3) == 1 ? EN_MUSIC_TYPE.MUSIC_BG_LILIANCHANG_01 : EN_MUSIC_TYPE.MUSIC_BG_LILIANCHANG_02), true);				
			}
		}
		//显示暴击
		OnBaoJiPop (null);

		// The rookie mission starts only in regular rooms. The OnBaoJiPop(null) call just above
		// has already removed all crit effects.
		if (Singleton<GameMgr>.Instance().RoomKindId == FrameWork.GameType.Regular_Room) {
			Singleton<UIPopsMgr>.Instance().OnRookieMission();
		}
		if (Singleton<GameMgr>.Instance().RoomId == 1050) {
			m_tfInviteRoomInfo.GetComponent<UIInviteRoomInfo>().InitView();
		}
		if(Singleton<GameMgr> .Instance().RoomId == 1060)
		{
			// 切换场景
			ChangeScene.GetSingleton().ChangeCurrentScene(((int)EN_SCENE_ID.SCENE_MATCH) ,isReconnect);
			m_tfMatchRoomInfo.GetComponent<UINuclearMatchInfo>().InitView();
		}
		
		// Room 1060 skips both fish-king requests, matching the hidden fish-king panel.
		if(Singleton<GameMgr> .Instance().RoomId != 1060)
		{
			//请求鱼王宝箱	金币
			Singleton<FishKingMgr> .Instance ().GetGoldAward (false);		
			//请求下次刷新鱼王时间
			Singleton<FishKingMgr> .Instance ().GetNextTime ();
		}
		// An active rookie package sends the suspend notification with true each time the room
		// resets.
		if (MonoSingleton<RechargeCommonApi>.Instance().mRookiePackageInfo.isActive) {
			Singleton<GameMgr>.Instance().Notify(FrameWork.UIGameMsgType.UINotify_Switch_RookiePackageSuspend, true);
		}
	}

	//显示暴击特效
	private void OnBaoJiPop (object obj) {
		//服务器 通知 停止所有创建者 的暴击特效
		if (obj == null) {
			// A null message destroys every tracked effect and empties the map; ResetRoom uses
			// this to start clean.
			foreach (GameObject obj1 in Id_Trans_Baoji.Values) {
				GameObject.Destroy (obj1);
			}
			Id_Trans_Baoji.Clear();
			return;
		}
		//客户端通过桌子对应的方向 显示IsShowing 
		int chairId = Convert.ToInt32 (obj); //服务器发来的 座位Id
		// 消除状态
		if ((chairId > 3) && Id_Trans_Baoji.ContainsKey (chairId - 4)) {
			// Values of 4 and up mean removal for seat chairId-4. For example, 6 destroys and
			// forgets the effect on seat 2, while 2 adds one there.
			GameObject.Destroy (Id_Trans_Baoji [chairId - 4]);
			Id_Trans_Baoji.Remove (chairId - 4);
			return;
		}
		//接受状态	不存在	直接return
		if ((chairId > 3) && !Id_Trans_Baoji.ContainsKey (chairId - 4)) {
			// A removal for a seat with no effect is ignored.
			return;
		}
		// Negative ids stop here. Every key added below is a seat from 0 to 3, so chairId-4 is
		// never found.
		if (chairId < 0 && !Id_Trans_Baoji.ContainsKey (chairId - 4)) {
			return;
		}
		// Id_Trans_Baoji已存在键值， 重复添加
		if (Id_Trans_Baoji.ContainsKey (chairId)) {
			// Each seat shows at most one crit effect.
			return;
		}
		GameObject baojiTips = GameObject.Instantiate<GameObject>(m_itemBaoji.gameObject);
		// UIPlayerList is indexed by seat. The clone is placed at the player's PosEffect and
		// recorded only when that player is active.
		UIPlayer player = Singleton<GameMgr>.Instance().UIPlayerList[chairId];
		if (player != null && player.gameObject.activeInHierarchy) {
			baojiTips.transform.parent = this.transform;
			baojiTips.transform.position = player.PosEffect;
			baojiTips.transform.localScale = Vector3.one;
			Id_Trans_Baoji.Add (chairId, baojiTips);
		}
	}

	IEnumerator DestoryObjectTip (GameObject obj) {
		// Waits 1.5 seconds before destroying the given object when started as a coroutine.
		yield return new WaitForSeconds (1.5f);
		GameObject.DestroyObject (obj);
		this.StopCoroutine ("DestoryObjectTip");
	}

	void OnMissionStatus(object obj) {
		if (!this.gameObject.activeInHierarchy) {
			return;
		}
		if (Singleton<GameMgr>.Instance().RoomKindId == FrameWork.GameType.Inivite_Room) {
			return;
		}
		if (obj == null) {
			return;
		}
		// True hides the room-name label and false shows it. Hidden rooms, invite rooms and null
		// messages are ignored above.
		m_labRoomName.gameObject.SetActive (!(bool)obj);
	}
	
	private void AddIntoGuide(object obj) {
		// Only a true message queues guides, and only while the room is visible.
		bool res = obj == null ? false :  (bool)obj ;
		if (!res) {
			return;
		}
		if (!this.gameObject.activeInHierarchy) {
			return;
		}
		int lv = Singleton<GameMgr>.Instance().Self.Level;
		Transform bulletSkill = transform.Find("Right/BulletSkill");
		bool IsBullectLocked = transform.Find("Right/BulletSkill").GetComponent<UIBullectSKill>().IsLocked;
		// At levels 6 to 10, the auto-fire guide needs the bag check on 6075 and the lock-fish
		// guide needs at least one 4011. Each unbraced if governs only the AddGuideObject call
		// after it.
		if (lv >= (int)EN_PLAYER_LEVEL.LEVEL_6 && lv <= (int)EN_PLAYER_LEVEL.LEVEL_10) {
			if(Singleton<Bag>.Instance().Check(6075))
			MonoSingleton<Guide>.Instance().AddGuideObject(new NotifyObject() {
				Instance = m_autoFire.gameObject,
				CallBack = (o) => {
					Singleton<UIPopsMgr>.Instance().CreateGuideArrow(m_autoFire.transform, "RANDOM_GUIDE_TIP_AUTO_FIRE", 150, EN_POS.NONE, 3.5f);
				},
			});
			if(Singleton<Bag>.Instance().GetItemNum(4011)>0)
			MonoSingleton<Guide>.Instance().AddGuideObject(new NotifyObject() {
				Instance = m_propLockFish.gameObject,
				CallBack = (o) => {
					Singleton<UIPopsMgr>.Instance().CreateGuideArrow(m_propLockFish.transform, "GUIDE_TIP_LOCKFISH", 150, EN_POS.NONE, 3.5f);
				},
			});
		}
		// The ranges overlap: a level 6 or 7 player with the bullet skill locked gets both
		// bullet-skill tips queued.
		if (lv >= (int)EN_PLAYER_LEVEL.LEVEL_5 && lv <= (int)EN_PLAYER_LEVEL.LEVEL_7 && IsBullectLocked) {
			MonoSingleton<Guide>.Instance().AddGuideObject(new NotifyObject() {
				Instance = bulletSkill.gameObject,
				CallBack = (o) => {
					Singleton<UIPopsMgr>.Instance().CreateGuideArrow(bulletSkill, "RANDOM_GUIDE_TIP_BULLET_SKILL_1", 150, EN_POS.NONE, 3.5f);
				},
			});
		}
		if (lv >= (int)EN_PLAYER_LEVEL.LEVEL_6 && lv <= (int)EN_PLAYER_LEVEL.LEVEL_8 && IsBullectLocked) {
			MonoSingleton<Guide>.Instance().AddGuideObject(new NotifyObject() {
				Instance = bulletSkill.gameObject,
				CallBack = (o) => {
					Singleton<UIPopsMgr>.Instance().CreateGuideArrow(bulletSkill, "RANDOM_GUIDE_TIP_BULLET_SKILL_2", 150, EN_POS.NONE, 3.5f);
				},
			});
		}
		// These arrows are shown at once rather than queued. Levels 2 and 5 point at the player's
		// own gun, found by Self.ChairId.
		switch (lv) {
		case (int)EN_PLAYER_LEVEL.LEVEL_2:
			Singleton<UIPopsMgr>.Instance().CreateGuideArrow (Singleton<GameMgr> .Instance ().UIPlayerList[Singleton<GameMgr> .Instance ().Self.ChairId].Gunscript.transform.FindChild("PlussGun"), "GUIDE_TIP_BULLET_VALUE", 150, EN_POS.NONE, 3.5f);
			break;
		case (int)EN_PLAYER_LEVEL.LEVEL_4:
			Singleton<UIPopsMgr>.Instance().CreateGuideArrow(m_propLockFish, "GUIDE_TIP_LOCKFISH", 150, EN_POS.NONE, 3.5f);
			break;
		case (int)EN_PLAYER_LEVEL.LEVEL_5:
			Singleton<UIPopsMgr>.Instance().CreateGuideArrow (Singleton<GameMgr> .Instance ().UIPlayerList[Singleton<GameMgr> .Instance ().Self.ChairId].Gunscript.transform, "GUIDE_TIP_BULLET_SKILL1", 150, EN_POS.NONE, 3.5f);
			break;
		}
	}
}
