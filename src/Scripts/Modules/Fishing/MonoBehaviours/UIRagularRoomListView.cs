/*
 * Shows the list of regular rooms and handles quick start. Awake finds the children under "Tween",
 * wires the quick-start click and subscribes OnResult to enter-room results. Start fills each room
 * item once. Every enable replays the slide tween, pushes a back-button handler and resets the
 * scroll. OnDisable rewinds the tween so the next enable plays it from the start.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIRagularRoomListView : MonoBehaviour {
	private TweenPosition m_tp;
	private UIScrollView m_sv;
	private Transform m_quickStart;

	public List<UIRagularRoomItem> m_roomCarkListTrans = new List<UIRagularRoomItem>();
	void Awake() {
		m_quickStart = transform.FindChild ("Tween/quickStart");
		m_tp = transform.FindChild ("Tween").GetComponent<TweenPosition> ();
		m_sv = transform.FindChild ("Tween/Rooms").GetComponent<UIScrollView> ();

		UIEventListener.Get (m_quickStart.gameObject).onClick = OnQuickStart;

		// OnResult also receives the code 1 that OnQuickStart posts itself when money is negative.
		Singleton<GameMgr>.Instance ().Register (FrameWork.UIGameMsgType.UINotify_Enter_Ragular_Result, this, OnResult);
	}

	void Start () {
		InitView ();
	}

	void OnEnable() {
		m_tp.Replay ();
		// While this view is on the back stack, pressing back sends the return-to-main
		// notification.
		MonoSingleton<BackEventMgr>.Instance ().PushStack (this.transform, (o) => {
			Singleton<GameMgr>.Instance().Notify(FrameWork.UIGameMsgType.UINotify_Back_To_Main, null);
		});
		m_sv.ResetPosition ();
	}

	void OnResult (object obj) {
		// Results that arrive while the list is hidden are dropped, so no popup opens over another
		// screen.
		if (! this.gameObject.activeInHierarchy) {
			return;
		}
		if (obj == null) {
			return;
		}
		// The code becomes a text key; a result of -2 gives "EnterRoomResult-2".
		string tips = "EnterRoomResult" + obj.ToString();
		// Code -2 gets a two-button popup whose callback opens the recharge view with argument 1.
		// Any other code shows a plain popup with the same key.
		if ((int)obj == -2) {
			PopObj popObj; 
			popObj = new PopObj ();
			popObj.Type = FrameWork.PopType.Button2PopView; 
			popObj.TextKey = tips;
			popObj.CallBack = delegate(object o) {
				Singleton<GameMgr>.Instance ().Notify (FrameWork.UIGameMsgType.UINotify_Open_RechargeView, 1);
			};
			Singleton<UIPopsMgr>.Instance ().CreatePop (popObj);
		} else {
			Singleton<UIPopsMgr>.Instance ().CreateNormalPop (tips);
		}
	}

	void OnDisable() {
		m_tp.ResetToBeginning ();
	}

	void InitView () {
		foreach (UIRagularRoomItem trans in m_roomCarkListTrans) {
			// The room id comes from the item's GameObject name, so each item must be named with
			// its room id.
			trans.InitView (Utils.TryParseInt(trans.name));
		}
		m_sv.ResetPosition ();
	}

	void OnQuickStart (GameObject button) {
		FrameWork.Player player = Singleton<GameMgr> .Instance ().Self;
		// Only a negative balance is refused; zero money still goes on to quick start.
		if (player.Money < 0) {
			Singleton<GameMgr>.Instance().Notify(FrameWork.UIGameMsgType.UINotify_Enter_Ragular_Result, 1);
			return;
		}
		int roomId = Singleton<RoomMgr>.Instance().GetQuickStartRoom();
		Singleton<RoomMgr>.Instance().QuickStart(roomId);
	}
}
