/*
 * Swaps between two children. While alive, only "coralReef" is shown, animated and hittable. On
 * death, "Fish" is shown, plays "death" and is raised to order 1200 plus FishType, while the coral
 * and its collider are turned off. Hits tint only the coral.
 */
using UnityEngine;
using System.Collections;
using FrameWork;
public class CoralReefFish : NormalFish {
	Transform m_transform;
	Transform m_coral;
	Transform m_fish;
	void  Awake() {	
		m_transform = transform;
		m_coral = m_transform.FindChild ("coralReef");
		m_fish = m_transform.FindChild("Fish");
		Listener ();
	}

	/// <summary>
	/// 执行游动动画
	/// </summary>
	override protected void _doSwinAnim(){
		m_fish.gameObject.SetActive (false);
		m_coral.gameObject.SetActive (true);
		m_coral.GetComponent<tk2dSpriteAnimator> ().Play ("swim");
		m_coral.GetComponent<BoxCollider>().enabled = true;
		IsFishDead = false;
	}

	/// <summary>
	/// 死亡播放声音
	/// </summary>
	override protected void _doDieAnim(int _money){
		MusicMngr.Instance ().PlayUISound (EN_MUSIC_TYPE.MUSIC_019_COMBINATIONFISH);
		MusicMngr.Instance ().PlayRandomWordsByFish (FishType);
		OnDie (_money);
	}


	public void OnDie(int money){
		Debuger.Log ("Speical Fish Die");
		transform.GetComponent<hoMove> ().Stop ();
		m_fish.gameObject.SetActive (true);
		m_coral.gameObject.SetActive (false);
		m_coral.GetComponent<BoxCollider>().enabled = false;
		m_fish.GetComponent<tk2dSpriteAnimator>().Play("death");

		m_fish.GetComponent<Renderer>().sortingOrder = 1200;
		if (m_fish.GetComponent<tk2dSprite> ()) {
			m_fish.GetComponent<tk2dSprite> ().SortingOrder = 1200 + (int)FishType;
		}
		StartCoroutine(CountSecond(0.2f,money,2f));
	}

	/// <summary>
	/// 设置层级
	/// </summary>
	override protected void _setFishLayer(int orderInLayer = 0) {
		// The coral is reactivated so it shows again after a death swap. Both children share one
		// order, e.g. 608 for FishDepth 3 and orderInLayer 1.
		m_coral.gameObject.SetActive (true);
		int layer = 640 - FishConfig.FishDepth * 10 - orderInLayer * 2;

		if (m_coral.GetComponent<tk2dSprite> ()) {
			m_coral.GetComponent<tk2dSprite> ().SortingOrder = layer;
		}
		if (m_fish.GetComponent<tk2dSprite> ()) {
			m_fish.GetComponent<tk2dSprite> ().SortingOrder = layer;
		}
	}

	/// <summary>
	/// 被子弹击中颜色变红
	/// </summary>
	override protected void _onHit() {
		StopCoroutine("OnHitDelay");
		StartCoroutine("OnHitDelay",1f);
	}

	/// <summary>
	/// 被子弹击中颜色变红
	/// </summary>
	IEnumerator OnHitDelay(float time){
		// If the coral has no tk2dSprite, the coroutine ends at once with no tint and no wait.
		if (m_coral.GetComponent<tk2dSprite> ()) {
			m_coral.GetComponent<tk2dSprite> ().color = m_red ;
			yield return new WaitForSeconds(time);
			m_coral.GetComponent<tk2dSprite> ().color = m_white ;
		}
	}

	void  OnEnable() {
		// Unity stops coroutines when the object is disabled, so a hit cut short could leave the
		// coral red; it is whitened here on re-enable.
		m_coral.GetComponent<tk2dSprite> ().color = m_white;
	}
}
