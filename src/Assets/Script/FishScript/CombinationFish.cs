/*
 * Runs a fish made of several sprite parts. Awake sorts direct children into "Fish" parts
 * (m_fishs) and everything else (m_bases), skipping "Collider". Swimming plays "swim" and enables
 * the collider on each Fish part. Death stops path movement, plays "death", raises all parts to
 * order 1200 or above and hands the money to CountSecond. Hits tint every part red for one second,
 * and OnEnable clears the tint and the "_Max" shader value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class CombinationFish : NormalFish {
	Transform m_transform;
	ArrayList m_fishs = new ArrayList();
	ArrayList m_bases = new ArrayList();
	void  Awake() {
		m_transform = transform;
		int childIndex = m_transform.childCount;
		// Only direct children are scanned, matched by exact name; a child named "Collider" ends
		// up in neither list.
		for(int i = 0; i < childIndex; i++){
			Transform t = m_transform.GetChild(i);
			if(t.name == "Fish"){
				m_fishs.Add(t);
				continue;
			}else if(t.name == "Collider"){
				continue;
			}
			m_bases.Add(t);
		}
		Listener ();
	}
	/// <summary>
	/// 折叠鱼全部执行动画
	/// </summary>
	override protected void _doSwinAnim(){
		IEnumerator itr = m_fishs.GetEnumerator();
		while(itr.MoveNext()){
			((Transform)itr.Current).GetComponent<tk2dSpriteAnimator>().Play("swim");
			((Transform)itr.Current).GetComponent<BoxCollider>().enabled = true;
		}

		IsFishDead = false;
	}

	/// <summary>
	/// 鱼死亡动画
	/// </summary>
	override protected void _doDieAnim(int _money){
		MusicMngr.Instance ().PlayUISound (EN_MUSIC_TYPE.MUSIC_019_COMBINATIONFISH);
		MusicMngr.Instance ().PlayRandomWordsByFish (FishType);
		OnDie (_money);
	}

	public void OnDie(int money){		
		transform.GetComponent<hoMove> ().Stop ();
		IEnumerator base_itr = m_bases.GetEnumerator();
		while(base_itr.MoveNext()){
			Transform trans = (Transform)base_itr.Current;
			// Base parts go to 1200 and Fish parts to 1202. This keeps the same two-step gap as
			// _setFishLayer while lifting the dying group above the 640-based orders given for
			// non-negative depth and order.
			if (trans.GetComponent<tk2dSprite> ()) {
				trans.GetComponent<tk2dSprite> ().SortingOrder = 1200;
			}
		}
		IEnumerator itr = m_fishs.GetEnumerator();
		while(itr.MoveNext()){
			Transform trans1 = (Transform)itr.Current;
			trans1.GetComponent<BoxCollider>().enabled = false;
			trans1.GetComponent<tk2dSpriteAnimator>().Play("death");
			if (trans1.GetComponent<tk2dSprite> ()) {
				trans1.GetComponent<tk2dSprite> ().SortingOrder = 1200 + 2;
			}
		}
		StartCoroutine(CountSecond(0.2f, money,2.0f));
	}
	/// <summary>
	/// 设置层级
	/// </summary>
	override protected void _setFishLayer(int orderInLayer = 0) {
		// With FishDepth 3 and orderInLayer 1, bases get 640 - 30 - 2 = 608 and Fish parts get 610
		// after the two increments, so the fish draw over their bases.
		int layer = 640 - FishConfig.FishDepth * 10 - orderInLayer * 2;
		IEnumerator base_itr = m_bases.GetEnumerator();
		while(base_itr.MoveNext()){
			Transform trans = (Transform)base_itr.Current;
			if (trans.GetComponent<tk2dSprite> ()) {
				trans.GetComponent<tk2dSprite> ().SortingOrder = layer;
			}
		}
		layer++;
		layer++;
		base_itr = m_fishs.GetEnumerator();
		while(base_itr.MoveNext()){
			Transform trans = (Transform)base_itr.Current;
			if (trans.GetComponent<tk2dSprite> ()) {
				trans.GetComponent<tk2dSprite> ().SortingOrder = layer;
			}
		}
	}



	/// <summary>
	/// 被子弹击中颜色变红
	/// </summary>
	override protected void _onHit() {
		// Restarting the named coroutine lets each new hit extend the red tint by a full second,
		// instead of an older run whitening the parts early.
		StopCoroutine("OnHitDelay");
		StartCoroutine("OnHitDelay",1f);
	}

	/// <summary>
	/// 被子弹击中颜色变红
	/// </summary>
	IEnumerator OnHitDelay(float time){

		for (int i = 0; i < m_fishs.Count; i++) {
			Transform trans = (Transform)m_fishs [i];
			if (trans.GetComponent<tk2dSprite> ()) {
				trans.GetComponent<tk2dSprite> ().color = m_red ;
			}
		}
		for (int i = 0; i < m_bases.Count; i++) {
			Transform trans = (Transform)m_bases [i];
			if (trans.GetComponent<tk2dSprite> ()) {
				trans.GetComponent<tk2dSprite> ().color = m_red ;
			}
		}
		yield return new WaitForSeconds(time);
		for (int i = 0; i < m_fishs.Count; i++) {
			Transform trans = (Transform)m_fishs [i];
			if (trans.GetComponent<tk2dSprite> ()) {
				trans.GetComponent<tk2dSprite> ().color = m_white;
			}
		}
		for (int i = 0; i < m_bases.Count; i++) {
			Transform trans = (Transform)m_bases [i];
			if (trans.GetComponent<tk2dSprite> ()) {
				trans.GetComponent<tk2dSprite> ().color = m_white ;
			}
		}
	}
	void  OnEnable() {
		IsFishDead = false;
		for (int i = 0; i < m_fishs.Count; i++) {
			Transform trans = (Transform)m_fishs [i];
			// Every part must have a Renderer here; setting "_Max" to 0 on its own material
			// instance clears whatever value the shader was left with before the fish shows again.
			Material mat = trans.GetComponent<Renderer> ().material;
			mat.SetFloat("_Max",0f);
			if (trans.GetComponent<tk2dSprite> ()) {
				trans.GetComponent<tk2dSprite> ().color = m_white;
			}
		}
		for (int i = 0; i < m_bases.Count; i++) {
			Transform trans = (Transform)m_bases [i];
			Material mat = trans.GetComponent<Renderer> ().material;
			mat.SetFloat("_Max",0f);
			if (trans.GetComponent<tk2dSprite> ()) {
				trans.GetComponent<tk2dSprite> ().color = m_white;
			}
		}
	}
}
