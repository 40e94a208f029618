/*
 * Runs the 3x5 reel round from scene setup to payout display: the reels spin, stop on the symbols
 * in EndCells, and then each winning line from ShowList is highlighted before all winning cells
 * celebrate together. Control flows EnterMajorWorld, then StartGame, then EndGame (timed) or
 * EndGameRightNow, and both of those restart IECheckResult; ShowResultRightNow interrupts
 * IECheckResult and reaches the same final board without waits. EndCells, ShowList, FullAwardType,
 * MaxAwardType, WinGold and EnterMaryGame are read here but only reset, never computed. When
 * EnterMaryGame is set after a win, control passes to MaryGameMgr through a movie UI instead of
 * showing the payout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using FrameWork;

/// <summary>
/// 管理武器世界
/// </summary>
public class MajorGameMgr : MonoSingletonDes<MajorGameMgr>
{
    /// <summary>
    /// Instantiated only once by SelfInit, so later entries reuse the same hierarchy; every cell,
    /// line, ball and animator is looked up under it by child path.
    /// </summary>
    private Transform mMajorGameObject;           //武器游戏的根节点
    private tk2dSpriteAnimator mDrum;
    private tk2dSpriteAnimator mFlag;
    public EN_AWARD_TYPE FullAwardType;
    public EN_AWARD_TYPE MaxAwardType;

    private EN_MAJOR_STATE mState;
    /// <summary>
    /// The setter logs and sends UInotify_Change_Major_Type on every assignment, even when the
    /// value is unchanged, so listeners see each step (WAIT, SHOWRESULT, NONE, CHECK).
    /// </summary>
    public EN_MAJOR_STATE State
    {
        get {
            return mState;
        }
        set
        {
            mState = value;
            Debuger.Log("state Change + " + value);
            Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UInotify_Change_Major_Type, null);
        }
    }

    /// <summary>
    /// Indexed [row, column] with 3 rows and 5 columns, the same layout as EndCells and the scene
    /// names "Cells/Cell {row}_{col}".
    /// </summary>
    private Cell[,] mCells = new Cell[3, 5];
    /// <summary>
    /// One line sprite and one marker ball per pay line, indices 0 to 8; ShowLine always toggles a
    /// line and its ball together.
    /// </summary>
    private Transform[] mLines = new Transform[9];
    private Transform[] mBalls = new Transform[9];
    /// <summary>
    /// Every winning cell of the round, with no duplicates; it is cleared at the start of
    /// IECheckResult and ShowResultRightNow and decides the final celebration.
    /// </summary>
    private List<Cell> mShowAnim = new List<Cell>();
    /// <summary>
    /// Cells of the line currently being highlighted; CheckLineLocal clears it before each line,
    /// and the full-board branch adds all 15 cells.
    /// </summary>
    private List<Cell> mShowAnimSingleLine = new List<Cell>();
    private UIMajor mMajorUI;
    private UIMaryMovie mMaryMoive;

    public Dictionary<int, LineAward> ShowList = new Dictionary<int, LineAward>();
    public List<RecordMessage> RecordMessageList = new List<RecordMessage>(); 

    /// <summary>
    /// Picks one of four line sounds in rotation; StartGame resets it, so each round starts with
    /// sound 0.
    /// </summary>
    private int mLineMusicIndex;

    public string timeRecordCheck;
    public bool Auto;

    //这是基础分，一开始是1符值（下注分为5分基础）
    public int CurBaseGold = MajorDefine.RateArray[1];

    //保存当前最后结果，如果快进就直接快进到这里，否则走IECheckResult协成。
    public int[,] EndCells = new int[3, 5];
    /// <summary>
    /// Grows by one every 0.2 s tick of ChangeColorAniMator, and its value modulo 5 picks the
    /// shared border color.
    /// </summary>
    private int indexColor;
    private int mRate;
    /// <summary>
    /// Set by ShowResultRightNow so pending PlaySingleCellCele chains stop at their next callback;
    /// StartGame clears it.
    /// </summary>
    private bool speedEnd;
    public bool EnterMaryGame;

    public ulong WinGold;         //赢得的金币
    public long LastGold;         //最后保存用于显示结束度量
    public ulong credit;

    public string LastRecordTime = string.Empty;

    /// <summary>
    /// Only the instantiation is guarded; the child lookups, the Dragon fill and ResetGame run
    /// again on every call.
    /// </summary>
    private void SelfInit()
    {
        #region
        if (mMajorGameObject == null)
        {
            mMajorGameObject = UnityEngine.Object.Instantiate(ResLoadManager<EN_PREFAB_TYPE, Transform>.Create(EN_PREFAB_TYPE.MAJORGAME)) as Transform;
        }
        for (int i = 0; i < mCells.GetLength(0); i++)
        {
            for (int j = 0; j < mCells.GetLength(1); j++)
            {
                // For example, row 2, column 4 resolves to "Cells/Cell 2_4", the bottom-right
                // cell.
                mCells[i, j] = mMajorGameObject.FindChild(string.Format("Cells/Cell {0}_{1}", i, j)).GetComponent<Cell>();
            }
        }
        for (int i = 0; i < mLines.Length; ++i)
        {
            mLines[i] = mMajorGameObject.FindChild("Lines/" + i + "-jiemi");
            mLines[i].gameObject.SetActive(false);

            // Ball names are 1-based while line names are 0-based: index 0 pairs "Lines/0-jiemi"
            // with "LineBalls/Ball1".
            mBalls[i] = mMajorGameObject.FindChild("LineBalls/Ball" + (i + 1));
            mBalls[i].gameObject.SetActive(false);
        }

        mDrum = mMajorGameObject.FindChild("drum").GetComponent<tk2dSpriteAnimator>();
        mFlag = mMajorGameObject.FindChild("flag").GetComponent<tk2dSpriteAnimator>();

        WinPar = mMajorGameObject.FindChild("rich").GetComponent<ParticleSystem>();
        #endregion//初始化CELL常规界面

        // Fills every cell with the Dragon symbol and then plays the FLASH and then CELEBRATE
        // states on each cell before the game state is reset.
        ResetByRandom(CellType.Dragon);
        foreach (var x in mCells)
        {
            x.PlayState(MajorDefine.FLASH);
            x.PlayState(MajorDefine.CELEBRATE);
        }
        ResetGame();
    }

    private ParticleSystem WinPar;

    public void PlayWinPar(bool b = true)
    {
        if(b)
            WinPar.Play();
        else
        {
            WinPar.Stop();
        }
    }
    /// <summary>
    /// 还原动画，也就是播放常规动画
    /// </summary>
    private void ResetAnim()
    {
        mDrum.Play("drum_normal");
        mFlag.Play("flag_normal");
    }

    /// <summary>
    /// 开始播放庆祝动画
    /// </summary>
    private void PlayCeleAnim()
    {
        mDrum.Play("drum_cele");
        mFlag.Play("flag_cele");      
    }

    /// <summary>
    /// 重置游戏--该方法会在进入游戏游戏初始化的时候调用
    /// </summary>
    private void ResetGame()
    {
        //一开始就是初始化了
        EndCells = new int[3, 5];
        // Clearing this keeps a flag left from an earlier round from sending the new session into
        // the Mary game.
        EnterMaryGame = false;
        ResetAnim();
    }
    /// <summary>
    /// 唯一开启该游戏的方法
    /// </summary>
    public void EnterMajorWorld()
    {
        #region 初始化
        // SelfInit must come first, because the shine animation started next iterates mCells,
        // which SelfInit fills.
        SelfInit();
        StartShineAnim();
        // StopCoroutine by name ends any PlayBG still running from an earlier entry, so at most
        // one runs.
        StopCoroutine("PlayBG");
        StartCoroutine("PlayBG");
        #endregion

        #region 按钮设定
        ///改变关注点
        Singleton<GameMgr>.Instance().RoomKindId = GameType.Major_Room;
        Auto = false;
        // Writes the same CurBaseGold field through the singleton, restoring the base bet to
        // RateArray[1] on each entry.
        MonoSingletonDes<MajorGameMgr>.Instance().CurBaseGold = MajorDefine.RateArray[1];
        #endregion

        mMajorUI = MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UIMAJOR).GetComponent<UIMajor>();

        mMajorGameObject.gameObject.SetActive(true);

        //需要开启代理
        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Do_MainView_Tweeen, true);
        //开启武器界面
        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Major_World, true);

        // Set only after the UI exists, so the state notification reaches a created UIMajor.
        State = EN_MAJOR_STATE.WAIT;
        MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_BIGWIN_FRONT);
    }
    /// <summary>
    /// 回到武器游戏
    /// </summary>
    public void BackToMajorWorld(ulong     totalGold = 0)
    {
        // SelfInit is not called here, so EnterMajorWorld must have built mMajorGameObject and
        // mCells beforehand.
        mMajorUI = MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UIMAJOR).GetComponent<UIMajor>();
        
        mMajorGameObject.gameObject.SetActive(true);

        Reset();

        mMajorUI.ClosFinger();
        MusicMngr.Instance().StopBGM();
        MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_BIGWIN_LATER, true);
        // Shows the stored win plus the amount brought back; for example, WinGold 500 and
        // totalGold 1200 display 1700.
        mMajorUI.OnShowWin(MonoSingletonDes<MajorGameMgr>.Instance().WinGold + totalGold,false);
    }
    private IEnumerator PlayBG()
    {
        MusicMngr.Instance().StopBGM();
        yield return new WaitForSeconds(2);   //要等那个过滤特效回来音乐才可以播放
        MusicMngr.Instance().PlayBGM(EN_MUSIC_TYPE.MUSIC_BG_MAJOR);

        MusicMngr.Instance().ContinueBGM();
    }

    #region 常规动画（闪光动画）
    //改变边框颜色
    private void ChangeColorAniMator()
    {
        foreach (var x in mCells)
        {
            // Every cell gets the same color per tick, cycling through five border colors: ticks 0
            // to 4, then tick 5 maps back to color 0.
            x.ShowBorder((EN_BORDER_COLOR)(indexColor % 5));
        }
        indexColor++;
    }

    /// <summary>
    /// 开始播放更换背景框动画
    /// </summary>
    void StartShineAnim()
    {
        // Without this guard a second InvokeRepeating would stack and change colors twice per 0.2
        // s.
        if (!IsInvoking("ChangeColorAniMator"))
            InvokeRepeating("ChangeColorAniMator", .2f, .2f);
    }

    /// <summary>
    /// 停止播放按钮边框动画--主要是报错
    /// </summary>
    public void StopShineAnim(Action action = null)
    {
        if (!Application.isPlaying) //防止报错
        {
            return;
        }
        if (IsInvoking("ChangeColorAniMator"))
        {
            CancelInvoke("ChangeColorAniMator");
            // The callback runs only when a repeat was actually cancelled, not when the shine was
            // already stopped.
            if (action != null)
                action();
        }
    }
    #endregion

    /// <summary>
    /// 显示线
    /// </summary>
    /// <param name="index">显示的坐标(index包含多个坐标)</param>
    private void ShowLine(bool playerMusic, params int[] index)
    {
        // Lines whose index is not in index are hidden, so each call replaces the whole visible
        // set rather than adding to it.
        for (int i = 0; i < mLines.Length; ++i)
        {
            bool flag = false;
            for (int j = 0; j < index.Length; j++)
            {
                if (i == index[j])
                {
                    flag = true;
                    break;
                }
            }
            mLines[i].gameObject.SetActive(flag);
            mBalls[i].gameObject.SetActive(flag);
            if (flag && playerMusic)
            {
                switch (mLineMusicIndex++ % 4)
                {
                    case 0: 
                        MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_LINE_0);
                        break;
                    case 1:
                        MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_LINE_1);
                        break;
                    case 2:
                        MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_LINE_2);
                        break;
                    case 3:
                        MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_LINE_3);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// 关闭所有线
    /// </summary>
    public void CloseAllLines()
    {
        // -1 matches no line index, so every line and ball is hidden.
        ShowLine(false, -1);
    }

    /// <summary>
    /// 按照随机规则进行CELL的设置
    /// </summary>
    /// <param name="type">CELL的类型，之前命名不对！！！</param>
    public void ResetByRandom(CellType type = CellType.None)
    {
        foreach (var x in mCells)
        {
            // With the default None, MajorDefine.RandomType is read once per cell; any other type
            // fills the whole board with that symbol.
            x.ResetCell(type == CellType.None ? MajorDefine.RandomType : type);
        }
    }

    /// <summary>
    /// 重置状态，就是将所有为CELL设置成为CELLTYPE.NONE
    /// </summary>
    private void Reset()
    {
        foreach (var x in mCells)
        {
            // Blanks every cell to None before the final celebration; unlike ResetGame it leaves
            // EndCells and EnterMaryGame alone.
            x.ResetCell(CellType.None);
        }
    }

    /// <summary>
    /// 开始游戏
    /// </summary>
    public void StartGame()
    {
        // Re-enables celebration chains that ShowResultRightNow may have stopped, and restarts the
        // line-sound rotation.
        speedEnd = false;
        mLineMusicIndex = 0;
        PlayCeleAnim();
        CloseAllLines();
        for (int i = 0; i < mCells.GetLength(0); i++)
        {
            for (int j = 0; j < mCells.GetLength(1); j++)
            {
                mCells[i, j].RolllingStart();
            }
        }
    }

    /// <summary>
    /// 结束游戏
    /// </summary>
    public void EndGame()
    {
        StartCoroutine("IEndGame");
    }

    /// <summary>
    /// 即刻结束游戏
    /// </summary>
    public void EndGameRightNow()
    {
        MusicMngr.Instance().StopSound(EN_MUSIC_TYPE.MUSIC_ROLL);
        MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_ROLLEND);

        // Stops the timed stop sequence partway through; the loop below lands every remaining cell
        // on EndCells at once, in the same column-major order.
        StopCoroutine("IEndGame");
        State = EN_MAJOR_STATE.NONE;
        for (int j = 0; j < mCells.GetLength(1); j++)
        {
            for (int i = 0; i < mCells.GetLength(0); i++)
            {
                mCells[i, j].RollingEnd((CellType)EndCells[i, j]);
            }
        }

        ResetAnim();

        StopCoroutine("IECheckResult");
        // Stopping before starting keeps a single result check running even if one was already
        // pending.
        StartCoroutine("IECheckResult");
    }

    private IEnumerator IEndGame()
    {
        // Timing: a 1 s pause, then 0.09 s after each of the 15 cells and another 0.09 s after
        // each of the 5 columns, for about 2.8 s in total before the result check starts.
        State = EN_MAJOR_STATE.SHOWRESULT;
        yield return new WaitForSeconds(1);   //停一下不能直接开始做动画
        //已经产生了最后的结果。

        for (int j = 0; j < mCells.GetLength(1); j++)
        {
            for (int i = 0; i < mCells.GetLength(0); i++)
            {
                // Column-major order stops the reels left to right, top to bottom within each
                // column.
                mCells[i, j].RollingEnd((CellType)EndCells[i, j]);
                yield return new WaitForSeconds(0.09f);
            }
            yield return new WaitForSeconds(0.09f);
        }

        ResetAnim();

        StopCoroutine("IECheckResult");
        StartCoroutine("IECheckResult");
    }

    private IEnumerator IECheckResult()
    {
        // mShowAnimSingleLine is not cleared here; CheckLineLocal clears it per line.
        yield return new WaitForSeconds(0.6f);
        State = EN_MAJOR_STATE.CHECK;
        mShowAnim.Clear();

        PlayCeleAnim();
        if (FullAwardType != EN_AWARD_TYPE.Award_NULL)
        {
            // Flattens the grid row-major with i * 5 + j, so row 1, column 2 lands in slot 7; all
            // 15 cells go into both lists, so the whole board flashes.
            var allcells = new Cell[15];
            for (int i = 0; i < mCells.GetLength(0); i++)
            {
                for (int j = 0; j < mCells.GetLength(1); j++)
                {
                    allcells[i * 5 + j] = mCells[i, j];
                }
            }
            AddIntoCheckArray(allcells);
            //需要显示全部
            PlayerNormalCelebrate(mShowAnimSingleLine);

            MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_LINE_0);
            yield return new WaitForSeconds(0.5f);
        }

        List<int> totalLine = new List<int>();
        #region 播放单个line的动画
        foreach (var keyValuePair in ShowList)
        {
            //先检查是不是中奖
            if (keyValuePair.Value.isWin)
            {
                totalLine.Add(keyValuePair.Key);
                Cell[] singleLine = new Cell[5];
                for (int i = 0; i < singleLine.Length; i++)
                {
                    // CheckArray[line, i, 0] and [line, i, 1] give the row and column of the i-th
                    // cell along the pay line, so each line always covers five cells.
                    singleLine[i] = mCells[MajorDefine.CheckArray[(int)keyValuePair.Key, i, 0], MajorDefine.CheckArray[(int)keyValuePair.Key, i, 1]];
                }
                CheckLineLocal(singleLine, keyValuePair.Value);
                //播放这一条线的动画
                ShowLine(true, (int)keyValuePair.Key);
                PlayerNormalCelebrate(mShowAnimSingleLine);
                yield return new WaitForSeconds(0.5f);
            }
        }
        #endregion

        //播放最后的所有中奖动画
        if (mShowAnim.Count > 0)
        {
            CloseAllLines();
            Reset();
            //只要有获奖的就会有这个

            PlayWinMusic();
            // The celebration repeats once for an ordinary win, 3 times for a full award and 4
            // times when the award's enum value is 29 or higher; for times 3 the wait is 3 * 3.2 +
            // 0.2 = 9.8 s.
            int times = 1;
            if (FullAwardType != EN_AWARD_TYPE.Award_NULL)
            {
                times = 3;
                if ((int)FullAwardType >= 29)
                {
                    times = 4;
                }
            }
            if (times > 1)
            {
                StartShineAnim();
            }
            PlayerCelebrate(mShowAnim,times);
            yield return new WaitForSeconds(times * 3.2f + 0.2f);   //毁掉一次是3.2秒

            if (EnterMaryGame)
            {
                // On a Mary trigger the coroutine ends here, so the final highlight and OnShowWin
                // are skipped and the movie hand-off takes over.
                PreEnterMaryWorld();
                ResetAnim();
                yield break;
            }
        }
        //最后只要播放正常动画并且显示线就可以了中奖的开始闪光
        PlayerNormalCelebrate(mShowAnim, false, false);    //中奖那几个播放特效，没有中奖听下来
        ShowLine(false, totalLine.ToArray());

        // WinGold is shown only if some cell won; otherwise 0 is passed.
        mMajorUI.OnShowWin(mShowAnim.Count > 0 ? MonoSingletonDes<MajorGameMgr>.Instance().WinGold : 0, true);

        ResetAnim();
        StopShineAnim();
    }

    /// <summary>
    /// 预备魔法界面
    /// </summary>
    private void PreEnterMaryWorld()
    {
        MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_ENTERMARY);

        mMaryMoive = MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UIMARYMOVIE).GetComponent<UIMaryMovie>();
        // OnMiddle destroys the UIMajor and starts MaryGameMgr, then only deactivates the root,
        // leaving it for BackToMajorWorld to show again.
        mMaryMoive.transform.localScale = 100 * Vector3.one;
        mMaryMoive.Play();
        mMaryMoive.OnMiddle = delegate() {
            MonoSingleton<UIMgr>.Instance().DestoryUI(EN_UI_TYPE.UIMAJOR);
            MonoSingletonDes<MaryGameMgr>.Instance().EnterMaryWorld();
            mMajorGameObject.gameObject.SetActive(false);
        };
    }

    private void PlayWinMusic()
    {
        // An award type with no entry in WinMusicDic plays no sound.
        if (MajorDefine.WinMusicDic.ContainsKey(MaxAwardType))
        {
            MusicMngr.Instance().PlayUISound(MajorDefine.WinMusicDic[MaxAwardType]);
        }
    }


    #region 停止按钮点击之后的表演
    /// <summary>
    /// 立刻展示转移后的结果
    /// </summary>
    public void ShowResultRightNow()
    {
        //停止声音
        StopAllCeleMusic();
        // Any running PlaySingleCellCele chain ends at its next onCelebrateEnd because of this
        // flag.
        speedEnd = true;
        // From here the same checks run as in IECheckResult but with no waits, no per-line
        // highlight or line sounds, and no whole-board flash for a full award.
        StopCoroutine("IECheckResult");      //打断这个动画
        mShowAnim.Clear();
        PlayCeleAnim();

        if (FullAwardType != EN_AWARD_TYPE.Award_NULL)
        {
            var allcells = new Cell[15];
            for (int i = 0; i < mCells.GetLength(0); i++)
            {
                for (int j = 0; j < mCells.GetLength(1); j++)
                {
                    allcells[i * 5 + j] = mCells[i, j];
                }
            }
            AddIntoCheckArray(allcells);
        }


        List<int> totalLine = new List<int>();
        #region 播放单个line的动画
        foreach (var keyValuePair in ShowList)
        {
            //先检查是不是中奖
            if (keyValuePair.Value.isWin)
            {
                totalLine.Add(keyValuePair.Key);
                Cell[] singleLine = new Cell[5];
                for (int i = 0; i < singleLine.Length; i++)
                {
                    singleLine[i] = mCells[MajorDefine.CheckArray[(int)keyValuePair.Key, i, 0], MajorDefine.CheckArray[(int)keyValuePair.Key, i, 1]];
                }
                CheckLineLocal(singleLine, keyValuePair.Value);
            }
        }
        #endregion

        //播放最后的所有中奖动画
        if (mShowAnim.Count > 0)
        {
            CloseAllLines();
            Reset();
            if (EnterMaryGame)
            {
                PreEnterMaryWorld();
                ResetAnim();
                return;
            }
        }
        //最后只要播放正常动画并且显示线就可以了中奖的开始闪光
        PlayerNormalCelebrate(mShowAnim, false, false);    //中奖那几个播放特效，没有中奖听下来
        ShowLine(false, totalLine.ToArray());


        //如果有结果，那么显示增长的金币
        if (mShowAnim.Count > 0)
        {
            mMajorUI.OnShowWin(MonoSingletonDes<MajorGameMgr>.Instance().WinGold, true);
        }
        else
        {
            mMajorUI.OnShowWin(0, true);
        }

        ResetAnim();
        StopShineAnim();
    }


    /// <summary>
    /// 停止播放不带动画的符号播放的声音
    /// </summary>
    void StopAllCeleMusic()
    {
        foreach (var keyValuePair in MajorDefine.WinMusicDic)
        {
            // Every win sound in the dictionary is stopped, because the code does not track which
            // one MaxAwardType started.
            MusicMngr.Instance().StopSound(keyValuePair.Value);
        }
    }

    #endregion

    #region 动画播放
    /// <summary>
    /// 播放动画
    /// </summary>
    /// <param name="cellList">播放区域</param>
    private void PlayerCelebrate(List<Cell> cellList, int times = 1)
    {
        // The border color follows the winning cell count: 3 gives green, 4 blue and 5 cyan, and
        // any other count, such as 15 for a full award, keeps a random color.
        var color = Border.RandomColor;      //边框颜色
        if (cellList.Count == 3)
            color = EN_BORDER_COLOR.green;
        else if (cellList.Count == 4)
            color = EN_BORDER_COLOR.blue;
        else if (cellList.Count == 5)
            color = EN_BORDER_COLOR.cyan;
        for (int i = 0; i < mCells.GetLength(0); i++)
        {
            for (int j = 0; j < mCells.GetLength(1); j++)
            {
                if (cellList.Contains(mCells[i, j]))
                {
                    PlaySingleCellCele(mCells[i, j], color, times);
                }
                else
                {
                    // Cells outside the list are grayed with no border, which makes the winners
                    // stand out.
                    mCells[i, j].PlayState(MajorDefine.GARY);
                    mCells[i, j].HideBorder();
                }
            }
        }
    }
    /// <summary>
    /// 播放系数的动画
    /// </summary>
    private void PlaySingleCellCele(Cell cell, EN_BORDER_COLOR color, int times = 1)
    {
        // Each onCelebrateEnd replays the state with times reduced by one, so times 3 plays three
        // celebrations and stops at 0; speedEnd cuts the chain at the next end.
        if (times <= 0 || speedEnd)
            return;
        cell.ShowBorder(color);
        cell.onCelebrateEnd = delegate(Cell p) { PlaySingleCellCele(cell, color, --times); };
        cell.PlayState(MajorDefine.CELEBRATE);
    }


    /// <summary>
    /// 播放常规闪光动画
    /// </summary>
    private void PlayerNormalCelebrate(List<Cell> cellList,bool isShowBorder = true,bool isShowGray = true)
    {
        // Uses the same count-based color rule as PlayerCelebrate.
        var color = Border.RandomColor;      //边框颜色
        if (cellList.Count == 3)
            color = EN_BORDER_COLOR.green;
        else if (cellList.Count == 4)
            color = EN_BORDER_COLOR.blue;
        else if (cellList.Count == 5)
            color = EN_BORDER_COLOR.cyan;
        for (int i = 0; i < mCells.GetLength(0); i++)
        {
            for (int j = 0; j < mCells.GetLength(1); j++)
            {
                if (cellList.Contains(mCells[i, j]))
                {
                    if (isShowBorder)
                    {
                        mCells[i, j].ShowBorder(color);
                        // Listed cells get a colored border and FLASH before switching to NORMAL;
                        // with isShowBorder false they only drop the border.
                        mCells[i, j].PlayState(MajorDefine.FLASH);
                    }
                    else
                    {
                        mCells[i, j].HideBorder();
                    }

                    mCells[i, j].PlayState(MajorDefine.NORMAL);
                }
                else
                {
                    // isShowGray false, as in the final results display, leaves losing cells in
                    // their normal look instead of graying them.
                    mCells[i, j].PlayState(isShowGray ? MajorDefine.GARY : MajorDefine.NORMAL);
                    mCells[i, j].HideBorder();
                }
            }
        }
    }
    /// <summary>
    /// Adds the cells to both lists and skips any cell already present, so overlapping lines never
    /// list a cell twice.
    /// </summary>
    private void AddIntoCheckArray(params Cell[] cell)
    {
        for (int i = 0; i < cell.Length; i++)
        {
            if (!mShowAnim.Contains(cell[i]))
            {
                mShowAnim.Add(cell[i]);
            }
            if (!mShowAnimSingleLine.Contains(cell[i]))
            {
                mShowAnimSingleLine.Add(cell[i]);
            }
        }
    }

    /// <summary>
    /// 单线检测--检查某一个单一 线的动画
    /// </summary>
    private void CheckLineLocal(Cell[] cellArray, LineAward lineAward)
    {
        // fromLeft is tried before fromRight; if neither value is 26 or less, nothing is added and
        // the line highlights no cells.
        mShowAnimSingleLine.Clear();
        //当前检测是从左往右检测
        if ((int)lineAward.fromLeft <= 26)
        {
            //从左往右
            switch ((int)lineAward.fromLeft % 3)
            {
                case 0:
                    AddIntoCheckArray(cellArray[0], cellArray[1], cellArray[2]);
                    break;
                case 1:
                    AddIntoCheckArray(cellArray[0], cellArray[1], cellArray[2], cellArray[3]);
                    break;
                case 2:
                    AddIntoCheckArray(cellArray);
                    break;
            }
        }
        else if ((int)lineAward.fromRight <= 26)
        {
            //从右往左
            switch ((int)lineAward.fromRight % 3)
            {
                case 0:
                    AddIntoCheckArray(cellArray[2], cellArray[3], cellArray[4]);
                    break;
                case 1:
                    AddIntoCheckArray(cellArray[1], cellArray[2], cellArray[3], cellArray[4]);
                    break;
                case 2:
                    AddIntoCheckArray(cellArray);
                    break;
            }
        }
    }
    #endregion
}
