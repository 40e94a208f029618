/*
 * Drives the fish-king leaderboard window. Four tabs pick a fish type, and each change of tab
 * requests that board's rank list. The callback rebuilds the pooled rows, the player's own row and
 * last week's champion, and on the gold board only a ten-digit award pool. It also restarts a
 * per-second countdown that Update decrements and draws into day, hour, minute and second labels.
 * Opening the window registers it on the back-event stack and selects the gold tab, and closing it
 * just deactivates it.
 */
using System;
using System.Collections;
using FrameWork;
using UnityEngine;

public class UIFishKingRanking : MonoBehaviour
{
	[NguiBufField(new int[] { 0 })]
	private Transform m_close;

	[NguiBufField(new int[] { 1 })]
	private Transform m_help;

	[NguiBufField(new int[] { 2 })]
	private UIToggle m_toggleGold;

	[NguiBufField(new int[] { 3 })]
	private UIToggle m_toggleDiamond;

	[NguiBufField(new int[] { 4 })]
	private UIToggle m_toggleBomb;

	[NguiBufField(new int[] { 5 })]
	private UIToggle m_toggleNuclear;

	[NguiBufField(new int[] { 6 })]
	private UIFishKingInfo m_fishKingInfo;

	[NguiBufField(new int[] { 7 })]
	private UIScrollView m_scrollView;

	[NguiBufField(new int[] { 8 })]
	private UIGrid m_grid;

	[NguiBufField(new int[] { 9 })]
	private Transform m_tfRankItem;

	[NguiBufField(new int[] { 10 })]
	private UIFishKingRankItem m_selfRank;

	[NguiBufField(new int[] { 11 })]
	private UISprite m_lastWeekHeadPortrait;

	[NguiBufField(new int[] { 12 })]
	private UISprite m_lastWeekHeadFrame;

	[NguiBufField(new int[] { 13 })]
	private UILabel m_lastWeekVipLevel;

	[NguiBufField(new int[] { 14 })]
	private UILabel m_lastWeekName;

	[NguiBufField(new int[] { 15 })]
	private UISprite m_lastWeekAward;

	[NguiBufField(new int[] { 16 })]
	private UILabel m_lastWeekNumber;

	[NguiBufField(new int[] { 17 })]
	private Transform m_tfLeftTime;

	[NguiBufField(new int[] { 18 })]
	private Transform m_tfAwardPool;

	/// <summary>
	/// Holds the last selected tab. OnToggleClick skips the request when the same type is chosen
	/// again, so reopening with gold already selected keeps the previous list.
	/// </summary>
	private FishType m_fishType;

	private EN_RANKLSITTYPE m_rankType;

	private Utils.SimplePool<UIFishKingRankItem> m_pool;

	/// <summary>
	/// Seconds left on the countdown, loaded from rank data and decremented once per elapsed second
	/// in Update.
	/// </summary>
	private int m_byjyCaiJinTime;

	/// <summary>
	/// Time left in the current second. Update subtracts frame time and ticks once this drops below
	/// zero.
	/// </summary>
	private float m_byjyPerSecond = 1f;

