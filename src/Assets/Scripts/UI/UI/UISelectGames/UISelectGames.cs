/*
 * Pop-up listing the games to choose from. Awake takes its widgets by index from a UIPart and
 * shows each game entry only when its switch allows: two entries follow VersionSwitch flags and
 * the third shows only for the Chinese language file. Entering a world starts the three-second
 * IClick coroutine, which sets mEntering, so taps within that window send no second request.
 * Closing the pop-up stops the coroutine, and each enable clears the flag.
 */
using System.Collections;
using FrameWork;
using UnityEngine;

public class UISelectGames : UIPopView
{
    private UIPart self;
    private Transform mBack;
    private Transform mGame1;
    private Transform mGame2;
    private Transform mGame3;
    private Transform mLeftButton;
    private Transform mRightutton;
    private UIGrid mGrid;
    private bool mEntering;

    private void Awake()
    {
        self = GetComponent<UIPart>();
        // Indices 0 to 6 must match the order of the parts set up on the UIPart component.
        mBack = self.Get(0);
        mGame1 = self.Get(1);
        mGame2 = self.Get(2);
        mGame3 = self.Get(3);
        mLeftButton = self.Get(4);
        mRightutton = self.Get(5);
        mGrid = self.Get<UIGrid>(6);

        Utils.SetActive(mGame1, VersionSwitch.Instance().ShowPop);
        Utils.SetActive(mGame2, VersionSwitch.Instance().ShowMajor);
        Utils.SetActive(mGame3, Define.LAUGUAGEFILE == "Language_zh");

        Utils.OnClick(mGame1, OnEnterPopWorld, EN_MUSIC_TYPE.MUSIC_002_SELECTROOM);
        Utils.OnClick(mGame2, OnEnterMajorWorld, EN_MUSIC_TYPE.MUSIC_002_SELECTROOM);
        Utils.OnClick(mGame3, OnWaitNewGame, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        Utils.OnClick(mBack, OnBackEvent, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        // The arrow buttons only play the button sound, because their handlers are empty.
        Utils.OnClick(mLeftButton, delegate (GameObject g) { }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(mRightutton, delegate (GameObject g) { }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        mEntering = false;
        // The grid is laid out again on every enable, after Awake has set the visibility of each
        // entry.
        mGrid.Reposition();
    }

    protected override void OnBackEvent(object obj)
    {
        // Stopping coroutines before closing cancels a pending IClick, and OnEnable clears
        // mEntering on the next open.
        StopAllCoroutines();
        base.OnBackEvent(obj);
    }

    private IEnumerator IClick()
    {
        mEntering = true;
        yield return new WaitForSeconds(3.0f);
        mEntering = false;
    }

    private void OnEnterMajorWorld(GameObject go)
    {
        if (!mEntering)
        {
            NetMgr.Instance().RequestEnterRoom(GameType.Major_Room);
            StartCoroutine(IClick());
        }
    }

    private void OnEnterPopWorld(GameObject go)
    {
        if (!mEntering)
        {
            PopGame.PopGameMgr.Instance().EnterPopWorld();
            StartCoroutine(IClick());
        }
    }

    private void OnWaitNewGame(GameObject go)
    {
        // The third entry only shows a waiting message.
        UIPopsMgr.Instance().CreateNormalPop("TEXT_SELECTGAME_WAIT");
    }
}
