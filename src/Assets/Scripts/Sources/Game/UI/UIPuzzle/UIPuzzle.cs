/*
 * Drives a nine-piece puzzle panel with three parts: a column of room toggles built from every
 * PuzzleTemplate, a main board showing which of the current puzzle's nine pieces are placed, and a
 * strip of nine piece slots whose labels hold bag counts. Selecting a slot sets curIndex, which
 * shows the put, donate and close buttons and greys them by the slot's count and placement state.
 * Put calls PuzzleMgr.PutIntoPanel and redraws through OnNewPut, while donate opens
 * UIPuzzleSelectView after guild checks. OnChangeToggleById is the central redraw: it sets
 * curPuzzleId and refreshes text, icons, counts, rewards and the award button. OnSelectIndex and
 * OnOneKeyPlace read counts back from the slot labels that SetItemNum writes, so those labels are
 * only current after SetItemNum runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FrameWork;
using SimpleJson;
using UnityEngine;

/// <summary>
/// 拼图UI
/// </summary>
public class UIPuzzle : MonoBehaviour
{

    /// <summary>
    /// Prefab for the reward icons. Awake hands it to itemPool, which OnChangeToggleById refills
    /// with one icon per award entry.
    /// </summary>
    public Transform ItemPrefab;

    /// <summary>
    /// 中间UI
    /// </summary>
    [NguiBufField(0)]
    private Transform mMainGrid;
    /// <summary>
    /// Board textures for pieces 1 to 9, found in Awake by the child names "1" to "9" under
    /// mMainGrid. Index i always pairs with cost[i] of the current template.
    /// </summary>
    private UITexture[] mMainTexures;
    /// <summary>
    /// 左边房间切换toggle
    /// </summary>
    [NguiBufField(1)]
    private UIGrid mRoomToggle;
    /// <summary>
    /// 道具列表
    /// </summary>
    [NguiBufField(2)]
    private UIScrollView mSelectView;
    /// <summary>
    /// Slot textures under the scroll view's grid, in the same order as mMainTexures. Each has a
    /// Label child holding the bag count and an alreadyGet child marking a placed piece.
    /// </summary>
    private UITexture[] mSelectTexures;
    /// <summary>
    /// 描述
    /// </summary>
    [NguiBufField(3)]
    private UILabel mExplain;
    [NguiBufField(4)]
    private UILabel mAwardTitle;
    [NguiBufField(5)]
    private UIGrid mAwards;

    /// <summary>
    /// Holds one toggle per PuzzleTemplate, keyed by the template ID as a string. OnEnable looks
    /// toggles up by that key to select the current room.
    /// </summary>
    private Utils.SimplePool<UIBetterToggle> roomTogglePool;

    [NguiBufField(6)]
    private Transform mRoomToglePrefab;

    [NguiBufField(7)]
    private Transform mCloseBtn;
    [NguiBufField(8)]
    private Transform mGetAwardBtn;

    [NguiBufField(9)]
    private TweenScale mPutBtn;
    [NguiBufField(10)]
    private TweenScale mDonateBtn;
    [NguiBufField(11)]
    private TweenScale mCloseDetailBtn;
    [NguiBufField(12)]
    private UIBetterToggleGroup mToggleGroup;

    [NguiBufField(13)]
    private Transform mGoto;
    [NguiBufField(14)]
    private Transform mBg;

    [NguiBufField(15)]
    private UILabel mTitle;

    [NguiBufField(16)]
    private Transform mGuide;

    [NguiBufField(17)]
    private Transform mGetAward;


    [NguiBufField(18)]
    private UITexture mTexture;

    [NguiBufField(19)]
    private ParticleLayer mParticle;

    [NguiBufField(20)]
    private Renderer mParticleRenderer;

    [NguiBufField(21)]
    private Transform m_btnOneKeyPlace;

    [NguiBufField(22)]
    private Transform m_btnChangeRec;

    [NguiBufField(23)]
    private Transform m_SelectPuzzleView;
    [NguiBufField(24)]
    private Transform m_btnChangePuzzleDes;
    Transform mPutSp;
    Transform mDonateSp;

    /// <summary>
    /// Setting an index from 0 to 8 shows the action buttons and replays their tweens only when the
    /// index changed. Setting -1 hides them through CloseCotrolBtn. The colours depend on curNum,
    /// so callers set curNum first, as OnSelectIndex does.
    /// </summary>
    private int curIndex
    {
        get
        {
            return _curIndex;
        }
        set
        {
            var tempB = _curIndex != value;
            _curIndex = value;
            if (_curIndex != -1)
            {
                Utils.SetActive(mPutBtn, true);

                // The donate button is shown only while the guild condition holds, the same test
                // OnChangeState uses.
                if (Singleton<GuildMgr>.Instance().CheckShowCondition())
                {
                    Utils.SetActive(mDonateBtn, true);
                }

                Utils.SetActive(mCloseDetailBtn, true);

                if (tempB)
                {
                    mPutBtn.Replay();
                    mDonateBtn.Replay();
                    mCloseDetailBtn.Replay();
                }

                // With pieces in the bag, put stays white only while data[value] is 0, meaning the
                // piece is not yet on the board, and donate stays white either way. With no
                // pieces, all four sprites turn grey.
                if (curNum > 0)
                {
                    var tempD = Singleton<PuzzleMgr>.Instance().Get(curPuzzleId);
                    if (tempD.data[value] == 0)
                    {
                        mPutBtn.GetComponent<UISprite>().color = Color.white;
                        mPutSp.GetComponent<UISprite>().color = Color.white;
                    }
                    else
                    {
                        mPutBtn.GetComponent<UISprite>().color = Define.Gray;
                        mPutSp.GetComponent<UISprite>().color = Define.Gray;
                    }

                    mDonateSp.GetComponent<UISprite>().color = Color.white;
                    mDonateBtn.GetComponent<UISprite>().color = Color.white;
                }
                else
                {
                    mPutBtn.GetComponent<UISprite>().color = Define.Gray;
                    mDonateBtn.GetComponent<UISprite>().color = Define.Gray;
                    mPutSp.GetComponent<UISprite>().color = Define.Gray;
                    mDonateSp.GetComponent<UISprite>().color = Define.Gray;
                }
            }
            else
            {
                CloseCotrolBtn();
            }
        }
    }

    /// <summary>
    /// Writes _curIndex directly instead of going through the setter, because the setter calls this
    /// method on -1 and would recurse. It rewinds the tweens so the next selection replays them
    /// from the start. The optional parameter lets it also serve as a click handler.
    /// </summary>
    private void CloseCotrolBtn(object o = null)
    {
        _curIndex = -1;
        Utils.SetActive(mPutBtn, false);
        mPutBtn.ResetToBeginning();
        Utils.SetActive(mDonateBtn, false);
        mDonateBtn.ResetToBeginning();
        Utils.SetActive(mCloseDetailBtn, false);
        mCloseDetailBtn.ResetToBeginning();
        mToggleGroup.UnSelectAll();
    }

    private int curPuzzleId;

    /// <summary>
    /// Bag count of the selected slot, parsed from its label by OnSelectIndex. Zero greys both
    /// action buttons and makes OnPut show a pop-up.
    /// </summary>
    private int curNum;

    /// <summary>
    /// -1 means no slot is selected; any other value is a slot index from 0 to 8.
    /// </summary>
    private int _curIndex = -1;

    private Utils.SimplePool<UIItemIcon> itemPool;

    private bool IsHasGuild;

    /// <summary>
    /// Binds the serialized widgets first, because every later step dereferences them. It then
    /// creates the pools, wires the clicks, builds one room toggle per template and registers the
    /// message handlers.
    /// </summary>
    private void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);

        roomTogglePool = new Utils.SimplePool<UIBetterToggle>(mRoomToglePrefab);
        itemPool = new Utils.SimplePool<UIItemIcon>(ItemPrefab);

        mMainTexures = new UITexture[9];
        mSelectTexures = new UITexture[9];

        // The put and donate buttons each carry a child sprite. The curIndex setter greys it
        // together with its button.
        mPutSp = mPutBtn.transform.FindChild("Sprite");
        mDonateSp = mDonateBtn.transform.FindChild("Sprite");

        OnChangeState();

        Utils.OnClick(mCloseBtn, OnClose);

        Utils.OnClick(mDonateBtn.transform, OnDonate);

        Utils.OnClick(mPutBtn.transform, OnPut);

        Utils.OnClickNoScale(mGetAwardBtn, OnGetAward);

        Utils.OnClick(mCloseDetailBtn.transform, CloseCotrolBtn);

        Utils.OnClickNoScale(mBg.transform, CloseCotrolBtn);

        Utils.OnClick(mGoto, OnGoTo);

        Utils.OnClick(m_btnOneKeyPlace, OnOneKeyPlace);

        Utils.OnClick(m_btnChangePuzzleDes, go => { Singleton<UIPopsMgr>.Instance().ShowRuleDescribe("TEXT_GUILD_TITLE_PUZZLEEXCHANGE", "TEXT_GUILD_LABEL_50"); });

        Utils.OnClick(m_btnChangeRec,
                        (go) =>
                        {
                            Utils.Notify(UIGameMsgType.UINotify_Switch_PuzzleExchange, true);
                        });
        Utils.ForEach(9, (i) =>
        {
            mMainTexures[i] = mMainGrid.FindChild((i + 1).ToString()).GetComponent<UITexture>();
            mSelectTexures[i] = mSelectView.transform.FindChild("grid/" + (i + 1)).GetComponent<UITexture>();
            // OnNewPut raises a placed piece's depth to 11 while it scales up. When the tween
            // finishes, the depth drops back to 10.
            mMainTexures[i].GetComponent<TweenScale>().SetOnFinished(() => { mMainTexures[i].depth = 10; });

            Utils.OnClick(mSelectTexures[i].transform, OnSelectIndex);
        });

        List<PuzzleTemplate> dataList = TemplateMgr<PuzzleTemplateMgr, PuzzleTemplate>.Dic.GetTotalDic;
        dataList.Sort();
        for (int i = 0; i < dataList.Count; i++)
        {
            var name = dataList[i].toggleName;
            var toggle = roomTogglePool.Create(dataList[i].ID.ToString(), mRoomToggle.transform, Vector3.zero, dataList[i].ID.ToString());
            toggle.transform.FindChild("Label").GetComponent<UILabel>().text = name;
            toggle.transform.FindChild("Sprite/Label").GetComponent<UILabel>().text = name;
            Utils.OnClick(toggle.transform, OnChangeToggle);
            Transform texture = toggle.transform.FindChild("Texture");
            // Each toggle has a Texture child holding one image per room. Only the child named
            // after this template's ID stays visible.
            for (int j = 0; j < texture.childCount; j++)
            {
                if (texture.GetChild(j).name == dataList[i].ID.ToString())
                    Utils.SetActive(texture.GetChild(j), true);
                else
                    Utils.SetActive(texture.GetChild(j), false);
            }
        }

        mRoomToggle.Reposition();
        mRoomToggle.GetComponent<UIBetterToggleGroup>().RefreshToggle();

        // New items and a closed donate view both refresh the slot counts, and leaving the room
        // closes this panel. Level or VIP changes re-evaluate the guild buttons.
        Utils.Register(UIGameMsgType.UINotify_Puzzle_NewItem, this, OnRefreshItem);
        Utils.Register(UIGameMsgType.UINotify_Player_Quit_Room, this, OnClose);
        Utils.Register(UIGameMsgType.UINotify_Close_Donate_View, this, OnRefreshItem);

        Utils.Register(UIGameMsgType.UINotify_Change_level, this, OnChangeState);
        Utils.Register(UIGameMsgType.UINotify_ChangeVipLevel, this, OnChangeState);
    }

    // 更改状态
    private void OnChangeState(object obj = null)
    {
        // All three guild-related buttons follow the same GuildMgr condition.
        Utils.SetActive(m_btnChangePuzzleDes, Singleton<GuildMgr>.Instance().CheckShowCondition());
        Utils.SetActive(m_btnChangeRec, Singleton<GuildMgr>.Instance().CheckShowCondition());

        Utils.SetActive(mDonateBtn, Singleton<GuildMgr>.Instance().CheckShowCondition());
    }

    // 一键放置
    private void OnOneKeyPlace(GameObject go)
    {
        // Tries every slot whose label count is above zero and sends a separate PutIntoPanel for
        // each one. Each completion runs OnNewPut, which redraws the whole panel. For example,
        // counts 0, 2, 0, 0 and so on send one request, for index 1.
        Utils.ForEach(9, (index) =>
        {
            var num = Utils.TryParseInt(mSelectTexures[index].transform.FindChild("Label").GetComponent<UILabel>().text);
            if (num <= 0)
                return;

            if (TemplateMgr<PuzzleTemplateMgr, PuzzleTemplate>.Dic[curPuzzleId] == null)
                return;

            Singleton<PuzzleMgr>.Instance().PutIntoPanel(curPuzzleId, index, () =>
            {
                OnNewPut(curPuzzleId, index);
            });
        });
    }

    // 快速开始房间
    private void OnGoTo(GameObject go)
    {
        Utils.Notify(UIGameMsgType.UINotify_Room_Quickstart);
    }

    private void OnRefreshItem(object obj)
    {
        SetItemNum();
    }

    private void OnSelectIndex(GameObject go)
    {
        // The count comes from the label text SetItemNum wrote, and the index from the slot's
        // sibling order. The slot children must therefore stay ordered 1 to 9 to match
        // mSelectTexures and cost. curNum is set before curIndex because the setter reads it.
        curNum = Utils.TryParseInt(go.transform.FindChild("Label").GetComponent<UILabel>().text);
        curIndex = go.transform.GetSiblingIndex();
    }

    private void OnGetAward(GameObject go)
    {
        // The award sequence starts only inside the callback, so nothing animates until the
        // request answers.
        Singleton<PuzzleMgr>.Instance().GetAward(curPuzzleId, (js) =>
        {
            StartCoroutine(IEGetAward(js));
        });
    }

	/// <summary>
	/// Hides the picture and button and shows the award layer, then after 0.2 s reveals the picture
	/// and replays the particles. After another 2.8 s, 3 s in all, it shows the reward pop-up,
	/// redraws the current puzzle and hides the layer.
	/// </summary>
	IEnumerator IEGetAward(JsonObject js)
    {
        MusicMngr.Instance().Play("Sounds/UISound/046_Puzzle_Reward");
        Utils.SetActive(mParticle, false);
        Utils.SetActive(mTexture, false);
        Utils.SetActive(mGetAwardBtn, false);

        Utils.SetActive(mGetAward, true);
        yield return new WaitForSeconds(0.2f);

        Utils.SetActive(mTexture, true);
        Utils.SetActive(mParticle, true);
        mParticle.Replay();

        yield return new WaitForSeconds(2.8f);

        Singleton<UIPopsMgr>.Instance().CreateAwardPop(js);

        OnChangeToggleById(curPuzzleId);

        Utils.SetActive(mGetAward, false);
    }

    void OnDisable()
    {
        // Stopping coroutines here cuts off the award sequence and the guide timer if the panel
        // closes part way. OnEnable then hides any award layer left showing.
        StopAllCoroutines();
    }

    void OnEnable()
    {
        Utils.SetActive(mGetAward, false);
        // The quick-start button is shown only when no game is in progress.
        Utils.SetActive(mGoto, !Singleton<GameMgr>.Instance().IsPlaying);
        MonoSingleton<BackEventMgr>.Instance().PushStack(transform, OnClose);

        // Opens on the puzzle matching the current room ID, or on the first template when there is
        // no match. The matching toggle is marked selected before the redraw.
        PuzzleTemplate room = TemplateMgr<PuzzleTemplateMgr, PuzzleTemplate>.Dic[Singleton<GameMgr>.Instance().RoomId];
        if (room == null)
        {
            List<PuzzleTemplate> dataList = TemplateMgr<PuzzleTemplateMgr, PuzzleTemplate>.Dic.GetTotalDic;
            roomTogglePool.Dic[dataList[0].ID.ToString()].state = EN_BETTER_TOGGLE_STATE.SELECT;
            OnChangeToggleById(dataList[0].ID);
        }
        else
        {
            roomTogglePool.Dic[room.ID.ToString()].state = EN_BETTER_TOGGLE_STATE.SELECT;
            OnChangeToggleById(room.ID);
        }

        Utils.SetActive(mGuide, false);
        // The ten-second guide appears only for players at level 6 or below using the Chinese
        // language file.
        if (Singleton<GameMgr>.Instance().Self.Level <= 6
            && "Language_zh" == Define.LAUGUAGEFILE)
        {
            StartCoroutine(ShowGuide());
        }

        // Resetting through the setter hides any action buttons left from the last visit.
        curIndex = -1;
    }

    IEnumerator ShowGuide()
    {
        Utils.SetActive(mGuide, true);
        yield return new WaitForSeconds(10);
        Utils.SetActive(mGuide, false);
    }

    private void OnClose(object go)
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Checks run in this order: a valid slot, an existing template, and a bag count read from Bag
    /// rather than the label. Next come the guild operate interval and a GuildMgr round trip that
    /// confirms membership and an unlocked puzzle. Only then does it open the select view for this
    /// piece.
    /// </summary>
    private void OnDonate(object go)
    {
        if (curIndex < 0 || curIndex >= 9)
            return;

        PuzzleTemplate cur = TemplateMgr<PuzzleTemplateMgr, PuzzleTemplate>.Dic[curPuzzleId];
        if (cur == null)
            return;

        int itemId = cur.cost[curIndex].ItemTemplateId;
        Item i = new Item(itemId, Singleton<Bag>.Instance().GetItemNum(itemId));
        if (i.Num <= 0)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("POPS_GUILD_PUZZLE_ISLACK");
            return;
        }

        // 这里检测 物品转赠 的时间间隔
        if (!GuildConfig.CheckOperateInterval())
            return;

        Singleton<GuildMgr>.Instance().GetSelfInfo((res) =>
        {
            if (res)
            {
                if (Singleton<GuildMgr>.Instance().SelfGuildInfo.IsPuzzleLocked)
                {
                    Singleton<UIPopsMgr>.Instance().CreateNormalPop("POPS_GUILD_PUZZLE_ISLOCKED");
                    return;
                }
                Utils.SetActive(m_SelectPuzzleView, true);
                // Activating the view runs its OnEnable first. InitView then only stores the IDs
                // that its confirm button reads later.
                m_SelectPuzzleView.GetComponent<UIPuzzleSelectView>().InitView(curPuzzleId, curIndex);
            }
            else
            {
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("POPS_GUILD_ISNOTGUILDMEMBER");
            }
        });
    }

    /// <summary>
    /// Unlike donate, this count check uses curNum taken from the label, and a zero shows
    /// ERROR_PUZZLE_02.
    /// </summary>
    private void OnPut(object go)
    {
        if (curIndex < 0 || curIndex >= 9)
            return;

        if (curNum <= 0)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("ERROR_PUZZLE_02");
            return;
        }

        PuzzleTemplate cur = TemplateMgr<PuzzleTemplateMgr, PuzzleTemplate>.Dic[curPuzzleId];
        if (cur == null)
            return;

        Singleton<PuzzleMgr>.Instance().PutIntoPanel(curPuzzleId, curIndex, () =>
        {
            OnNewPut(curPuzzleId, curIndex);
        });

    }

    private void OnChangeToggle(GameObject go)
    {
        // Clearing the selection first matters because SetItemNum, called from the redraw, would
        // otherwise reselect the same slot index in the new puzzle.
        curIndex = -1;
        var data = Singleton<PuzzleMgr>.Instance().Get(Utils.TryParseInt(go.name));

        // Opening a puzzle clears its hasNew flag and hides the toggle's new marker. SetItemNum
        // then sets every marker again from CheckSinglePuzzleCanBeDown.
        data.hasNew = false;
        Utils.SetActive(go.transform.FindChild("new"), data.hasNew);
        OnChangeToggleById(Utils.TryParseInt(go.name));

    }

    /// <summary>
    /// Lifts the placed piece above its neighbours for the scale tween and plays the place sound.
    /// It then clears the selection and redraws, so the piece turns white.
    /// </summary>
    private void OnNewPut(int id, int index)
    {
        mMainTexures[index].depth = 11;
        mMainTexures[index].GetComponent<TweenScale>().Replay();

        MusicMngr.Instance().Play("Sounds/UISound/042_Puzzle_Place");
        curIndex = -1;
        OnChangeToggleById(id);
    }

    /// <summary>
    /// cur is used without a null check, so id must exist in the template table, and cur.cost needs
    /// at least nine entries. A board piece is white only when data has entries and data[i] is 1.
    /// </summary>
    private void OnChangeToggleById(int id)
    {
        curPuzzleId = id;
        PuzzleMgr.SinglePuzzleData data = Singleton<PuzzleMgr>.Instance().Get(id);
        PuzzleTemplate cur = TemplateMgr<PuzzleTemplateMgr, PuzzleTemplate>.Dic[id];

        mExplain.text = cur.explain;
        mTitle.text = cur.name;
        mAwardTitle.text = string.Format(Localization.Get("TEXT_UIPUZZLE_01"), cur.name);
        for (int i = 0; i < 9; i++)
        {
            ItemTemplate item = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[cur.cost[i].ItemTemplateId];

            Utils.SetIcon(mMainTexures[i], null, item.NetIcon);

            if (data != null && data.data.Count > 0 && data.data[i] == 1)
            {
                mMainTexures[i].color = Color.white; ;
            }
            else
            {
                mMainTexures[i].color = Define.Gray;
            }


            Utils.SetIcon(mSelectTexures[i], null, item.NetIcon);

        }

        Utils.SetIcon(mTexture, null, cur.pic);
        Utils.SetIcon(mParticleRenderer, null, cur.pic);

        // Runs after curPuzzleId is set, since SetItemNum reads the template through that field.
        SetItemNum();

        // Rewards are rebuilt from scratch on each redraw, pooled under the keys "0", "1" and so
        // on.
        itemPool.DestoryAll();
        for (int i = 0; i < cur.award.Count; i++)
        {
            var icon = itemPool.Create(i.ToString(), mAwards.transform, Vector3.zero);
            icon.Set(cur.award[i], true);
        }

        mAwards.Reposition();

        // When every piece is placed, the collect sound plays and the award button shows. This
        // happens on every redraw of a finished puzzle, including right after the last OnNewPut.
        bool isAllDown = Singleton<PuzzleMgr>.Instance().CheckSinglePuzzleIsDown(curPuzzleId);
        if (isAllDown)
        {
            MusicMngr.Instance().Play("Sounds/UISound/043_Puzzle_Collect");
            Utils.SetActive(mGetAwardBtn, true);
        }
        else
        {
            Utils.SetActive(mGetAwardBtn, false);
        }
    }

    /// <summary>
    /// Writes each slot's bag count into its label for OnSelectIndex and OnOneKeyPlace to parse. It
    /// marks placed pieces with alreadyGet and greys slots that hold no items.
    /// </summary>
    private void SetItemNum()
    {
        PuzzleTemplate cur = TemplateMgr<PuzzleTemplateMgr, PuzzleTemplate>.Dic[curPuzzleId];
        PuzzleMgr.SinglePuzzleData data = Singleton<PuzzleMgr>.Instance().Get(curPuzzleId);
        for (int i = 0; i < 9; i++)
        {
            var num = Singleton<Bag>.Instance().GetItemNum(cur.cost[i].ItemTemplateId);
            mSelectTexures[i].transform.FindChild("Label").GetComponent<UILabel>().text = num.ToString();

            var isGet = (data != null && data.data.Count > 0 && data.data[i] == 1);
            Utils.SetActive(mSelectTexures[i].transform.FindChild("alreadyGet"), isGet);

            if (num > 0)
            {
                mSelectTexures[i].color = Color.white;
            }
            else
            {
                mSelectTexures[i].color = Define.Gray;
            }
        }

        // Running OnSelectIndex again on the selected slot refreshes curNum and the button colours
        // with the new count, for example after a donation drops it from 1 to 0.
        if (curIndex >= 0 && curIndex < 9)
            OnSelectIndex(mSelectTexures[curIndex].gameObject);

        // Each room toggle's new marker follows CheckSinglePuzzleCanBeDown for the ID parsed from
        // the toggle's name.
        roomTogglePool.ForEach(t => Utils.SetActive(t.transform.FindChild("new"), Singleton<PuzzleMgr>.Instance().CheckSinglePuzzleCanBeDown(Utils.TryParseInt(t.name))));
    }
}
