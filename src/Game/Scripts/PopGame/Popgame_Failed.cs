/*
 * Runs three result panels of the pop game's challenge mode. PopChallengeBuySteps sells extra
 * steps through a UseItem for item 4015 and adds the item's Addition to the running game's
 * LeftStep; closing it opens the failure panel instead. PopChallengeFailed and PopChallengeSucceed
 * fill pooled goal and award icons from the lists passed to their Init methods and show a stamina
 * cost from an optional JSON object. Their buttons either leave the level through PopGameMgr or,
 * once Utils.CheckLimitInPopGame reports NONE_ERROR, enter CurSelectLevel again.
 */
using UnityEngine;
using PopGame;
using SimpleJson;
using System;
using FrameWork;
using System.Collections.Generic;

////////////////模块功能：游戏失败部分
/// <summary>
/// 挑战游戏的时候步数不足，是否购买步数
/// </summary>
public class PopChallengeBuySteps : MonoBehaviour
{

	private UIPart self;//自身UIPart
	private UILabel mDes;//描述	
	private UISprite mExpendSp;//购买步数所需的道具
	private UILabel mExpendLb;//消耗数量
	private Transform mClose;//关闭按钮
	private Transform mBtn;//购买按钮
	private UseItem mUseItem;//使用的道具数据格式
	//所需参数	
	
	private bool canBuy;//可以购买

