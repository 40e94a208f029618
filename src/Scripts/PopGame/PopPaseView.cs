/*
 * Panel shown over a running level with the level's goals, a cost read from the passed data, and
 * three buttons. Again pays the current level's cost and restarts it, and Continue just hides the
 * panel. Quitting returns to level select through PopGameMgr and destroys the panel.
 * InitPopPaseView rebuilds the goal grid from pooled items each time it is called.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJson;
using System;
using FrameWork;

namespace PopGame
{
	public class PopPaseView : MonoBehaviour
	{
		private UIPart self;
		private Transform mGoalGrid;
		private UILabel mCurLevel;
		private Transform mAgain;
		private UISprite mExpendSp;
		private UILabel mExpendLb;
		private Transform mContinue;
		private Transform mBack;
		public Transform mPopGoals;
		/// <summary>
		/// mPopGoals is not set in this class, so it must already hold the goal item template when
		/// Awake builds this pool.
		/// </summary>
		private Utils.SimplePool<PopGoalsItem> mPools;
		
		private void Awake()
		{
			self = transform.GetComponent<UIPart>();
			mGoalGrid = self.Get(0);
			mCurLevel = self.Get<UILabel>(1);
			mAgain = self.Get(2);
			mExpendSp = self.Get<UISprite>(3);
			mExpendLb = self.Get<UILabel>(4);
			mContinue = self.Get(5);
			mBack = self.Get(6);
			mPools = new Utils.SimplePool<PopGoalsItem>(mPopGoals);
			
			mAgain.OnClick(OnAgainGame,EN_MUSIC_TYPE.MUSIC_001_BUTTON);
			mContinue.OnClick(OnContinueGame,EN_MUSIC_TYPE.MUSIC_001_BUTTON);
			mBack.OnClick(OnQuitGame,EN_MUSIC_TYPE.MUSIC_001_BUTTON);
		}
		
		/// <summary>
		/// Restart goes ahead only when the cost check reports SUCCESS; the panel is hidden rather
		/// than destroyed.
		/// </summary>
		private void OnAgainGame(object obj)
		{
			Utils.CheckLimitInPopGame(Singleton<PopGameMgr>.Instance().CurSelectLevel.Get_PopGameDataTemplate().Cost, true, type=> 
			{
				if(type == CHARGE_TYPE.SUCCESS)
				{
					Singleton<PopGameMgr>.Instance().EnterLevel(Singleton<PopGameMgr>.Instance().CurSelectLevel);
					transform.gameObject.SetActive(false);
				}
			});
		}
		
		private void OnContinueGame(object obj)
		{
			transform.gameObject.SetActive(false);
		}
		
		/// <summary>
		/// The back animation plays on main before LeavelLevel destroys that UI, and the panel
		/// destroys itself last.
		/// </summary>
		private void OnQuitGame(object obj)
		{
			Singleton<PopGameMgr>.Instance().main.LeftUAC.animation.Play("UI_back", 1);
			Singleton<PopGameMgr>.Instance().LeavelLevel();
			MonoSingleton<TalkingDataCommonApi>.Instance().PopGameTd(EventsCausation.连连消强退, Singleton<PopGameMgr>.Instance().CurSelectLevel);
			MonoSingleton<UIMgr>.Instance().DestoryUI(EN_UI_TYPE.POPPASEVIEW);
		}
		/// <summary>
		/// hasNext false hides Again and Back, leaving only Continue.
		/// </summary>
		public void InitPopPaseView(List<PopGoalsItem> goalsItem, JsonObject obj = null, bool hasNext = true)
		{
			InitGoalGrid(goalsItem);
			InitOtherData(obj);

			mAgain.SetActive(hasNext);
			mBack.SetActive(hasNext);
		}
		
		private void InitOtherData(JsonObject obj)
		{
			mCurLevel.text = string.Format(Localization.Get("TEXT_POP_LEVEL"), Singleton<PopGameMgr>.Instance().CurSelectLevel);
			// The level label is set before the null check, so it updates even without cost data.
			if (obj == null) return;
			foreach (var item in obj)
			{
				// Zero amounts are skipped, and a non-numeric value makes Convert.ToInt32 throw.
				// Only fatigue/1201 changes the display, 1001/1002 are logged, and other keys are
				// ignored.
				if (Convert.ToInt32(item.Value) == 0)
				{
					continue;
				}
				switch (item.Key)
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
					mExpendSp.spriteName = "icon_tili";
					mExpendLb.text = item.Value.ToString();
					break;
				}
			}
		}
		
		private void InitGoalGrid(List<PopGoalsItem> goalsItem)
		{
			// Clearing the pool first stops repeated calls from stacking old goal items;
			// Reposition runs after all items exist.
			mPools.DestoryAll();
			for (int i = 0; i < goalsItem.Count; i++)
			{
				mPools.Create(i.ToString(), mGoalGrid, Vector3.zero).InitPopGoalsItem(goalsItem[i].Goals, true);
			}
			mGoalGrid.GetComponent<UIGrid>().Reposition();
		}
	}
}
