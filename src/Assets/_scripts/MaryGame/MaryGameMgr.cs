/*
 * Runs a scripted bonus mini-game. EnterMaryWorld builds the scene and UI, and PlayBG then calls
 * MaryStartGame, which walks mMarySingleRound as rounds of turns. For each turn, Running spins the
 * four cells and passes two callbacks to titleMgr.StartChasing, aimed at a tile picked from the
 * turn's stopCells type: one callback stops the cells on the scripted types and the other starts
 * IECheckResult. IECheckResult scores matches, advances the turn counter and calls MaryStartGame
 * again, forming the loop. Once every round is used, the accumulated win is shown and control goes
 * back to MajorGameMgr.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MaryGameMgr : MonoSingletonDes<MaryGameMgr>
{
	public TileManager titleMgr;
	public GameObject[] mImages = new GameObject[24];
	private GameObject[] mTileTimes = new GameObject[8];
	private Transform mMaryGameObject;
	public List<MarySingleRound> mMarySingleRound;
	private MarySingleTurn mMarySingleRoundList;

	private int mCurMaryTimes;
	private int mCurCricleTimes;
	/// <summary>
	/// Tile indices (0 to 23) grouped by stop type; RandoomChoseStopCells picks the chase target
	/// from the group matching a turn's type.
	/// </summary>
	private int[] ExitCells = new int[]{ 0, 6, 12, 18 };
	private int[] BladeCells = new int[]{ 5, 14, 22 };
	private int[] SpearCells = new int[]{ 2, 9, 20 };
	private int[] AxeCells = new int[]{ 4, 10, 15, 21 };
	private int[] LinCells = new int[]{ 13, 19 };
	private int[] SongCells = new int[]{ 7, 17 };
	private int[] LuCells = new int[]{ 1, 8, 16 };
	private int[] HallCells = new int[]{ 3 };
	private int[] SkyCells = new int[]{ 11, 23 };
	private Cell[] cells = new Cell[4];
	private int mStopIndex = 0;
	private UIMary mMaryUI;
	private List<Cell> aniCells = new List<Cell>();
	private EN_FLASH_TYPE mCurFlashType;
	public List<CellType> EndCells = new List<CellType>();

	private int[] photoNumber = new int[]{ 1, 5, 12, 10, 18 };
	private int[][] photos = new int[][] { new int[] { 1, 1, 1, 4 } }; 
	private List<int> photoNumberList;

	public static int RandomphotoNumber
	{
		get
		{
			return UnityEngine.Random.Range(0, 23);
		}
	}

	/// <summary>
	/// Sum of winGold over every turn started, added before that turn animates; zeroed in
	/// EnterMaryWorld, not in resetData.
	/// </summary>
	ulong mTotalWin = 0;
	/// <summary>
	/// The prefab is instantiated only once and then reused, but the lookups are redone on each
	/// call. Must run before any other method here, since it fills cells, mImages and mTileTimes.
	/// </summary>
	public void SelfInit()
	{
		if (mMaryGameObject == null)
			mMaryGameObject = GameObject.Instantiate(ResLoadManager<EN_PREFAB_TYPE, Transform>.Create(EN_PREFAB_TYPE.MARYGAME)) as Transform;
		titleMgr = mMaryGameObject.FindChild("Tiles").GetComponent<TileManager>();
		photoNumberList = new List<int>(photoNumber);
		mStopIndex = 0;
		for (int i = 0; i < 4; i++)
		{
			cells[i] = mMaryGameObject.FindChild(string.Format("Cells/Cell_{0}", i)).GetComponent<Cell>();
		}
		for (int i = 0; i < 24; i++)
		{
			mImages[i] = mMaryGameObject.transform.FindChild("Tiles/Tile_" + i).gameObject;
		}
		for (int i = 0; i < 8; i++)
		{
			mTileTimes[i] = mMaryGameObject.transform.FindChild("Tile_Times/times_" + i).gameObject;
		}
		MaryResetByRandom();

	}

	public void MaryResetByRandom()
	{
		foreach (var item in cells)
		{
			item.ResetCell(MajorDefine.RandomType);
		}
	}

	/// <summary>
	/// Advances through rounds when the turn index passes the current round's last turn. For
	/// example, with a 3-turn round, after the third turn mCurCricleTimes is 3 &gt; 2, so it resets
	/// to 0 and the round index rises.
	/// </summary>
	public void MaryStartGame()
	{
		if (mCurCricleTimes > mMarySingleRound[mCurMaryTimes].marySingleRoundList.Count - 1)
		{
			mCurCricleTimes = 0;
			mCurMaryTimes++;
			StartCoroutine(mMaryUI.reduceTime(mMarySingleRound.Count, mCurMaryTimes));
		}

		// Past the final round: show the total, then hide the scene, reset the counters, destroy
		// the UI and hand mTotalWin back.
		if (mCurMaryTimes > mMarySingleRound.Count - 1)
		{
			StartCoroutine(mMaryUI.OnShowWin(mTotalWin, () =>
				{
					mMaryGameObject.gameObject.SetActive(false);
					resetData();
					MonoSingleton<UIMgr>.Instance().DestoryUI(EN_UI_TYPE.UIMARY);
					MonoSingletonDes<MajorGameMgr>.Instance().BackToMajorWorld(mTotalWin);
				}));
			return;
		}

		// Stored in a field so IEndGame and the result checks read the same turn.
		mMarySingleRoundList = mMarySingleRound[mCurMaryTimes].marySingleRoundList[mCurCricleTimes];

		mTotalWin += mMarySingleRoundList.winGold;
		Running(mMarySingleRound[mCurMaryTimes]);
	}

	void resetData()
	{
		mCurMaryTimes = 0;
		mCurCricleTimes = 0;
	}
	/// <summary>
	/// Toggles the tile and its multiplier marker 24 times, 0.1 s apart, starting hidden; the 24th
	/// toggle leaves both visible after about 2.4 s.
	/// </summary>
	public IEnumerator TileBlink(int tileIndex, int type)
	{
		bool enable = false;
		for (int i = 0; i < 24; i++)
		{
			mImages[tileIndex].SetActive(enable);
			mTileTimes[type].SetActive(enable);
			enable = !enable;
			yield return new WaitForSeconds(0.1f);
		}

		yield return null;
	}

	private void Running(MarySingleRound singRound)
	{
		for (int i = 0; i < cells.Length; i++)
		{
			cells[i].RolllingStart();
		}

		// Picks the target tile before the chase starts; mStopIndex is reused later by TileBlink.
		mStopIndex = RandoomChoseStopCells(singRound.marySingleRoundList[mCurCricleTimes].stopCells);
		StartCoroutine(titleMgr.StartChasing(mStopIndex, () =>
			{
				MaryEndGame(0);
			}, () =>
			{
				StartCoroutine("IECheckResult");
			}));
	}


	/// <summary>
	/// Maps a stop type to one tile index from its group; Hall always gives 3, while Dragon and
	/// unmatched types return 10000 rather than a tile index.
	/// </summary>
	int RandoomChoseStopCells(CellType type)
	{
		if (type == CellType.None)
		{

			return ExitCells[UnityEngine.Random.Range(0, 3)];
		}
		else if (type == CellType.Blade)
		{

			return BladeCells[UnityEngine.Random.Range(0, 2)];

		}
		else if (type == CellType.Spear)
		{
			return SpearCells[UnityEngine.Random.Range(0, 2)];
		}
		else if (type == CellType.Axe)
		{
			return AxeCells[UnityEngine.Random.Range(0, 3)];

		}
		else if (type == CellType.Lin)
		{
			return LinCells[UnityEngine.Random.Range(0, 1)];

		}
		else if (type == CellType.Song)
		{
			return SongCells[UnityEngine.Random.Range(0, 1)];

		}
		else if (type == CellType.Lu)
		{
			return LuCells[UnityEngine.Random.Range(0, 2)];

		}
		else if (type == CellType.Hall)
		{
			return HallCells[0];

		}
		else if (type == CellType.Sky)
		{
			return SkyCells[UnityEngine.Random.Range(0, 1)];

		}
		else if (type == CellType.Dragon)
		{
			return 10000;
		}

		return 10000;
	}


	public void MaryEndGame(float time = 0f)
	{
		StartCoroutine(IEndGame(time));
	}

	/// <summary>
	/// Copies the turn's scripted cell types and stops the cells left to right, 0.09 s apart. The
	/// turn needs at least four entries in cells.
	/// </summary>
	IEnumerator IEndGame(float time = 0)
	{
		yield return new WaitForSeconds(time);
		EndCells.Clear();
		mMarySingleRoundList.cells.ForEach((p) =>
			{
				EndCells.Add(p);
			});


		for (int i = 0; i < 4; i++)
		{
			cells[i].RollingEnd(EndCells[i]);
			yield return new WaitForSeconds(.09f);
		}
	}

	/// <summary>
	/// Waits 0.6 s for the cells to settle. The three- and four-match checks cannot both succeed,
	/// because a three-match requires the remaining end cell to differ.
	/// </summary>
	IEnumerator IECheckResult()
	{
		yield return new WaitForSeconds(.6f);
		aniCells.Clear();
		if (ThreeCellConnected())
		{
			for (int i = 0; i < aniCells.Count; i++)
			{
				aniCells[i].PlayState(MajorDefine.CELEBRATE, CellType.None);
			}
			yield return new WaitForSeconds(.5f);
			mMaryUI.StartHighLight(mCurFlashType);
			mMaryUI.ChangeUIMaryData(mMarySingleRoundList.winGold, mMarySingleRoundList.winGold, 0);
			yield return new WaitForSeconds(4.5f);
			mMaryUI.StopHighLight(mCurFlashType);
		}
		else if (FourCellConnected())
		{
			for (int i = 0; i < aniCells.Count; i++)
			{
				aniCells[i].PlayState(MajorDefine.CELEBRATE, CellType.None);
			}

			yield return new WaitForSeconds(.5f);
			mMaryUI.StartHighLight(mCurFlashType);
			mMaryUI.ChangeUIMaryData(mMarySingleRoundList.winGold, mMarySingleRoundList.winGold, 0);
			yield return new WaitForSeconds(4.5f);
			mMaryUI.StopHighLight(mCurFlashType);
		}

		if (CircleSameWithCell())
		{
			// aniCells[0] is the first cell added, which may come from an earlier line match. Its
			// type, cast to int, indexes mTileTimes, which has 8 entries.
			StartCoroutine(TileBlink(mStopIndex, (int)aniCells[0].CellType));
			MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_MARYWIN, false);
			for (int i = 0; i < aniCells.Count; i++)
			{
				aniCells[i].PlayState(MajorDefine.CELEBRATE, CellType.None);
			}

			mMaryUI.ChangeUIMaryData(mMarySingleRoundList.winGold, mMarySingleRoundList.winGold, 0);
			yield return new WaitForSeconds(4.5f);

		}
		else if (!ThreeCellConnected() && !FourCellConnected() && !CircleSameWithCell())
		{

		}

		// Every outcome ends here, so each turn triggers the next one.
		mCurCricleTimes++;
		MaryStartGame();
	}



	/// <summary>
	/// Order matters: SelfInit creates the scene objects and mMaryUI is assigned before PlayBG
	/// reaches MaryStartGame. The third UI value is CurBaseGold × 9.
	/// </summary>
	public void EnterMaryWorld()
	{
		SelfInit();
		mTotalWin = 0;
		mMaryUI = MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UIMARY).GetComponent<UIMary>();
		mMaryUI.restMaryValue(mMarySingleRound.Count);
		mMaryUI.SetInitValue(MonoSingletonDes<MajorGameMgr>.Instance().credit, MonoSingletonDes<MajorGameMgr>.Instance().WinGold, (ulong)MonoSingletonDes<MajorGameMgr>.Instance().CurBaseGold * 9);
		mMaryGameObject.gameObject.SetActive(true);
		Singleton<GameMgr>.Instance().Notify(FrameWork.UIGameMsgType.UINotify_Do_MainView_Tweeen, true);
		StartCoroutine(PlayBG());
	}

	/// <summary>
	/// Gives the music a 2 s gap and waits 1 s more before the first turn.
	/// </summary>
	IEnumerator PlayBG()
	{
		StopCoroutine(PlayBG());
		MusicMngr.Instance().StopBGM();
		yield return new WaitForSeconds(2);
		MusicMngr.Instance().PlayBGM(EN_MUSIC_TYPE.MUSIC_BG_MARY, false);
		MusicMngr.Instance().ContinueBGM();
		yield return new WaitForSeconds(1);
		MaryStartGame();
	}

	#region 条件判断

	/// <summary>
	/// A A A B sets LEFT and adds cells 0 to 2; B A A A sets RIGHT and adds cells 1 to 3. Each
	/// successful call also sets mCurFlashType and appends to aniCells.
	/// </summary>
	bool ThreeCellConnected()
	{
		if ((cells[0].SameAs(cells[1]) && cells[1].SameAs(cells[2])) &&
			!cells[2].SameAs(cells[3]))
		{
			mCurFlashType = EN_FLASH_TYPE.LEFT;
			for (int i = 0; i < 4; i++)
			{
				if (i != 3)
				{
					aniCells.Add(cells[i]);
				}
			}
			return true;
		}
		else if ((!cells[0].SameAs(cells[1]) && cells[1].SameAs(cells[2]) && cells[2].SameAs(cells[3])))
		{
			mCurFlashType = EN_FLASH_TYPE.RIGHT;
			for (int i = 0; i < 4; i++)
			{
				if (i != 0)
				{
					aniCells.Add(cells[i]);
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Requires all four cells to match; sets MID and appends all four cells.
	/// </summary>
	bool FourCellConnected()
	{
		if ((cells[0].SameAs(cells[1]) && cells[1].SameAs(cells[2])) && cells[2].SameAs(cells[3]))
		{
			mCurFlashType = EN_FLASH_TYPE.MID;
			for (int i = 0; i < 4; i++)
			{
				aniCells.Add(cells[i]);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Adds every cell whose type equals the turn's stop type and returns true if at least one
	/// does.
	/// </summary>
	bool CircleSameWithCell()
	{
		bool result = false;
		for (int i = 0; i < 4; i++)
		{
			if (cells[i].CellType == mMarySingleRoundList.stopCells)
			{
				aniCells.Add(cells[i]);
				result = true;
			}
		}
		return result;
	}

	#endregion
}
