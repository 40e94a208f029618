/*
 * Floating rookie-package button. Clicking it broadcasts a request to open the package popup.
 * While enabled, it replays a slide-in tween 5 seconds after enabling and then every 240 seconds.
 * Rookie clock ticks update its time label, and when the time runs out it broadcasts a request to
 * hide itself.
 */
using UnityEngine;
using FrameWork;

public class UIRookiePackageSuspend : MonoBehaviour {

    private Transform mTransformSuspend;
    private int mStartWait = 5;   // 静止等待时间
    private int mStartInterval = 240;     // 间隔调用秒数
    private UISprite mSpriteBackground;
    private UILabel mLabelLeftTime;
    private TweenPosition mTweenPositionSuspend;

	// Use this for initialization
    private void Awake()
    {
        mTransformSuspend = transform.FindChild("PriSuspend");
        mSpriteBackground = mTransformSuspend.GetComponent<UISprite>();
        mTweenPositionSuspend = mTransformSuspend.GetComponent<TweenPosition>();
        mLabelLeftTime = mTransformSuspend.FindChild("PriLeftTime").GetComponent<UILabel>();
        Utils.OnClick(mTransformSuspend, OpenRookiePackage, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Fresh_Time, this, FreshRemainingTime);
    }

    private void OnEnable()
    {
        // Rewinds and stops the tween so the button stays at its start position until the first
        // scheduled replay.
        mTweenPositionSuspend.ResetToBeginning();
        mTweenPositionSuspend.enabled = false;

        // InvokeRepeating finds the method by name, so renaming SuspendMoveIn would silently stop
        // the animation.
        InvokeRepeating("SuspendMoveIn", (float)mStartWait, (float)mStartInterval);
    }

    private void OnDisable()
    {
        // Cancelling on disable stops the replays while hidden and keeps a re-enable from stacking
        // a second schedule.
        CancelInvoke("SuspendMoveIn");
    }
    private void OpenRookiePackage(GameObject btn)
    {
        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Switch_RookiePackage, true);
    }

    private void SuspendMoveIn()
    {
        mTweenPositionSuspend.Replay();
    }

    private void FreshRemainingTime(object obj)
    {
        if (!gameObject.activeInHierarchy)
            return;
        Clock clock = (Clock)obj;
        if (clock.Key != EN_CLOCK_TYPE.ROOKIE)
            return;
        if (clock.leftSecond <= 0)
        {
            // At zero the button asks to be switched off; while time remains, it shows a countdown
            // formatted by FomatTimeType2.
            Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Switch_RookiePackageSuspend, false);
        }
        else
        {
            mLabelLeftTime.text = string.Format(Localization.Get("TEXT_ROOKIE_04"), Utils.FomatTimeType2(clock.leftSecond));
        }
    }
    
}
