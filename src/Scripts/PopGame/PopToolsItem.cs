/*
 * Button for one consumable tool in a level. It shows the tool's icon and owned count and plays
 * its bubble animation. On click it runs the tool through a UseItem, whose AfterUse callback
 * applies the effect to PopGameMgr and its main view. SetInfo must be called before any click,
 * since it creates the UseItem. The count refreshes on bag changes, and a UINotify_PopGame_UsedUp
 * message for this item hides the tip.
 */
using UnityEngine;
using DragonBones;
using FrameWork;

namespace PopGame
{
	public class PopToolsItem : MonoBehaviour
	{
		private UIPart self;
		private UISprite mIcon;
		private UILabel mSpend;
		private UILabel mNum;
		UnityArmatureComponent UAC;
		private UseItem mUseItem;
		private ParticleLayer mPartic;
		private float mTime;
		private Transform mBg;
		private UILabel mTips;
		
		private void Awake()
		{
			self = transform.GetComponent<UIPart>();
			mIcon = self.Get<UISprite>(0);
			mSpend = self.Get<UILabel>(1);
			mNum = self.Get<UILabel>(2);
			UAC = self.Get<UnityArmatureComponent>(3);
			mPartic = self.Get<ParticleLayer>(4);
			mBg = self.Get(5);
			mTips = self.Get<UILabel>(6);
			
			UAC.AddEventListener("complete", ShowInfo);
			transform.OnClick(OnUseItem,EN_MUSIC_TYPE.MUSIC_001_BUTTON);
			
			Utils.Register(UIGameMsgType.UINotify_New_Item, this, BagHasChange);
			Utils.Register(UIGameMsgType.UINotify_PopGame_UsedUp, this, Reset);
		}

		private void BagHasChange(object obj)
		{
			RefreshNum();
		}
		
		/// <summary>
		/// Tools work only while main.status is WAITING. Tools 4016 and 4019 need more than 1
		/// second since this button's last use, with neither IsChangingColor nor IsBoomItem set.
		/// Tool 4017 needs more than 3 seconds, and other ids have no wait. For example, a last use
		/// at 10.0 and a click at 10.8 is refused, since 0.8 &lt;= 1.
		/// </summary>
		public void OnUseItem(GameObject go)
		{
			if (Singleton<PopGameMgr>.Instance().main.status == EN_POP_GAME_STUTAS.WAITING)
			{
				switch (mUseItem.ItemId)
				{
				case 4016:
					if (Time.time - mTime <= 1)
					{
						Singleton<UIPopsMgr>.Instance().CreateNormalPop("PROPHINT_010");
						return;
					}
					if (Singleton<PopGameMgr>.Instance().IsChangingColor || Singleton<PopGameMgr>.Instance().IsBoomItem)
					{
						Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_ITEM_ERROR_17");
						return;
					}
					break;
				case 4019:
					if (Time.time - mTime <= 1)
					{
						Singleton<UIPopsMgr>.Instance().CreateNormalPop("PROPHINT_010");
						return;
					}
					if (Singleton<PopGameMgr>.Instance().IsChangingColor || Singleton<PopGameMgr>.Instance().IsBoomItem)
					{
						Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_ITEM_ERROR_17");
						return;
					}
					break;
				case 4017:
					if (Time.time - mTime <= 3)
					{
						Singleton<UIPopsMgr>.Instance().CreateNormalPop("PROPHINT_010");
						return;
					}
					break;
				}
				// The time is stamped only after every check passes, so a refused click does not
				// restart the wait.
				mTime = Time.time;
				UAC.animation.Play("Bubble_Touch", 1);
				mPartic.Replay();
				mUseItem.StartUse();
			}
			else
			{
				Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_ITEM_ERROR_18");
			}
		}

		private void Reset(object o)
		{
			if (o == null) return;
			// Expects the message to carry the item id as a boxed int; any other type makes the
			// cast throw.
			if ((int)o == mUseItem.ItemId)
			{
				mBg.SetActive(false);
				mTips.SetActive(false);
			}
		}
		
		private void OnEnable()
		{
			// mUseItem is null until the first SetInfo, so an earlier enable does nothing.
			if (mUseItem != null)
			{
				Reset(mUseItem.ItemId);
				UAC.animation.Play("Bubble_Into", 1);
				RefreshNum();
			}
		}
		
		public void SetInfo(int itemId, int goodsId)
		{
			// The UseItem is built once; later calls reuse it with its first ids and only refresh
			// the icon and count.
			if (mUseItem == null)
			{
				mUseItem = new UseItem(itemId, goodsId, AfterUse);
				UAC.animation.Play("Bubble_Into",1);
			}
			mIcon.spriteName = mUseItem.itemTem.Icon;
			mIcon.MakePixelPerfect();
			RefreshNum();
		}
		
		private void AfterUse()
		{
			// Tool 4015 adds the template's Addition to the steps left, and 4017 rebuilds the
			// board. Tools 4016 and 4019 raise the PopGameMgr flags that block further 4016/4019
			// use. Unknown ids return before the count refresh.
			switch (mUseItem.ItemId)
			{
			case 4015:
				Singleton<PopGameMgr>.Instance().main.LeftStep += mUseItem.itemTem.Addition;
				break;
			case 4016:
				mTips.SetActive(true);
				mBg.SetActive(true);
				mTips.text = Localization.Get("PROPHINT_002");
				Singleton<PopGameMgr>.Instance().IsChangingColor = true;
				break;
			case 4017:
				mTips.SetActive(true);
				mBg.SetActive(true);
				mTips.text = Localization.Get("PROPHINT_003");
				Singleton<PopGameMgr>.Instance().main.ReBuildMap();
				break;
			case 4019:
				mTips.SetActive(true);
				mBg.SetActive(true);
				mTips.text = Localization.Get("PROPHINT_001");
				Singleton<PopGameMgr>.Instance().IsBoomItem = true;
				break;
			default:
				return;
			}
			RefreshNum();
		}
		
		private void ShowInfo(string type, EventObject eventObject)
		{
			if (eventObject.animationState.name == "Bubble_Touch")
			{
				UAC.animation.Play("Bubble_Idle", -1);
			}
			else if (eventObject.animationState.name == "Bubble_Into")
			{
				UAC.animation.Play("Bubble_Idle", -1);
			}
		}

		private void RefreshNum()
		{
			var itemNum = Singleton<Bag>.Instance().GetItemNum(mUseItem.ItemId);
			// With none owned, the cost label replaces the count: 0 owned shows the goods'
			// CostItemNums, while 3 owned shows X3.
			mSpend.SetActive(itemNum <= 0);
			mNum.SetActive(itemNum > 0);
			mNum.text = "X" + itemNum;
			mSpend.text = "X" + mUseItem.goodTem.CostItemNums;
		}
	}
}
