/*
 * Plays the fish-poker reveal. InitData deals three cards whose colours and numbers fit the
 * result's hand type, shows them face down, and starts a coroutine that scales the frame in, flips
 * each card, then shows the hand name and rate. After that it pops the reward and flies the
 * awarded items to the player. Cards come from a colour list 0–3 and a number list 0–12, and the
 * deal helpers remove picks to avoid repeats. FishActionMgr.IsPlaying stays true throughout, and
 * the coroutine clears it at the end.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIFishPokerAction : MonoBehaviour
{
	[NguiBufField(new int[] { 0 })]
	private UILabel m_tfAwardRate;

	[NguiBufField(new int[] { 1 })]
	private TweenScale m_tweenScale;

	public Transform[] Cards;

	private FishPokerData m_data;

	private int[] m_cardColor = new int[3];

	private int[] m_cardNumber = new int[3];

	private System.Collections.Generic.List<int> m_listColor = new System.Collections.Generic.List<int>();

	private System.Collections.Generic.List<int> m_listNumber = new System.Collections.Generic.List<int>();

	private System.Random random = new System.Random();

	private void Awake()
	{
		NguiBuf.Instance.DeSerilize(this, base.gameObject);
	}

	public void InitData(FishPokerData data, Vector3 postion)
	{
		// Keeps FishActionMgr from starting another queued action until StartPlay finishes.
		Singleton<FishActionMgr>.Instance().IsPlaying = true;
		m_data = data;
		base.transform.position = postion;
		// Refills both draw lists, because every deal helper removes entries from them.
		ResetList();
		// TypeId picks the deal: 2 pair, 3 straight, 4 flush, 5 straight flush, 6 three of a
		// random number 0–8, 7–10 three of numbers 9–12, and anything else a plain hand.
		switch (m_data.TypeId)
		{
		case 2:
			GetPair();
			break;
		case 3:
			GetStraight();
			break;
		case 4:
			GetFlush();
			break;
		case 5:
			GetStraightFlush();
			break;
		case 6:
			GetThree(-1);
			break;
		case 7:
			GetThree(9);
			break;
		case 8:
			GetThree(10);
			break;
		case 9:
			GetThree(11);
			break;
		case 10:
			GetThree(12);
			break;
		case 1:
		default:
			GetNormarl();
			break;
		}
		Transform[] cards = Cards;
		foreach (Transform transform in cards)
		{
			transform.GetComponent<TweenRotation>().ResetToBeginning();
			transform.GetComponent<UISprite>().spriteName = "img_card_back";
			// Without a colour, SetCard hides the number and colour sprites and leaves only the
			// back.
			SetCard(transform);
		}
		m_tfAwardRate.text = "翻牌中...";
		base.transform.FindChild("UIFrame").localScale = Vector3.zero;
		StartCoroutine(StartPlay());
	}

	private IEnumerator StartPlay()
	{
		m_tweenScale.PlayForward();
		yield return new WaitForSeconds(1f);
		// Each card rotates for 0.2 s before its face is set, then waits another 0.3 s, so each
		// card takes 0.5 s.
		for (int i = 0; i < Cards.Length; i++)
		{
			Cards[i].GetComponent<TweenRotation>().PlayForward();
			yield return new WaitForSeconds(0.2f);
			Cards[i].GetComponent<UISprite>().spriteName = "img_card_front";
			SetCard(Cards[i], m_cardColor[i], m_cardNumber[i]);
			yield return new WaitForSeconds(0.3f);
		}
		m_tfAwardRate.text = string.Format(Localization.Get("TEXT_FISHPOKER_TOTALRATE"), Localization.Get("TEXT_FISHPOKER_CARDTYPE_" + m_data.TypeId.ToString()), m_data.Rate);
		yield return new WaitForSeconds(3f);
		m_tweenScale.PlayReverse();
		yield return new WaitForSeconds(0.5f);
		Singleton<UIPopsMgr>.Instance().StrategyOfPop(m_data.Rate, m_data.Money, false);
		System.Collections.Generic.List<Item>.Enumerator awards = m_data.Awards.GetEnumerator();
		int index = 0;
		int total = m_data.Awards.Count;
		while (awards.MoveNext())
		{
			// Every award flies from the middle card's position, with its index and the total
			// count passed along.
			EffectMngr.Instance().ItemFlyDirectToPlayer(awards.Current, Singleton<GameMgr>.Instance().Self.ChairId, Cards[1].position, index++, total, true);
		}
		yield return new WaitForSeconds(0.5f);
		Utils.SetActive(base.transform, false);
		// The flag must clear before PlayNext, which does nothing while IsPlaying is true.
		Singleton<FishActionMgr>.Instance().IsPlaying = false;
		Singleton<FishActionMgr>.Instance().PlayNext();
	}

	private void SetCard(Transform trans, int color = -1, int number = -1)
	{
		UISprite uISprite = trans.FindChild("Number").GetComponent<UISprite>();
		UISprite uISprite2 = trans.FindChild("Color1").GetComponent<UISprite>();
		UISprite uISprite3 = trans.FindChild("Color2").GetComponent<UISprite>();
		Utils.SetActive(uISprite.transform, color != -1);
		Utils.SetActive(uISprite2.transform, color != -1);
		Utils.SetActive(uISprite3.transform, color != -1);
		if (color != -1)
		{
			// Colours 0 and 2 use number sprite set 0, and colours 1 and 3 use set 1. For example,
			// colour 2 with number 5 gives "number_0_5" and "color_2".
			uISprite.spriteName = "number_" + ((color == 0 || color == 2) ? 0 : 1) + "_" + number;
			uISprite2.spriteName = "color_" + color;
			uISprite3.spriteName = uISprite2.spriteName;
		}
	}

	private void ResetList()
	{
		m_listColor.Clear();
		for (int i = 0; i < 4; i++)
		{
			m_listColor.Add(i);
		}
		m_listNumber.Clear();
		for (int j = 0; j < 13; j++)
		{
			m_listNumber.Add(j);
		}
	}

	private void GetNormarl()
	{
		// The second number is drawn after removing everything within 2 of the first, so a first
		// number of 5 removes 3 to 7. The third number comes from every number except the first
		// two.
		m_cardNumber[0] = GetNumberFromList();
		for (int i = 0; i < 13; i++)
		{
			if (i > m_cardNumber[0] - 3 && i < m_cardNumber[0] + 3)
			{
				m_listNumber.Remove(i);
			}
		}
		m_cardNumber[1] = GetNumberFromList();
		m_listNumber.Clear();
		for (int j = 0; j < 13; j++)
		{
			if (j != m_cardNumber[0] && j != m_cardNumber[1])
			{
				m_listNumber.Add(j);
			}
		}
		m_cardNumber[2] = GetNumberFromList();
		// One colour is reserved for a random slot and removed, and the other slots draw from the
		// remaining three, so the three cards never share one colour.
		int colorFromList = GetColorFromList();
		m_listColor.Remove(colorFromList);
		int num = random.Next(0, m_cardColor.Length);
		for (int k = 0; k < m_cardColor.Length; k++)
		{
			if (k == num)
			{
				m_cardColor[k] = colorFromList;
			}
			else
			{
				m_cardColor[k] = GetColorFromList();
			}
		}
	}

	private void GetPair()
	{
		// The pair's number leaves the pool so the odd card differs. The pair takes two different
		// colours, while the odd card may take any of the four.
		int numberFromList = GetNumberFromList();
		m_listNumber.Remove(numberFromList);
		int colorFromList = GetColorFromList();
		m_listColor.Remove(colorFromList);
		int colorFromList2 = GetColorFromList();
		int num = random.Next(0, m_cardNumber.Length);
		bool flag = false;
		for (int i = 0; i < m_cardNumber.Length; i++)
		{
			if (i == num)
			{
				m_cardNumber[i] = GetNumberFromList();
				m_cardColor[i] = random.Next(0, 4);
				continue;
			}
			m_cardColor[i] = (flag ? colorFromList : colorFromList2);
			m_cardNumber[i] = numberFromList;
			flag = true;
		}
	}

	private void GetStraight()
	{
		// With 13 numbers the start is 0 to 10, and only start to start+2 stay: a start of 4 keeps
		// 4, 5 and 6. The three are then drawn without repeats in random order.
		int num = random.Next(0, m_listNumber.Count - 2);
		for (int i = 0; i < 13; i++)
		{
			if (i < num || i > num + 2)
			{
				m_listNumber.Remove(i);
			}
		}
		int num2 = random.Next(0, m_cardNumber.Length);
		// Same reserved-colour rule as the plain hand, so the straight never shares one colour.
		int colorFromList = GetColorFromList();
		m_listColor.Remove(colorFromList);
		for (int j = 0; j < m_cardNumber.Length; j++)
		{
			m_cardNumber[j] = GetNumberFromList();
			m_listNumber.Remove(m_cardNumber[j]);
			if (num2 == j)
			{
				m_cardColor[j] = colorFromList;
			}
			else
			{
				m_cardColor[j] = GetColorFromList();
			}
		}
	}

	private void GetFlush()
	{
		// The first two numbers follow the plain hand's spacing. The third excludes both the first
		// number's neighbourhood and the second number, and all three take one colour.
		m_cardNumber[0] = GetNumberFromList();
		for (int i = 0; i < 13; i++)
		{
			if (i > m_cardNumber[0] - 3 && i < m_cardNumber[0] + 3)
			{
				m_listNumber.Remove(i);
			}
		}
		m_cardNumber[1] = GetNumberFromList();
		m_listNumber.Remove(m_cardNumber[1]);
		m_cardNumber[2] = GetNumberFromList();
		int colorFromList = GetColorFromList();
		for (int j = 0; j < m_cardColor.Length; j++)
		{
			m_cardColor[j] = colorFromList;
		}
	}

	private void GetStraightFlush()
	{
		// Same three-consecutive range as GetStraight, all in one colour.
		int num = random.Next(0, m_listNumber.Count - 2);
		for (int i = 0; i < 13; i++)
		{
			if (i < num || i > num + 2)
			{
				m_listNumber.Remove(i);
			}
		}
		int colorFromList = GetColorFromList();
		for (int j = 0; j < m_cardNumber.Length; j++)
		{
			m_cardNumber[j] = GetNumberFromList();
			m_listNumber.Remove(m_cardNumber[j]);
			m_cardColor[j] = colorFromList;
		}
	}

	/// <summary>
	/// Deals three cards of one number in three different colours, and -1 draws that number from 0
	/// to 8.
	/// </summary>
	private void GetThree(int number = -1)
	{
		if (number == -1)
		{
			number = random.Next(0, 9);
		}
		for (int i = 0; i < m_cardNumber.Length; i++)
		{
			m_cardNumber[i] = number;
			m_cardColor[i] = GetColorFromList();
			m_listColor.Remove(m_cardColor[i]);
		}
	}

	/// <summary>
	/// Picks without removing, so callers remove the value when it must not repeat.
	/// </summary>
	private int GetNumberFromList()
	{
		return m_listNumber[random.Next(0, m_listNumber.Count)];
	}

	private int GetColorFromList()
	{
		return m_listColor[random.Next(0, m_listColor.Count)];
	}
}
