/*
 * Runs queued actions one at a time. Add enqueues an action and tries to start the next one, and
 * PlayNext starts one only while IsPlaying is false.
 */
using System;
using System.Collections.Generic;

public class FishActionMgr : Singleton<FishActionMgr>
{
	private Queue<Action> m_queue = new Queue<Action>();

	public bool IsPlaying;

	public void Add(Action action)
	{
		if (action != null)
		{
			m_queue.Enqueue(action);
		}
		PlayNext();
	}

	public void Clear()
	{
		m_queue.Clear();
		IsPlaying = false;
	}

	/// <summary>
	/// Nothing here sets IsPlaying to true. The running action sets it, then clears it and calls
	/// PlayNext when it ends, as UIFishPokerAction does.
	/// </summary>
	public void PlayNext()
	{
		if (!IsPlaying)
		{
			IsPlaying = false;
			if (m_queue.Count <= 0)
			{
				Clear();
			}
			else if (m_queue.Peek() == null)
			{
				m_queue.Dequeue();
				PlayNext();
			}
			else
			{
				(m_queue.Dequeue())();
			}
		}
	}

	public static void PlayFishPokerAction(FishPokerData data)
	{
		MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UIFISHPOKERACTION).GetComponent<UIFishPokerAction>()
			.InitData(data, Singleton<GameMgr>.Instance().UIPlayerList[Singleton<GameMgr>.Instance().Self.ChairId].PosBattrey);
	}
}