	void Awake()
	{
		self = this.transform.GetComponent<UIPart>();
		mDes = self.Get<UILabel>((int)BuyStepsUI.mDes);
		mBtn = self.Get((int)BuyStepsUI.mBtn);
		mExpendSp = self.Get<UISprite>((int)BuyStepsUI.mExpnedSp);
		mExpendLb = self.Get<UILabel>((int)BuyStepsUI.mExpendlb);
		mClose = self.Get((int)BuyStepsUI.mClose);		
		// canBuy stops a second tap from starting another purchase while one is pending. OnEnable,
		// AfterUse and the UseItem's second callback set it back to true.
		canBuy = true;	
		// initData writes to the label and sprite fields, so it must run after they are fetched
		// above.
		initData();
		Utils.OnClick(mClose, OnClose, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
		Utils.OnClick(mBtn, OnBuyStep, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

	}

	void OnEnable()
	{
		canBuy = true;
	}

	private void initData()
	{
		// Builds the purchase for item 4015 with the number 30050 passed as it stands. AfterUse is
		// given as the first callback, and the second callback only sets canBuy back to true so
		// the button works again.
		mUseItem = new UseItem(4015, 30050, AfterUse, () => { canBuy = true; });
		// The text comes from the item and goods templates that UseItem exposes, so the panel
		// shows whatever Addition and CostItemNums those hold.
		mDes.text= string.Format(Localization.Get("TEXT_POP_STEP_OVER"), mUseItem.itemTem.Addition);
		mExpendSp.spriteName = mUseItem.itemTem.Icon;
		mExpendLb.text = "X"+mUseItem.goodTem.CostItemNums.ToString();
	}

	private void AfterUse()
	{
		// Only item 4015 is handled. Its Addition is added to the current LeftStep, so 2 steps
		// left plus an Addition of 5 gives 7, and then the panel hides.
		switch (mUseItem.ItemId)
		{
			case 4015:
				PopGame.PopGameMgr.Instance().main.LeftStep += mUseItem.itemTem.Addition;
				Debuger.Log("步数++++++++++++++++"+PopGame.PopGameMgr.Instance().main.LeftStep);
				canBuy = true;
				Utils.SetActive(transform, false);
				break;				
		}
	}

	private void OnClose(object obj)
	{
		// Turning down the purchase opens the failure panel first, then this one hides.
		PopGame.PopGameMgr.Instance().ShowChallengeFailed();
		Utils.SetActive(transform, false);
	}

	private void OnBuyStep(UnityEngine.Object obj)
	{
		if(canBuy)
		{
			canBuy = false;
			// canBuy stays false until one of the UseItem callbacks sets it back.
			mUseItem.StartUse(null, false);
		}
	}
}






/// <summary>
/// 挑战游戏失败
/// </summary>
public class PopChallengeFailed: MonoBehaviour
{
	private UIPart self;
	private UIGrid mGoalGrid;//目标网格
	private Transform mAwardGrid;//奖励网格	
	private Transform mTryAgain;//再次挑战
	private Transform mContinue;//关闭界面	
	private UISprite mExpendSp;//消耗图标
	private UILabel mExpendCount;//消耗数量
	public Transform mItem;//目标item
	private UILabel mTitle;//关标题
	private UISprite mSpendSp ;//额外花费图片
	private UILabel mSpendLb;//额外花费数字
	public Transform mAwardItem;//奖励item
	private Transform mParticleWT;
	private Transform mParticleCL;

	private Utils.SimplePool<PopGoalsItem> mGoalsPool;//网格池
	private Utils.SimplePool<PopItemIcon> mAwardPool;//奖励池

	
	// Use this for initialization
	void Awake () 
	{
		self = transform.GetComponent<UIPart>();
		mGoalGrid = self.Get<UIGrid>((int)PopFailedUI.mgoalsGrid);
		mAwardGrid = self.Get((int)PopFailedUI.mawardGrid);
		mTryAgain = self.Get((int)PopFailedUI.mtryAgain);
		mExpendSp = self.Get<UISprite>((int)PopFailedUI.mExpendSp);
		mExpendCount = self.Get<UILabel>((int)PopFailedUI.mExpendCount);
		mContinue = self.Get((int)PopFailedUI.mContinue);
		mTitle = self.Get<UILabel>((int)PopFailedUI.mTitle);
		mSpendSp = self.Get<UISprite>((int)PopFailedUI.mSpendSp);
		mSpendLb = self.Get<UILabel>((int)PopFailedUI.mSpendLb);
		mParticleWT = self.Get((int)PopFailedUI.mParticleWT);
		mParticleCL = self.Get((int)PopFailedUI.mParticleCL);
		Utils.OnClick(mTryAgain, OnTryAgain, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
		Utils.OnClick(mContinue, OnContinue,EN_MUSIC_TYPE.MUSIC_001_BUTTON);
		// Replays the particle layer once when the panel is first created; OnContinue replays it
		// again each time the panel closes.
		mParticleWT.GetComponent<ParticleLayer>().Replay();

		// The pools clone the public template transforms mItem and mAwardItem, so both must be set
		// before Awake runs.
		mGoalsPool = new Utils.SimplePool<PopGoalsItem>(mItem);
		mAwardPool = new Utils.SimplePool<PopItemIcon>(mAwardItem);
		
	}

	/// <summary>
	/// 再次挑战
	/// </summary>
	/// <param name="obj"></param>
	private void OnTryAgain(object obj)
	{
		// Looks up the cost of CurSelectLevel in the level data table and checks it. Only on
		// NONE_ERROR is the same level entered again and this panel hidden; for any other result
		// the panel stays open.
		Utils.CheckLimitInPopGame(
			FrameWork.TemplateMgr<PopGame.PopGameDataTemplateMgr, PopGame.PopGameDataTemplate>.Dic[
				PopGame.PopGameMgr.Instance().CurSelectLevel].Cost, true, (type) =>
				{
					if (type == CHARGE_TYPE.NONE_ERROR)
					{
						PopGame.PopGameMgr.Instance().EnterLevel(PopGame.PopGameMgr.Instance().CurSelectLevel);
						
						Utils.SetActive(transform, false);
					}
		});
	}

	/// <summary>
	/// 关闭界面
	/// </summary>
	/// <param name="obj"></param>
	private void OnContinue(object obj)
	{
		mParticleWT.GetComponent<ParticleLayer>().Replay();
		PopGame.PopGameMgr.Instance().LeavelLevel();
		transform.gameObject.SetActive(false);
	}

	/// <summary>
	/// 初始化失败界面UI
	/// </summary>
	/// <param name="goalsItem">Goals item.</param>
	/// <param name="awards">Awards.</param>
	public void InitFailedPopView(List<PopGoalsItem> goalsItem, List<Item> awards, JsonObject obj = null)
	{
		// Fills the goals, then the awards, then the title and cost. The pools are emptied only in
		// OnDisable, so the panel must be hidden between two calls or the items from both calls
		// would sit side by side.
		InitGoalGrid(goalsItem);
		InitAwardGrid(awards);
		SetOtherData(obj);
		MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_POPLOSE, false);
	}

	private void InitGoalGrid(List<PopGoalsItem> goalsItem)
	{
		int index = 0;
		Debuger.Log("GOLASITEMCOUNT==========" + goalsItem.Count);
		goalsItem.ForEach((go) => {
			// Children are named by a running index, so three goals give "0", "1" and "2". Each
			// one is set up from that entry's Goals.
			mGoalsPool.Create((index++).ToString(), mGoalGrid.transform).InitPopGoalsItem(go.Goals, true);
		});
		// Reposition lays out the new children. The award grid is a plain Transform and gets no
		// such call.
		mGoalGrid.Reposition();
	}
	/// <summary>
	/// 当关闭的时候要砸啊
	/// </summary>
	private void OnDisable()
	{
		mGoalsPool.DestoryAll();
		mAwardPool.DestoryAll();
	}
	
	private void InitAwardGrid(List<Item> awards)
	{
		int index = 0;	
		awards.ForEach((go) => {
			mAwardPool.Create((index++).ToString(), mAwardGrid).Set(go, true);
		});
	}

	private void SetOtherData(JsonObject js)
	{
		// The title is set even when no JSON is given; with null, the spend icon and label keep
		// whatever they showed before.
		mTitle.text = string.Format(Localization.Get("TEXT_POP_LEVEL"), PopGame.PopGameMgr.Instance().CurSelectLevel);

		if (js == null)	
			return;

		// Entries whose value converts to 0 are skipped. Convert.ToInt32 throws if a value is
		// neither a number nor a numeric string.
		foreach (var pair in js)
		{
			// 值为0则不显示，不需要检查具体类型，convert.toint 自动转字符串
			if (System.Convert.ToInt32(pair.Value) == 0)
				continue;
			// Only "fatigue" and "1201" change the view: both set the stamina icon and show the
			// value as text, so {"fatigue": 5} shows 5. "1001" and "1002" only write a log line,
			// and the other listed keys do nothing.
			switch (pair.Key)
			{
				case "1001":
				case "1002":
					Debuger.Log("Level_Min Or VipLevel_Min LIMIT");
					break;
				case "1003":
					break;
				case "1004":
					break;
				case "1005":
					break;
				case "2001":
					break;
				case "2002":
					break;
				case "2003":
					break;
				case "fatigue":
				case "1201":
					mSpendSp.spriteName = "icon_tili";
					mSpendLb.text = pair.Value.ToString();
					break;
				default:
					break;

			}
		}
	}
}

/// <summary>
/// 挑战游戏成功
/// </summary>
public class PopChallengeSucceed:MonoBehaviour
{
	public Transform mItem;
	private UIPart self;
	private int mPassGameIntegral; //给玩家赠送的通关积分;
	private int mCurAllIntegral; //当前玩家积分
	private UILabel mRankName; //关卡为
	private UILabel mGameScore; //挑战局积分
	private UILabel mCurScore; //个人积分
	private Transform mTryAgain;//再次挑战
	private Transform mNextLevel;//下一关
	private Transform mBcak;//close
	private Transform mGrid;//网格
	private UISprite mAgainSP;//再次挑战消耗图标
	private UILabel mAgainLb;//再次挑战消耗数量
	private UISprite mNextSp;//额外花费的图标
	private UILabel mNextLb;//额外花费数量
	private Utils.SimplePool<PopItemIcon> mSimplePool;
	//界面需要属性
	void Awake()
	{
		self = transform.GetComponent<UIPart>();
		mRankName = self.Get<UILabel>((int)PopChallegeSuccedUI.mRankName);
		mGameScore = self.Get<UILabel>((int)PopChallegeSuccedUI.mGameScore);
		mCurScore = self.Get<UILabel>((int)PopChallegeSuccedUI.mCurScore);
		mTryAgain = self.Get((int)PopChallegeSuccedUI.mTryAgain);
		mNextLevel = self.Get((int)PopChallegeSuccedUI.mNextLevel);
		mGrid = self.Get((int) PopChallegeSuccedUI.mGrid);
		mBcak = self.Get((int) PopChallegeSuccedUI.mBack);
		mAgainSP = self.Get<UISprite>((int) PopChallegeSuccedUI.mAgainSp);
		mNextSp = self.Get<UISprite>((int) PopChallegeSuccedUI.mNextSp);
		mNextLb = self.Get<UILabel>((int)PopChallegeSuccedUI.mNextLb);
		Utils.OnClick( mTryAgain, OnBackGame ,EN_MUSIC_TYPE.MUSIC_001_BUTTON);
		Utils.OnClick(mNextLevel, OnNextLevelGame ,EN_MUSIC_TYPE.MUSIC_001_BUTTON);
		Utils.OnClick(mBcak, OnBackToSelect ,EN_MUSIC_TYPE.MUSIC_001_BUTTON);
		mSimplePool = new Utils.SimplePool<PopItemIcon>(mItem);
	}

	public void InitPopSucceed(int Level,int CurScore,int GameTotalScore,List<Item> itemList, JsonObject obj = null)
	{
		// Level fills the title, CurScore the round-score label and GameTotalScore the
		// personal-total label.
		mRankName.text = string.Format(Localization.Get("TEXT_POP_LEVEL"), Level);
		mGameScore.text = CurScore.ToString();
		mCurScore.text = GameTotalScore.ToString();
		initAwardList(itemList);
		initGameScore();
		InitOtherData(obj);
		MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_POPWIN, false);
	}

	private void initGameScore()
	{
		
	}



	private void InitOtherData(JsonObject js)
	{
		// Uses the same filtering as the failure panel's SetOtherData, but a stamina cost goes to
		// the next-level icon and label.
		if (js == null)
			return;

		foreach (var pair in js)
		{
			// 值为0则不显示，不需要检查具体类型，convert.toint 自动转字符串
			if (System.Convert.ToInt32(pair.Value) == 0)
				continue;
			switch (pair.Key)
			{
				case "1001":
				case "1002":
					Debuger.Log("Level_Min Or VipLevel_Min LIMIT");
					break;
				case "1003":
					break;
				case "1004":
					break;
				case "1005":
					break;
				case "2001":
					break;
				case "2002":
					break;
				case "2003":
					break;
				case "fatigue":
				case "1201":
					mNextSp.spriteName = "icon_tili";
					mNextLb.text = pair.Value.ToString();
					break;
				default:
					break;

			}
		}
	}


	/// <summary>
	/// 初始化slider中的item
	/// </summary>
	/// <param name="itemList"></param>
	private void initAwardList(List<Item> itemList)
	{
		// This pool is cleared before it is filled, not on disable, so a second InitPopSucceed
		// call replaces the awards instead of adding to them.
		mSimplePool.DestoryAll();
		int index = 0;
		itemList.ForEach((go) =>
		{
			mSimplePool.Create((index++).ToString(), mGrid).Set(go, true);
		});
	}
	/// <summary>
	/// 回到游戏
	/// </summary>
	/// <param name="obj"></param>
	private void OnBackGame(object obj)
	{
		// This handler is bound to the try-again button; like the back button, it only leaves the
		// level and checks no cost.
		PopGame.PopGameMgr.Instance().LeavelLevel();
		
		Utils.SetActive(transform, false);
	}
	/// <summary>
	/// 进入下一关
	/// </summary>
	/// <param name="obj"></param>
	private void OnNextLevelGame(object obj)
	{
		// Works like the failure panel's retry: CurSelectLevel gives both the cost to check and
		// the level to enter, and the panel hides only on NONE_ERROR.
		Utils.CheckLimitInPopGame(
			FrameWork.TemplateMgr<PopGame.PopGameDataTemplateMgr, PopGame.PopGameDataTemplate>.Dic[
				PopGame.PopGameMgr.Instance().CurSelectLevel].Cost, true, (type) =>
				{
					if (type == CHARGE_TYPE.NONE_ERROR)
					{
						PopGame.PopGameMgr.Instance().EnterLevel(PopGame.PopGameMgr.Instance().CurSelectLevel);
						
						Utils.SetActive(transform, false);
					}
		});
	}

	/// <summary>
	/// 返回选关界面
	/// </summary>
	/// <param name="obj"></param>
	private void OnBackToSelect(object obj)
	{
		PopGame.PopGameMgr.Instance().LeavelLevel();
		
		Utils.SetActive(transform, false);
	}




}