	private void Awake()
	{
		NguiBuf.Instance.DeSerilize(this, base.gameObject);
		Utils.OnClick(m_close, OnClose, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
		Utils.OnClick(m_help, delegate
		{
			Singleton<UIPopsMgr>.Instance().ShowRuleDescribe("TEXT_RULE_TITEL_01", "TEXT_RULE_CONTENT_01");
		}, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
		Utils.OnClickNoScale(m_toggleGold.transform, delegate
		{
			OnToggleClick(FishType.FishKing_Gold);
		}, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
		Utils.OnClickNoScale(m_toggleDiamond.transform, delegate
		{
			OnToggleClick(FishType.FishKing_Diamond);
		}, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
		Utils.OnClickNoScale(m_toggleBomb.transform, delegate
		{
			OnToggleClick(FishType.FishKing_Bomb);
		}, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
		Utils.OnClickNoScale(m_toggleNuclear.transform, delegate
		{
			OnToggleClick(FishType.FishKing_Nuclear);
		}, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
		m_pool = new Utils.SimplePool<UIFishKingRankItem>(m_tfRankItem);
	}

	private void OnEnable()
	{
		// Registers OnClose so the back event closes this window.
		MonoSingleton<BackEventMgr>.Instance().PushStack(base.transform, OnClose);
		m_toggleGold.value = true;
		OnToggleClick(FishType.FishKing_Gold);
	}

	private void Start()
	{
		m_scrollView.ResetPosition();
	}

	private void OnClose(object obj)
	{
		m_toggleGold.value = true;
		Utils.SetActive(base.transform, false);
	}

	private void OnToggleClick(FishType fishType)
	{
		if (m_fishType != fishType)
		{
			m_fishType = fishType;
			m_fishKingInfo.InitView((int)m_fishType);
			// Gold is the fallback board, and the switch overrides it only for the other three
			// tabs.
			m_rankType = EN_RANKLSITTYPE.FISHKING_GOLD;
			switch (fishType)
			{
			case FishType.FishKing_Diamond:
				m_rankType = EN_RANKLSITTYPE.FISHKING_DIAMOND;
				break;
			case FishType.FishKing_Bomb:
				m_rankType = EN_RANKLSITTYPE.FISHKING_BOMB;
				break;
			case FishType.FishKing_Nuclear:
				m_rankType = EN_RANKLSITTYPE.FISHKING_NUCLEAR;
				break;
			}
			Singleton<RankMgr>.Instance().getRankListInfo(m_rankType, OnRankListLoaded, false);
		}
	}

	private void ShowCaiJin(ulong number)
	{
		// D10 left-pads to ten digits, and child i shows the i-th digit from the right. For
		// example, 1234 becomes "0000001234", so child "1" shows 4 and child "4" shows 1.
		string text = $"{number:D10}";
		for (int i = 1; i <= 10; i++)
		{
			m_tfAwardPool.FindChild(i.ToString()).FindChild("Label").GetComponent<UILabel>()
				.text = text[10 - i].ToString();
		}
	}

	/// <summary>
	/// Animates each digit slot counting up from 0 to its target at 0.05 s per step, with a further
	/// 0.05 s before the next slot. A target of 3 shows 0, 1, 2, 3.
	/// </summary>
	private IEnumerator TurnToNumber(ulong number)
	{
		string caiJinNumStr = $"{number:D10}";
		for (int i = 1; i <= 10; i++)
		{
			UILabel label = m_tfAwardPool.FindChild(i.ToString()).FindChild("Label").GetComponent<UILabel>();
			int one = Utils.TryParseIntDefault(caiJinNumStr[10 - i].ToString(), 0);
			for (int j = 0; j <= one; j++)
			{
				label.text = j.ToString();
				yield return new WaitForSeconds(0.05f);
			}
			yield return new WaitForSeconds(0.05f);
		}
	}

	/// <summary>
	/// Splits seconds into days plus two-digit hours, minutes and seconds, with each digit in its
	/// own label. For example, 90061 gives 1 day, 01:01:01. Negative values and a hidden countdown
	/// are skipped.
	/// </summary>
	private void ShowTime(int time)
	{
		if (time >= 0 && m_tfLeftTime.gameObject.activeInHierarchy)
		{
			TimeSpan timeSpan = TimeSpan.FromSeconds(time);
			m_tfLeftTime.FindChild("Day/1").GetComponent<UILabel>().text = timeSpan.Days.ToString();
			m_tfLeftTime.FindChild("Hour/2").GetComponent<UILabel>().text = (timeSpan.Hours / 10).ToString();
			m_tfLeftTime.FindChild("Hour/1").GetComponent<UILabel>().text = (timeSpan.Hours % 10).ToString();
			m_tfLeftTime.FindChild("Minute/2").GetComponent<UILabel>().text = (timeSpan.Minutes / 10).ToString();
			m_tfLeftTime.FindChild("Minute/1").GetComponent<UILabel>().text = (timeSpan.Minutes % 10).ToString();
			m_tfLeftTime.FindChild("Second/2").GetComponent<UILabel>().text = (timeSpan.Seconds / 10).ToString();
			m_tfLeftTime.FindChild("Second/1").GetComponent<UILabel>().text = (timeSpan.Seconds % 10).ToString();
		}
	}

	private void Update()
	{
		if (m_byjyCaiJinTime > 0)
		{
			// A tick fires on the first frame after the second runs out, so a tick can take
			// slightly longer than a second. The labels change only on ticks, not when the
			// countdown is first loaded.
			if (m_byjyPerSecond >= 0f)
			{
				m_byjyPerSecond -= Time.deltaTime * 1f;
			}
			else
			{
				m_byjyPerSecond = 1f;
				m_byjyCaiJinTime--;
				ShowTime(m_byjyCaiJinTime);
			}
		}
	}

	/// <summary>
	/// Reads the board for m_rankType from RankMgr's stored data.
	/// </summary>
	private void OnRankListLoaded(requestRank res)
	{
		Player self = Singleton<GameMgr>.Instance().Self;
		System.Collections.Generic.List<RankItem> rankItems = Singleton<RankMgr>.Instance().Data[m_rankType].rankItems;
		// Stays -1 when the player is absent from the list, so the own row shows the not-on-list
		// text with no award.
		int index = -1;
		Item award = null;
		if (rankItems != null)
		{
			// Old rows are destroyed before rebuilding. Each row is named and ranked by its
			// 1-based list position, and the player's own entry supplies their rank and award.
			m_pool.DestoryAll();
			foreach (RankItem item in rankItems)
			{
				int num = rankItems.IndexOf(item) + 1;
				m_pool.Create(num.ToString(), m_grid.transform, Vector3.zero, num.ToString()).InitView(item, num, m_rankType == EN_RANKLSITTYPE.FISHKING_GOLD);
				if (self.Uid == item.UID)
				{
					index = num;
					award = item.Award;
				}
			}
			m_grid.Reposition();
			m_scrollView.ResetPosition();
		}
		// The own row is built from the player's profile plus the board's selfScore rather than
		// from a list entry.
		long selfScore = (long)Singleton<RankMgr>.Instance().Data[m_rankType].selfScore;
		m_selfRank.InitView(new RankItem(self.Uid, self.Icon, self.NickName, self.VIP, selfScore, self.Title, award), index, m_rankType == EN_RANKLSITTYPE.FISHKING_GOLD);
		RankItem lastWeekChampion = Singleton<RankMgr>.Instance().Data[m_rankType].lastWeekChampion;
		if (lastWeekChampion != null)
		{
			m_lastWeekHeadPortrait.spriteName = Utils.GetFaceId(lastWeekChampion.Icon);
			m_lastWeekHeadFrame.spriteName = Utils.GetHeadFrame(lastWeekChampion.Title);
			m_lastWeekVipLevel.text = string.Format(Localization.Get("TEXT_CHARGESUCCESS_10"), lastWeekChampion.Vip);
			m_lastWeekName.text = lastWeekChampion.Name;
			// The award icon and count appear only when the champion has an award, and id 1001
			// uses gold formatting.
			Utils.SetActive(m_lastWeekAward.transform, lastWeekChampion.Award != null);
			if (lastWeekChampion.Award != null)
			{
				ItemTemplate itemTemplate = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[lastWeekChampion.Award.ItemTemplateId];
				if (itemTemplate != null)
				{
					m_lastWeekAward.spriteName = itemTemplate.Icon;
				}
				if (lastWeekChampion.Award.ItemTemplateId == 1001)
				{
					m_lastWeekNumber.text = Utils.FormartGoldNum(lastWeekChampion.Award.Num);
				}
				else
				{
					m_lastWeekNumber.text = lastWeekChampion.Award.Num.ToString();
				}
			}
		}
		// Restarts the countdown from the board's remaining time, and the labels change on the
		// next tick.
		m_byjyCaiJinTime = Singleton<RankMgr>.Instance().Data[m_rankType].rankData.remainTime;
		Utils.SetActive(m_tfAwardPool.parent, m_rankType == EN_RANKLSITTYPE.FISHKING_GOLD);
		if (m_rankType == EN_RANKLSITTYPE.FISHKING_GOLD)
		{
			ShowCaiJin(Singleton<RankMgr>.Instance().Data[m_rankType].rankData.awardPoolValue);
		}
	}
}
