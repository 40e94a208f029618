/*
 * Spawns a floating score label from the "PopPool" pool, places it at a board position, then
 * tweens it upward and fades it before it returns itself to the pool. Callers get an instance from
 * Create and then call SetPopScore on it.
 */
using UnityEngine;
using PopGame;

namespace PopGame
{
	public class PopScore : MonoBehaviour
	{
		/// <summary>
		/// The prefab transforms are fetched on first use and then kept for all later spawns.
		/// </summary>
		private static Transform mPopScore;
		private static Transform mPopScoreWin;
		private TweenPosition mTPosition;
		private TweenAlpha mTa;
		private UILabel mScoreLabel;

		public static PopScore Create
		{
			get
			{
				// During the end-of-game show the win-styled prefab is spawned instead of the
				// normal one.
				if (Singleton<PopGameMgr>.Instance().main.singleGameStatus == EN_POP_GAME_STUTAS.GAMEENDSHOW)
				{
					if (mPopScoreWin == null)
					{
						mPopScoreWin = MonoSingleton<UIMgr>.Instance().GetPrefab(EN_UI_TYPE.UIPOPSCOREWIN).transform;
					}
					return PoolManager.Pools["PopPool"].Spawn(mPopScoreWin).GetComponent<PopScore>();
				}
				if (mPopScore == null)
				{
					mPopScore = MonoSingleton<UIMgr>.Instance().GetPrefab(EN_UI_TYPE.UIPOPSCORE).transform;
				}
				return PoolManager.Pools["PopPool"].Spawn(mPopScore).GetComponent<PopScore>();
			}
		}
		
		private void Awake()
		{
			mTPosition = transform.GetComponent<TweenPosition>();
			mTa = transform.GetComponent<TweenAlpha>();
			// The label despawns when its position tween finishes. Registering this once in Awake
			// covers every reuse of the pooled instance.
			mTPosition.AddOnFinished(() => PoolManager.Pools["PopPool"].Despawn(transform));
			mScoreLabel = transform.GetComponent<UILabel>();
		}

		public PopScore SetPopScore(int score, Pos _positon, bool isCrit = false)
		{
			gameObject.SetActive(true);
			mScoreLabel.text = (isCrit ? Localization.Get("TEXT_CRIT") : string.Empty) + score.ToString();
			TweenPosition tp = mTPosition;
			var realPos = SinglePop.PositionToRealPositon(_positon);
			gameObject.transform.localPosition = realPos;
			tp.from = realPos;
			// The label rises 120 units, so a start of (10,0,0) ends at (10,120,0).
			mTPosition.to = mTPosition.from + Vector3.up * 120;
			gameObject.transform.localScale = Vector3.one;
			// Replay restarts both tweens from the start, because a pooled instance still holds
			// its last tween state.
			mTa.Replay();
			mTPosition.Replay();
			return this;
		}
	}
}
