/*
 * Puzzle button that stays locked until the player's level exceeds 4. Once unlocked, its 'new'
 * mark shows when PuzzleMgr reports an award id above 0. A click opens the puzzle view, tells the
 * offers button the puzzle was opened, and clears the mark. Each refresh also asks the offers
 * button to recompute.
 */
using UnityEngine;
using FrameWork;

/// <summary>
/// 主界面拼图赢大奖界面
/// </summary>
public class UIPuzzleButton : MonoBehaviour 
{
    Transform mnew;

    Transform mLock;

    #region mono
    void Awake()
    {
        mnew = transform.FindChild("new");
        mLock = transform.FindChild("lock");
        Utils.OnClick(this.transform, OnOpenPuzzle, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        // The mark starts hidden until the first refresh decides it.
        Utils.SetActive(mnew, false);
        Utils.Register(UIGameMsgType.UINotify_Puzzle_NewItem, this, ChangePuzzle);
        Utils.Register(UIGameMsgType.UINotify_Change_level, this, ChangePuzzle);
    }

    /// <summary>
    /// 打开拼图界面
    /// </summary>
    /// <param name="go"></param>
    void OnOpenPuzzle(GameObject go)
    {
        Utils.Notify(UIGameMsgType.UINotify_Swich_PuzzleUI, true);
        Utils.Notify(UIGameMsgType.UINotify_IsOpenUIPuzzle, null);
        // The mark comes back on the next refresh if an award can still be claimed.
        Utils.SetActive(mnew, false);
    }

    void OnEnable()
    {
        ChangePuzzle();
    }

    void ChangePuzzle(object obj = null)
    {
        if (!this.gameObject.activeInHierarchy)
            return;

        Utils.Notify(UIGameMsgType.UINotify_Refresh_FreeIconButton, null);
        // Level 5 and above unlocks the button; at level 4 the lock shows and the mark stays off.
        if (Singleton<GameMgr>.Instance().Self.Level > 4)
        {
            Utils.SetActive(mnew, Singleton<PuzzleMgr>.Instance().CheckCanGetAwardID() > 0);
            Utils.SetActive(mLock, false);
        }
        else
        {
            Utils.SetActive(mnew, false);
            Utils.SetActive(mLock, true);
        }
    }
    #endregion
}
