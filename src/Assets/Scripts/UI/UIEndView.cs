/*
 * Plays the end-of-room result screen for a boss room and closes the room when the player
 * confirms. Awake caches the named child transforms once, hides every result element and wires the
 * Ensure button. InitView starts a timed coroutine that brings in the background, then the boss
 * picture, then the rank, award and pass/fail text, and finally a success or fail effect. OnEnsure
 * hides those elements again through ReSetToBeginning, deactivates the view, quits the room and
 * sends the close notification.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FrameWork;

[AddComponentMenu("Game/UIEndView")]
public class UIEndView : MonoBehaviour 
{
	private Transform m_transform;
	private Transform m_texts;
	private UILabel m_bossName;
	private Transform m_rank;
	private Transform m_award;
	private Transform m_bg;
	private Transform m_ensureButton;
	private TweenScale m_bgTweenScale;
	private Transform m_bossPicture;
	private Transform m_MeiRenYuPicture;
	private Transform m_BullPicture;
	private Transform m_endViewEffect;
	private Transform m_endEffectSuccess;
	private Transform m_endEffectFail;

	#region Init
	/// <summary>
	/// Every lookup is by child name, so renaming or removing any child in the prefab leaves a null
	/// field and the first call on it throws. The elements are hidden here so that the first
	/// InitView starts from an empty screen.
	/// </summary>
	void Awake()
	{
		this.m_transform = this.transform;
		this.m_ensureButton = m_transform.FindChild ("Ensure");
		this.m_texts = m_transform.FindChild ("Texts");
		this.m_rank = m_transform.FindChild ("Rank");
		this.m_award = m_transform.FindChild ("Award");
		this.m_bossName = m_texts.FindChild ("BossName").GetComponent<UILabel>();
		this.m_bg = m_transform.FindChild ("BG");
		m_bgTweenScale = m_bg.GetComponent<TweenScale>();
		this.m_bossPicture = m_transform.FindChild ("BossPicture");
		this.m_MeiRenYuPicture = m_bossPicture.FindChild ("MeiRenYu");
		this.m_BullPicture = m_bossPicture.FindChild ("Bull");
		this.m_endViewEffect = m_transform.FindChild ("EndViewEffect");
		this.m_endEffectSuccess = m_endViewEffect.FindChild ("Success");
		this.m_endEffectFail = m_endViewEffect.FindChild ("Fail");
		m_endEffectSuccess.gameObject.SetActive (false);
		m_endEffectFail.gameObject.SetActive (false);
		m_ensureButton.gameObject.SetActive (false);
		m_rank.gameObject.SetActive (false);
		m_award.gameObject.SetActive (false);
		m_texts.gameObject.SetActive (false);
		m_MeiRenYuPicture.gameObject.SetActive (false);
		m_BullPicture.gameObject.SetActive (false);
		Listener ();
	}
	void Listener()
	{
		UIEventListener.Get (m_ensureButton.gameObject).onClick = OnEnsure;
	}
	/// <summary>
	/// The elements are hidden before the object is deactivated, so the next InitView starts from
	/// the same state that Awake left. Deactivating the GameObject also stops any running
	/// EndViewEffect coroutine.
	/// </summary>
	void OnEnsure(GameObject obj)
	{
		ReSetToBeginning ();
		gameObject.SetActive (false);
		Singleton<GameMgr>.Instance ().QuitRoom(GameType.Room_Max);
		Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Close_BossRoom, null);
	}
	#endregion
	/// <summary>
	/// The bossId must be a key of the BossTemplateMgr dictionary, because the coroutine indexes it
	/// directly. The money argument is passed through but the coroutine never reads it.
	/// </summary>
	public void InitView(bool hasPass, int bossId, int money)
	{
		StartCoroutine (EndViewEffect (hasPass, bossId, money));
	}

	/// <summary>
	/// Timeline from the start call: the background scale tween at 0 s, the boss picture at 1 s,
	/// the texts and Ensure button at 1.5 s, and the result effect at 2.5 s.
	/// </summary>
	IEnumerator EndViewEffect(bool mHasPass, int mBossId, int mMoney)
	{
		BossTemplate mtemplate = TemplateMgr<BossTemplateMgr, BossTemplate>.Dic[mBossId];
		this.m_bgTweenScale.ResetToBeginning ();
		this.m_bgTweenScale.PlayForward ();
		yield return new WaitForSeconds (1f);
		// The bull picture is shown when the template name contains this character, and the
		// MeiRenYu picture is shown for any other name. Each tween is reset first so that it
		// replays from its start on every showing.
		if(mtemplate.Name.Contains("牛"))
		{
			this.m_bossPicture.gameObject.SetActive(true);
			this.m_BullPicture.gameObject.SetActive(true);
			this.m_MeiRenYuPicture.gameObject.SetActive(false);
			TweenPosition mBullTweenPosition = m_BullPicture.GetComponent<TweenPosition>();
			mBullTweenPosition.ResetToBeginning();
			mBullTweenPosition.PlayForward();
		}
		else
		{
			this.m_bossPicture.gameObject.SetActive(true);
			this.m_BullPicture.gameObject.SetActive(false);
			this.m_MeiRenYuPicture.gameObject.SetActive(true);
			TweenPosition mBullTweenPosition = m_MeiRenYuPicture.GetComponent<TweenPosition>();
			mBullTweenPosition.ResetToBeginning();
			mBullTweenPosition.PlayForward();
		}
		yield return new WaitForSeconds(0.5f);
		this.m_ensureButton.gameObject.SetActive (true);
		this.m_rank.gameObject.SetActive (true);
		this.m_award.gameObject.SetActive (true);
		this.m_texts.gameObject.SetActive (true);
		// Exactly one of the two result texts is left active, chosen by mHasPass.
		this.m_texts.FindChild ("Failedtext").gameObject.SetActive (!mHasPass);
		this.m_texts.FindChild ("Successtext").gameObject.SetActive (mHasPass);
		this.m_bossName.text = mtemplate.Name;
		// Rank and award are read from the BossRoomMgr singleton at this moment, not from the
		// method's arguments.
		this.m_rank.FindChild ("rank").GetComponent<UILabel> ().text = Singleton<BossRoomMgr>.Instance ().BossRoomRank.ToString();
		this.m_award.FindChild ("num").GetComponent<UILabel> ().text = Singleton<BossRoomMgr>.Instance ().BossRoomAward.ToString();
		yield return new WaitForSeconds(1f);
		if (mHasPass) 
		{
			this.m_endEffectSuccess.gameObject.SetActive(true);
			TweenAlpha effectAlpha = this.m_endEffectSuccess.GetComponent<TweenAlpha>();
			effectAlpha.ResetToBeginning();
			effectAlpha.PlayForward();
		} 
		else 
		{
			this.m_endEffectFail.gameObject.SetActive(true);
			TweenAlpha effectAlpha = this.m_endEffectFail.GetComponent<TweenAlpha>();
			effectAlpha.ResetToBeginning();
			effectAlpha.PlayForward();
		}
		

	}

	/// <summary>
	/// Hides the same set of elements as Awake. The BossPicture parent stays active, but both of
	/// its pictures are hidden.
	/// </summary>
	void ReSetToBeginning()
	{
		this.m_endEffectSuccess.gameObject.SetActive (false);
		this.m_endEffectFail.gameObject.SetActive (false);
		this.m_ensureButton.gameObject.SetActive (false);
		this.m_rank.gameObject.SetActive (false);
		this.m_award.gameObject.SetActive (false);
		this.m_texts.gameObject.SetActive (false);
		this.m_MeiRenYuPicture.gameObject.SetActive (false);
		this.m_BullPicture.gameObject.SetActive (false);
	}
}
