/*
 * While enabled, cycles through tfs if appraisal mode is off, the language is Chinese and the
 * player's level lies in [minLevel, maxLevel]. Each round waits timeIndex seconds, shows one
 * transform for showTime seconds, hides it and moves on, starting from a random index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FrameWork;
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// 引导
/// </summary>
public class UIGuideHelper : MonoBehaviour
{
	public int minLevel;
	public int maxLevel = 99;
	public Transform[] tfs;
	public float timeIndex = 10;
	public float showTime = 5;
	
	private int index;
	private Player self;
	
	private void Awake()
	{
		self = Singleton<GameMgr>.Instance().Self;
	}
	
	private void OnEnable()
	{
		Reset();
		if (!Singleton<VersionSwitch>.Instance().OpenAppraisal && 
		    Define.LAUGUAGEFILE == "Language_zh" && self.Level >= minLevel && self.Level <= maxLevel)
		{
			StartCoroutine(IShow());
		}
	}
	
	private void Reset()
	{
		// Stopping coroutines first keeps a re-enable from running two cycles at once.
		StopAllCoroutines();
		
		Utils.ForEach(tfs.Length, (i) =>
		{
			Utils.SetActive(tfs[i], false);
		});
		
		System.Random r = new System.Random();
		index = r.Next(0, tfs.Length);
	}
	
	IEnumerator IShow()
	{
		yield return new WaitForSeconds(timeIndex);
		Utils.SetActive(tfs[index], true);
		StartCoroutine(IHide());
	}
	
	IEnumerator IHide()
	{
		yield return new WaitForSeconds(showTime);
		Utils.SetActive(tfs[index], false);
		// Wraps around, e.g. with three transforms index 2 becomes 0.
		index++;
		if (index >= tfs.Length)
		{
			index = 0;
		}
		StartCoroutine(IShow());
	}
}
