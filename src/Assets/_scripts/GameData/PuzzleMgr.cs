/*
 * Tracks, for each puzzle template ID, which of a puzzle's nine slots hold a piece, and keeps that
 * state in step with the server. GetInfo fetches the state and Refresh rebuilds every template's
 * slot list. PutIntoPanel marks a slot as filled once the server accepts it, and GetAward resets a
 * finished puzzle after the server grants its award. Get creates an empty record for any unknown
 * ID, so callers always receive an object. NewItem sets the per-puzzle hasNew flag that HasNew
 * reads, and the constructor clears every record on logout.
 */
using System;
using System.Collections.Generic;
using SimpleJson;
using UnityEngine;
using FrameWork;

public class PuzzleMgr : GameData<PuzzleMgr, int, PuzzleMgr.SinglePuzzleData>
{
	#region 拼图相关
	/// <summary>
	/// A slot equal to ISEMPTY has no piece yet; ALREADYPUT marks a filled slot.
	/// </summary>
	public const int ISEMPTY = 0;
	/// <summary>
	/// One puzzle's state: data has one entry per slot, and hasNew records that a matching piece
	/// item arrived.
	/// </summary>
	public class SinglePuzzleData
	{
		public List<int> data;
		public bool hasNew;
		public SinglePuzzleData()
		{
			// Starts with nine empty slots, matching MAXCOUNT, so indexes 0 to 8 can be read
			// before any server data arrives.
			data = new List<int>(){ ISEMPTY, ISEMPTY, ISEMPTY, ISEMPTY, ISEMPTY, ISEMPTY, ISEMPTY, ISEMPTY, ISEMPTY };
		}
	}
	public const int ALREADYPUT = 1;
	public const int MAXCOUNT = 9;
	public PuzzleMgr()
	{
		// On logout DeleteAll runs, so the next account starts from fresh records created by Get.
		Singleton<GameMgr>.Instance().AddIntoLogoutDelegate(() =>
		{
			DeleteAll();
		});
	}

	/// <summary>
	/// Scans only stored records, so a puzzle never passed through Get does not count.
	/// </summary>
	public bool HasNew
	{
		get
		{
			foreach (KeyValuePair<int, SinglePuzzleData> pair in data)
			{
				if (pair.Value.hasNew)
				{
					return true;
				}
			}
			return false;
		}
	}
	
	/// <summary>
	/// An unknown key gets a new all-empty record stored first, so later calls return the same
	/// object and changes to it persist.
	/// </summary>
	public override SinglePuzzleData Get(int key)
	{
		if (Check(key))
		{
			return data[key];
		}
		else
		{
			Add(key, new SinglePuzzleData());
			return data[key];
		}
	}

	/// <summary>
	/// Flags only the first puzzle, in template order, whose cost list contains this item's
	/// template, and sends one notification. It returns before that when the player is level 5 or
	/// lower, the item does not exist, or the item is not a puzzle piece.
	/// </summary>
	public void NewItem(Item it)
	{
		if (Singleton<GameMgr>.Instance().Self.Level <= 5)
		{
			return;
		}
		if (!it.IsExist)
		{
			return;
		}
		if (FrameWork.TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[it.ItemTemplateId].Type != FrameWork.ItemType.Puzzle)
		{
			return;
		}
		foreach (PuzzleTemplate pt in TemplateMgr<PuzzleTemplateMgr, PuzzleTemplate>.Dic.GetTotalDic)
		{
			// Every template visited gets a record, including templates that do not use this item.
			SinglePuzzleData t = Get(pt.ID);
			foreach (Item i in pt.cost)
			{
				if (it.ItemTemplateId == i.ItemTemplateId)
				{
					t.hasNew = true;
					Utils.Notify(FrameWork.UIGameMsgType.UINotify_Puzzle_NewItem);
					return;
				}
			}
		}
	}
	/// <summary>
	/// action runs only on server code 0, after Refresh has applied the info object.
	/// </summary>
	public void GetInfo(Action action)
	{
		MonoSingleton<Net>.Instance().Request(RequestPro.getImage, new JsonObject(), (js) =>
		{
			Debuger.Log(RequestPro.getImage + "/" + js);
			int code = Utils.GetInt(js, "code", -1);
			if (code == 0)
			{
				Refresh(Utils.GetJson(js, "info"));
				if (action != null)
				{
					action.Invoke();
				}
			}
		});
	}

