/*
 * Drives a popup that shows the player's guns in a scrolling carousel, together with the centered
 * gun's stats, level, upgrade cost, and a tab for either its skill-forge panel or its award panel.
 * Awake looks up the widgets, clones one gun prefab per entry of the Equipments data into the
 * grid, wires the buttons and subscribes to equipment, skill, diamond and award notifications.
 * Whenever the grid settles on a gun, CenterOnTarget rotates the grid children so that gun sits in
 * the middle slot, stores its template ID in mCurEquipmentID and redraws. Most refreshes look the
 * current gun up in Equipments by that ID, so it must be a key of that data before they run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FrameWork;

public class UIForgeView : UIPopView
{

    UILabel mUILabelName;
    UILabel mUILabelCurLevel;
    UILabel mUILabelNextLevel;

    Transform mEquipmentBtn;
    Transform mHasEquipmentBtn;

    /// <summary>
    /// Level
    /// </summary>
    UILabel mUILabelSpeed;
    UILabel mUILabelCrit;
    UILabel mUILabelExperienceGet;
    UILabel mUILabelRankScore;
    UILabel mUILabelFishKingRate;
    UILabel mUILabelGetBoomProb;

    /// <summary>
    /// Forge
    /// </summary>
    UILabel mUILabelForeNextLevel;

    /// <summary>
    /// spend
    /// </summary>
    UISprite mUISpriteSpendIcon;
    UILabel mUILabelSpendCount;
    UISlider mSpendSclider;

    UISprite mUISpriteLevelUpBtn;
    UILabel mUILabelLevelUpName;

    UILabel mSpeedLabelNext;
    UILabel mExperienceGetNext;
    UILabel mUILabelCritNext;
    UILabel mUILabelRankScoreNext;
    UILabel mUILabelFishKingRateNext;
    UILabel mUILabelGetBoomProbNext;

    UILabel mSpeedLabel;
    UILabel mExprienceLabel;
    UILabel mCritLabel;
    UILabel mRankLabel;
    UILabel mFishKingLabel;
    UILabel mGetBoomLabel;

    UILabel mFightNumLabel;

    UIGrid mGrid;
    Transform mLeftBtn;
    Transform mRightBtn;
    Transform mCloseBtn;

    Transform mForgeBtnNew;
    Transform mAwardBtnNew;

    Transform mOpenForgeBtn;
    UILabel mOpenForgeBtnLb;

    Transform mOpenAwardBtn;
    UILabel mOpenAwardBtnLb;


    public Equipment mEquipment;

    /// <summary>
    /// Holds the Equipments Data dictionary assigned in InitViewFromTemplate, keyed by gun ID;
    /// InstantiateEquipment iterates it and SetState reads the current gun from it.
    /// </summary>
    Dictionary<int, Equipment> mEquipmentList = new Dictionary<int, Equipment>();
    Dictionary<int, GameObject> mEquipmentTrans = new Dictionary<int, GameObject>();


    /// <summary>
    /// Upgrade cost of the centered gun's next level as item template ID and count pairs;
    /// InitEquipmentData clears and refills it, and only the first entry drives the cost icon,
    /// count and slider.
    /// </summary>
    List<Item> mLevelUpEquipment = new List<Item>();

    /// <summary>
    /// Cloned gun transform per gun template ID, used to center the carousel on a given gun; each
    /// clone is also named by its ID so CenterOnTarget can map back from the centered object.
    /// </summary>
    Dictionary<int, Transform> mEquipmentDic = new Dictionary<int, Transform>();
    UICenterOnChild mCenter;

    /// <summary>
    /// Template ID of the gun in the middle slot, the key the refresh methods use to fetch the gun
    /// from Equipments.
    /// </summary>
    int mCurEquipmentID;

    UIGrid mStarGrid;
    /// <summary>
    /// Star prefab that mStarPool is built from; SetStar parents the created stars under mStarGrid.
    /// </summary>
    public Transform mStar;

    Utils.SimplePool<Transform> mStarPool;

    /// <summary>
    /// Scale tweens of the six next-level delta labels, filled in Awake; they replay together when
    /// a level change arrives by notification.
    /// </summary>
    List<TweenScale> mProLsit = new List<TweenScale>();


    SkillForgeItem mForginItem;
    Transform mForginItemT;
    Transform mForginAward;
    Transform mIsEquipment;
    Transform mRightBottom;
    Transform mRightBottomOther;
    Transform mRightBottomOtherBtn;

    Animator mEquipmentLevelUpAM;

    ParticleLayer mEquipmentLevelPl;

    void Awake()
    {
        mUILabelName = transform.FindChild("Equipment/Top/PriName").GetComponent<UILabel>();

        mUILabelCurLevel = transform.FindChild("Equipment/Top/PriCurLevel").GetComponent<UILabel>();
        mEquipmentBtn = transform.FindChild("Equipment/Top/PriEquipment").transform;
        mHasEquipmentBtn = transform.FindChild("Equipment/Top/PriHasEquipment").transform;

        mUILabelSpeed = transform.FindChild("Equipment/Bottom/Property/Speed/PriSpeed").GetComponent<UILabel>();
        mUILabelCrit = transform.FindChild("Equipment/Bottom/Property/crit/PriCrit").GetComponent<UILabel>();
        mUILabelExperienceGet = transform.FindChild("Equipment/Bottom/Property/Experience/PriExperienceGet").GetComponent<UILabel>();
        mUILabelRankScore = transform.FindChild("Equipment/Bottom/Property/Rank/PriRankScore").GetComponent<UILabel>();
        mUILabelFishKingRate = transform.FindChild("Equipment/Bottom/Property/FishKing/PriFishKingRate").GetComponent<UILabel>();
        mUILabelGetBoomProb = transform.FindChild("Equipment/Bottom/Property/GetBoom/PriGetBoomProb").GetComponent<UILabel>();

        mUILabelForeNextLevel = transform.FindChild("ForgeItem/SkillContent/Other/NextForeLevel/PriForeNextLevel").GetComponent<UILabel>();

        mUILabelNextLevel = transform.FindChild("Equipment/Bottom/RightBottom/Level/PriNextLevel").GetComponent<UILabel>();

        mUISpriteSpendIcon = transform.FindChild("Equipment/Bottom/RightBottom/PriSpendIcon").GetComponent<UISprite>();
        mUILabelSpendCount = transform.FindChild("Equipment/Bottom/RightBottom/PriSpendIcon/PriSpendCount").GetComponent<UILabel>();
        mSpendSclider = transform.FindChild("Equipment/Bottom/RightBottom/PriSpendIcon/SpendSlider").GetComponent<UISlider>();
        mUISpriteLevelUpBtn = transform.FindChild("Equipment/Bottom/RightBottom/PriLevelUpBtn/PriLevelUpBtn").GetComponent<UISprite>();
        mUILabelLevelUpName = transform.FindChild("Equipment/Bottom/RightBottom/PriLevelUpBtn/PriLevelUpBtn/PriLevelUpName").GetComponent<UILabel>();

        mRightBottom = transform.FindChild("Equipment/Bottom/RightBottom");
        mRightBottomOther = transform.FindChild("Equipment/Bottom/RightBottomOther");

        mRightBottomOtherBtn = transform.FindChild("Equipment/Bottom/RightBottomOther/Button");


        mCloseBtn = transform.FindChild("Bnts/Close").transform;
        mOpenForgeBtn = transform.FindChild("Bnts/ForgeBtn").transform;
        mOpenForgeBtnLb = mOpenForgeBtn.FindChild("Label").GetComponent<UILabel>();
        mForgeBtnNew = mOpenForgeBtn.FindChild("new");
        mOpenAwardBtn = transform.FindChild("Bnts/AwardBtn").transform;
        mOpenAwardBtnLb = mOpenAwardBtn.FindChild("Label").GetComponent<UILabel>();
        mAwardBtnNew = mOpenAwardBtn.FindChild("new");



        mGrid = transform.FindChild("Equipment/Mid/PaoTai/PriGrid").GetComponent<UIGrid>();
        mCenter = transform.FindChild("Equipment/Mid/PaoTai/PriGrid").GetComponent<UICenterOnChild>();
        mLeftBtn = transform.FindChild("Equipment/Mid/PriLeftBtn").transform;
        mRightBtn = transform.FindChild("Equipment/Mid/PriRightBtn").transform;

        mSpeedLabel = transform.FindChild("Equipment/Bottom/Property/Speed").GetComponent<UILabel>();
        mExprienceLabel = transform.FindChild("Equipment/Bottom/Property/Experience").GetComponent<UILabel>();

        mCritLabel = transform.FindChild("Equipment/Bottom/Property/crit").GetComponent<UILabel>();
        mRankLabel = transform.FindChild("Equipment/Bottom/Property/Rank").GetComponent<UILabel>();
        mFishKingLabel = transform.FindChild("Equipment/Bottom/Property/FishKing").GetComponent<UILabel>();
        mGetBoomLabel = transform.FindChild("Equipment/Bottom/Property/GetBoom").GetComponent<UILabel>();




        mStarGrid = transform.FindChild("Equipment/Top/Star").GetComponent<UIGrid>();

        mSpeedLabelNext = transform.FindChild("Equipment/Bottom/Property/Speed/PriSpeedNext").GetComponent<UILabel>();
        mExperienceGetNext = transform.FindChild("Equipment/Bottom/Property/Experience/PriExperienceGetNext").GetComponent<UILabel>();

        mUILabelCritNext = transform.FindChild("Equipment/Bottom/Property/crit/PriCritNext").GetComponent<UILabel>();
        mUILabelRankScoreNext = transform.FindChild("Equipment/Bottom/Property/Rank/PriRankScoreNext").GetComponent<UILabel>();
        mUILabelFishKingRateNext = transform.FindChild("Equipment/Bottom/Property/FishKing/PriFishKingRateNext").GetComponent<UILabel>();
        mUILabelGetBoomProbNext = transform.FindChild("Equipment/Bottom/Property/GetBoom/PriGetBoomProbNext").GetComponent<UILabel>();

        mForginItem = transform.FindChild("ForgeItem").GetComponent<SkillForgeItem>();
        mForginItemT = transform.FindChild("ForgeItem");
        mForginAward = transform.FindChild("ForgeAward");

        mEquipmentLevelUpAM = transform.FindChild("Equipment/Bottom/RightBottom/PriLevelUpBtn/PriLevelUpBtn").GetComponent<Animator>();
        mEquipmentLevelPl = transform.FindChild("Equipment/Bottom/RightBottom/PriLevelUpBtn/PriLevelUpBtn/VFX_SJicon").GetComponent<ParticleLayer>();


        mIsEquipment = transform.FindChild("Equipment/Top/equipped/Sprite");
        mFightNumLabel = transform.FindChild("Equipment/Top/Fighting/FightNum").GetComponent<UILabel>();

        // Each next-level label is expected to carry a TweenScale component for this list.
        mProLsit.Add(mSpeedLabelNext.transform.GetComponent<TweenScale>());
        mProLsit.Add(mExperienceGetNext.transform.GetComponent<TweenScale>());
        mProLsit.Add(mUILabelCritNext.transform.GetComponent<TweenScale>());
        mProLsit.Add(mUILabelRankScoreNext.transform.GetComponent<TweenScale>());
        mProLsit.Add(mUILabelFishKingRateNext.transform.GetComponent<TweenScale>());
        mProLsit.Add(mUILabelGetBoomProbNext.transform.GetComponent<TweenScale>());

        mStarPool = new Utils.SimplePool<Transform>(mStar);

        // InitViewFromTemplate must run before InstantiateEquipment, which clones one gun per
        // entry of mEquipmentList and would find it empty otherwise.
        GetLocationDes();

        InitViewFromTemplate();
        EventLisenter();
        InstantiateEquipment();
        RegisterNotif();

        mCenter.onCenter = OnCenter;

        // A null argument only selects the forge tab and its colors, without a redraw, because no
        // gun has been centered yet and mCurEquipmentID is still 0.
        mOpenForgeView(null);
    }


    void GetLocationDes()
    {
        mSpeedLabel.text = Localization.Get("UID_GUNDESC_1");
        mExprienceLabel.text = Localization.Get("UID_GUNDESC_2");
        mCritLabel.text = Localization.Get("UID_GUNDESC_3");
        mRankLabel.text = Localization.Get("UID_GUNDESC_4");
        mFishKingLabel.text = Localization.Get("UID_GUNDESC_5");

        mGetBoomLabel.text = Localization.Get("UID_GUNDESC_6");

    }

    /// <summary>
    /// Both award notifications only redraw the red new markers; the equipment-state notification
    /// is registered on GameMgr rather than through Utils.Register.
    /// </summary>
    void RegisterNotif()
    {
        Utils.Register(UIGameMsgType.UINotify_Equipment_Level_Change, this, RefreshEquipmentData);
        Utils.Register(UIGameMsgType.UINotify_Equipment_Skill_LevelUp, this, RefreshSkillData);
        Utils.Register(UIGameMsgType.UINotify_Change_Diamond, this, RechargeSucess);
        Utils.Register(UIGameMsgType.UINotify_Equipment_Award_SkillUp, this, RefreshNews);
        Utils.Register(UIGameMsgType.UINotify_Equipment_Award_LevelUp, this, RefreshNews);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Equipment_State, this, OnFreshState);
    }

    /// <summary>
    /// The forge tab's marker shows whenever the centered gun's state is anything but
    /// NOT_LEVELUPANDFORGE, and the award tab's marker shows when CanGetAwards reports awards for
    /// it.
    /// </summary>
    void RefreshNews(object obj)
    {
        mForgeBtnNew.SetActive(!(Singleton<Equipments>.Instance().EuipmentCanLevelUpOrForge(Singleton<Equipments>.Instance().Data[mCurEquipmentID]) == EquipmentStates.NOT_LEVELUPANDFORGE));
        mAwardBtnNew.SetActive(Singleton<Equipments>.Instance().CanGetAwards(Singleton<Equipments>.Instance().Data[mCurEquipmentID]));
    }

    /// <summary>
    /// Defers centering to the end of the current frame; the gun ID must have a clone in
    /// mEquipmentDic or the lookup throws.
    /// </summary>
    IEnumerator ShowCanEnter()
    {
        yield return new WaitForEndOfFrame();
        mCenter.CenterOn(mEquipmentDic[mCurEquipmentID]);
    }


    #region event
    /// <summary>
    /// Bound to the left arrow: centers grid child 1, the neighbour just before the middle slot at
    /// index 2 where CenterOnTarget keeps the centered gun.
    /// </summary>
    void SelectEquipmentR(GameObject obj)
    {
        mCenter.CenterOn(mCenter.transform.GetChild(1));
    }

    /// <summary>
    /// Bound to the right arrow: centers grid child 3, the neighbour just after the middle slot.
    /// </summary>
    void SelectEquipmentL(GameObject obj)
    {
        mCenter.CenterOn(mCenter.transform.GetChild(3));
    }

    /// <summary>
    /// Equip button handler. An unowned gun only logs. An owned but unequipped gun goes to
    /// ChangeEquipment, whose callback applies the state in its first element and recenters on
    /// whatever gun the player now has equipped. Any other state does nothing.
    /// </summary>
    void ToEquipment(object obj)
    {
        Equipment cur = Singleton<Equipments>.Instance().Data[mCurEquipmentID];
        if (cur.EquipmentState == EquipmentState.NotHave)
        {
            Debuger.Log("EquipmentState.NotHave");
            return;
        }

        if (cur.EquipmentState == EquipmentState.AlreadyHava)
        {
            Singleton<Equipments>.Instance().ChangeEquipment(cur.GunTemplate.ID, (st) =>
            {
                SetState((EquipmentState)st[0]);
                mCenter.CenterOn(mEquipmentDic[Singleton<GameMgr>.Instance().Self.Equipment.GunTemplate.ID]);
            });
        }
    }

    /// <summary>
    /// Moves the carousel to the gun the player currently has equipped.
    /// </summary>
    void ToGetHasEquipment(object obj)
    {
        mCenter.CenterOn(mEquipmentDic[Singleton<GameMgr>.Instance().Self.Equipment.GunTemplate.ID]);
    }

    /// <summary>
    /// Passes no callback, so any redraw of this view comes only from the handlers subscribed in
    /// RegisterNotif.
    /// </summary>
    void UpEquipmentLevel(GameObject obj)
    {
        Singleton<Equipments>.Instance().EquipmentsLevelUp(mCurEquipmentID, null);
    }


    /// <summary>
    /// The callback casts its first element to EquipmentState, and SetState then swaps the buy
    /// panel for the level-up panel once the gun is owned.
    /// </summary>
    void ToBuyEquipment(GameObject obj)
    {
        Singleton<Equipments>.Instance().BuyEquipment(mCurEquipmentID, (st) =>
        {
            SetState((EquipmentState)st[0]);
        });
    }

    #endregion

    /// <summary>
    /// Marks only the centered clone as selected and every other clone as unselected, then rotates
    /// the grid and redraws.
    /// </summary>
    void OnCenter(GameObject centeredObject)
    {
        mEquipmentDic.ForEach((int k, Transform v) =>
        {
            if (centeredObject == v.gameObject)
            {
                v.GetComponent<ForgeGunItem>().Selceted();
            }
            else
            {
                v.GetComponent<ForgeGunItem>().UnSelceted();
            }
        });
        CenterOnTarget();
    }

    /// <summary>
    /// Rotates the grid children until the centered one is at sibling index 2. When it lies further
    /// right, the first child is placed one cellWidth past the last and made last. When it lies
    /// further left, the last child is placed one cellWidth before the first and made first. Each
    /// step moves the target's index by one, so a target at index 4 needs two steps. The loop stops
    /// only at index 2, so the grid needs at least three children.
    /// </summary>
    void CenterOnTarget()
    {
        Transform target = mCenter.centeredObject.transform;

        while (target.GetSiblingIndex() != 2)
        {
            int curIndex = target.GetSiblingIndex();
            if (curIndex > 2)
            {
                mCenter.transform.GetChild(0).localPosition = mCenter.transform.GetChild(mCenter.transform.childCount - 1).localPosition + new Vector3(mGrid.cellWidth, 0, 0);
                mCenter.transform.GetChild(0).SetAsLastSibling();

            }
            else
            {
                mCenter.transform.GetChild(mCenter.transform.childCount - 1).localPosition = mCenter.transform.GetChild(0).localPosition - new Vector3(mGrid.cellWidth, 0, 0);
                mCenter.transform.GetChild(mCenter.transform.childCount - 1).SetAsFirstSibling();

            }
        }
        // Clone names are the gun template IDs set in InstantiateEquipment, so parsing the name
        // recovers the ID.
        mCurEquipmentID = target.name.TryParseInt();

        /// 刷新装备属性
        RefreshEquipmentData(null);
        /// 刷新奖励
        RefreshAwardData();
    }



    /// <summary>
    /// Stores the Data dictionary itself, a reference rather than a copy.
    /// </summary>
    void InitViewFromTemplate()
    {
        mEquipmentList = Singleton<Equipments>.Instance().Data;
    }

    /// <summary>
    /// The level-up click is attached to the parent of the level-up sprite, not to the sprite
    /// itself.
    /// </summary>
    void EventLisenter()
    {
        mCloseBtn.OnClick(OnBackEvent, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        mOpenAwardBtn.OnClick(mOpenAwardView, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        mOpenForgeBtn.OnClick(mOpenForgeView, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        mLeftBtn.OnClick(SelectEquipmentR, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        mRightBtn.OnClick(SelectEquipmentL, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        mEquipmentBtn.OnClick(ToEquipment, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        mHasEquipmentBtn.OnClick(ToGetHasEquipment, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        mUISpriteLevelUpBtn.parent.transform.OnClick(UpEquipmentLevel, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        mRightBottomOtherBtn.transform.OnClick(ToBuyEquipment, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    /// <summary>
    /// Redraws the stats, level text, equip buttons, action panel and upgrade cost for one gun.
    /// isFormNotif only decides whether the delta labels' scale tweens replay.
    /// </summary>
    void InitEquipmentData(Equipment equipment, bool isFormNotif = false)
    {
        mLevelUpEquipment.Clear();
        SetStar(equipment.GunTemplate.star);

        // Speed is shown as 550 minus the stored value, so a stored 200 shows as 350 and a lower
        // stored value reads higher.
        mUILabelSpeed.text = ((550 - equipment.Attitude.speed)).ToString();

        mUILabelCrit.text = Utils.TryParsePerCent(equipment.Attitude.critical);
        mUILabelExperienceGet.text = Utils.TryParsePerCent(equipment.Attitude.expAdd);
        mUILabelRankScore.text = Utils.TryParsePerCent(equipment.Attitude.socreAdd);
        mUILabelGetBoomProb.text = Utils.TryParsePerCent(equipment.Attitude.dropAdd);
        mUILabelFishKingRate.text = (equipment.Attitude.maxLimitAdd).ToString();
        mFightNumLabel.text = (equipment.Attitude.battlePoint + equipment.SKill.battlePoint).ToString();

        // Each delta is next minus current, except speed, which is current minus next to match the
        // inverted display: current 200 and next 180 shows 20. Every delta is blank when there is
        // no next level.
        mSpeedLabelNext.text = equipment.NextLevelAttitude == null ? string.Empty : (equipment.Attitude.speed - equipment.NextLevelAttitude.speed).ToString();
        mExperienceGetNext.text = equipment.NextLevelAttitude == null ? string.Empty : Utils.TryParsePerCent(equipment.NextLevelAttitude.expAdd - equipment.Attitude.expAdd);
        mUILabelCritNext.text = equipment.NextLevelAttitude == null ? string.Empty : Utils.TryParsePerCent(equipment.NextLevelAttitude.critical - equipment.Attitude.critical);
        mUILabelRankScoreNext.text = equipment.NextLevelAttitude == null ? string.Empty : Utils.TryParsePerCent(equipment.NextLevelAttitude.socreAdd - equipment.Attitude.socreAdd);
        mUILabelFishKingRateNext.text = equipment.NextLevelAttitude == null ? string.Empty : (equipment.NextLevelAttitude.maxLimitAdd - equipment.Attitude.maxLimitAdd).ToString();
        mUILabelGetBoomProbNext.text = equipment.NextLevelAttitude == null ? string.Empty : Utils.TryParsePerCent(equipment.NextLevelAttitude.dropAdd - equipment.Attitude.dropAdd);

        // With no next level every delta label is hidden; otherwise each one shows only when its
        // stat actually changes.
        if (equipment.NextLevelAttitude == null)
        {
            mSpeedLabelNext.SetActive(false);
            mExperienceGetNext.SetActive(false);
            mUILabelCritNext.SetActive(false);
            mUILabelRankScoreNext.SetActive(false);
            mUILabelFishKingRateNext.SetActive(false);
            mUILabelGetBoomProbNext.SetActive(false);
        }
        else
        {
            mSpeedLabelNext.SetActive(equipment.Attitude.speed - equipment.NextLevelAttitude.speed != 0 ? true : false);
            mExperienceGetNext.SetActive(equipment.NextLevelAttitude.expAdd - equipment.Attitude.expAdd != 0 ? true : false);
            mUILabelCritNext.SetActive(equipment.NextLevelAttitude.critical - equipment.Attitude.critical != 0 ? true : false);
            mUILabelRankScoreNext.SetActive(equipment.NextLevelAttitude.socreAdd - equipment.Attitude.socreAdd != 0 ? true : false);
            mUILabelFishKingRateNext.SetActive(equipment.NextLevelAttitude.maxLimitAdd - equipment.Attitude.maxLimitAdd != 0 ? true : false);
            mUILabelGetBoomProbNext.SetActive(equipment.NextLevelAttitude.dropAdd - equipment.Attitude.dropAdd != 0 ? true : false);

            if (isFormNotif)
            {
                mProLsit.ForEach(p =>
                {
                    p.Replay();
                });
            }
        }


        // At max level the level line uses a one-argument format; below it, the format gets the
        // current level and the one above.
        if (equipment.EquipmentLevel == equipment.GunTemplate.maxLevel)
        {
            mUILabelNextLevel.text = string.Format(Localization.Get("TEXT_EUQIPGOW_12"), equipment.EquipmentLevel);
        }
        else
        {
            mUILabelNextLevel.text = string.Format(Localization.Get("TEXT_EUQIPGOW_13"), equipment.EquipmentLevel, equipment.EquipmentLevel + 1);
        }


        mUILabelCurLevel.text = equipment.EquipmentLevel + "/" + equipment.GunTemplate.maxLevel;
        mUILabelName.text = equipment.IemTemplate.Name;
        // The go-to-equipped button shows for states other than NotHave and AlreadyHava, and the
        // equip button only for AlreadyHava. If this gun is the player's equipped one, the former
        // is forced on and the latter off regardless.
        mHasEquipmentBtn.SetActive(equipment.EquipmentState != EquipmentState.NotHave && equipment.EquipmentState != EquipmentState.AlreadyHava ? true : false);
        mEquipmentBtn.SetActive(equipment.EquipmentState == EquipmentState.AlreadyHava ? true : false);

        if (Singleton<GameMgr>.Instance().Self.Equipment == equipment)
        {
            mHasEquipmentBtn.SetActive(true);
            mEquipmentBtn.SetActive(false);
        }


        // The equipped badge compares template IDs, while the check above compares the Equipment
        // objects themselves.
        if (mCurEquipmentID == Singleton<GameMgr>.Instance().Self.Equipment.GunTemplate.ID)
        {
            mIsEquipment.SetActive(true);
        }
        else
        {
            mIsEquipment.SetActive(false);
        }

        // SetState writes the default button key first, and an affordable upgrade below overwrites
        // it with TEXT_EUQIPGOW_14, so this call must stay ahead of the cost block.
        SetState(equipment.EquipmentState);


        // The highlight animation and particles start off on every redraw and come back on only
        // when the player can pay for the upgrade; unowned guns return here with them off.
        mEquipmentLevelUpAM.enabled = false;
        mEquipmentLevelPl.Stop();
        if (equipment.EquipmentState == EquipmentState.NotHave)
        {
            return;
        }

        if (equipment.NextLevelAttitude != null)
        {
            mUILabelSpendCount.SetActive(true);

            // The upgrade dictionary's keys and values are parsed into item template ID and count.
            equipment.NextLevelAttitude.upgrade.ForEach((k, v) =>
            {
                mLevelUpEquipment.Add(new Item(k.TryParseInt(), v.TryParseInt()));
            });

            if (mLevelUpEquipment.Count > 0)
            {
                mUISpriteSpendIcon.spriteName = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[mLevelUpEquipment[0].ItemTemplateId].Icon;
                // The owned amount is clamped to the cost, so the ratio never exceeds 1, and
                // reaching 1 means the player has enough: 300 of 500 gives 0.6, while 800 of 500
                // clamps to 500 and gives 1.
                int mCurRes = 0;
                // The branch for item 1001 reads the player's Money, the diamond branch reads
                // Diamond, and any other item reads the bag count.
                if (mLevelUpEquipment[0].ItemTemplateId == 1001)
                {
                    mUILabelSpendCount.text = Singleton<GameMgr>.Instance().Self.Money + "/" + mLevelUpEquipment[0].Num;
                    mCurRes = Singleton<GameMgr>.Instance().Self.Money.TryParseInt() > mLevelUpEquipment[0].Num ? mLevelUpEquipment[0].Num : Singleton<GameMgr>.Instance().Self.Money.TryParseInt();
                    mSpendSclider.value = (float)mCurRes / (float)mLevelUpEquipment[0].Num;

                    if ((float)mCurRes / (float)mLevelUpEquipment[0].Num >= 1)
                    {
                        mEquipmentLevelUpAM.enabled = true;
                        mEquipmentLevelPl.Replay();
                        mUILabelLevelUpName.text = "TEXT_EUQIPGOW_14"; 
                    }
                }
                else if (mLevelUpEquipment[0].ItemTemplateId == SpecialItemId.Diamond)
                {
                    mUILabelSpendCount.text = Singleton<GameMgr>.Instance().Self.Diamond + "/" + mLevelUpEquipment[0].Num;
                    mCurRes = Singleton<GameMgr>.Instance().Self.Diamond.TryParseInt() > mLevelUpEquipment[0].Num ? mLevelUpEquipment[0].Num : Singleton<GameMgr>.Instance().Self.Diamond.TryParseInt();
                    mSpendSclider.value = (float)mCurRes / (float)mLevelUpEquipment[0].Num;

                    if ((float)mCurRes / (float)mLevelUpEquipment[0].Num >= 1) 
                    { 
                        mEquipmentLevelUpAM.enabled = true; 
                        mEquipmentLevelPl.Replay(); 
                        mUILabelLevelUpName.text = "TEXT_EUQIPGOW_14"; 
                    }
                }
                else if (Singleton<Bag>.Instance().GetItemNum(mLevelUpEquipment[0].ItemTemplateId) >= 0)
                {
                    mUILabelSpendCount.text = Singleton<Bag>.Instance().GetItemNum(mLevelUpEquipment[0].ItemTemplateId) + "/" + mLevelUpEquipment[0].Num;
                    mCurRes = Singleton<Bag>.Instance().GetItemNum(mLevelUpEquipment[0].ItemTemplateId) > mLevelUpEquipment[0].Num ? mLevelUpEquipment[0].Num : Singleton<Bag>.Instance().GetItemNum(mLevelUpEquipment[0].ItemTemplateId);
                    mSpendSclider.value = (float)mCurRes / (float)mLevelUpEquipment[0].Num;

                    if ((float)mCurRes / (float)mLevelUpEquipment[0].Num >= 1) 
                    { 
                        mEquipmentLevelUpAM.enabled = true; 
                        mEquipmentLevelPl.Replay(); 
                        mUILabelLevelUpName.text = "TEXT_EUQIPGOW_14"; 
                    }
                }
            }
        }
        else
        {
            // At max level the count is hidden and the slider is shown full.
            mUILabelSpendCount.SetActive(false);
            mSpendSclider.value = 1;
        }
    }

    /// <summary>
    /// Public entry for jumping to a gun by template ID. It does nothing while the view is
    /// inactive, because a coroutine cannot start on an inactive object. If Equipments.Check
    /// rejects the ID, the view hides itself instead.
    /// </summary>
    public void ToEquipmentFormTemID(int GunId)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        if (Singleton<Equipments>.Instance().Check(GunId))
        {
            mCurEquipmentID = GunId;
            StartCoroutine(ShowCanEnter());
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A non-null payload marks a notification, so the delta tweens replay. The skill, marker and
    /// award redraw that follows gets a null payload, which skips a second InitEquipmentData.
    /// </summary>
    void RefreshEquipmentData(object obj)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        InitEquipmentData(Singleton<Equipments>.Instance().Data[mCurEquipmentID], obj != null ? true : false);
        RefreshSkillData(null);
    }

    /// <summary>
    /// 刷新改造
    /// </summary>
    void RefreshAwardData()
    {
        // The award and skill panels redraw only while their tab is shown; switching tabs triggers
        // their redraw.
        if (!mForginAward.gameObject.activeInHierarchy)
        {
            return;
        }

        mForginAward.GetComponent<ForgeAward>().InitForgeAwardView(Singleton<Equipments>.Instance().Data[mCurEquipmentID]);
    }
    /// <summary>
    /// Skill level-up handler. With a payload it redraws the equipment block without tweens, then
    /// the skill panel with its notification flag set. With null it redraws only the markers, the
    /// skill panel and the awards.
    /// </summary>
    void RefreshSkillData(object obj)
    {
        if (!gameObject.activeInHierarchy)
            return;
        RefreshNews(null);
        if (obj != null)
        InitEquipmentData(Singleton<Equipments>.Instance().Data[mCurEquipmentID]);
        InitSkillData(Singleton<Equipments>.Instance().Data[mCurEquipmentID], obj != null ? true : false);
        RefreshAwardData();
    }
    /// <summary>
    /// After a diamond change this updates only the count and slider, and only when the current
    /// cost is paid in diamonds. The highlight animation and button text stay as they were, and the
    /// view's active state is not checked.
    /// </summary>
    void RechargeSucess(object obj)
    {
        if (mLevelUpEquipment.Count > 0 && mLevelUpEquipment[0].ItemTemplateId == SpecialItemId.Diamond)
        {
            mUILabelSpendCount.text = Singleton<GameMgr>.Instance().Self.Diamond + "/" + mLevelUpEquipment[0].Num;
            int mCurRes = Singleton<GameMgr>.Instance().Self.Diamond.TryParseInt() > mLevelUpEquipment[0].Num ? mLevelUpEquipment[0].Num : Singleton<GameMgr>.Instance().Self.Diamond.TryParseInt();
            mSpendSclider.value = (float)mCurRes / (float)mLevelUpEquipment[0].Num;
        }
    }
    /// <summary>
    /// Ignores an inactive view and a null payload, and redraws without replaying the delta tweens.
    /// </summary>
    void OnFreshState(object obj)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        if (obj == null)
        {
            return;
        }
        RefreshEquipmentData(null);
    }

    /// <summary>
    /// Clones one gun prefab per entry into the grid and strips it down for display: UIBarrel is
    /// removed, ForgeGunItem is added for the selection highlight, the collider is turned off, the
    /// scale is set to 0.9, and the PlussGun, RedusGun and rage slider children are hidden. A
    /// repeated template ID would throw on the dictionary Add.
    /// </summary>
    void InstantiateEquipment()
    {
        mEquipmentDic.Clear();
        foreach (var item in mEquipmentList.Values)
        {
            Transform equipmentTrans = ResLoadManager<EN_PREFAB_TYPE, Transform>.Create(item.GunTemplate.gunPath).Clone(mGrid.transform, Vector3.zero);
            // DestroyImmediate removes the component at once, before the setup below runs on the
            // clone.
            DestroyImmediate(equipmentTrans.GetComponent<UIBarrel>());
            equipmentTrans.gameObject.AddComponent<ForgeGunItem>();
            equipmentTrans.transform.name = item.GunTemplate.ID.ToString();

            equipmentTrans.GetComponent<BoxCollider>().enabled = false;
            equipmentTrans.localScale = Vector3.one * 0.9f;
            equipmentTrans.SetActive(true);
            equipmentTrans.FindChild("PlussGun").SetActive(false);
            equipmentTrans.FindChild("RedusGun").SetActive(false);
            if (equipmentTrans.GetComponentInChildren<UIRageSkillSlider>())
            {
                equipmentTrans.GetComponentInChildren<UIRageSkillSlider>().SetActive(false);
            }
            mEquipmentDic.Add(item.GunTemplate.ID, equipmentTrans);
        }
        mGrid.Reposition();
    }

    void InitSkillData(Equipment eq, bool isFormNotif = false)
    {
        if (!mForginItemT.gameObject.activeInHierarchy)
        {
            return;
        }

        mForginItem.InitSkillForgeData(eq, isFormNotif);
    }

    /// <summary>
    /// Switches to the award tab. The active tab gets a white sprite and a yellow label, the
    /// inactive one a grey sprite and a white label, and the award panel is initialized directly
    /// for the current gun.
    /// </summary>
    void mOpenAwardView(object obj)
    {
        mForginItemT.SetActive(false);
        mForginAward.SetActive(true);
        mOpenForgeBtn.GetComponent<UISprite>().color = new Color32(166, 182, 181, 255);
        mOpenForgeBtnLb.color = Color.white;
        mOpenAwardBtn.GetComponent<UISprite>().color = Color.white;
        mOpenAwardBtnLb.color = new Color32(255, 248, 4, 255);
        mForginAward.GetComponent<ForgeAward>().InitForgeAwardView(Singleton<Equipments>.Instance().Data[mCurEquipmentID]);

    }

    /// <summary>
    /// Mirror of mOpenAwardView for the forge tab. A null argument, as from Awake, only swaps
    /// panels and colors without reading the current gun.
    /// </summary>
    void mOpenForgeView(object obj)
    {
        mForginItemT.SetActive(true);
        mForginAward.SetActive(false);
        mOpenForgeBtn.GetComponent<UISprite>().color = Color.white;
        mOpenAwardBtnLb.color = Color.white;
        mOpenAwardBtn.GetComponent<UISprite>().color = new Color32(166, 182, 181, 255);
        mOpenForgeBtnLb.color = new Color32(255, 248, 4, 255);
        if (obj == null)
        {
            return;
        }
        RefreshSkillData(null);
    }

    /// <summary>
    /// Deactivates every existing star, then asks mStarPool for level stars named by index, so
    /// level 3 requests "0", "1" and "2" before the grid is repositioned.
    /// </summary>
    void SetStar(int level)
    {
        mStarGrid.GetChildList().ForEach(p =>
        {
            p.SetActive(false);
        });

        for (int i = 0; i < level; i++)
        {
            mStarPool.Create(i.ToString(), mStarGrid.transform, Vector3.zero);
        }

        mStarGrid.Reposition();
    }
    /// <summary>
    /// Shows at most one action panel. Equipped or AlreadyHava shows the level-up panel, keyed
    /// TEXT_EUQIPGOW_07 at max level and TEXT_EUQIPGOW_15 otherwise. NotHave shows the buy panel,
    /// whose button carries the gun template's approach text. Other states leave both panels
    /// hidden, and the lookup needs mCurEquipmentID to be set.
    /// </summary>
    void SetState(EquipmentState state)
    {
        mRightBottom.SetActive(false);
        mRightBottomOther.SetActive(false);

        for (EquipmentState i = EquipmentState.NotHave; i <= EquipmentState.AlreadyHava; i++)
        {
            if (state == EquipmentState.Equipped || state == EquipmentState.AlreadyHava)
            {
                mRightBottom.SetActive(true);

                if (mEquipmentList[mCurEquipmentID].NextLevelAttitude == null)
                {
                    mUILabelLevelUpName.text = "TEXT_EUQIPGOW_07";
                }
                else
                {
                    mUILabelLevelUpName.text = "TEXT_EUQIPGOW_15";
                }
            }

            else if (state == EquipmentState.NotHave)
            {
                mRightBottomOther.SetActive(true);
                mRightBottomOther.FindChild("Button/Name").GetComponent<UILabel>().text = mEquipmentList[mCurEquipmentID].GunTemplate.approach;
            }
        }

    }
}
