/*
 * Queues VIP glory banners per chair and plays one at a time. PlayGlory records or refreshes a
 * seat's entry and then calls StartMove. StartMove sorts the queue, clones the banner prefab for
 * the first playable entry and hands it to UIGlory. The IsPlay flag is shared with UIGlory: it is
 * set while a banner flies, and each tween completion clears it and calls StartMove again, so
 * queued banners play one after another. PlayGloryByVipLevel shows a standalone banner and refuses
 * with a notice while another is playing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FrameWork;
using System.Linq;
using System;

/// <summary>
/// 跟换vip标记的动态表现
/// </summary>
public class UIPlayerGloryMessage:IComparer<UIPlayerGloryMessage>,IComparable<UIPlayerGloryMessage> {
	public bool canPlay = false;
	public int VipLevel = 0;
	public int chairId = 0;
	public float dateTime = 0;
	public int uId = 0;
	public UIGlory CurGloryAnim;

	/// <summary>
	/// Compares by VIP level only; List.Sort() without an argument uses CompareTo instead.
	/// </summary>
	public int Compare(UIPlayerGloryMessage x, UIPlayerGloryMessage y) {
		return x.VipLevel.CompareTo(y.VipLevel);
	}
	/// <summary>
	/// Entries with canPlay true sort before false ones, because true.CompareTo(false) is 1 and
	/// negating it gives -1. Among equal canPlay values, a lower VIP level sorts first.
	/// </summary>
	public int CompareTo(UIPlayerGloryMessage other) {
		if(this.canPlay == other.canPlay)
			return this.VipLevel.CompareTo(other.VipLevel);
		else
			return - this.canPlay.CompareTo(other.canPlay);
	}
}
public class GloryMgr : Singleton<GloryMgr> {
	private bool isplay = false;
	private List<UIPlayerGloryMessage> m_vipGloryTweenList=new List<UIPlayerGloryMessage>();

	/// <summary>
	/// Destroys live banner objects but leaves the queued entries in the list.
	/// </summary>
	public void Clear(){
		foreach(UIPlayerGloryMessage m in m_vipGloryTweenList){
			if(m.CurGloryAnim!=null)
				UnityEngine.Object.DestroyImmediate(m.CurGloryAnim.gameObject);
		}
		IsPlay = false;
	}


	public bool IsPlay
	{
		get{return isplay;}
		set{isplay = value;}
	}
	/// <summary>
	/// vip升级动态表现，规定当前正在播放不播放。
	/// </summary>
	/// <param name="vipLevel">Vip level.</param>
	public void PlayGloryByVipLevel(int vipLevel,int depth)
	{
		if(isplay){
			Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_UIVIPSHOW_01", new string[0]);
			return;
		}
		isplay = true;
		// A template with no animation path resets the flag, so a later call can still play.
		VipTemplate vt = FrameWork.TemplateMgr<VipTemplateMgr, VipTemplate>.Dic[vipLevel];
		if(vt == null || string.IsNullOrEmpty(vt.vipAnimPath)){
			isplay = false;
			return;
		}
	   UIGlory ug = Utils.Clone<UIGlory>(ResLoadManager<EN_PREFAB_TYPE, Transform>.Create(vt.vipAnimPath),
	              UIMgr.UIRoot , new Vector3(-1100, 0, 0));			
		ug.Init(vt, depth);
	}

	/// <summary>
	/// 玩家眼红，显示
	/// </summary>
	/// <param name="m_id">M_id.</param>
	public void PlayGlory(int m_id)
	{
		//检测
		if(!Singleton<GameMgr>.Instance().HasPlayer(m_id))return;
		Player player = Singleton<GameMgr>.Instance().GetPlayer(m_id);
		VipTemplate vt = null;
		if(!TemplateMgr<VipTemplateMgr, VipTemplate>.Dic.CheckAndGet(player.VIP, ref vt) )return;
		if (string.IsNullOrEmpty (vt.vipAnimPath))return; //注释此处将可强制测试.

		UIPlayerGloryMessage playerMessage = GetInfoById (m_id);

		if (playerMessage == null) {
			playerMessage = new UIPlayerGloryMessage ();
			m_vipGloryTweenList.Add (playerMessage);
			playerMessage.chairId = m_id;
		}

		//看下这个人是不是在规定的时间
		if (!player.IsPlayer && playerMessage.uId == player.Uid && 
			playerMessage.dateTime > 0&& Time.time - playerMessage.dateTime<=60) {
			//此次通知不会被播放
			playerMessage.canPlay = false;
			return;
		}
		// This point is reached by real players, by new or changed seat occupants, and after more
		// than 60 seconds. For example, a non-player with the same uid stored at dateTime 100 and
		// Time.time 150 gives 50 ≤ 60, so that notice is dropped.
		playerMessage.dateTime = Time.time;
		playerMessage.uId = player.Uid;
		playerMessage.VipLevel = player.VIP;
		playerMessage.canPlay = true;
		StartMove ();
	}

	public UIPlayerGloryMessage GetInfoById(int chairId){
		if (m_vipGloryTweenList.Count == 0)
			return null;
		for (int i = 0; i < m_vipGloryTweenList.Count; i ++) {
			if (m_vipGloryTweenList [i].chairId == chairId)
				return m_vipGloryTweenList [i];
		}
		return null;
	}

	public void StartMove(){
		if (IsPlay)
			return;
		if(m_vipGloryTweenList == null || m_vipGloryTweenList.Count<=0 )
			return;
		// After sorting, if index 0 is not playable then no entry is, so one check at the front is
		// enough.
		m_vipGloryTweenList.Sort ();
		UIPlayerGloryMessage message = m_vipGloryTweenList [0];
		if (message.canPlay != true)
			return;
		if (!Singleton<GameMgr>.Instance ().HasPlayer (message.chairId)) {
			message.canPlay = false;
			// The vacant seat is marked unplayable and the queue is re-sorted; each pass flips one
			// entry, so the recursion ends.
			StartMove ();
			return;
		}
		Player player = Singleton<GameMgr>.Instance().GetPlayer(message.chairId);
		VipTemplate vt = FrameWork.TemplateMgr<VipTemplateMgr, VipTemplate>.Dic[player.VIP];
		UIGlory anim  = Utils.Clone<UIGlory>(ResLoadManager<EN_PREFAB_TYPE, Transform>.Create(vt.vipAnimPath),UIMgr.UIRoot , new Vector3(-1100, 0, 0));

		// A banner already attached to this seat is destroyed before the new one replaces it.
		if(message.CurGloryAnim != null){
			UnityEngine.Object.DestroyImmediate(message.CurGloryAnim.gameObject);
		}

		message.CurGloryAnim = anim;
		anim.Init(player, vt.vipSoundPath,message);
	}
}
