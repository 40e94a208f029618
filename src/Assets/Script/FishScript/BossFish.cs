/*
 * Gives a boss fish hit feedback. Each hit restarts a coroutine that tints every SpriteRenderer in
 * the fish's hierarchy light red, then sets them all to plain white after half a second. Awake
 * only calls the base Listener.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

public class BossFish : NormalFish {

	// Use this for initialization
	void  Awake() {
		Listener ();
	}

	override protected void _onHit() {
		// Stopping the named coroutine first means a new hit restarts the half-second timer, so an
		// older run cannot whiten the fish while it is still being hit.
		StopCoroutine("OnHitDelay");
		StartCoroutine("OnHitDelay",0.5f);
	}

	//设置层级
	void RecursionObjectLayer(Transform obj,int order){
		if (obj.GetComponent<SpriteRenderer> ()) {
			obj.GetComponent<SpriteRenderer> ().sortingOrder = order;
		}
		var childCounnt = obj.childCount;
		if (childCounnt <= 0) 
			return;
		for(int i=0;i<obj.childCount;i++){
			Transform childObj = obj.GetChild (i);
			RecursionObjectLayer (childObj,order);			
		}
	}
	/// <summary>
	/// 被子弹击中颜色变红
	/// </summary>
	IEnumerator OnHitDelay(float time) {
		RecursionObjectColor (transform, new Color (0xff / 255f, 0xae / 255f, 0xae / 255f, 0xff / 255f));
		yield return new WaitForSeconds(time);
		RecursionObjectColor (transform, new Color (0xff / 255f, 0xff / 255f, 0xff / 255f, 0xff / 255f));

	}

	//设置颜色
	void RecursionObjectColor(Transform obj,Color addColor){
		if (obj.GetComponent<SpriteRenderer>()) {
			obj.GetComponent<SpriteRenderer> ().color = addColor;
		}
		var childCounnt = obj.childCount;
		if (childCounnt <= 0) 
			return;
		for(int i=0;i<obj.childCount;i++){
			Transform childObj = obj.GetChild (i);
			RecursionObjectColor (childObj,addColor);			
		}
	}
}
