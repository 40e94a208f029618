/*
 * Plays a two-stage roulette. A ten-item wheel spins to the server-chosen item, then an arrow on a
 * six-multiplier wheel spins to the chosen multiplier, and the award is that item's count times
 * the multiplier. Init resets the visuals, reads the server data, fills both wheels and starts
 * OnPlate. When each stage's tween completes, it starts the next coroutine, ending with GetAward,
 * which shows the award and hides the object. While the object is enabled, back handling is
 * stopped through BackEventMgr.
 */
using FrameWork;
using SimpleJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIPrecious : MonoBehaviour
{
	public const int ITEMNUM = 10;
	public const int RATENUM = 6;

	[NguiBufField(0)]
	private Transform mItemPar;
	[NguiBufField(1)]
	private Transform mRatePar;
	[NguiBufField(2)]
	private Transform mRateArrow;
	[NguiBufField(3)]
	private Transform mSmallButton;
	[NguiBufField(4)]
	private ParticleLayer mItemParStopParticleLayer;
	[NguiBufField(5)]
	private Animator mRateParStopAnimator;
	[NguiBufField(6)]
	private ParticleLayer mRateParStopParticleLayer;
	[NguiBufField(7)]
	private Transform mLightBefore;
	[NguiBufField(8)]
	private Transform mLightAfter;

	/// <summary>
	/// These are server-chosen indexes: lastItemIndex into itemL (0–9) and lastRateIndex into rateL
	/// (0–5).
	/// </summary>
	private int lastItemIndex;
	private int lastRateIndex;
	private Item lastAward;
	/// <summary>
	/// Lets only one spin start per Init.
	/// </summary>
	private bool isBeingDrawn;
	private bool isAutoFire;
	private List<Item> itemL = new List<Item>();
	private List<float> rateL = new List<float>();

	private void Awake()
	{
		NguiBuf.Instance.DeSerilize(this, gameObject);
	}

	private IEnumerator OnPlate()
	{
		yield return new WaitForSeconds(2f);
		if (!isBeingDrawn)
		{
			isBeingDrawn = true;
			// Five full turns backward plus the item's 36-degree slice, using integer math: index
			// 3 gives 360*3/10 = 108, so the target is -1908.
			float target = -1800 - 360 * lastItemIndex / ITEMNUM;
			MusicMngr.Instance().Play("Sounds/UISound/044_Crab_BigRoulette", false);
			FlyTween.Build(mItemPar.gameObject).FlyTweenSetType(FlyTweenType.LOCALROTATION).SetTotalTime(3.6f).
				SetEndPos(new Vector3(0, 0, target)).SetPercentToValue(FlyTween.EaseInOutQuad).SetOnComplete(
				(g) => StartCoroutine(OnSmallPlate())).Run();
		}
	}
	private IEnumerator OnSmallPlate()
	{
		Utils.SetActive(mLightBefore, false);
		Utils.SetActive(mLightAfter, true);
		mItemParStopParticleLayer.Replay();
		yield return new WaitForSeconds(1f);
		// Five full turns forward plus 60 degrees per slot: index 2 gives 1800 + 120 = 1920.
		float target = 1800 + 360 * lastRateIndex / 6;
		MusicMngr.Instance().Play("Sounds/UISound/045_Crab_SmallRoulette", false);
		FlyTween.Build(mRateArrow.gameObject).FlyTweenSetType(FlyTweenType.LOCALROTATION).SetTotalTime(2.6f).
			SetEndPos(new Vector3(0, 0, target)).SetPercentToValue(FlyTween.EaseInOutQuad).SetOnComplete(
			(g) =>
			{
				// Highlights the stopped multiplier label, plays its stop effects and moves on to
				// the award.
				mRatePar.FindChild("items" + lastRateIndex + "/Label").GetComponent<TweenScale>().Replay();
				Utils.SetActive(mRateParStopAnimator, true);
				mRateParStopParticleLayer.Replay();
				StartCoroutine(GetAward());
				Singleton<FishDeadActionMgr>.Instance().Delete(EN_FISH_DEAD_ACTION.PRECIOUS);
			}).Run();
	}
	private IEnumerator GetAward()
	{
		// Fetches the result with no callback, then waits 1.5 seconds before the award pop-up.
		Singleton<FishDeadActionMgr>.Instance().GetActionResult(EN_FISH_DEAD_ACTION.PRECIOUS, null);
		yield return new WaitForSeconds(1.5f);
		Singleton<UIPopsMgr>.Instance().CreateAwardPop(lastAward);
		if (isAutoFire)
		{
			Utils.Notify(FrameWork.UIGameMsgType.UINotify_AutoFire, true);
		}
		// Hiding the object triggers OnDisable, which clears StopBack again.
		gameObject.SetActive(false);
	}
	public void Init(JsonObject js)
	{
		mItemParStopParticleLayer.Stop();
		Utils.SetActive(mRateParStopAnimator, false);
		mRateParStopParticleLayer.Stop();
		Utils.SetActive(mLightBefore, true);
		Utils.SetActive(mLightAfter, false);
		// Both wheels return to zero rotation so every spin starts from the same angle.
		mItemPar.rotation = mRateArrow.rotation = Quaternion.identity;

		itemL = new List<Item>();
		rateL = new List<float>();
		lastItemIndex = Utils.GetInt(js, "itemIndex", -1);
		lastRateIndex = Utils.GetInt(js, "beilvIndex", -1);
		Utils.GetArray(js, "beilvs").ForEach((j) => rateL.Add(Utils.GetFloat((JsonObject)j, "value", 0.0f)));
		Utils.GetArray(js, "items").ForEach((j) => itemL.Add(Item.CreateItemFromJson((JsonObject)j)));
		// Any count other than ten items and six rates hides the panel without spinning.
		if (itemL.Count != ITEMNUM || rateL.Count != RATENUM)
		{
			gameObject.SetActive(false);
			return;
		}
		Utils.ForEach(ITEMNUM, (i) =>
		{
			mItemPar.FindChild("items" + i + "/UIItemIcon").GetComponent<UIItemIcon>().Set(itemL[i]);
		});
		Utils.ForEach(RATENUM, (i) =>
		{
			UILabel label = mRatePar.FindChild("items" + i + "/Label").GetComponent<UILabel>();
			label.text = "X" + rateL[i];
			label.fontSize = 25;
			label.color = Color.white;
			label.effectStyle = UILabel.Effect.Outline;
			// Multipliers of exactly 5 and 10 get larger outlined gradient labels; every other
			// value uses a smaller plain label.
			if (rateL[i] == 5)
			{
				label.effectColor = NGUIMath.HexToColor(0x0072FFFF);
				label.gradientTop = NGUIMath.HexToColor(0x4EDCFFFF);
				label.gradientBottom = NGUIMath.HexToColor(0x9EFFF0FF);
			}
			else if (rateL[i] == 10)
			{
				label.effectColor = NGUIMath.HexToColor(0xFF4200FF);
				label.gradientTop = NGUIMath.HexToColor(0xFFBB51FF);
				label.gradientBottom = NGUIMath.HexToColor(0xFFFB85FF);
			}
			else
			{
				label.fontSize = 20;
				label.effectStyle = UILabel.Effect.None;
				label.color = NGUIMath.HexToColor(0xFEDDFFFF);
			}
		});
		// The count is truncated by the int cast: 3 items at rate 1.5 gives 4.
		lastAward = new Item(itemL[lastItemIndex].ItemTemplateId, (int)(itemL[lastItemIndex].Num * rateL[lastRateIndex]));
		isBeingDrawn = false;
		// When this is true, GetAward sends the auto-fire notification after the award appears.
		isAutoFire = Utils.GetBool(js, "isAutoFire", false);
		StartCoroutine(OnPlate());
	}

	private void OnEnable()
	{
		// StopBack stays set for as long as the object is enabled.
		MonoSingleton<BackEventMgr>.Instance().StopBack = true;
	}
	private void OnDisable()
	{
		MonoSingleton<BackEventMgr>.Instance().StopBack = false;
	}
}
