/*
 * Keeps the player's item inventory keyed by item template id and rebuilds it from a server JSON
 * object whose keys and values parse to template ids and counts. Refresh first drops every stored
 * entry missing from the new object. It then routes templates 1001 and 2001 into the player's
 * Money and Diamond and adds or updates every other item. Outside the first fill, it raises UI
 * notifications and tells PuzzleMgr about new or increased items. Delete is overridden so each
 * removal also raises a notification, and the constructor hooks logout to clear the bag.
 */
using System.Collections.Generic;
using FrameWork;
using SimpleJson;
using UnityEngine;

public class Bag : GameData<Bag, int, Item> {

	/// <summary>
	/// Registers a logout callback so the bag is emptied through DeleteAll when the player logs
	/// out.
	/// </summary>
	public Bag() {
		Singleton<GameMgr>.Instance().AddIntoLogoutDelegate(() => {
			this.DeleteAll();
		});
	}

	public override void Refresh(JsonObject js) {
		// Stale keys are collected first and removed afterwards through the overridden Delete, so
		// each removal also sends its notification.
		var m_needDeleteIds = new List<int>();
		foreach (int i in data.Keys){
			if (!js.ContainsKey(i.ToString())) {
					m_needDeleteIds.Add(i);
			}
		}
		m_needDeleteIds.ForEach((i) => {
			this.Delete(i);
		});
		// Measured after stale entries are removed, so a refresh that drops every old item also
		// counts as a first fill and raises no new-item notifications.
		bool isFirstTime = data.Count <= 0;
        Utils.ForEach(js, (k, v) =>
        {
            // Each key is read as the template id and each value as the count; entries failing
            // IsExist are skipped entirely, including those for Money and Diamond.
            Item item = new Item(Utils.TryParseInt(k), Utils.TryParseInt(v));
            

            if (item.IsExist)
            {
                
                if (item.ItemTemplateId == 1001)
                {
                    Singleton<GameMgr>.Instance().Self.Money = (ulong)item.Num;
                }
                else if (item.ItemTemplateId == 2001)
                {
                    Singleton<GameMgr>.Instance().Self.Diamond = (ulong)item.Num;
                }
                else
                {
                    Item _item = Get(item.ItemTemplateId);
                    if (_item == null)
                    {
                        Add(item.ItemTemplateId, item);
                        //新增玩家主界面道具栏右上角数字提示
						if (!isFirstTime) {
							Utils.Notify(UIGameMsgType.UINotify_New_Item, item.ItemTemplateId);
							Singleton<PuzzleMgr>.Instance().NewItem(item);
						}
                        // Unlike the new-item notice above, this one fires even on the first fill.
                        if (item.ItemTemplateId == 6075)
                        {
                            Utils.Notify(UIGameMsgType.UINotify_Unlock_AutoFire);
                        }
                    }
                    else
                    {
                        if (_item.Num != item.Num)
                        {
                            // Only a changed count is written back; isUp decides whether PuzzleMgr
                            // hears of it, so a drop in count still notifies the UI but not
                            // PuzzleMgr.
                            bool isUp = item.Num > _item.Num;
                            _item.Num = item.Num;
							if (!isFirstTime) {
	                            Utils.Notify(UIGameMsgType.UINotify_New_Item, item.ItemTemplateId);
								if (item.ItemTemplateId == 6075)
								{
									Utils.Notify(UIGameMsgType.UINotify_Unlock_AutoFire);
								}
								if (isUp) {
									Singleton<PuzzleMgr>.Instance().NewItem(item);
								}
							}
                        }

                    }

                }

                
            }
        });
        if (Singleton<RageSkillMgr>.Instance().CheckUpGradeItem(EN_RAGESKILL_TYPE.KUANG_NU_FEI_DAN,1) && Singleton<GameMgr>.Instance().Self.CurRageSkill != null)
        {
            Utils.Notify(UIGameMsgType.UINotify_Guide_Rage_UpStar, 3);
        }

	}

	/// <summary>
	/// Only checks availability and subtracts nothing: true when the item is present with at least
	/// num. Example: holding 3 with num 5 gives false.
	/// </summary>
	public bool UseItem(int itemId, int num) {
		if (!Check(itemId)) {
			return false;
		}
		if (Get(itemId).Num < num) {
			return false;
		} else {
			return true;
		}
	}

	/// <summary>
	/// A missing item reads as 0 rather than null.
	/// </summary>
	public int GetItemNum(int id)
	{
		var item = Get(id);
		if (item != null)
			return item.Num;
		else
			return 0;
	}

	/// <summary>
	/// Keys that are not present are ignored; a removal notifies with the removed key as the
	/// template id.
	/// </summary>
	public override void Delete(int key)
	{
		if(Check(key))
        {
            data.Remove(key);
            Utils.Notify(UIGameMsgType.UINotify_New_Item, key);
        }
		
	}
}