	public override void Refresh(JsonObject js)
	{
		List<PuzzleTemplate> puzzleTs = TemplateMgr<PuzzleTemplateMgr, PuzzleTemplate>.Dic.GetTotalDic;
		for (int i = 0; i < puzzleTs.Count; i++)
		{
			// Arrays are keyed by the puzzle ID written as a string, for example "12".
			JsonArray data = Utils.GetArray(js, "" + puzzleTs[i].ID);
			SinglePuzzleData p = Get(puzzleTs[i].ID);
			List<int> puzzle = new List<int>();
			// Any length other than nine resets that puzzle to all empty; for example, an
			// eight-entry array is discarded.
			if (data.Count == MAXCOUNT)
			{
				data.ForEach((o) =>
				{
					puzzle.Add(Utils.TryParseInt(o));
				});
			}
			else
			{
				puzzle = new List<int>(){ ISEMPTY, ISEMPTY, ISEMPTY, ISEMPTY, ISEMPTY, ISEMPTY, ISEMPTY, ISEMPTY, ISEMPTY };
			}
			// Replaces only the slot list on the existing record, so its hasNew flag survives.
			p.data = puzzle;
			Add(puzzleTs[i].ID, p);
		}
	}
	/// <summary>
	/// 检查是否有能领取的拼图
	/// 返回-1则无
	/// </summary>
	public int CheckCanGetAwardID()
	{
		// Returns the first puzzle, in template order, that can be completed, or -1.
		List<PuzzleTemplate> puzzleTs = TemplateMgr<PuzzleTemplateMgr, PuzzleTemplate>.Dic.GetTotalDic;
		for (int i = 0; i < puzzleTs.Count; i++)
		{
			if (CheckSinglePuzzleCanBeDown(puzzleTs[i].ID))
			{
				return puzzleTs[i].ID;
			}
		}
		return -1;
	}
	/// <summary>
	/// The result is true when every empty slot i can be paid from the bag, meaning the bag holds
	/// at least cost[i].Num of cost[i]'s template. Filled slots are skipped. Example: with eight
	/// slots filled and the last one costing 3 while the bag holds 2, the result is false.
	/// </summary>
	public bool CheckSinglePuzzleCanBeDown(int puzzleId)
	{
		PuzzleTemplate p = TemplateMgr<PuzzleTemplateMgr, PuzzleTemplate>.Dic[puzzleId];
		if (p == null)
		{
			return false;
		}
		SinglePuzzleData mp = Get(puzzleId);
		// A template whose cost list does not have exactly nine entries is never treated as
		// completable.
		if (mp == null || p.cost.Count != MAXCOUNT)
		{
			return false;
		}
		for (int i = 0; i < MAXCOUNT; i++)
		{
			if (mp.data[i] == ISEMPTY)
			{
				Item it = p.cost[i];
				int count = Singleton<Bag>.Instance().GetItemNum(it.ItemTemplateId);
				if (count < it.Num)
				{
					return false;
				}
			}
		}
		return true;
	}
	//判断拼图是否已经完成
	public bool CheckSinglePuzzleIsDown(int puzzleId)
	{
		PuzzleTemplate p = TemplateMgr<PuzzleTemplateMgr, PuzzleTemplate>.Dic[puzzleId];
		if (p == null)
		{
			return false;
		}
		SinglePuzzleData mp = Get(puzzleId);
		if (mp == null || p.cost.Count != MAXCOUNT)
		{
			return false;
		}
		// Completion only means that no slot is ISEMPTY; the bag is not checked.
		for (int i = 0; i < MAXCOUNT; i++)
		{
			if (mp.data[i] == ISEMPTY)
			{
				return false;
			}
		}
		return true;
	}

	public void PutIntoPanel(int puzzleId, int index, Action cb)
	{
		PuzzleTemplate p = TemplateMgr<PuzzleTemplateMgr, PuzzleTemplate>.Dic[puzzleId];
		if (p == null)
		{
			return;
		}
		SinglePuzzleData sp = Get(puzzleId);
		if (sp == null || p.cost.Count != MAXCOUNT)
		{
			return;
		}
		// A slot that is already filled shows a tip and sends no request.
		if (sp.data[index] == ALREADYPUT)
		{
			Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_PUZZLE_TIPS002");
			return;
		}
		JsonObject js = new JsonObject();
		js["id"] = puzzleId;
		js["index"] = index;
		MonoSingleton<Net>.Instance().Request(RequestPro.clickImagePiece, js, (jsback) =>
		{
			Debuger.Log(RequestPro.clickImagePiece + "/" + jsback);
			int code = Utils.GetInt(jsback, "code", -1);
			switch (code)
			{
				case 0:
					// The local slot changes only after the server reports success.
					sp.data[index] = ALREADYPUT;
					if (cb != null)
					{
						cb.Invoke();
					}
					break;
				case 1:
				case -400:
				case -300:
				case -100:
				case -20:
					// Listed failure codes become a text key; for example, -300 gives
					// "ERROR_PUZZLEPUT-300". Other codes are ignored.
					Singleton<UIPopsMgr>.Instance().CreateNormalPop("ERROR_PUZZLEPUT" + code);
					break;
				default:
					break;
			}
		}, false, false, RequestPro.clickImagePiece + index);
	}
	public void GetAward(int puzzleId, Action<JsonObject> cb)
	{
		// The request is sent only when all nine slots are filled locally.
		if (!CheckSinglePuzzleIsDown(puzzleId))
		{
			return;
		}
		JsonObject js = new JsonObject();
		js["id"] = puzzleId;
		MonoSingleton<Net>.Instance().Request(RequestPro.getImageAward, js, (jsback) =>
		{
			Debuger.Log(RequestPro.getImageAward + "/" + jsback);
			int code = Utils.GetInt(jsback, "code", -1);
			switch (code)
			{
				case 0:
					// Success replaces the record with nine empty slots and a cleared hasNew flag,
					// so the puzzle can be filled again.
					Add(puzzleId, new SinglePuzzleData());
					if (cb != null)
					{
						cb.Invoke(Utils.GetJson(jsback, "award"));
					}
					break;
				case 1:
				case 2:
				case -300:
				case -100:
					Singleton<UIPopsMgr>.Instance().CreateNormalPop("ERROR_PUZZLEGET" + code);
					break;
				default:
					break;
			}
		});
	}
	#endregion
}
