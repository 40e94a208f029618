/*
 * Drives a DragonBones-animated fish on the "Fish" child. It plays "stay" while swimming, plays
 * "die" once on death, and gives CountSecond that animation's totalTime. Every update the child is
 * turned and mirrored to follow the parent's heading, and it is flipped vertically when GameMgr
 * reports the view rotated.
 */
using UnityEngine;
using System.Collections;
using DragonBones;
using SimpleJson;
using System;
/// <summary>
/// 龙骨鱼
/// </summary>
[AddComponentMenu("Game/DragonBombFish")]
public class DragonBombFish : NormalFish {
	UnityArmatureComponent m_uac ;
	Vector3 m_vectorScale;
	int m_flipPlayerPos;
	void  Awake() {
		m_uac = transform.FindChild ("Fish").GetComponent<UnityArmatureComponent> ();
		Listener ();
	}
	void OnEnable(){
		IsFishDead = false;
		m_onFrezonTime = 0f;
		m_uac.color = m_white;
		Vector3 localSca = transform.FindChild ("Fish").localScale;
		// Absolute values are stored because OnUpdate writes signed scales back to the child, and
		// a raw capture on a later enable would carry a flip in.
		m_vectorScale = new Vector3 (Math.Abs(localSca.x),Math.Abs(localSca.y),Math.Abs(localSca.z));
		m_flipPlayerPos = Singleton<GameMgr>.Instance().IsRotated?-1:1;
	}

	/// <summary>
	/// 执行游动动画
	/// </summary>
	override protected void _doSwinAnim(){
		m_uac.animation.Play("stay",-1);
		m_uac.GetComponent<BoxCollider>().enabled = true;
		IsFishDead = false;
	}

	/// <summary>
	/// 鱼死亡动画
	/// </summary>
	override protected void _doDieAnim(int _money){
		transform.GetComponent<hoMove> ().Stop ();
		m_uac.GetComponent<BoxCollider>().enabled = false;
		m_uac.animation.Play("die",1);
		MusicMngr.Instance ().PlayRandomWordsByFish (FishType);	
		MusicMngr.Instance().PlayFishCaught(FishType);
		StartCoroutine (CountSecond (0f, _money, m_uac.animation.GetState("die").totalTime));
	}

	/// <summary>
	/// 设置层级
	/// </summary>
	override protected void _setFishLayer(int orderInLayer = 0) {
		int layer = 640 - FishConfig.FishDepth * 10 - orderInLayer * 2;
		m_uac.sortingOrder = layer;
	}

	/// <summary>
	/// 被子弹击中颜色变红
	/// </summary>
	override protected void _onHit() {
		StopCoroutine("OnHitDelay");
		StartCoroutine("OnHitDelay",0.5f);
	}

	/// <summary>
	/// 被子弹击中颜色变红
	/// </summary>
	IEnumerator OnHitDelay(float time){
		m_uac.color = m_red ;
		yield return new WaitForSeconds(time);
		m_uac.color = m_white ;
	}
	override protected void  OnUpdate() {
		// A parent y angle above 180 gives -1. For example, 200 degrees sets the child to (0, 90,
		// 0) and negates its x scale, while 30 degrees gives (0, -90, 0) with a positive x scale.
		int centerAngle_y = transform.localEulerAngles.y>180?-1:1;
		transform.FindChild ("Fish").localEulerAngles = new Vector3 (0, -90 * centerAngle_y , 0);
		transform.FindChild ("Fish").localScale = new Vector3 (m_vectorScale.x*centerAngle_y,m_vectorScale.y*m_flipPlayerPos,m_vectorScale.z);
	}
}
