/*
 * Drives a boss built from 3D meshes. Awake collects the children of "Fish/group1", and the hit
 * tint and draw order both act on that list. On death the fish stops its path movement, disables
 * its collider, fires the Animator "die" trigger and passes the money on to CountSecond.
 */
using UnityEngine;
using System;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
public class BossFish3D: NormalFish {

	Transform childFish;
	List<Transform> meshList = new List<Transform> ();
	NotifyObject m_initFish = new NotifyObject ();

	void  Awake() {		
		childFish = transform.FindChild ("Fish");
		// Every child of group1 is kept, with or without a Renderer; the later loops skip children
		// that have none.
		for (int i = 0; i < childFish.FindChild ("group1").childCount; ++i) {
			Transform m =  childFish.FindChild ("group1").GetChild (i);
			meshList.Add (m);
		}
		Listener ();
	}

	override protected void _onHit() {
		StopCoroutine("OnHitDelay");
		StartCoroutine("OnHitDelay",0.5f);
	}

	/// <summary>
	/// 被子弹击中颜色变红
	/// </summary>
	IEnumerator OnHitDelay(float time){
		for (int i = 0; i < meshList.Count; ++i) {
			if (meshList [i].GetComponent<Renderer> ()) {
				// Reading .material gives this renderer its own material instance, so the tint
				// does not spread to other objects sharing the asset.
				Material mat = meshList [i].GetComponent<Renderer> ().material;
				mat.SetColor("_Color",new Color (0xff / 255f, 0x8e / 255f, 0x8e / 255f, 0xff / 255f));
			}
		}
		yield return new WaitForSeconds(time);
		for (int i = 0; i < meshList.Count; ++i) {
			if (meshList [i].GetComponent<Renderer> ()) {
				Material mat = meshList [i].GetComponent<Renderer> ().material;
				mat.SetColor("_Color",new Color (0xff / 255f, 0xff / 255f, 0xff / 255f, 0xff / 255f));
			}
		}
	}

	/// <summary>
	/// 执行游动动画
	/// </summary>
	override protected void _doSwinAnim(){
		// When m_initFish has an Instance, FishType goes to its CallBack and the collider is left
		// alone; otherwise the collider is switched on here.
		if (m_initFish.Instance != null) {
			m_initFish.CallBack (FishType);
		} else {			
			childFish.GetComponent<BoxCollider> ().enabled = true;
		} 
		IsFishDead = false;
	}

	/// <summary>
	/// 鱼死亡动画
	/// </summary>
	override protected void _doDieAnim(int _money){
		MusicMngr.Instance ().PlayRandomWordsByFish (FishType);
		MusicMngr.Instance ().PlayFishCaught (FishType);
		transform.GetComponent<hoMove> ().Stop ();		
		childFish.GetComponent<BoxCollider>().enabled = false;
		childFish.GetComponent<Animator> ().SetTrigger ("die");
		StartCoroutine (CountSecond (0.5f, _money, 2f));
	}

	/// <summary>
	/// 设置层级
	/// </summary>
	override protected void _setFishLayer(int orderInLayer = 0) {		
		for (int i = 0; i < meshList.Count; ++i) {
			if (meshList[i].GetComponent<Renderer> ()) {				
				var meshName = meshList [i].gameObject.name;
				// Mesh names must be integer strings or Convert.ToInt32 throws. With FishDepth 3,
				// orderInLayer 1 and a mesh named "4", order is 640 - 30 - 2 - 4 = 604, so
				// higher-numbered meshes draw further back.
				var meshNameInt = Convert.ToInt32 (meshName);			
				var order = 640 - FishConfig.FishDepth * 10 - orderInLayer * 2 - meshNameInt;
				meshList [i].GetComponent<Renderer> ().sortingOrder = order;
			}
		}
	}

}
