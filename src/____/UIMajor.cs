/*
 * Drives the main game screen. Awake wires its buttons, and the screen keeps the gold, bet and win
 * labels in step with GameMgr money and the MajorGameMgr state. Each press of the start button
 * becomes whatever step the current state calls for. A round begins in WAIT by sending a start
 * request and switching to WAITFORNET, with a 15-second timeout coroutine as a guard. Results come
 * back through OnShowWin, which reaches GETSCORE either directly or after a timed sound coroutine.
 * In auto mode each finished stage calls OnStartGame itself, and a tip line cycles once a second
 * while the screen is enabled.
 */
using FrameWork;
using SimpleJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIMajor : MonoBehaviour
{
    private UILabel mCurGold;
    private UILabel mStartBtnLable;
    private UILabel mSingleLineGold;
    private UILabel mTotalLineGold;
    private UILabel mCurRate;
    private UILabel mWinScore;
    private UILabel mTip;

    private Transform mBtnStart;
    private Transform mChangeGold;
    private Transform mAuto;
    private Transform mAutoFlash;
    private Transform mWinRecord;
    private Transform mRule;
    private Transform mRecharge;
    private Transform mSound;
    private Transform mSoundSetting;
    private Transform mExit;
    private Transform mTfChangeGoldSingle;
    private Transform mRateSelectPar;
    private Transform mRuleFrame;
    private Transform mRuleClose;

    private Transform mGM;

    private Transform mFinger;

    /// <summary>
    /// One tween per entry of MajorDefine.RateArray, in array order; built in Awake and shown or
    /// hidden together as the rate picker. OnChangeGold tests only the first entry to decide
    /// whether the picker is open.
    /// </summary>
    private List<TweenPosition> mRateSelect = new List<TweenPosition>();

    private int mTipIndex;

    /// <summary>
    /// Replaced wholesale by RefreshTipString. mTipIndex keeps counting across replacements and is
    /// reset only in OnEnable, so a new list starts at the old index modulo its new length.
    /// </summary>
    private List<string> mTipString = new List<string>();


    /// <summary>
    /// True from sending a start request until BackToWait times out; a response arriving after the
    /// timeout is ignored, so it cannot start a round the screen has already abandoned.
    /// </summary>
    bool mNotWaitTooLong;


    UIMajorRecord mRecord;

    UIInput mInput;
    /// <summary>
    /// Looks up children by fixed hierarchy paths, so moving or renaming any of them in the prefab
    /// breaks the lookup here; then hooks up clicks and builds the rate picker.
    /// </summary>
    void Awake()
    {
        mFinger = transform.FindChild("Finger");

        mCurGold = transform.FindChild("Top_Part/Gold/Label").GetComponent<UILabel>();
        mBtnStart = transform.FindChild("Btn_Start");
        mRuleFrame = transform.FindChild("MajorRule");
        mRuleClose = transform.FindChild("MajorRule/closeBtn");

        mGM = transform.FindChild("Sprite");
        mInput = transform.FindChild("Sprite/MajorInput/Label").GetComponent<UIInput>();
        mRecord = transform.FindChild("MajorRecord").GetComponent<UIMajorRecord>();
        mStartBtnLable = transform.FindChild("Btn_Start/Sprite").GetComponent<UILabel>();
        mSingleLineGold = transform.FindChild("Left_Part/danxian").GetComponent<UILabel>();
        mTotalLineGold = transform.FindChild("Left_Part/zongyafen").GetComponent<UILabel>();
        mChangeGold = transform.FindChild("Right_Part/Btn_ChangeGold");
        mAuto = transform.FindChild("Right_Part/Btn_Zidong");
        mAutoFlash = transform.FindChild("Right_Part/Btn_Zidong/Sprite");
        mWinRecord = transform.FindChild("Top_Part/Btn_Record");
        mRule = transform.FindChild("Top_Part/Btn_Rule");
        mRecharge = transform.FindChild("Top_Part/Btn_Charge");
        mSound = transform.FindChild("Top_Part/Btn_Setting");
        mSoundSetting = transform.FindChild("Top_Part/Btn_Setting/Sprite");
        mExit = transform.FindChild("Top_Part/Btn_Exit");
        mRateSelectPar = transform.FindChild("Right_Part/ScorePar");
        mWinScore = transform.FindChild("Win_Label").GetComponent<UILabel>();

        mTfChangeGoldSingle = transform.FindChild("Go/Go_Item");
        mCurRate = transform.FindChild("Right_Part/Btn_ChangeGold/CurScore").GetComponent<UILabel>();

        mTip = transform.FindChild("Tip").GetComponent<UILabel>();


        UIEventListener.Get(mBtnStart.gameObject).onClick = OnStartGameByClick;
        UIEventListener.Get(mAuto.gameObject).onClick = OnAuto;
        UIEventListener.Get(mWinRecord.gameObject).onClick = OnOpenRecord;
        UIEventListener.Get(mRule.gameObject).onClick = OnOpenRule;
        UIEventListener.Get(mRecharge.gameObject).onClick = OnOpenRecharge;
        UIEventListener.Get(mSound.gameObject).onClick = OnOpenSetting;
        UIEventListener.Get(mExit.gameObject).onClick = OnExit;

        UIEventListener.Get(mChangeGold.gameObject).onClickNoChangeScare = OnChangeGold;
        UIEventListener.Get(mRuleClose.gameObject).onClick = delegate
        {
            mRuleFrame.gameObject.SetActive(false);
        };


        // Each clone of the Go_Item template is parented under ScorePar at its origin and tweens
        // straight up from there.
        mRateSelect.Clear();
        for (int i = 0; i < MajorDefine.RateArray.Length; i++)
        {
            var trans = GameObject.Instantiate(mTfChangeGoldSingle) as Transform;
            trans.parent = mRateSelectPar;
            trans.localPosition = Vector3.zero;
            trans.localScale = Vector3.one;
            // The clone's name holds the rate as text; OnRateSelect passes go.name to SetRate,
            // which parses it back with Convert.ToInt32, so the name must stay numeric.
            trans.name = MajorDefine.RateArray[i].ToString();
            trans.FindChild("CurScore").GetComponent<UILabel>().text = MajorDefine.RateArray[i].ToString();
            trans.GetComponent<TweenPosition>().from = Vector3.zero;
            // With five rates, item 0 waits 0.4 s and moves for 0.08 s to y=60, while item 4 waits
            // 0.08 s and moves for 0.4 s to y=300, so higher items start earlier and travel
            // longer.
            trans.GetComponent<TweenPosition>().delay = (MajorDefine.RateArray.Length - i) * 0.08f;
            trans.GetComponent<TweenPosition>().duration = (i + 1) * 0.08f;
            trans.GetComponent<TweenPosition>().to = Vector3.up * (1 + i) * 60;
            mRateSelect.Add(trans.GetComponent<TweenPosition>());

            UIEventListener.Get(trans.gameObject).onClick = OnRateSelect;
        }
        // Both handlers are registered with this component as owner: the recharge view closing
        // redraws gold, and a state change updates the start label and tips.
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Close_RechargeView, this, OnReChargeMoneyChange);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UInotify_Change_Major_Type, this, OnStatusChange);
    }


    void OnReChargeMoneyChange(object obj)
    {
        OnMoneyChange();
    }

    void RefreshTipString(params string[] str)
    {
        mTipString.Clear();
        for (int i = 0; i < str.Length; i++)
        {
            mTipString.Add(str[i]);
        }
    }


    /// <summary>
    /// Picks the start button's text key and the tip list from the current MajorGameMgr state, not
    /// from obj. GETSCORE and SHOWLASTSCORE change only the label, so the win tip set by OnShowWin
    /// stays.
    /// </summary>
    void OnStatusChange(object obj)
    {
        switch (MonoSingletonDes<MajorGameMgr>.Instance().State)
        {
            case EN_MAJOR_STATE.WAIT:
            case EN_MAJOR_STATE.SCORERUN:
                mStartBtnLable.text = "Game_Shuihuzhuan_text015";
                RefreshTipString("Game_Shuihuzhuan_text014");
                break;
            case EN_MAJOR_STATE.CHECK:
            case EN_MAJOR_STATE.SPEEDCHECK:
            case EN_MAJOR_STATE.SHOWRESULT:
            case EN_MAJOR_STATE.WAITFORNET:
            case EN_MAJOR_STATE.NONE:
                mStartBtnLable.text = "Game_Shuihuzhuan_text005";
                RefreshTipString("Game_Shuihuzhuan_text002");
                break;
            case EN_MAJOR_STATE.GETSCORE:
            case EN_MAJOR_STATE.SHOWLASTSCORE:
                mStartBtnLable.text = "Game_Shuihuzhuan_text006";
                break;
        }
    }

    void OnChangeGold(GameObject go)
    {
        MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_MOVACT);
        // Open or closed is judged by the first picker item alone, so RateArray must be non-empty.
        // Closing rewinds each tween before hiding it so the next open replays from the origin,
        // and start and auto stay disabled while the picker is open.
        if (mRateSelect[0].gameObject.activeInHierarchy)
        {
            mRateSelect.ForEach(p =>
            {
                p.ResetToBeginning();
                p.gameObject.SetActive(false);
            });

            SetBtn(mBtnStart.gameObject, true);
            SetBtn(mAuto.gameObject, true);
        }
        else
        {
            mRateSelect.ForEach(p =>
            {
                p.gameObject.SetActive(true);
                p.PlayForward();
            });

            SetBtn(mBtnStart.gameObject, false);
            SetBtn(mAuto.gameObject, false);
        }
    }

    void OnDisable()
    {
        CancelInvoke("TipAnim");
    }

    /// <summary>
    /// Applies the clicked item's rate and closes the picker the same way OnChangeGold does.
    /// </summary>
    void OnRateSelect(GameObject go)
    {
        SetRate(go.name);
        mRateSelect.ForEach(p =>
        {
            p.ResetToBeginning();
            p.gameObject.SetActive(false);
        });
        SetBtn(mBtnStart.gameObject, true);
        SetBtn(mAuto.gameObject, true);
    }

    /// <summary>
    /// Example: "20" shows 20 on the rate and single labels, 180 as the total, and sets CurBaseGold
    /// to 20. The same times-nine total is the bet OnStartGame checks money against and sends as
    /// curBet.
    /// </summary>
    void SetRate(string rate)
    {
        mCurRate.text = mSingleLineGold.text = rate;
        mTotalLineGold.text = (Convert.ToInt32(rate) * 9).ToString();
        MonoSingletonDes<MajorGameMgr>.Instance().CurBaseGold = (int)Convert.ToInt32(rate);
    }

    void OnExit(GameObject go)
    {
        Singleton<GameMgr>.Instance().InstantiateQuitRoomUI();
    }

    /// <summary>
    /// One toggle for both music and effects: if either is playing, both are turned off and
    /// mSoundSetting is shown; otherwise both are turned on and it is hidden. OnEnable sets the
    /// sprite from the same test.
    /// </summary>
    void OnOpenSetting(GameObject go)
    {
        var tempBool = MusicMngr.Instance().isPlayingBGM || MusicMngr.Instance().isPlayingSound;
        MusicMngr.Instance().SetMusicOnOff(!tempBool);
        MusicMngr.Instance().SetMusicFxOnOff(!tempBool);
        mSoundSetting.gameObject.SetActive(tempBool);
    }

    void OnOpenRecharge(GameObject go)
    {
        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Open_RechargeView, CHARGE_TYPE.Gold);
    }

    /// <summary>
    /// Asks the server for records since LastRecordTime. The panel is shown for any response, but
    /// rows are rebuilt only when code is 0; otherwise it keeps whatever rows it had.
    /// </summary>
    void OnOpenRecord(GameObject go)
    {
        JsonObject obj = new JsonObject();
        obj["time"] = MonoSingletonDes<MajorGameMgr>.Instance().LastRecordTime;
        obj["roomID"] = Singleton<GameMgr>.Instance().RoomId;
        obj["tableID"] = Singleton<GameMgr>.Instance().TableId;
        obj["chiarID"] = Singleton<GameMgr>.Instance().Self.ChairId;
        Net.Instance().Request(RequestPro.getWaterMarginRecord, obj, (js) =>
        {
            getWaterMarginRecord js2 = new getWaterMarginRecord(js);
            mRecord.gameObject.SetActive(true);
            if (js2.code == 0)
            {
                mRecord.InitRankInfo();
            }

        });
    }

    /// <summary>
    /// Pushing onto BackEventMgr lets the back action hide the panel as well as the close button
    /// wired in Awake.
    /// </summary>
    void OnOpenRule(GameObject go)
    {
        mRuleFrame.gameObject.SetActive(true);
        BackEventMgr.Instance().PushStack(mRuleFrame, (o) =>
        {
            mRuleFrame.gameObject.SetActive(false);
        });
    }

    void OnAuto(GameObject go)
    {
        SetAuto(!MonoSingletonDes<MajorGameMgr>.Instance().Auto);
    }

    /// <summary>
    /// Switching on also starts a round at once; switching off only stops later rounds from
    /// chaining, since each stage checks Auto before calling OnStartGame.
    /// </summary>
    void SetAuto(bool b)
    {
        MonoSingletonDes<MajorGameMgr>.Instance().Auto = b;
        mAutoFlash.gameObject.SetActive(MonoSingletonDes<MajorGameMgr>.Instance().Auto);
        if (MonoSingletonDes<MajorGameMgr>.Instance().Auto)
        {
            OnStartGame();
        }
    }

    /// <summary>
    /// Manual clicks are ignored in auto mode; rounds are then started by SetAuto, OnShowWin, the
    /// win coroutines and the delayed action after score collection.
    /// </summary>
    void OnStartGameByClick(GameObject go)
    {
        if (!MonoSingletonDes<MajorGameMgr>.Instance().Auto)
        {
            OnStartGame();
        }
    }

    /// <summary>
    /// What this does depends on MajorGameMgr.State: WAIT starts a round, GETSCORE collects the
    /// win, SCORERUN skips the count-up, SHOWRESULT and CHECK hurry the current round, and unlisted
    /// states do nothing in the switch. The finger hint, shine animation and background music are
    /// stopped first, so even an ignored press does that.
    /// </summary>
    void OnStartGame()
    {
        Debuger.Log("CurState When Click:" + MonoSingletonDes<MajorGameMgr>.Instance().State);
        ClosFinger();
        MonoSingletonDes<MajorGameMgr>.Instance().StopShineAnim(delegate
        {
            MonoSingletonDes<MajorGameMgr>.Instance().ResetByRandom(CellType.None);
        });
        MusicMngr.Instance().StopBGM();
        switch (MonoSingletonDes<MajorGameMgr>.Instance().State)
        {
            case EN_MAJOR_STATE.WAIT:
                // The bet CurBaseGold * 9 is computed in long before the cast to ulong. With too
                // little money, auto is switched off so the loop stops, and the charge view opens
                // instead of sending a request.
                if (Singleton<GameMgr>.Instance().Self.Money < (ulong)(MonoSingletonDes<MajorGameMgr>.Instance().CurBaseGold * 9L))
                {
                    SetAuto(false);
                    MonoSingleton<RechargeCommonApi>.Instance().SetChargeSelectView(CHARGE_TYPE.Gold);
                }
                else
                {
                    JsonObject jObj = new JsonObject();
                    jObj["roomID"] = Singleton<GameMgr>.Instance().RoomId;
                    jObj["tableID"] = Singleton<GameMgr>.Instance().TableId;
                    jObj["chiarID"] = Singleton<GameMgr>.Instance().Self.ChairId;
                    jObj["curBet"] = MonoSingletonDes<MajorGameMgr>.Instance().CurBaseGold * 9;
                    jObj["uid"] = Singleton<GameMgr>.Instance().Self.Uid;
                    jObj["minBet"] = MonoSingletonDes<MajorGameMgr>.Instance().CurBaseGold;

                    // Only in Debug or Alpha builds, the same test OnEnable uses to show the mGM
                    // panel holding mInput. A value is sent as icons only if it has exactly 15
                    // characters and contains no '9'; other non-empty values show a popup, and the
                    // request below is still sent without icons.
                    if (Define.VERSION_TYPE == VersionType.Debug || Define.VERSION_TYPE == VersionType.Alpha)
                    {
                        if (!string.IsNullOrEmpty(mInput.value))
                        {
                            if (mInput.value.Length != 15)
                            {
                                Singleton<UIPopsMgr>.Instance().CreateNormalPop("can not enter above 15");
                            }
                            else
                            {
                                if (mInput.value.Contains("9"))
                                {
                                    Singleton<UIPopsMgr>.Instance().CreateNormalPop("cann");
                                }
                                else
                                {
                                    jObj["icons"] = mInput.value;
                                }
                            }
                        }
                    }

                    // State goes to WAITFORNET before the request so further presses land in the
                    // ignored case. BackToWait is started by name so the response can stop it by
                    // the same name.
                    MonoSingletonDes<MajorGameMgr>.Instance().State = EN_MAJOR_STATE.WAITFORNET;
                    mNotWaitTooLong = true;
                    StartCoroutine("BackToWait");
                    Debuger.Log(jObj.ToString());
                    Net.Instance().Request(RequestPro.waterMarginStart, jObj, (js) =>
                    {
                        if (mNotWaitTooLong)
                        {
                            StopCoroutine("BackToWait");
                            // Gold label and credit show money minus the bet computed locally;
                            // when money is below the bet both show 0 instead of wrapping the
                            // ulong subtraction.
                            if (Singleton<GameMgr>.Instance().Self.Money >= (ulong)(MonoSingletonDes<MajorGameMgr>.Instance().CurBaseGold * 9L))
                            {
                                mCurGold.text = Utils.FormartGoldNum(Singleton<GameMgr>.Instance().Self.Money - (ulong)MonoSingletonDes<MajorGameMgr>.Instance().CurBaseGold * 9);
                                MonoSingletonDes<MajorGameMgr>.Instance().credit = Singleton<GameMgr>.Instance().Self.Money - (ulong)MonoSingletonDes<MajorGameMgr>.Instance().CurBaseGold * 9;
                            }
                            else
                            {
                                mCurGold.text = "0";
                                MonoSingletonDes<MajorGameMgr>.Instance().credit = 0;
                            }
                            waterMarginStart js2 = new waterMarginStart(js);
                            // Only a true result starts the round; change-rate then stays greyed
                            // until OnShowWin or the score collection re-enables it.
                            if (js2.result)
                            {
                                MonoSingletonDes<MajorGameMgr>.Instance().StartGame();
                                SetBtn(mChangeGold.gameObject, false);
                                MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_ROLL);
                                MonoSingletonDes<MajorGameMgr>.Instance().EndGame();
                            }
                        }
                    });


                }
                break;

            // Collecting a win: big-win sounds and particles stop, the state moves to SCORERUN,
            // and the win label counts from its own text, which OnShowWin set to the score. When
            // the count ends, the screen returns to WAIT, redraws money and, in auto mode, starts
            // the next round 0.3 s later.
            case EN_MAJOR_STATE.GETSCORE:
                MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_001_BUTTON);
                StopCoroutine(PlayMuchGoldMusic());
                MonoSingletonDes<MajorGameMgr>.Instance().State = EN_MAJOR_STATE.SCORERUN;
                MusicMngr.Instance().StopSound(EN_MUSIC_TYPE.MUSIC_BIGWIN_LATER);
                MusicMngr.Instance().StopSound(EN_MUSIC_TYPE.MUSIC_BIGWIN_FRONT);
                MonoSingletonDes<MajorGameMgr>.Instance().PlayWinPar(false);

                Utils.NumAnim(ref mWinScore, Convert.ToUInt64(mWinScore.text), () =>
                {
                    mWinScore.gameObject.SetActive(false);
                    MonoSingletonDes<MajorGameMgr>.Instance().State = EN_MAJOR_STATE.WAIT;
                    SetBtn(mChangeGold.gameObject, true);
                    OnMoneyChange();
                    StartActionDelay(() =>
                    {
                        if (MonoSingletonDes<MajorGameMgr>.Instance().Auto)
                        {
                            OnStartGame();
                        }
                    }, 0.3f);
                    MonoSingletonDes<MajorGameMgr>.Instance().CloseAllLines();
                });
                break;
            // A press during the count-up stops the number animation and returns to WAIT directly.
            case EN_MAJOR_STATE.SCORERUN:
                mWinScore.GetComponent<UINumAnim>().Stop();
                MonoSingletonDes<MajorGameMgr>.Instance().State = EN_MAJOR_STATE.WAIT;
                break;
            case EN_MAJOR_STATE.SHOWRESULT:
                MonoSingletonDes<MajorGameMgr>.Instance().EndGameRightNow();
                break;
            case EN_MAJOR_STATE.CHECK:
                // CHECK becomes SPEEDCHECK before the result is shown, so a second press lands in
                // the ignored SPEEDCHECK case.
                MonoSingletonDes<MajorGameMgr>.Instance().State = EN_MAJOR_STATE.SPEEDCHECK;
                MonoSingletonDes<MajorGameMgr>.Instance().ShowResultRightNow();
                break;
            case EN_MAJOR_STATE.WAITFORNET:
                Debuger.Log("你还不能点击Net");
                break;
            case EN_MAJOR_STATE.SPEEDCHECK:
                Debuger.Log("你还不能点击Check");
                break;
        }
    }

    /// <summary>
    /// Timeout for the start request. After 15 s, if the state is still WAITFORNET, it marks any
    /// later response as too late, returns to WAIT and turns auto off along with its flash
    /// indicator. If the state has moved on, nothing changes.
    /// </summary>
    IEnumerator BackToWait()
    {
        yield return new WaitForSeconds(15f);
        if (MonoSingletonDes<MajorGameMgr>.Instance().State == EN_MAJOR_STATE.WAITFORNET)
        {
            mNotWaitTooLong = false;
            Debuger.Log("WAITFORNET TOO LONG");
            MonoSingletonDes<MajorGameMgr>.Instance().State = EN_MAJOR_STATE.WAIT;
            MonoSingletonDes<MajorGameMgr>.Instance().Auto = false;
            mAutoFlash.gameObject.SetActive(MonoSingletonDes<MajorGameMgr>.Instance().Auto);
        }
    }

    void StartActionDelay(System.Action action, float time)
    {
        StartCoroutine(IStartActionDelay(action, time));
    }

    /// <summary>
    /// Runs action once after time seconds of scaled game time; a null action is skipped.
    /// </summary>
    IEnumerator IStartActionDelay(System.Action action, float time)
    {
        yield return new WaitForSeconds(time);
        if (action != null)
        {
            action();
        }
    }

    /// <summary>
    /// Greys out and disables a button, or restores it: the root sprite and the sprites under it
    /// get Define.Gray or white, and any BoxCollider is toggled so clicks stop along with the tint.
    /// </summary>
    void SetBtn(GameObject go, bool b)
    {
        if (go.GetComponent<UISprite>())
        {
            go.GetComponent<UISprite>().color = b == true ? Color.white : Define.Gray;
        }
        if (go.GetComponent<BoxCollider>())
        {
            go.GetComponent<BoxCollider>().enabled = b;
        }
        UISprite[] spr = go.GetComponentsInChildren<UISprite>();
        for (int i = 0; i < spr.Length; i++)
        {
            spr[i].color = b == true ? Color.white : Define.Gray;
        }
    }

    /// <summary>
    /// Skipped while the screen is inactive in the hierarchy; OnEnable redraws gold when it is
    /// shown again.
    /// </summary>
    void OnMoneyChange()
    {
        if (gameObject.activeInHierarchy)
        {
            mCurGold.text = Utils.FormartGoldNum(Singleton<GameMgr>.Instance().Self.Money);
        }
    }
    /// <summary>
    /// A zero score goes straight back to WAIT, re-enables start and change-rate and, in auto mode,
    /// starts again. A positive score shows the win and picks the route to GETSCORE. With showMusic
    /// set and the score reaching 180 times CurBaseGold, that is the big-win coroutine. Otherwise
    /// auto mode goes through PlayNormalMusic and manual mode sets GETSCORE at once, so the next
    /// press collects.
    /// </summary>
    public void OnShowWin(ulong score, bool showMusic = true)
    {
        if (score <= 0)
        {
            mWinScore.gameObject.SetActive(false);
            MonoSingletonDes<MajorGameMgr>.Instance().State = EN_MAJOR_STATE.WAIT;
            SetBtn(mBtnStart.gameObject, true);
            SetBtn(mChangeGold.gameObject, true);
            if (MonoSingletonDes<MajorGameMgr>.Instance().Auto)
            {
                OnStartGame();
            }
            OnMoneyChange();
        }
        else
        {
            if (showMusic == true)
            {
                // Integer division: a base of 10 and a score of 1800 give 180, the big-win path; a
                // score of 1790 gives 179, the normal path.
                if ((score / (ulong)MonoSingletonDes<MajorGameMgr>.Instance().CurBaseGold) >= 180)
                {
                    StartCoroutine(PlayMuchGoldMusic());
                }
                else
                {
                    if (MonoSingletonDes<MajorGameMgr>.Instance().Auto)
                    {
                        StartCoroutine(PlayNormalMusic());
                    }
                    else
                    {
                        MonoSingletonDes<MajorGameMgr>.Instance().State = EN_MAJOR_STATE.GETSCORE;
                    }
                }
            }
            else
            {
                if (MonoSingletonDes<MajorGameMgr>.Instance().Auto)
                {
                    StartCoroutine(PlayNormalMusic());
                }
                else
                {
                    MonoSingletonDes<MajorGameMgr>.Instance().State = EN_MAJOR_STATE.GETSCORE;
                }
            }
            // Runs for every positive score; the tip list becomes the localized win text plus the
            // score, a single tip, so TipAnim shows it unscaled.
            mWinScore.gameObject.SetActive(true);
            mWinScore.text = score.ToString();
            RefreshTipString(Localization.Get("Game_Shuihuzhuan_text036") + " " + score.ToString());
        }
    }

    /// <summary>
    /// Holds SHOWLASTSCORE for 0.8 s, then sets GETSCORE. In auto mode the following OnStartGame
    /// collects the win, and that collection then starts the next round.
    /// </summary>
    IEnumerator PlayNormalMusic()
    {
        MonoSingletonDes<MajorGameMgr>.Instance().State = EN_MAJOR_STATE.SHOWLASTSCORE;
        yield return new WaitForSeconds(0.8f);
        MonoSingletonDes<MajorGameMgr>.Instance().State = EN_MAJOR_STATE.GETSCORE;
        if (MonoSingletonDes<MajorGameMgr>.Instance().Auto)
        {
            OnStartGame();
        }
    }

    /// <summary>
    /// Big-win sequence: particles and the first looping sound play, and the state is NONE for 3.6
    /// s so presses fall through the switch in OnStartGame. Then the second looping sound plays and
    /// the state becomes GETSCORE. Both sounds are stopped in the GETSCORE branch of OnStartGame.
    /// </summary>
    IEnumerator PlayMuchGoldMusic()
    {
        MonoSingletonDes<MajorGameMgr>.Instance().PlayWinPar(true);
        MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_BIGWIN_FRONT, true);
        MonoSingletonDes<MajorGameMgr>.Instance().State = EN_MAJOR_STATE.NONE;
        yield return new WaitForSeconds(3.6f);
        MusicMngr.Instance().StopSound(EN_MUSIC_TYPE.MUSIC_BIGWIN_FRONT);
        MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_BIGWIN_LATER, true);
        MonoSingletonDes<MajorGameMgr>.Instance().State = EN_MAJOR_STATE.GETSCORE;
        if (MonoSingletonDes<MajorGameMgr>.Instance().Auto)
        {
            OnStartGame();
        }
    }


    /// <summary>
    /// Resets the screen each time it is shown: state WAIT, rate taken from CurBaseGold, panels and
    /// win label hidden, gold redrawn, and change-rate greyed while auto is on. TipAnim fires at
    /// once and then every second until OnDisable cancels it, so enabling again does not stack
    /// repeats.
    /// </summary>
    void OnEnable()
    {
        mFinger.gameObject.SetActive(true);
        SetRate(MonoSingletonDes<MajorGameMgr>.Instance().CurBaseGold.ToString());
        mTipIndex = 0;
        SetBtn(mChangeGold.gameObject, !MonoSingletonDes<MajorGameMgr>.Instance().Auto);
        MonoSingletonDes<MajorGameMgr>.Instance().State = EN_MAJOR_STATE.WAIT;
        mRuleFrame.gameObject.SetActive(false);
        mRecord.gameObject.SetActive(false);
        mAutoFlash.gameObject.SetActive(MonoSingletonDes<MajorGameMgr>.Instance().Auto);
        mWinScore.gameObject.SetActive(false);
        mCurGold.text = Utils.FormartGoldNum(Singleton<GameMgr>.Instance().Self.Money);
        InvokeRepeating("TipAnim", 0, 1f);

        mSoundSetting.gameObject.SetActive(!(MusicMngr.Instance().isPlayingSound || MusicMngr.Instance().isPlayingBGM));

        mGM.gameObject.SetActive(Define.VERSION_TYPE == VersionType.Debug || Define.VERSION_TYPE == VersionType.Alpha);
    }

    /// <summary>
    /// Expects at least one tip. With two tips, successive calls show tip 0, 1, 0 and so on, each
    /// popping from half scale to full in 0.2 s; a single tip is simply shown at full scale.
    /// </summary>
    void TipAnim()
    {
        mTip.text = mTipString[mTipIndex % mTipString.Count];
        if (mTipString.Count > 1)
        {
            mTip.transform.localScale = Vector3.one * 0.5f;
            iTween.ScaleTo(mTip.gameObject, Vector3.one, 0.2f);
        }
        else
        {
            mTip.transform.localScale = Vector3.one;
        }
        mTipIndex++;
    }

    /// <summary>
    /// Hides the hand hint that OnEnable shows; OnStartGame calls this at the start of every press.
    /// </summary>
    internal void ClosFinger()
    {
        mFinger.gameObject.SetActive(false);
    }
}
