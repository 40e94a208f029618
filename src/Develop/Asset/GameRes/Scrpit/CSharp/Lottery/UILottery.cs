/*
 * Drives a lottery popup in which the player picks a prize tier from a row of tabs, sees that
 * tier's prizes, and then flips one of six cards for a server-decided award. Awake caches child
 * nodes and subscribes to game messages. OnEnable selects a starting tab through ShowTab, which
 * lays out the award row and refreshes the progress slider through SetSliderInfo. The main button
 * goes through StartLottery and StartRealLottery to open the card panel. The start button shuffles
 * the face-down cards with IShakeCard, and OnSelectLottery requests the result, reveals it and
 * hands off to EndOfLottery. The flags m_canClick and m_canClose decide when cards may be picked
 * and when the card panel may be closed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJson;
using FrameWork;

public class UILottery : UIPopView
{
	private Transform m_awardCard;
	private Transform m_lotteryCard;
	private Transform m_lotteryShow;
	private Transform m_closeLotteryShow;
	private Transform m_lotterPar;
	private Transform m_awardPar;
	private Transform m_tabPar;
	private UISprite  m_button;
	private UILabel   m_buttonLabel;
	private Transform m_startLottery;
	private Transform m_closeButton;
	private UILabel m_sliderName;
	private UILabel m_sliderLabel;
	private UILabel m_exchangePointLabel;
	private UILabel m_nameLabel;
	private UISlider m_slider;

	/// <summary>
	/// Both arrays have six slots, so a tier's Awardlist can have at most six entries; a seventh
	/// would index past the end in ShowItems or ShowLotteryItems.
	/// </summary>
	private Transform[] m_awardTf;
	private Transform[] m_lotteryTf;
	/// <summary>
	/// False while a card flip or the server request is running; only IShakeCard and the request's
	/// second callback set it back to true.
	/// </summary>
	private bool m_canClick = false;
	private bool mHasVoucher = false;
	/// <summary>
	/// -1 means no tab is selected, so the next ShowTab call is never skipped by its same-tab
	/// check.
	/// </summary>
	private int m_currentTab = -1;
	private bool m_canClose = true;
	private Transform m_buttonCanLottery;

	Player m_player = Singleton<GameMgr>.Instance ().Self;
	private void Awake()
	{
		m_awardTf = new Transform[6];
		m_lotteryTf = new Transform[6];

		m_awardCard = transform.FindChild ("Go/ImageBg");
		m_lotteryShow = transform.FindChild ("Lottery");
		m_closeLotteryShow = transform.FindChild ("Lottery/Close");
		m_lotterPar = transform.FindChild ("Lottery/Table");
		m_lotteryCard = transform.FindChild ("Go/LotteryCard");
		m_awardPar = transform.FindChild ("Frame/Table");
		m_exchangePointLabel = transform.FindChild ("Frame/ExchangePointLabel").GetComponent<UILabel> ();
		m_tabPar = transform.FindChild ("Frame/Tab");
		m_startLottery = transform.FindChild ("Lottery/Button");
		m_startLottery.gameObject.SetActive (false);

		m_button     = transform.FindChild ("Frame/Button").GetComponent<UISprite> ();
		m_buttonLabel = transform.FindChild ("Frame/Button/Label").GetComponent<UILabel> ();
		m_buttonCanLottery = transform.FindChild ("Frame/Button/CanGet");
		m_closeButton = transform.FindChild ("Frame/Title/Close");

		m_sliderName  = transform.FindChild ("Frame/SliderLabel").GetComponent<UILabel> ();
		m_sliderLabel = transform.FindChild ("Frame/SliderLabel/Label").GetComponent<UILabel> ();
		m_slider      = transform.FindChild ("Frame/SliderLabel/Slider").GetComponent<UISlider> ();
		m_nameLabel   = transform.FindChild ("Frame/SliderLabel/Slider/Label").GetComponent<UILabel> ();

		// Each tab is bound to the lottery template at the same index, so the tab children must be
		// ordered and named by template index (ShowTab parses the child name).
		for (int i = 0; i < m_tabPar.childCount; i++) {
			UIEventListener.Get(m_tabPar.GetChild (i).gameObject).onClickNoChangeScare = ShowTab;
			m_tabPar.GetChild(i).FindChild("Label").GetComponent<UILabel>().text = TemplateMgr<LotteryTemplateMgr, LotteryTemplate>.Dic[i].Name;
			m_tabPar.GetChild(i).FindChild("Show/Label").GetComponent<UILabel>().text = TemplateMgr<LotteryTemplateMgr, LotteryTemplate>.Dic[i].Name;
			//判断是否为幸运转盘的选项卡
			if(i == m_tabPar.childCount - 1)
			{
				// The last tab is shown only when the room kind is GameType.Inivite_Room.
				Utils.SetActive(m_tabPar.GetChild(i), Singleton<GameMgr>.Instance().RoomKindId == GameType.Inivite_Room);
			}
		}
		UIEventListener.Get (m_closeButton.gameObject).onClick = OnBackEvent;
		UIEventListener.Get (m_button.gameObject).onClick      = OnOpenLotteryShowOrFishShow;
		UIEventListener.Get (m_startLottery.gameObject).onClick= OnStartLottery;
		UIEventListener.Get (m_closeLotteryShow.gameObject).onClick = OnCLoseLottery;
		// Leaving the room or opening a regular room closes this popup through the same path as
		// the close button.
		Singleton<GameMgr>.Instance ().Register (UIGameMsgType.UINotify_Player_Quit_Room, this, OnBackEvent);
		Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Open_RegularRoom, this, OnBackEvent);
		Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Lottery_CanGet, this, CanGetLottery);
	
	}

	private void OnCLoseLottery(GameObject go)
	{
		// While a draw is running the panel stays open. The notice is shown and the panel is
		// pushed back onto the back-event stack, so the back key handler stays in place for a
		// later close.
		if(m_canClose)
		{
			m_lotteryShow.gameObject.SetActive(false);

		}
		else
		{
			Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_UILOTTERY_CLICKFAST");
			MonoSingleton<BackEventMgr>.Instance().PushStack(m_lotteryShow, o => OnCLoseLottery(null));
		}
	}

	private void OnStartLottery(GameObject go)
	{
		// Closing is blocked until IShakeCard finishes. The cards are flipped face down before the
		// shake, and the start button is hidden so it can't be pressed twice.
		m_canClose = false;
		m_closeLotteryShow.gameObject.SetActive(m_canClose);
		ReadyToLottery(m_currentTab, false);
		StopCoroutine("IShakeCard");
		StartCoroutine("IShakeCard");
		m_startLottery.gameObject.SetActive(false);

	}

	private void CanGetLottery(object obj)
	{
		SetSliderInfo();
	}
	/// <summary>
	/// 根据文本内容开始抽奖 或者钓小鱼
	/// </summary>
	/// <param name="go"></param>
	private void OnOpenLotteryShowOrFishShow(GameObject go)
	{
		// The action depends on the label text that SetSliderInfo last wrote. With the check-fish
		// text it opens the fish description UI; with any other text it starts a draw on the
		// current tab.
		if (m_buttonLabel.text == Localization.Get("TEXT_UILOTTERY_CHECKFISH"))
		{
			MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UISUBFISHESDES);
		}
		else
		{
			StartLottery(m_currentTab);
		}
	}

	/// <summary>
	/// 开始抽奖
	/// </summary>
	/// <param name="index"></param>
	private void StartLottery(int index)
	{
		int minLV = Singleton<LotteryMgr>.Instance().GetNearestLevelOfLottery();
		// lastIndex is the last tab that takes part: the final tab in an invite room, otherwise
		// the one before it, since the final tab is hidden there.
		int lastIndex = m_tabPar.childCount - (Singleton<GameMgr>.Instance().RoomKindId == GameType.Inivite_Room ? 1 : 2);
		// The draw starts at once only when the chosen tab is at or past lastIndex and the
		// player's points cover lastIndex's cost. In every other case a confirmation pop explains
		// the better option, and its callback still runs the draw on the chosen tab.
		if(index >= lastIndex && m_player.ExchangePoint >= TemplateMgr<LotteryTemplateMgr, LotteryTemplate>.Dic[lastIndex].CostItem.Num)//选择的界面大于幸运转盘的界面并小鱼数量达到幸运转盘抽奖的消耗
		{
			StartRealLottery(index);
		}
		else
		{
			PopObj obj = new PopObj();
			obj.Type = PopType.Button2PopViewButtonSpecial;
			if(m_player.ExchangePoint >= TemplateMgr<LotteryTemplateMgr, LotteryTemplate>.Dic[lastIndex].CostItem.Num)
			{
				obj.TextKey = string.Format(Localization.Get("TEXT_UILOTTERY_STARTLOTTERY1"), TemplateMgr<LotteryTemplateMgr, LotteryTemplate>.Dic[lastIndex].Name,TemplateMgr<LotteryTemplateMgr, LotteryTemplate>.Dic[index].Name);
			}
			else if (m_currentTab < minLV - 1)
			{
				obj.TextKey = string.Format(Localization.Get("TEXT_UILOTTERY_STARTLOTTERY2"), TemplateMgr<LotteryTemplateMgr, LotteryTemplate>.Dic[minLV - 1].Name, TemplateMgr<LotteryTemplateMgr, LotteryTemplate>.Dic[index].Name);
			}
			else if (m_currentTab == minLV - 1)
			{
				obj.TextKey = string.Format(Localization.Get("TEXT_UILOTTERY_STARTLOTTERY3"), TemplateMgr<LotteryTemplateMgr, LotteryTemplate>.Dic[minLV].CostItem.Num - m_player.ExchangePoint, TemplateMgr<LotteryTemplateMgr, LotteryTemplate>.Dic[minLV].Name, TemplateMgr<LotteryTemplateMgr, LotteryTemplate>.Dic[index].Name);
			}
			else
			{
				obj.TextKey = "TEXT_UILOTTERY_STARTLOTTERY";
			}
			
			
			obj.CallBack = (o) => 
			{
				StartRealLottery(index);
			};
			Singleton<UIPopsMgr>.Instance().CreatePop(obj);
		}
	}


	private void StartRealLottery(int index)
	{
		// Cards can't be picked until the shake finishes. Closing is allowed while the face-up
		// cards are still being dealt.
		m_canClick = false;
		m_canClose = true;
		m_closeLotteryShow.gameObject.SetActive(m_canClose);
		m_currentTab = index;
		m_lotteryShow.gameObject.SetActive(true);
		MonoSingleton<BackEventMgr>.Instance().PushStack(m_lotteryShow, o => OnCLoseLottery(null));
		StartCoroutine(ShowLotteryItems(index));
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();
		// Resetting to -1 keeps ShowTab from returning early when the popup reopens on the tab it
		// last showed.
		m_currentTab = -1;
		m_lotteryShow.gameObject.SetActive(false);
		m_exchangePointLabel.text = string.Format(Localization.Get("TEXT_UILOTTERY_FISHCARD"), m_player.ExchangePoint);
		int maxLVCanGet = Singleton<LotteryMgr>.Instance().GetMaxCanGetLevelOfLottery();
		// The level returned by GetMaxCanGetLevelOfLottery is used directly as the child index of
		// the tab to select.
		ShowTab(m_tabPar.GetChild(maxLVCanGet).gameObject);//初始化选择项卡

	}

	private void SetSliderInfo()
	{
		Utils.SetActive(m_buttonCanLottery, false);
		m_slider.gameObject.SetActive(true);
		m_sliderLabel.gameObject.SetActive(true);

		for(int i = 0; i < m_tabPar.childCount; i++)
		{
			// All "ShowCanGet" markers are cleared first; only the branch below, for a state other
			// than CanNotGet, turns some back on.
			m_tabPar.GetChild(i).FindChild("ShowCanGet").gameObject.SetActive(false);
		}
		if(Singleton<LotteryMgr>.Instance().m_State == LotteryState.CanNotGet)
		{
			m_slider.value = 0;
			// When Define.LAUGUAGEFILE equals "Language_xj" the counts are plain text; otherwise
			// NGUI color markup wraps them.
			if(Define.LAUGUAGEFILE == "Language_xj")
			{
				m_sliderLabel.text = 0 + "/" + 1;
			}
			else
			{
				m_sliderLabel.text = "[FF0000]" + 0 + "[-]/" + 1;
			}
			m_sliderName.text = "TEXT_UILOTTERT_FISHNOTENOUGTH";
			m_buttonLabel.text= "TEXT_UILOTTERY_CHECKFISH";
			m_nameLabel.text = "TEXT_UILOTTERT_NEEDKILLFISH";
		}
		else
		{
			for(int i = m_tabPar.childCount - 1; i >= 0; i--)
			{
				// A tab shows its marker when points cover its cost and it is not the selected
				// tab.
				m_tabPar.GetChild(i).FindChild("ShowCanGet").gameObject.SetActive(m_player.ExchangePoint >= TemplateMgr<LotteryTemplateMgr, LotteryTemplate>.Dic[i].CostItem.Num && i != m_currentTab);
			}
			int currentPoint = m_player.ExchangePoint;
			int cost = TemplateMgr<LotteryTemplateMgr, LotteryTemplate>.Dic[m_currentTab].CostItem.Num;
			// Progress is points divided by the current tab's cost, clamped to 0..1 for the
			// slider. For example, 30 points against a cost of 50 gives 0.6, which goes to the
			// check-fish branch. 60 against 50 gives 1.2, which is clamped to 1 and switches the
			// button to the start text.
			float value = (float)currentPoint / cost;
			string name = TemplateMgr<LotteryTemplateMgr, LotteryTemplate>.Dic[m_currentTab].Name;
			m_slider.value = Mathf.Clamp(value, 0, 1);
			m_nameLabel.text = name;
			if(value < 1)
			{
				m_sliderName.text = "TEXT_UILOTTERT_FISHCARDLESS";
				m_buttonLabel.text= "TEXT_UILOTTERY_CHECKFISH";
				if(Define.LAUGUAGEFILE == "Language_xj")
				{
					m_sliderLabel.text = string.Format("{0}/{1}", currentPoint, cost);
				}
				else
				{
					m_sliderLabel.text = "[FF0000]" + currentPoint + "[-]/" + cost;
				}
			}
			else
			{
				m_sliderName.text = string.Format(Localization.Get("TEXT_UILOTTERT_LOTTERYNAME"), name);
				m_buttonLabel.text= string.Format(Localization.Get("TEXT_UILOTTERT_STARTCOST"), cost);
				Utils.SetActive(m_buttonCanLottery, true);
				if(Define.LAUGUAGEFILE == "Language_xj")
				{
					m_sliderLabel.text = string.Format("{0}/{1}", currentPoint, cost);
				}
				else
				{
					m_sliderLabel.text = "[00FF00]" + currentPoint + "/" + cost + "[-]";
				}

				return;
			}
		}

	}

	protected override void OnBackEvent(object obj)
	{
		// Sends the voucher notice only if the last award set mHasVoucher, then clears the flag
		// before the base class handles the close.
		if(mHasVoucher)
		{
			Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Item_Voucher, null);
		}
		mHasVoucher = false;
		base.OnBackEvent(obj);
	}

	private void ShowTab(GameObject go)
	{
		// Tab objects must be named with their integer index; Convert.ToInt32 throws on any other
		// name.
		int index = Convert.ToInt32(go.name);
		if(m_currentTab == index)
			return;
		for(int i = 0; i < m_tabPar.childCount; i++)
		{
			m_tabPar.GetChild(i).FindChild("Show").gameObject.SetActive(index == i);
		}
		ShowItemList(index);
		SetSliderInfo();
	}
	
	private void CloseTab()
	{
		// Hides every award card created so far. Slots past the new tier's award count therefore
		// stay hidden.
		for(int i = 0; i < m_awardTf.Length; i++)
		{
			if(m_awardTf[i] != null)
			{
				m_awardTf[i].gameObject.SetActive(false);
			}
		}
	}

	private void ShowItemList(int index)
	{
		// StopAllCoroutines stops any award row still being dealt, and every other coroutine
		// running on this component as well.
		StopAllCoroutines();
		StartCoroutine(ShowItems(index));
		m_currentTab = index;
	}
	
	/// <summary>
	/// Award cards are cloned from m_awardCard the first time a slot is needed and reused after
	/// that. Slot i sits at x = -444 + 176·i, giving -444, -268, -92, 84, 260 and 436 for slots 0
	/// to 5. Cards are shown one by one, 0.05 s apart.
	/// </summary>
	private IEnumerator ShowItems(int index)
	{
		CloseTab();
		var items = TemplateMgr<LotteryTemplateMgr, LotteryTemplate>.Dic[index].Awardlist;
		for(int i = 0; i < items.Count; ++i)
		{
			Transform Tf = null;
			if(m_awardTf[i] == null)
			{
				Tf = Instantiate(m_awardCard);
				Tf.parent = m_awardPar;
				Tf.localScale = Vector3.one;
				Tf.localPosition = new Vector3 (-444f + i * 176, 0, 0);

				m_awardTf[i] = Tf;
			}
			else
			{
				Tf= m_awardTf[i];
			}
			UISprite spi = Tf.FindChild("Icon").GetComponent<UISprite>();
			Utils.SetIcon(spi, items[i], 120);
			Tf.FindChild("NumLab").GetComponent<UILabel>().text = items[i].Num.ToString(); 
			Tf.FindChild("Name").GetComponent<UILabel>().text = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[items[i].ItemTemplateId].Name;

			yield return new WaitForSeconds(0.05f);
			Tf.gameObject.SetActive(true); 
		}
	}

	private void CloseLotteryShow()
	{
		for(int i = 0; i < m_lotteryTf.Length; i++)
		{
			if(m_lotteryTf[i] != null)
			{
				m_lotteryTf[i].gameObject.SetActive(false);
				// Hidden cards get their back sprite at depth 24, above the face, so they appear
				// face down until flipped.
				ChangeDepth(m_lotteryTf[i], 24);
			}
		}
	}
	
	private IEnumerator ShowLotteryItems(int index)
	{
		CloseLotteryShow();
		var items = TemplateMgr<LotteryTemplateMgr, LotteryTemplate>.Dic[index].Awardlist;
		for(int i = 0; i < items.Count; ++i)
		{
			Transform Tf = null;
			if(m_lotteryTf[i] == null)
			{
				Tf = Instantiate(m_lotteryCard);
				Tf.parent = m_lotterPar;
				Tf.localScale = Vector3.one;
				m_lotteryTf[i] = Tf;
				UIEventListener.Get(Tf.gameObject).onClick = OnSelectLottery;
			}
			else
			{
				Tf= m_lotteryTf[i];
			}
			// Positions are set again on every use because IShakeCard moves the cards.
			Tf.localPosition = new Vector3 (-444f + i * 176, 0, 0);
			SetCardInfo(Tf, items[i]);
			
			Tf.gameObject.SetActive(true);
			ItemRound(Tf, true);
			yield return new WaitForSeconds(0.05f);
		}
		// The start button appears only after the last card has been dealt face up.
		m_startLottery.gameObject.SetActive(true);
	}
	
	private void OnSelectLottery(GameObject go)
	{
		if(!m_canClick)
			return;
		m_canClick = false;
		m_canClose = false;
		m_closeLotteryShow.gameObject.SetActive(m_canClose);

		// The request carries the player uid and the current tab index as the tier id.
		JsonObject data = new JsonObject();
		data["uid"] = m_player.Uid;
		data["id"] = m_currentTab;
		MonoSingleton<Net>.Instance().Request(RequestPro.rotatingDisk,data,(JsonObject _data) =>
		                                                  {
			if(_data.ContainsKey("award")) 
			{
				var items = TemplateMgr<LotteryTemplateMgr, LotteryTemplate>.Dic[m_currentTab].Awardlist;
				Item awarrd = null;
				// tfIndex is the slot of the clicked card. itemIndex becomes the position in the
				// tier's award list whose template id and count both match the server award. break
				// leaves only the inner loop, so if several positions match, the last one wins.
				int tfIndex = Array.IndexOf(m_lotteryTf, go.transform);
				int itemIndex = -1;
				for(int i = 0; i< items.Count; ++i)
				{
					foreach(KeyValuePair<string, object> item in _data["award"] as JsonObject)
					{
						if(items[i].ItemTemplateId.ToString() == item.Key.ToString())
						{
							if(items[i].Num.ToString() == item.Value.ToString())
							{
								awarrd = new Item(Convert.ToInt32(item.Key), Convert.ToInt32(item.Value));
								itemIndex = i;
								break;
							}
						}
					}
				}
				// If nothing in the list matches, the first entry of the server's award object is
				// shown and itemIndex stays -1.
				if(awarrd == null) 
				{
					foreach(KeyValuePair<string, object> item in _data["award"] as JsonObject)
					{
						awarrd = new Item(Convert.ToInt32(item.Key), Convert.ToInt32(item.Value));
						break;
					}
				}

				SetCardInfo(go.transform, awarrd);
				// mHasVoucher is set when the award's template id is 8201, which OnBackEvent then
				// reports.
				mHasVoucher = awarrd.ItemTemplateId == 8201;
				ItemRound(go.transform, true);
				StartCoroutine(EndOfLottery(_data["award"] as JsonObject, tfIndex, itemIndex, items));
			}
			else
			{
				Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_UILOTTERY_GETERROR");
				m_canClose = true;
				m_closeLotteryShow.gameObject.SetActive(m_canClose);
				OnCLoseLottery(null);
			}
		}, true,true,string.Empty,() =>
		         {
			m_canClose = true;
			m_canClick = true;
			m_closeLotteryShow.gameObject.SetActive(m_canClose);
			OnCLoseLottery(null);
		}, 60f);
	}

	/// <summary>
	/// Returns the indices 0 to 5 without noUsedIndex, shuffled by swapping each position with a
	/// random position in the list. UnityEngine.Random.Range with int arguments excludes the upper
	/// bound. If noUsedIndex is -1, all six indices are returned.
	/// </summary>
	private List<int> CreateRandomListIndex(int noUsedIndex)
	{
		List<int> randomIndex = new List<int>();
		for(int i = 0; i < 6; i++)
		{
			if(i == noUsedIndex)
				continue;
			else
				randomIndex.Add(i);
		}
		for(int i = 0; i < randomIndex.Count; i++)
		{
			int randomKey = UnityEngine.Random.Range(0, randomIndex.Count);
			int tempIndex = randomIndex[randomKey];
			randomIndex[randomKey] = randomIndex[i];
			randomIndex[i] = tempIndex;
		}
		return randomIndex;
	}

	private IEnumerator EndOfLottery(JsonObject awarrd, int tfIndex, int itemIndex, List<Item> items)
	{
		yield return new WaitForSeconds(0.8f);
		List<int> lastIndex = CreateRandomListIndex(itemIndex); 
		// j walks the shuffled list while i walks the card slots and skips the clicked one. With
		// tfIndex = 2, slots 0, 1, 3, 4 and 5 use j = 0 to 4, so the won prize is never shown
		// twice. This assumes the tier lists at least six awards.
		for(int i = 0, j = 0; i < m_lotteryTf.Length; i++, j++)
		{
			if(i == tfIndex)
			{
				j--;
				continue;
			}
			else
			{
				SetCardInfo(m_lotteryTf[i], items[lastIndex[j]]);
				ItemRound(m_lotteryTf[i], true);
			}

		}

		// After a draw the lottery state is set to CanNotGet, and listeners, this popup's
		// CanGetLottery included, refresh their progress display.
		Singleton<LotteryMgr>.Instance().m_State = LotteryState.CanNotGet;
		Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Lottery_CanGet, null);
		m_exchangePointLabel.text = string.Format(Localization.Get("TEXT_UILOTTERY_FISHCARD"), m_player.ExchangePoint);
		yield return new WaitForSeconds(0.5f);
		Item awarrdItem = null;
		foreach(KeyValuePair<string, object> item in awarrd)
		{
			awarrdItem = new Item(Convert.ToInt32(item.Key), Convert.ToInt32(item.Value));
			break;
		}
		if(awarrdItem != null)
		{
			Singleton<UIPopsMgr>.Instance().CreateAwardPop(awarrdItem.ItemTemplateId, awarrdItem.Num, ()=>
			                                               {
				//首冲券
				if(awarrdItem.ItemTemplateId != 8201)
					return;
				//判断是否弹过首冲券面板
				string keyNotify = Singleton<AccountMgr>.Instance().LastLoginAccount + "_VoucherPopCount";
				// A PlayerPrefs counter keyed by the last login account limits the voucher pop to
				// the first such award on that account.
				int voucherNotify = PlayerPrefs.GetInt(keyNotify);
				if (voucherNotify <= 0) 
				{
					PlayerPrefs.SetInt(keyNotify, ++voucherNotify);
					Singleton<UIPopsMgr>.Instance().CreateVoucherPop(UIVoucherPop.OpenType.OPEN_LOTTERY, 0, null);
				}
			});
		}
		yield return new WaitForSeconds(0.5f);
		m_lotteryShow.gameObject.SetActive(false);
		
	}

	/// <summary>
	/// Flips every card face down. Each card's back ends at depth 24 + 3·i (24 to 39), so
	/// overlapping cards keep a stable stacking order while they shuffle.
	/// </summary>
	private void ReadyToLottery(int index, bool isShow)
	{
		for(int i = 0; i < m_lotteryTf.Length; i++)
		{
			
			ItemRound(m_lotteryTf[i], isShow, isShow ? 16 : 24+ 3 * i);

		}
	}

	/// <summary>
	/// Flips a card with its TweenRotation: 180°→0° shows the face, 0°→180° shows the back. The
	/// back sprite changes depth after 0.2 s, roughly halfway through the turn. A card already at
	/// the target rotation is left alone, but a face-up request still drops the back to depth 14.
	/// </summary>
	private void ItemRound(Transform tf, bool isShow, int depth = 16)
	{
		TweenRotation rotation = tf.GetComponent<TweenRotation>();
		if(isShow){
			ChangeDepth(tf, 14);
		}
		if(tf.localRotation == Quaternion.Euler(isShow ? Vector3.zero : new Vector3(0, 180f, 0)))
			return;
		if(isShow)
		{
			ChangeDepth(tf, 24);
			StartCoroutine(IChangeDepth(tf, 14));
			rotation.from = new Vector3(0, 180f, 0);
			rotation.to = Vector3.zero;
		}
		else
		{
			ChangeDepth(tf, 14);
			StartCoroutine(IChangeDepth(tf, depth));
			rotation.from = Vector3.zero;
			rotation.to = new Vector3(0, 180f, 0);
		}
		tf.localRotation = Quaternion.Euler(rotation.from);
		rotation.ResetToBeginning();
		rotation.PlayForward();
	}

	private IEnumerator IChangeDepth(Transform tf, int depth)
	{
		yield return new WaitForSeconds(0.2f);
		tf.FindChild("UnKnowBG").GetComponent<UISprite>().depth = depth;
		// The collider is enabled again after each flip.
		tf.GetComponent<BoxCollider>().enabled = true;
	}

	private void ChangeDepth(Transform tf, int depth)
	{
		tf.FindChild("UnKnowBG").GetComponent<UISprite>().depth = depth;
	}

	private void SetCardInfo(Transform tf, Item item)
	{
		UISprite spi = tf.FindChild("Icon").GetComponent<UISprite>();
		// Depth 20 sits between the face-up depth of 14 and the face-down depth of 24, until
		// ItemRound sets the final value.
		tf.FindChild("UnKnowBG").GetComponent<UISprite>().depth = 20;
		Utils.SetIcon(spi, item, 120);
		tf.FindChild("NumLab").GetComponent<UILabel>().text = item.Num.ToString();
		tf.FindChild("Name").GetComponent<UILabel>().text = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[item.ItemTemplateId].Name;
	}

	/// <summary>
	/// 左右摇晃卡牌
	/// </summary>
	/// <returns></returns>
	private IEnumerator IShakeCard()
	{
		// Waits 1 s for the face-down flip to finish. Cards 1 and 4 then play mirrored position
		// tweens (card 4 runs card 1's path in reverse).
		yield return new WaitForSeconds(1f);
		TweenPosition wp1 = m_lotteryTf[1].GetComponent<TweenPosition>();
		TweenPosition wp4 = m_lotteryTf[4].GetComponent<TweenPosition>();
		wp1.ResetToBeginning();
		wp4.to = wp1.from;
		wp4.from = wp1.to;
		wp4.ResetToBeginning();
		wp1.PlayForward();
		wp4.PlayForward();

		for(int i = 0; i < m_lotteryTf.Length; i++)
		{
			// Each card slides to x = 0 in 0.4 s, then returns to its slot position after a 1.5 s
			// delay. The 2 s wait below covers both moves before picking and closing are allowed
			// again.
			iTween.MoveTo(m_lotteryTf[i].gameObject, iTween.Hash("x", 0, "time", 0.4f, "islocal", true));
			iTween.MoveTo(m_lotteryTf[i].gameObject, iTween.Hash("x", -444f + i * 176f, "delay", 1.5f, "time", 0.4f, "islocal", true));
		}
		yield return new WaitForSeconds(2f);
		m_canClick = true;
		m_canClose = true;
		m_closeLotteryShow.gameObject.SetActive(m_canClose);
	}
}
