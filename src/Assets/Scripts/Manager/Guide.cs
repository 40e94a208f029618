/*
 * Keeps a list of registered guide targets and, once started, picks one at random every ten
 * seconds and fires it. A target qualifies only if its object is active in the hierarchy and it
 * still has a callback. The chosen callback runs once, then its entry is removed from the list.
 * StartPopGuide restarts the repeat, and StopPopGuide cancels it and destroys the guide-arrow UI.
 * A separate level-change handler runs only for the Chinese language file and, at levels 6 and 7,
 * shows a two-button pop whose callback calls GameMgr.QuitRoom with the prize or boss room type.
 */
using UnityEngine;
using FrameWork;
using System.Collections.Generic;

public class Guide : MonoSingleton<Guide> {
	
	private List<NotifyObject> m_action=new List<NotifyObject>(); //可用的指引按钮
	/// <summary>
	/// Entries are matched by Instance, so a second registration for the same object is ignored and
	/// the first callback is kept.
	/// </summary>
	public void AddGuideObject(NotifyObject go){
		for(int i=0;i<m_action.Count;i++){
			if(go.Instance==m_action[i].Instance){
				return;
			}
		} 
		m_action.Add(go);
	}
	
	private void InvokeGuide(){
		List<int> idxs = new List<int>();
		for(int i=0;i<m_action.Count;i++){
			if(m_action[i].Instance!=null){		
				if(m_action[i].CallBack!=null){
					// Instance is cast to GameObject, so every registered Instance must be a
					// GameObject.
					if(((GameObject)m_action[i].Instance).activeInHierarchy){
						idxs.Add(i);
					}
				}
			}
		}
		if (idxs.Count <= 0) return;
		
		int id = UnityEngine.Random.Range(0, idxs.Count);
		NotifyObject  itm = m_action[idxs[id]];
		// The callback receives itself as its argument; clearing it and removing the entry keeps
		// each target from firing more than once.
		itm.CallBack(itm.CallBack);
		itm.CallBack=null;
		
		// Only one entry is removed, so the index collected before the removal still points at it.
		m_action.RemoveAt(idxs[id]);
	}
	
	void Awake(){
		if(Guide._instance==null)
			Guide._instance = this;
		Utils.Register(UIGameMsgType.UINotify_Open_RegularRoom,this,StartPopGuide);
		Utils.Register(UIGameMsgType.UINotify_Change_level,this,ShowGuide);
	}

	public void StopPopGuide()
	{
		MonoSingleton<UIMgr>.Instance().DestoryUI(EN_UI_TYPE.UIGUIDEARROW);
		if(IsInvoking("InvokeGuide"))
			CancelInvoke("InvokeGuide");
	}

	public void StartPopGuide(object obj = null)
	{
		if(IsInvoking("InvokeGuide"))
			CancelInvoke("InvokeGuide");
		// The first call comes after one second and then repeats every ten seconds; cancelling
		// first keeps repeated starts from stacking timers.
		InvokeRepeating("InvokeGuide",1,10);
	}

	private void ShowGuide(object obj)
	{
		if("Language_zh" != Define.LAUGUAGEFILE) return;
		// A null message counts as false, so nothing is shown unless the sender passes true.
		bool autoJudge = null == obj ? false : (bool)obj;
		if(autoJudge)
		{
			if(!Singleton<GameMgr>.Instance().IsPlaying) return;
			if(!Singleton<GameMgr>.Instance().IsInRegularRooms) return;
			int level = Singleton<GameMgr>.Instance().Self.Level;
			switch(level)
			{
				case 6:
					UIPopsMgr.Instance().CreateRoomUnlockPop(new PopObj
				    {
						Type = PopType.Button2PopView,
						TextKey = "REMIND_GUIDE001",
	                    okKey = "REMIND_BUTTON002",
	                    cancelKey = "REMIND_BUTTON001",
	                    TitleKey = "REMIND_TITLE001",
	                    CallBack = (o) => { Singleton<GameMgr>.Instance().QuitRoom(GameType.Prize_Room); }
				    });
					break;
				case 7:
					UIPopsMgr.Instance().CreateRoomUnlockPop(new PopObj
					{
						Type = PopType.Button2PopView,
						TextKey = "REMIND_GUIDE003",
						okKey = "REMIND_BUTTON002",
						cancelKey = "REMIND_BUTTON001",
						TitleKey = "REMIND_TITLE003",
						CallBack = (o) => { Singleton<GameMgr>.Instance().QuitRoom(GameType.Boss_room); }
					});
					break;
			}
		}
	}
}
