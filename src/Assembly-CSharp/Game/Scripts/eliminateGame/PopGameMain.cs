/*
 * Runs a 7×7 chain-pop puzzle board, from a drag gesture through scoring, falling pops and the end
 * of a level. StartTouch moves the shared `status` from WAITING to TOUCHING. PushIntoCheckStack
 * then grows or backtracks `checkList` while the finger drags over same-coloured neighbours.
 * EndTouch waits 0.3 s before DestoryAllCheckStatck either releases a short chain or spends a step
 * and destroys a chain of three or more. The destruction scores each pop, destroys neighbours it
 * triggers and may turn the last pop into a special one. RefreshMap then computes where each cell
 * refills from (GetCatchPosition), rewires PopMap and spawns new pops (StartDrop), and animates
 * them (StartMove). When the longest move finishes, IMove rebuilds PopMap from the pops' real
 * positions and checks drop items, goals, victory bonus and step exhaustion. ReBuildMap reshuffles
 * whenever HasAnswer finds no playable chain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DragonBones;
using FrameWork;
using PopGame;

namespace PopGame
{
    /// <summary>
    /// Awake expects child objects named Guide1, Guide2 (each with a Finger tween), CgratSpeite,
    /// UISameTop, PopBG with 49 tiles, ParticPool with the two ZIMU effects, GO and PopPool;
    /// mStepPartic, mStepOverPartic and the three armature fields must be assigned before Awake
    /// runs.
    /// </summary>
    public class PopGameMain : MonoBehaviour
    {
        /// <summary>
        /// Gates all input: StartTouch acts only in WAITING, PushIntoCheckStack and EndTouch only
        /// in TOUCHING, DestoryAllCheckStatck is ignored while DESTORYING, StartMove sets MOVING,
        /// and GAMEEND switches StartDrop to the end-of-level creator.
        /// </summary>
        public EN_POP_GAME_STUTAS status;   //当前状态
        /// <summary>
        /// Set to PLAYING by EnterLevel and to GAMEENDSHOW when IMove starts turning leftover steps
        /// into bonus pops.
        /// </summary>
        public EN_POP_GAME_STUTAS singleGameStatus;  //一次游戏中状态
        /// <summary>
        /// Template of the level being played, taken from the template dictionary in EnterLevel and
        /// then merged with the server JSON; supplies Map, Creator, ColorCheckGroup and Goal.
        /// </summary>
        private PopGameDataTemplate data;

        /// <summary>
        /// Static, so it is shared by every instance; Awake fills it from GO children whose names
        /// contain "icon_", keyed by the child name, and overwrites entries on each Awake.
        /// </summary>
        public static Dictionary<String, UnityArmatureComponent> PopDicUAC = new Dictionary<string,UnityArmatureComponent>();
        public UnityArmatureComponent RightUAC, LeftUAC, CrabUAC;

        /// <summary>
        /// Static effect prefabs keyed by effect type, (re)loaded in every Awake through
        /// ResLoadManager.
        /// </summary>
        public static Dictionary<EN_SINGLEPOPPARTICTYPE, Transform> PopParDic = new Dictionary<EN_SINGLEPOPPARTICTYPE, Transform>();

        #region 动画相关
        ParticleLayer mZIMU2, mZIMU3;       //祝贺语动画
        Transform mGuide1, mGuide2;         //引导手指1 引导手指2
        TweenPosition mTP1, mTP2;           //引导手指2动画1 引导手指2动画2
        GameObject mParticPool;             //特效池
        Transform mWinStar;                 //赢的星星

        /// <summary>
        /// Container whose "icon_" children supply the armatures stored in PopDicUAC.
        /// </summary>
        GameObject mGo;
        #endregion

        /// <summary>
        /// Line UI created once in Awake; UpdateLineData feeds it the chain's head position and
        /// DestoryLastArrow removes arrows as chained pops die.
        /// </summary>
        PopGameLine mLines;

        #region 动态创建物件
        GameObject mPopBg;
        UISameTop mSameTop;
        public GameObject mStepPartic;        //步数减1动画
        public GameObject mStepOverPartic;    //步数滚动动画
        /// <summary>
        /// Pool of the flying "step used" effect cloned from mStepPartic; ParticPlayeForOnTime
        /// takes instances from it keyed by the target pop's position string.
        /// </summary>
        Utils.SimplePool<ParticleLayer> StepParticPool;
        /// <summary>
        /// Pool of the burst played where the flying step effect lands; IPlayerPartic takes and
        /// hides its instances.
        /// </summary>
        Utils.SimplePool<ParticleLayer> StepOverParticPool;

        #endregion

        #region 消泡列表
        /// <summary>
        /// Order matters: the last element is the head of the drag path and the one before it is
        /// the backtrack target. Bomb expansion also pushes into this list, and DestoryOneByOne
        /// consumes it from the front.
        /// </summary>
        List<SinglePop> checkList = new List<SinglePop>();  //可消除列表
        /// <summary>
        /// Orthogonal neighbours of the chain that react to it without being part of it; filled and
        /// emptied within one DestoryOneByOne call.
        /// </summary>
        List<SinglePop> triggerList = new List<SinglePop>();//被触发的列表
        #endregion



        #region 二维数组
        /// <summary>
        /// Indexed [x, y]; new pops spawn at y ≥ 7 and fall toward y = 0, so a cell refills from y
        /// + 1. Between StartDrop and IMove a slot may hold a pop whose position differs from its
        /// index until Despawn rebuilds the grid.
        /// </summary>
        SinglePop[,] PopMap = new SinglePop[7, 7];          //记录当前所有泡泡基本信息
        /// <summary>
        /// Scratch grid used only by Despawn to map pops back onto cells by their real positions.
        /// </summary>
        SinglePop[,] CheckPopMap = new SinglePop[7, 7];     //检测比对数组
        /// <summary>
        /// Each column starts at 6 and is lowered to the smallest y whose pop is not IsEverBlock;
        /// for example, a column whose first two cells are permanent blocks holds 2. IMove looks at
        /// that cell for drop-down items.
        /// </summary>
        int[] DropCheckMap = new int[7];                    //记录每一列最高的死亡格子

        /// <summary>
        /// Background tiles filled in Awake from PopBG child x*7+y, so tile [2,3] is child 17.
        /// </summary>
        Transform[,] BgList = new Transform[7, 7];          //背景底纹的二维数组
        #endregion

        #region 道具动画
        UISprite mCratSprite;       //祝贺语
        TweenScale mCrateTs;        //祝贺语动画

        /// <summary>
        /// Segment tables keyed by direction and read by GetLineBetweenSinglePop, which indexes
        /// them by the smaller coordinate of two orthogonal neighbours.
        /// </summary>
        Dictionary<EN_LINE_TYPE, SingleLine[,]> LINEMAP = new Dictionary<EN_LINE_TYPE, SingleLine[,]>()
        {
            {  EN_LINE_TYPE.HORIZONTAL,new SingleLine[6,7] },
            {  EN_LINE_TYPE.VERTICAL,new SingleLine[7,6]  }
        };
        #endregion

        #region 属性
        private int mScore = 0;
        public int CurScore
        {
            // The setter also refreshes the top bar, so mSameTop must already be set (Awake)
            // before any assignment.
            set
            {
                mScore = value;
                mSameTop.SetScore(mScore);

            }
            get
            {
                return mScore;
            }
        }

        private int mLeftStep = 0;
        public int LeftStep
        {
            // Every assignment refreshes the step counter; an assignment of exactly 6 outside
            // GAMEEND also shows the six-left pop-up and warning sound, including at level start
            // when a level's TotalStep is 6 (CreateMap assigns it while status is WAITING).
            set
            {
                mLeftStep = value;
                if (mLeftStep == 6 && status != EN_POP_GAME_STUTAS.GAMEEND && status != EN_POP_GAME_STUTAS.GAMEEND)
                {
                    UIPopsMgr.Instance().CreateNormalPop("TEXT_POP_6LEFT");

                    MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_LEFT5BUTIXING);
                }
                mSameTop.SetStep(mLeftStep);
            }
            get
            {
                return mLeftStep;
            }
        }

        private SinglePop this[Pos p]
        {
            // No bounds check; callers such as CheckToSwap compare the position against 7 before
            // using it.
            get
            {
                return PopMap[p.x, p.y];
            }
        }

        /// <summary>
        /// 检查是否有解
        /// </summary>
        bool HasAnswer
        {
            // True if any non-empty pop is clickable on its own, or if a touchable pop has at
            // least two touchable neighbours of its colour among its eight surrounding cells. Both
            // neighbours touch the centre, so neighbour–centre–neighbour is a legal three-pop
            // chain even when the two neighbours are not adjacent to each other.
            get
            {
                for (int i = 0; i < 7; i++)
                {
                    for (int j = 0; j < 7; j++)
                    {
                        SinglePop temp = PopMap[i, j];
                        if (temp.data.IsNull)
                            continue;

                        if (temp.data.CanClick)
                            return true;

                        if (temp.data.CanTouch)
                        {
                            List<SinglePop> lpop = GetNearestSinglePop(temp);
                            if (lpop.Count > 1)
                            {
                                int count = 0;
                                for (int q = 0; q < lpop.Count; q++)
                                {
                                    if (lpop[q].data.CanTouch && lpop[q].data.ColorType == temp.data.ColorType)
                                        count++;
                                }
                                if (count >= 2)
                                    return true;
                            }
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// 获的随机泡泡
        /// </summary>
        SinglePop GetRandomPop
        {
            get
            {
                // Picks uniformly among non-empty touchable pops; used by IMove to choose bonus
                // pops.
                List<SinglePop> lpops = FindSuchSinglePop(p => { return !p.data.IsNull && p.data.CanTouch; });
                return lpops[UnityEngine.Random.Range(0, lpops.Count)];
            }
        }
        #endregion


        void Awake()
        {
            #region 存储一些非常用的特效
            // Each finger tween hides its own guide when it finishes, so the guide shows once per
            // Replay.
            mGuide1 = transform.FindChild("Guide1").transform;
            mGuide2 = transform.FindChild("Guide2").transform;
            mTP1 = transform.FindChild("Guide1/Finger").GetComponent<TweenPosition>();
            mTP1.SetOnFinished(delegate()
            {
                mGuide1.SetActive(false);
            });
            mTP2 = transform.FindChild("Guide2/Finger").GetComponent<TweenPosition>();
            mTP2.SetOnFinished(delegate()
            {
                mGuide2.SetActive(false);
            });
            mCratSprite = transform.FindChild("CgratSpeite").GetComponent<UISprite>();
            mCrateTs = transform.FindChild("CgratSpeite").GetComponent<TweenScale>();
            // The congratulation tween likewise hides itself when finished; ShowCratulations
            // re-activates it before each replay.
            mCrateTs.SetOnFinished(delegate()
            {
                mCrateTs.SetActive(false);
            });

            mSameTop = transform.FindChild("UISameTop").GetComponent<UISameTop>(); //添加头部组件
            // The line UI is a separate UI object created through UIMgr, not a child of this
            // board.
            mLines = UIMgr.Instance().CreateUI(EN_UI_TYPE.POPGAMELINE).GetComponent<PopGameLine>();

            mPopBg = transform.FindChild("PopBG").gameObject;
            mParticPool = transform.FindChild("ParticPool").gameObject;
            #endregion
            mGo = transform.FindChild("GO").gameObject;

            mZIMU2 = transform.FindChild("ParticPool/VFX_JJBY_ZIMU2").GetComponent<ParticleLayer>();
            mZIMU3 = transform.FindChild("ParticPool/VFX_JJBY_ZIMU3").GetComponent<ParticleLayer>();
            // Both pools clone inspector-assigned prefabs, which is why those public fields must
            // be set before Awake.
            StepParticPool = new Utils.SimplePool<ParticleLayer>(mStepPartic.transform);
            StepOverParticPool = new Utils.SimplePool<ParticleLayer>(mStepOverPartic.transform);

            for (int i = 0; i < 7; i++)
            {
                for (int j = 0; j < 7; j++)
                {
                    // PopBG children are read in groups of seven per x, so the hierarchy order of
                    // the tiles decides which tile sits under which cell.
                    BgList[i, j] = mPopBg.transform.GetChild(i*7+j);
                }
            }

            PopParDic[EN_SINGLEPOPPARTICTYPE.MISS]      = ResLoadManager<EN_PREFAB_TYPE, Transform>.Create(EN_PREFAB_TYPE.VFX_JJBY_MISS);
            PopParDic[EN_SINGLEPOPPARTICTYPE.HAIZAO]    = ResLoadManager<EN_PREFAB_TYPE, Transform>.Create(EN_PREFAB_TYPE.VFX_JJBY_HAIZAO);
            PopParDic[EN_SINGLEPOPPARTICTYPE.LINE_4]    = ResLoadManager<EN_PREFAB_TYPE, Transform>.Create(EN_PREFAB_TYPE.VFX_JJBY_LINE_4);
            PopParDic[EN_SINGLEPOPPARTICTYPE.BAOZHA_4]  = ResLoadManager<EN_PREFAB_TYPE, Transform>.Create(EN_PREFAB_TYPE.VFX_JJBY_BAOZHA_4);
            PopParDic[EN_SINGLEPOPPARTICTYPE.BAOZHA_3]  = ResLoadManager<EN_PREFAB_TYPE, Transform>.Create(EN_PREFAB_TYPE.VFX_JJBY_BAOZHA_3);
            PopParDic[EN_SINGLEPOPPARTICTYPE.LINE_3]    = ResLoadManager<EN_PREFAB_TYPE, Transform>.Create(EN_PREFAB_TYPE.VFX_JJBY_LINE_3);
            PopParDic[EN_SINGLEPOPPARTICTYPE.AREABOOM]  = ResLoadManager<EN_PREFAB_TYPE, Transform>.Create(EN_PREFAB_TYPE.VFX_AREABOOM);
            mWinStar = ResLoadManager<EN_PREFAB_TYPE, Transform>.Create(EN_PREFAB_TYPE.VFX_STAR_03);

            // Completion listeners drive the intro sequence (tree_open then info, UI_left_into
            // then buttons) and send the crab back to idle after one-shot animations.
            RightUAC.AddEventListener(EventObject.COMPLETE, ShowRightInfo);
            LeftUAC.AddEventListener(EventObject.COMPLETE, ShowLeftInfo);
            CrabUAC.AddEventListener(EventObject.COMPLETE, CeleBrate);
            // On logout every object spawned from the PopPool pool is returned, so no board pops
            // survive into the next session.
            GameMgr.Instance().AddIntoLogoutDelegate(delegate ()
            {
                PoolManager.Pools["PopPool"].DespawnAll();
            });

            // Only children whose names contain "icon_" are registered; other GO children are
            // ignored.
            for (int i = 0; i < mGo.transform.childCount; i++)
            {
                if(mGo.transform.GetChild(i).name.Contains("icon_"))
                PopDicUAC[mGo.transform.GetChild(i).name] = mGo.transform.GetChild(i).GetComponent<UnityArmatureComponent>();
            }
        }

        #region Enter和Reset处理
        /// <summary>
        /// Entry point for a level. Pools are cleared and stray pops hidden before the new map is
        /// built, and status is WAITING before CreateMap so the LeftStep setter and HasAnswer run
        /// in the normal state. CreateMap reads PopGameMgr's CurSelectLevel rather than the level
        /// argument, so the two must agree.
        /// </summary>
        public void EnterLevel(int level, SimpleJson.JsonObject js)
        {
            MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_READY_GO);
            PopGameMgr.Instance().IsChangingColor = false;
            PoolManager.Pools["PopPool"].DespawnAll();
            ResetDespawn();
            data = TemplateMgr<PopGameDataTemplateMgr, PopGameDataTemplate>.Dic[level];

            //PopGameGoal 一次性拷贝了引用值，数据全部更新到data.Goal中
            PopGameMgr.Instance().PopGameGoal = data.Goal.SinglePopGoal;

            // Merges the server data into the template object itself, so the change persists in
            // the shared template dictionary.
            data.AddInfoToTemplate(js);
            CurScore = 0;
            // Restarts the creator sequence so each attempt at a level spawns pops in the same
            // order from the beginning.
            CreatorIndex = 0;
            showEndCele = false;
            status = EN_POP_GAME_STUTAS.WAITING;
            singleGameStatus = EN_POP_GAME_STUTAS.PLAYING;
            // Clears any drag line left over from the previous level.
            mLines.LineEnd();
            mSameTop.InitUISamePop(data);
            RightUAC.animation.Play("tree_open", 1);
            LeftUAC.animation.Play("UI_left_into", 1);
            // -1 loops the idle animation; the other two play once and their completion is handled
            // by ShowRightInfo and ShowLeftInfo.
            CrabUAC.animation.Play("Crab_Idle", -1);

            CreateMap();
            ResetRound();
        }

        void ResetDespawn()
        {
            // Includes inactive pops; pooled ones go back to the pool and any not spawned by it
            // are just deactivated.
            foreach (var v in transform.FindChild("PopPool").GetComponentsInChildren<SinglePop>(true))
            {
                if (PoolManager.Pools["PopPool"].IsSpawned(v.transform))
                {
                    PoolManager.Pools["PopPool"].Despawn(v.transform);
                }
                else
                {
                    v.gameObject.SetActive(false);
                }
            }
        }


        void ShowRightInfo(string type, EventObject eventObject)
        {
            // Reacts only to the end of tree_open, then shows the top info and plays tree_idle
            // once.
            if (eventObject.animationState.name == "tree_open")
            {
                mSameTop.ShowInfo(true);
                RightUAC.animation.Play("tree_idle", 1);
            }
        }
        void ShowLeftInfo(string type, EventObject eventObject)
        {
            // After the left panel slides in the buttons are shown; both UI_left_into and UI_Back
            // finish by playing UI_leftIdle on RightUAC.
            if (eventObject.animationState.name == "UI_left_into")
            {
                mSameTop.ShowButtons();
                RightUAC.animation.Play("UI_leftIdle", 1);
            }
            else if (eventObject.animationState.name == "UI_Back")
            {
                RightUAC.animation.Play("UI_leftIdle", 1);
            }
        }

        void CeleBrate(string type, EventObject eventObject)
        {
            // Every listed one-shot crab animation returns to the looping idle when it completes.
            if (eventObject.animationState.name == "Crab_Walk")
            {
                Debuger.Log("Crab_Walk");
                CrabUAC.animation.Play("Crab_Idle", -1);
            }
            else if (eventObject.animationState.name == "Crab_Idle")
            {
                CrabUAC.animation.Play("Crab_Idle", -1);
            }
            else if (eventObject.animationState.name == "Crab_Win")
            {
                CrabUAC.animation.Play("Crab_Idle", -1);
            }
            else if (eventObject.animationState.name == "Crab_Lose")
            {
                CrabUAC.animation.Play("Crab_Idle", -1);
            }
        }
        #endregion

        #region 消除处理
        /// <summary>
        /// Adds a pop to the chain once and scores it by combo position. Empty or duplicate pops
        /// are ignored, which also stops bomb recursion through GetBombSinglePop from looping
        /// forever.
        /// </summary>
        void PopPush(SinglePop sp, bool playMusic = false)
        {
            if (sp == null) return;

            if (sp.data.IsNull) return;

            if (checkList.Contains(sp)) return;

            if (!checkList.Contains(sp))
            {
                checkList.TryAdd(sp, null);
                // Combo counter, so the score table entry depends on how many pops were pushed
                // before this one; indices above 49 use entry 49 (a 60th pop reads entry 49).
                ScoreAddIndex++;
                // Bombs score only their BaseScore; other pops add the table score for the current
                // combo index.
                sp.score = sp.data.BombRange > 0 ? sp.data.BaseScore : TemplateMgr<PopGameDestoryTemplateMgr, PopGameDestoryTemplate>.Dic[Mathf.Min(49, ScoreAddIndex)].Score + sp.data.BaseScore;

                //如果有炸彈功能则执行Boom
                if (sp.data.BombRange > 0)
                {
                    // A bomb expands the chain at once: every pop in its blast goes through
                    // PopPush, so bombs caught in the blast set off their own blasts recursively.
                    GetBombSinglePop(sp, sp.data.BombRange, (EN_POPDESTORY_TYPE)sp.data.BombType);
                }
            }

            //每次消除后再播放对应的符合连击数的音效
            if (playMusic)
            {
                // The sound follows the combo index after this push, so longer chains step through
                // the table's sounds.
                MusicMngr.Instance().PlayUISound(TemplateMgr<PopGameDestoryTemplateMgr, PopGameDestoryTemplate>.Dic[Mathf.Min(49, ScoreAddIndex)].TouchMusic);
            }


        }
        /// <summary>
        /// Must run before the pop is removed from checkList; otherwise the Contains check fails
        /// and the combo index stays too high.
        /// </summary>
        void PopPeek(SinglePop sp)
        {
            if (checkList.Contains(sp))
            {
                ScoreAddIndex--;
            }
        }
        #endregion

        #region 地图创建与引导
        void CreateMap()
        {
            //第一次
            if (PopGameMgr.Instance().CurSelectLevel == 1)
            {
                mGuide1.SetActive(true);
                mTP1.Replay();
            }

            // A fresh array, so no pop from the previous level stays referenced.
            PopMap = new SinglePop[7, 7];
            Utils.ForEach(7, i =>
            {
                DropCheckMap[i] = 6;
            });
            // Step count comes from the template of CurSelectLevel, not from `data`.
            LeftStep = TemplateMgr<PopGameDataTemplateMgr, PopGameDataTemplate>.Dic[PopGameMgr.Instance().CurSelectLevel].Goal.TotalStep;
            data.Map.ForEach((index, i, j) =>
            {
                //这里创建传入的是数据的引用，当判定成功后会改变数据，但是Top是改变完成了数据才开始显示的初始化，应该不会影响
                PopMap[i, j] = SinglePop.Create.SetSinglePop(data.Map[i, j].CreateSinglePop(data.ColorCheckGroup), new Pos(i, j), true);
                // Tracks the lowest cell per column that is not a permanent block (see
                // DropCheckMap).
                if (!PopMap[i, j].data.IsEverBlock)
                {
                    DropCheckMap[i] = Math.Min(DropCheckMap[i], j);
                }
            });

            // A freshly generated board with no playable chain is reshuffled immediately.
            if (!HasAnswer)
            {
                ReBuildMap();
            }
        }

        /// <summary>
        /// Lets outside callers show or hide the background tile under a grid cell.
        /// </summary>
        public void SetSinglePoolBgActive(Pos pos,bool isActive = true)
        {
            BgList[pos.x, pos.y].SetActive(isActive);
        }

        internal bool PushIntoCheckStack(SinglePop singlePop)
        {
            // Only while the finger is down; otherwise the pop is ignored and false returned.
            if (status == EN_POP_GAME_STUTAS.TOUCHING)
            {
                // Cancels a pending release: if the finger re-enters a pop within the 0.3 s of
                // IEndTouch, the gesture continues instead of resolving.
                StopCoroutine("IEndTouch");
                Debuger.Log("PopGameononDragOver" + singlePop);
                //按照先检查列表里有没有，没有的情况下检查是否相近在push，这里考虑到可能断线，所以不采取取上层一次消除泡泡的判断条件
                if (checkList.Contains(singlePop))
                {
                    // Touching an already chained pop backtracks only when it is the one just
                    // before the head; any other chained pop is ignored.
                    if (checkList.Count - 2 >= 0)   //是否在合理基础上
                    {
                        SinglePop besideSinglePop = checkList[checkList.Count - 2];         //获得隔壁的那一个泡泡
                        if (singlePop == besideSinglePop)                                   //先碰到隔壁泡泡
                        {
                            // Retracts the drawn line from the current head before that head is
                            // removed.
                            UpdateLineData(checkList[checkList.Count - 1].transform.localPosition, checkList.Count - 1, true);
                            PopPeek(singlePop);
                            checkList[checkList.Count - 1].ShowUnSelectedEffect();
                            checkList.RemoveAt(checkList.Count - 1);                        //移除最上面的那个泡泡
                        }
                    }
                }
                //检查列表为空，什么时候都行；不为空，还需要判定颜色相同且相近
                else if (checkList.Count <= 0 || singlePop.data.ColorType == checkList[checkList.Count - 1].data.ColorType && IsNear(singlePop, checkList[checkList.Count - 1], 1))
                {
                    singlePop.ShowSelectedEffect();
                    // Passing true plays the combo sound for this new length.
                    PopPush(singlePop, true);
                    UpdateLineData(checkList[checkList.Count - 1].transform.localPosition, checkList.Count, false);
                    CrabUAC.animation.Play("Crab_Walk", 1);
                    // True only when the pop was added to the chain.
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 爆炸范围
        /// </summary>
        /// <param name="pop"></param>
        /// <param name="list"></param>
        internal void GetBombSinglePop(SinglePop pop, int range, EN_POPDESTORY_TYPE type, List<SinglePop> lastBombList = null)
        {
            // The bomb itself is pushed first, then any earlier bomb list, so their pops are
            // already in checkList before the blast shape is evaluated.
            PopPush(pop);
            if (lastBombList != null)
            {
                lastBombList.ForEach(p =>
                {
                    PopPush(p);
                });
            }
            // Blast shapes, all limited to pops with CanTriggerByBoob: AREA is a square (range 1
            // gives 3×3); SAMECOLOR is the same square restricted to the bomb's colour and skipped
            // when that colour is 0 or less; Distance is a diamond by |dx|+|dy| ≤ range (range 2
            // gives 13 cells).
            switch (type)
            {
                case EN_POPDESTORY_TYPE.AREA:
                    FindSuchSinglePop(pop, (self, p) => IsNear(self, p, range) && p.data.CanTriggerByBoob)
                        .ForEach(sp =>
                        {
                            PopPush(sp);

                        });
                    break;

                case EN_POPDESTORY_TYPE.SAMECOLOR:
                    FindSuchSinglePop(pop, (self, p) => self.data.ColorType > 0 && self.data.ColorType == p.data.ColorType && IsNear(self, p, range) && p.data.CanTriggerByBoob)
                        .ForEach(sp =>
                        {
                            PopPush(sp);
                        });
                    break;

                case EN_POPDESTORY_TYPE.Distance:
                    FindSuchSinglePop(pop, (self, p) => Mathf.Abs(p.position.x - self.position.x) + Mathf.Abs(p.position.y - self.position.y) <= range && p.data.CanTriggerByBoob)
                        .ForEach(sp =>
                        {
                            PopPush(sp);
                        });
                    break;

                // Odd range r uses a diamond of radius (r+1)/2 (r = 3 gives |dx|+|dy| ≤ 2); even r
                // uses a square of radius r/2 (r = 4 gives 5×5).
                case EN_POPDESTORY_TYPE.SpecialDistance:
                    FindSuchSinglePop(pop, (self, p) => 
                    {
                        if (range % 2 == 1)
                        {
                            return Mathf.Abs(p.position.x - self.position.x) + Mathf.Abs(p.position.y - self.position.y) <= (range + 1) / 2 && p.data.CanTriggerByBoob;
                        }
                        else
                        {
                            return IsNear(self,p,range / 2) && p.data.CanTriggerByBoob;
                        }
                    })
                        .ForEach(sp =>
                        {
                            PopPush(sp);
                        });
                    break;

                default:
                    // Remaining types pick cells that lie on the IsLine directions for the type
                    // and within the square range.
                    FindSuchSinglePop(pop, (self, p) => IsLine(self, p, type) && IsNear(self, p, range) && p.data.CanTriggerByBoob)
                        .ForEach(sp =>
                        {
                            PopPush(sp);
                        });
                    break;
            }
            // The bomb is scored here, which is why DestoryOneByOne skips scoring pops whose
            // BombRange is above 0.
            CalculateScoreAndGoals(pop);

            pop.PopDie((EN_POPDESTORY_TYPE)pop.data.BombType);
        }

        /// <summary>
        /// 附近判定
        /// </summary>
        /// <param name="sp1"></param>
        /// <param name="sp2"></param>
        /// <returns></returns>
        bool IsNear(SinglePop sp1, SinglePop sp2, int distance = 1)
        {
            // Chebyshev distance: (0,0) and (1,1) are within 1, so diagonals count as adjacent.
            if (Mathf.Abs(sp1.position.x - sp2.position.x) > distance)
                return false;
            if (Mathf.Abs(sp1.position.y - sp2.position.y) > distance)
                return false;

            return true;
        }


        bool IsLine(SinglePop sp1, SinglePop sp2, EN_POPDESTORY_TYPE type)
        {
            // HandV: same row or column; VER: same x; HOR: same y; SandB: either diagonal; SLA: dx
            // equal to -dy, so (2,2) and (3,1) match; BSL: dx equal to dy; HandVandSadnV: all
            // eight directions; any other type matches every cell.
            switch (type)
            {
                case EN_POPDESTORY_TYPE.HandV: //横竖
                    return sp1.position.x == sp2.position.x || sp1.position.y == sp2.position.y;

                case EN_POPDESTORY_TYPE.VER:    //竖
                    return sp1.position.x == sp2.position.x;

                case EN_POPDESTORY_TYPE.HOR:    //横
                    return sp1.position.y == sp2.position.y;

                case EN_POPDESTORY_TYPE.SandB:  //斜
                    return Mathf.Abs(sp1.position.x - sp2.position.x) == Mathf.Abs(sp1.position.y - sp2.position.y);

                case EN_POPDESTORY_TYPE.SLA:    
                    return (sp1.position.x - sp2.position.x) == -(sp1.position.y - sp2.position.y);

                case EN_POPDESTORY_TYPE.BSL:
                    return (sp1.position.x - sp2.position.x) == (sp1.position.y - sp2.position.y);

                case EN_POPDESTORY_TYPE.HandVandSadnV:
                    return Mathf.Abs(sp1.position.x - sp2.position.x) == Mathf.Abs(sp1.position.y - sp2.position.y) || sp1.position.x == sp2.position.x || sp1.position.y == sp2.position.y;

                default:
                    return true;
            }
        }

        /// <summary>
        /// 确定消除，直接消除结果记录到列表中，跟随移动函数处理
        /// (可消除整个时点，避免死锁时点)
        /// </summary>
        internal void DestoryAllCheckStatck(bool isBoom = false)
        {
            // Ignored while a destruction is running. A bomb-driven call destroys at once without
            // spending a step; a drag needs at least three pops, so a chain of three costs one
            // step (10 left becomes 9) and one or two pops are released.
            if (status != EN_POP_GAME_STUTAS.DESTORYING)
            {
                if (isBoom)
                {
                    StartCoroutine(DestoryOneByOne(isBoom));
                }
                else
                {
                    if (checkList.Count <= 2)
                    {
                        Debuger.Log("Count Too Less，Unable to Clear");
                        StartCoroutine(UnSelectedOneByOne());
                    }
                    else
                    {
                        LeftStep--;
                        Debuger.Log("CheckVic,StartDestoryOneByOne");
                        StartCoroutine(DestoryOneByOne());
                    }
                }
            }
        }
        #endregion

        #region 逐个消除/死亡特效处理

        IEnumerator UnSelectedOneByOne()
        {
            // DESTORYING blocks new touches and a second resolution while pops are released one at
            // a time.
            status = EN_POP_GAME_STUTAS.DESTORYING;
            while (checkList.Count > 0)
            {
                // Releases from the head backwards, 0.05 s apart, calling PopPeek before each
                // removal so the combo index unwinds.
                checkList[checkList.Count - 1].ShowUnSelectedEffect();
                PopPeek(checkList[checkList.Count - 1]);
                checkList.RemoveAt(checkList.Count - 1);
                yield return new WaitForSeconds(0.05f);
            }
            checkList.Clear();
            // The list is empty here, so this ends the drawn line.
            UpdateLineData(Vector3.zero, checkList.Count);
            status = EN_POP_GAME_STUTAS.WAITING;
            // Starts a new round so the 5 s hint timer restarts.
            ResetRound();
        }

       //当前的死亡特效逐个死亡，消除逻辑与移动逻辑已经被分割开了，死亡冒到地下去，
        //注意，死亡特效在DestoryOneByOne中已经被触发了方法
        IEnumerator DestoryOneByOne(bool isBoom = false)
        {
            // totalNum is taken before pops are removed because it selects the special-pop table
            // entry and the congratulation.
            status = EN_POP_GAME_STUTAS.DESTORYING;
            int totalNum = checkList.Count;

            if (!isBoom)
            {
                // For a dragged chain, orthogonal neighbours that can be triggered and are not
                // part of the chain are gathered into triggerList, scored at their base score.
                checkList.ForEach(sp =>
                {
                    GetNearestSinglePop(sp, true).ForEach(p =>
                    {
                        if (p.data.CanTrigger)
                        {
                            if (!checkList.Contains(p))
                            {
                                //如果是不属于CheckList中，则判断List是否已经包含了，没包含则操作，包含则将新数据替换到列表中并执行
                                triggerList.TryAdd(p, () =>
                                {
                                    p.score = p.data.BaseScore;
                                });
                            }
                            else if (triggerList.Contains(p))
                            {
                                // A pop that is itself in the chain is taken out of triggerList so
                                // it is not destroyed twice.
                                triggerList.Remove(p);
                            }
                        }
                    });
                });
            }
                        

            // Only dragged chains of 1 to 49 pops look up whether their length earns a special
            // pop; bomb chains never do.
            bool hasNewCreate = !isBoom && totalNum > 0 && totalNum <= 49 ? TemplateMgr<PopGameDestoryTemplateMgr, PopGameDestoryTemplate>.Dic[totalNum].HasBomb : false;

            while (checkList.Count > 0)
            {
                // Bombs were already scored by GetBombSinglePop.
                if (checkList[0].data.BombRange <= 0)
                {
                    CalculateScoreAndGoals(checkList[0]);
                }

                // The final pop of a qualifying chain is converted rather than destroyed, so the
                // special pop appears where the drag ended.
                if (checkList.Count == 1 && hasNewCreate)
                {
                    CrabUAC.animation.Play("Crab_Win", 1);
                    //这里由于发射点已经确定，所以会给与一定延迟
                    checkList[0].SpecialChange(totalNum);
                }
                else
                {
                    // Each destroyed pop removes one arrow from the drawn path.
                    DestoryLastArrow();
                    checkList[0].Destory();
                }
                checkList.RemoveAt(0);

                if (!isBoom)
                {
                    //isBoom 炸弹效果，不需要延迟，其他效果爆炸延迟最大为0.13秒，死亡效果表现为 起始 -> 停顿 -> ...-> 结束，这是一个大时间
                    yield return new WaitForSeconds(Mathf.Min(0.13f, checkList.Count * 0.03f + 0.05f));
                }
            }

            //发射物发射结束后才开始触发  ，
            if (!isBoom)
            {
                // The congratulation is chosen by the full chain length.
                ShowCratulations(totalNum);
            }


            // Triggered pops die together without delay and never create special pops.
            if (triggerList.Count > 0)
            {
                //这里是触发的死亡，与之前生成物不一样的是，这是由处于CheckList的死亡派生而来的死亡，这里就不做爆新产物判定了
                Utils.ForEach(triggerList.Count, i =>
                {
                    CalculateScoreAndGoals(triggerList[i]);
                    triggerList[i].Destory();
                });
                triggerList.Clear();
            }

            //触发死亡，在没下落之前处理了Return后重置状态

            //这里是CheckList的死亡
            
            checkList.Clear();
            // With the chain cleared this ends the line; RefreshMap then starts the fall.
            UpdateLineData(Vector3.zero, checkList.Count);
            RefreshMap();
        }
        #endregion

        #region 祝贺处理
        /// <summary>
        /// Looks up the congratulation for this chain length; an empty entry shows nothing.
        /// </summary>
        void ShowCratulations(int totalNum)
        {
            string words = TemplateMgr<PopGameDestoryTemplateMgr, PopGameDestoryTemplate>.Dic[totalNum].CongratWords;
            if (!string.IsNullOrEmpty(words))
            {
                mCrateTs.SetActive(true);
                MusicMngr.Instance().PlayUISound(TemplateMgr<PopGameDestoryTemplateMgr, PopGameDestoryTemplate>.Dic[totalNum].CongrateMusic);
                mCratSprite.spriteName = words;
                mCratSprite.MakePixelPerfect();
                mCrateTs.Replay();
                // Sprite names containing "_tbl" add the mZIMU3 effect and those containing "_yqt"
                // add mZIMU2.
                if (words.Contains("_tbl"))
                {
                    mZIMU3.Replay();
                }
                else if (words.Contains("_yqt"))
                {
                    mZIMU2.Replay();
                }
            }
        }
        #endregion

        //获得得分与目标
        void CalculateScoreAndGoals(SinglePop sp)
        {
            // Empty cells give no score or goal progress.
            if (sp == null || sp.data.IsNull)
            {
                return;
            }

            // Crit chance is VIP / 100: VIP 20 beats Random.value about 20 % of the time.
            bool isCrit = GameMgr.Instance().Self.VIP / 100.00f > UnityEngine.Random.value;
            // A crit multiplies by 1.5 and truncates: 15 becomes 22.
            int critScore = (int)(sp.score * (isCrit ? 1.5f : 1.0f));

            PopScore.Create.SetPopScore(critScore, sp.position, isCrit);
            CurScore += critScore;
            // Goal progress is keyed by the pop's id, so destroying a pop counts toward goals that
            // track that id.
            mSameTop.SetGoal(sp.id,CurScore);
        }

        int ScoreAddIndex = 0;      //连击计数
        /// <summary>
        /// Position in the creator sequence; advanced once per spawned pop and reset per level in
        /// EnterLevel.
        /// </summary>
        int CreatorIndex = 0;       //生成器序号
        int moveDelayTime = 0;
        #region 新一轮开始
        /// <summary>
        /// Clears the combo index and restarts the hint timer. The coroutine is started by name so
        /// the string-based StopCoroutine can cancel it.
        /// </summary>
        void ResetRound()
        {
            ScoreAddIndex = 0;
            moveDelayTime = 0;
            StopCoroutine("IShowTips");
            StartCoroutine("IShowTips");
        }

        IEnumerator IShowTips()
        {
            // A hint appears only after 5 s of no new round.
            yield return new WaitForSeconds(5);

            // Hints run only while idle, with steps left and goals still open.
            if (status == EN_POP_GAME_STUTAS.WAITING)       //静止状态下才播放提示
            {
                if (LeftStep > 0 && mSameTop.HasGoals)      //还有步数且目标未完成
                {
                    for (int i = 0; i < 7; i++)
                    {
                        for (int j = 0; j < 7; j++)
                        {
                            SinglePop sp = PopMap[i, j];

                            if (!sp.data.CanTouch)
                                continue;


                            List<SinglePop> lpop = GetNearestSinglePop(sp);
                            if (lpop.Count <= 1)
                                continue;

                            // Collects the first two touchable same-coloured neighbours, then adds
                            // the centre pop to form a three-pop hint.
                            List<SinglePop> tipList = new List<SinglePop>();
                            for (int q = 0; q < lpop.Count; q++)
                            {
                                if (lpop[q].data.CanTouch && lpop[q].data.ColorType == sp.data.ColorType)
                                    tipList.Add(lpop[q]);

                                if (tipList.Count >= 2)
                                {
                                    //至少2个
                                    tipList.Add(sp);

                                    // Blinks 2 s on and 5 s off for as long as the board stays
                                    // idle, then resets the pops to idle and stops.
                                    while (status == EN_POP_GAME_STUTAS.WAITING)
                                    {
                                        tipList.ForEach(p =>
                                        {
                                            p.ShowTips();
                                        });
                                        yield return new WaitForSeconds(2);
                                        tipList.ForEach(p =>
                                        {
                                            p.ShowIdle();
                                        });
                                        yield return new WaitForSeconds(5);
                                    }
                                    tipList.ForEach(p =>
                                    {
                                        p.ShowIdle();
                                    });
                                    yield break;
                                }
                            }

                        }
                    }
                }
            }
        }

        List<SinglePop> GetNearestSinglePop(SinglePop singleTop,bool justHandV = false,bool containSelf = false)
        {
            List<SinglePop> list = new List<SinglePop>();
            // Coordinates are clamped to 0..6, so at an edge a lookup can land on the pop itself
            // or repeat a neighbour; this is why the pop itself is removed at the end unless
            // containSelf is true.
            int x = singleTop.position.x;
            int y = singleTop.position.y;

            int x_min = Mathf.Max(0, x - 1);
            int x_max = Mathf.Min(6, x + 1);
            int y_min = Mathf.Max(0, y - 1);
            int y_max = Mathf.Min(6, y + 1);

            list.TryAdd(PopMap[x, y_max], null);
            list.TryAdd(PopMap[x, y_min], null);
            list.TryAdd(PopMap[x_max, y], null);
            list.TryAdd(PopMap[x_min, y], null);

            // justHandV keeps only the four orthogonal neighbours; DestoryOneByOne uses this for
            // triggered neighbours.
            if (!justHandV)
            {
                list.TryAdd(PopMap[x_max, y_max], null);
                list.TryAdd(PopMap[x_max, y_min], null);
                list.TryAdd(PopMap[x_min, y_max], null);
                list.TryAdd(PopMap[x_min, y_min], null);
            }

            if (containSelf)
                list.TryAdd(singleTop, null);
            else
            {
                if (list.Contains(singleTop))
                    list.Remove(singleTop);
            }

            return list;
        }

        /// <summary>
        /// Filters either the given list or the whole grid; the reference pop is passed as the
        /// predicate's first argument, so the pop itself is tested too.
        /// </summary>
        List<SinglePop> FindSuchSinglePop(SinglePop singleTop, CheckInTwoPop checkInfo, List<SinglePop> listPop = null)
        {
            List<SinglePop> ret = new List<SinglePop>();
            if (listPop != null)
            {
                listPop.ForEach(pop =>
                {
                    if (checkInfo(singleTop, pop))
                    {
                        ret.Add(pop);
                    }
                });
            }
            else
            {
                PopMap.ForEach((pop, i, j) =>
                {
                    if (checkInfo(singleTop, pop))
                    {
                        ret.Add(pop);
                    }
                });
            }
            return ret;
        }

        /// <summary>
        /// Single-pop form of the same filter, used for grid-wide searches such as bombs or
        /// touchable pops.
        /// </summary>
        List<SinglePop> FindSuchSinglePop(CheckInSinglePop checkInfo, List<SinglePop> listPop = null)
        {
            List<SinglePop> ret = new List<SinglePop>();
            if (listPop != null)
            {
                listPop.ForEach(pop =>
                {
                    if (checkInfo(pop))
                    {
                        ret.Add(pop);
                    }
                });
            }
            else
            {
                PopMap.ForEach((pop, i, j) =>
                {
                    if (checkInfo(pop))
                    {
                        ret.Add(pop);
                    }
                });
            }
            return ret;
        }
        #endregion
        #region 下落处理

        /// <summary>
        /// 回收泡泡，按实际位置重建地图
        /// </summary>
        void Despawn()
        {
            // Rebuilds the grid from where pops really ended up after moving. Inactive pooled pops
            // go back to the pool, and active pops are placed by converting their local position
            // into a cell.
            CheckPopMap = new SinglePop[7, 7];
            foreach (var v in transform.FindChild("PopPool").GetComponentsInChildren<SinglePop>(true))
            {
                if (!v.gameObject.activeInHierarchy)
                {
                    if (PoolManager.Pools["PopPool"].IsSpawned(v.transform))
                    {
                        PoolManager.Pools["PopPool"].Despawn(v.transform);
                    }
                }
                if (v.gameObject.activeInHierarchy)
                {
                    Pos tempPos = SinglePop.RealPositon2Position(v.transform.localPosition);
                    v.position = tempPos;
                    // Only positions passing the comparison with 7 go into the grid; others are
                    // despawned and logged as an error.
                    if (tempPos < 7)
                    {
                        if (CheckPopMap[tempPos.x, tempPos.y] == null)
                        {
                            CheckPopMap[tempPos.x, tempPos.y] = v;
                        }
                        else if (CheckPopMap[tempPos.x, tempPos.y].data.IsNull && !v.data.IsNull)
                        {
                            PoolManager.Pools["PopPool"].Despawn(CheckPopMap[tempPos.x, tempPos.y].transform);

                            CheckPopMap[tempPos.x, tempPos.y] = v;
                        }
                        else if (!CheckPopMap[tempPos.x, tempPos.y].data.IsNull && v.data.IsNull)
                        {
                            PoolManager.Pools["PopPool"].Despawn(v.transform);
                        }
                    }
                    else
                    {
                        PoolManager.Pools["PopPool"].Despawn(v.transform);
                        Debuger.LogError("@ERROR Despawn Fail" + v.ToString());
                    }
                }
            }
            PopMap.ForEach((p, i, j) =>
            {
                // A cell no pop landed on gets a new pop created from id 100001.
                PopMap[i, j] = CheckPopMap[i, j] != null ? CheckPopMap[i, j] : SinglePop.Create.SetSinglePop(100001, new Pos(i, j), false);
            });
        }

        void StartMove(float time = 0.08f)
        {
            // MOVING blocks touches until IMove finishes.
            status = EN_POP_GAME_STUTAS.MOVING;
            Pos maxPos = new Pos(14, 14);
            int count = 0;
            // Finds the pop with the longest drop path; ties keep the first found. If no pop
            // moves, maxPos stays (14,14), which matches no cell.
            PopMap.ForEach((p, i, j) =>
            {
                if (p.dropPositon.Count > count)
                {
                    maxPos = p.position;
                    count = p.dropPositon.Count;
                }

            });

            bool hasMove = false;
            PopMap.ForEach((p, i, j) =>
            {
                if (maxPos.x == p.position.x && maxPos.y == p.position.y)
                {
                    hasMove = true;
                    // Only the longest mover's completion restarts IMove, since every other pop
                    // finishes earlier.
                    p.Move(time, delegate ()
                    {
                        StopCoroutine("IMove");
                        StartCoroutine("IMove");
                    });
                }
                else
                {
                    p.Move(time);
                }
            });

            // With nothing moving, IMove still runs so the board is re-checked.
            if (!hasMove)
            {
                StopCoroutine("IMove");
                StartCoroutine("IMove");
            }
        }

        public void ShowChallengeFailedView()
        {
            // The failure view receives the current goal state plus the award list and cost of
            // CurSelectLevel's template.
            GameObject mPopChallengeFaild = UIMgr.Instance().CreateUI(EN_UI_TYPE.POPCHALLENGEFAILED);
            PopGameDataTemplate tempData = TemplateMgr<PopGameDataTemplateMgr, PopGameDataTemplate>.Dic[PopGameMgr.Instance().CurSelectLevel];
            mPopChallengeFaild.GetComponent<PopChallengeFailed>().InitFailedPopView(mSameTop.GetGoal(), tempData.AwardList, TemplateMgr<PopGameDataTemplateMgr, PopGameDataTemplate>.Dic[PopGameMgr.Instance().CurSelectLevel].Cost);
        }
        #endregion

        #region 桥梁与开始/结束
        internal void StartTouch()
        {
            // Only a waiting board starts a gesture; with no steps left the buy-steps window opens
            // instead.
            if (status == EN_POP_GAME_STUTAS.WAITING)
            {
                if (LeftStep <= 0)
                {
                    UIMgr.Instance().CreateUI(EN_UI_TYPE.POPCHALLENGEBUYSTEPS);
                    return;
                }

                //在开始点击的时候还要判定无解
                if (!HasAnswer)
                {
                    ReBuildMap();
                    CrabUAC.animation.Play("Crab_Lose", 1);
                    return;
                }
                Debuger.Log("PopGameonPress" + status);
                status = EN_POP_GAME_STUTAS.TOUCHING;
            }
        }

        /// <summary>
        /// Ensures the victory ring celebration plays once per level; reset in EnterLevel.
        /// </summary>
        private bool showEndCele = false;

        /// <summary>
        /// 手指松开
        /// </summary>
        internal void EndTouch()
        {
            Debuger.Log("EndTouch");
            if (status == EN_POP_GAME_STUTAS.TOUCHING)
            {
                // Started by name so PushIntoCheckStack can cancel it if the finger touches
                // another pop within 0.3 s.
                StartCoroutine("IEndTouch");
            }
        }

        void ParticPlayeForOnTime(SinglePop pop)
        {
            MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_SHUT);
            // The flying effect starts at local (435, 210) under the particle pool and flies for
            // 0.3 s to the chosen pop, where the burst is played.
            ParticleLayer temp = StepParticPool.Create(pop.position.ToString(), mParticPool.transform, new Vector3(435, 210));

            FlyTween.Build(temp.gameObject).SetEndPos(pop.transform.position).SetOnComplete(o =>
            {
                StartCoroutine(IPlayerPartic(pop));
                o.gameObject.SetActive(false);
            }).SetPercentToVec3(JiFenFly).SetTotalTime(0.3f).Run();
        }

        private Vector3 JiFenFly(Vector3 start, Vector3 end, float percent)
        {
            // Linear interpolation per axis: start (0,0,0), end (10,20,0) at percent 0.5 gives
            // (5,10,0).
            return new Vector3(start.x * (1 - percent) + end.x * percent, start.y * (1 - percent) + end.y * percent, start.z * (1 - percent) + end.z * percent);
        }

        IEnumerator IPlayerPartic(SinglePop pop)
        {
            // The burst plays at the pop for 1.5 s and is then stopped and hidden.
            var layer = StepOverParticPool.Create(pop.position.ToString(), mParticPool.transform, pop.transform.localPosition);
            layer.Replay();
            yield return new WaitForSeconds(1.5f);
            layer.Stop();
            layer.SetActive(false);
        }

        IEnumerator IMove()
        {
            // Short settle time before the real pop positions are read back.
            yield return new WaitForSeconds(0.16f);
            // Must run first: every later check reads the rebuilt PopMap.
            Despawn();
            Utils.Notify(FrameWork.UIGameMsgType.UINotify_PopGame_UsedUp, 4017);
            
            //前五关显示道具引导
            if (PopGameMgr.Instance().CurSelectLevel <= 5) 
            {
                // On levels 1 to 5 the finger guide points at the first bomb found, moving from
                // offset (100,-100) to (30,-30).
                List<SinglePop> bombList = FindSuchSinglePop(p => p != null && p.data.BombRange > 0);
                if (bombList.Count > 0)     //存在道具冒泡则引导点击
                {
                    mTP2.to = bombList[0].transform.localPosition + new Vector3(30, -30);
                    mTP2.from = bombList[0].transform.localPosition + new Vector3(100, -100);

                    mGuide2.SetActive(true);
                    mTP2.Replay();
                }
            }

            //松开后会判定无解，获取下落地点，开始下落，
            for (int i = 0; i < DropCheckMap.Length; i++)
            {
                int checkHeight = DropCheckMap[i];
                if (PopMap[i, checkHeight].data.CanDropDownTrigger)
                {
                    PopGameMgr.Instance().DropItem();
                    PopMap[i, checkHeight].Destory();
                    Debuger.Log("HasItemDropNextTime");
                    RefreshMap();
                    yield break;
                }

            }


            if (!mSameTop.HasGoals) //首先检测目标
            {
                //目标达成后，播放第二次的死亡动画，剩余步数换成炸弹泡泡继续炸
                List<SinglePop> bombList = FindSuchSinglePop(p => p != null && p.data.BombRange > 0);
                if (bombList.Count > 0)
                {
                    yield return new WaitForSeconds(0.3f);
                    bombList[0].Destory(bombList);
                    yield break;
                }


                // From here new pops come from the end-of-level creator (see StartDrop).
                status = EN_POP_GAME_STUTAS.GAMEEND;
                if(LeftStep > 0 && !showEndCele)
                {
                    UIMgr.Instance().CreateUI(EN_UI_TYPE.UIPOPGAMEBONUESTIME);
                    //等待2.4s
                    yield return new WaitForSeconds(2.4f);
                    // Rings around centre (3,3) by Chebyshev distance i: 1, 8, 16 and 24 cells for
                    // i = 0 to 3, covering all 49, 0.15 s apart.
                    for (int i = 0; i <= 3; i++)
                    {
                        FindSuchSinglePop(p => (Mathf.Abs(p.position.x - 3) == i && Mathf.Abs(p.position.y - 3) <= i) || (Mathf.Abs(p.position.y - 3) == i && Mathf.Abs(p.position.x - 3) <= i)).ForEach(q =>
                        {
                            q.RunScale();
                            //只有当这个物体不是空物体的时候才播放
                            if (!q.data.IsEverBlock)
                            {
                                ParticleLayer temp = PoolManager.Pools["PopPool"].Spawn(mWinStar).GetComponent<ParticleLayer>();
                                temp.transform.localScale = Vector3.one;
                                temp.transform.position = q.transform.position;
                                temp.OnSpawn("PopPool", 0.25f);
                            }
                        });

                        yield return new WaitForSeconds(0.15f);

                    }
                    showEndCele = true;
                }


                if (LeftStep > 0)
                {
                    // Each pass turns at most five random pops into victory pops, one step each;
                    // with 3 steps left three are converted and LeftStep reaches 0. Destroying the
                    // list leads to another fall and IMove, which repeats this until no steps
                    // remain.
                    singleGameStatus = EN_POP_GAME_STUTAS.GAMEENDSHOW;
                    yield return new WaitForSeconds(0.09f);
                    //游戏结束后使剩下的泡泡一个一个破
                    for (int i = 0; i < 5; i++)
                    {
                        if (LeftStep > 0)
                        {
                            SinglePop bombPop = GetRandomPop;
                            ParticPlayeForOnTime(bombPop);
                            yield return new WaitForSeconds(0.3f * UnityEngine.Random.Range(0.5f, 1.3f));
                            bombPop.PopVictoryTime(LeftStep);
                            bombList.Add(bombPop);
                            LeftStep--;

                        }
                    }
                    yield return new WaitForSeconds(0.09f);

                    if (bombList.Count > 0)
                    {
                        bombList[0].Destory(bombList);
                    }
                }
                else
                {
                    // With no steps left the level is reported as won with the current score.
                    yield return new WaitForSeconds(1f);
                    PopGameMgr.Instance().LevelVictory(CurScore);
                }

                yield break;
            }

            // Goals open and no steps left: the lose animation plays and the buy-steps window
            // opens; the board still returns to WAITING below.
            if (LeftStep <= 0)
            {
                CrabUAC.animation.Play("Crab_Lose", 1);
                UIMgr.Instance().CreateUI(EN_UI_TYPE.POPCHALLENGEBUYSTEPS);
            }

            if(status != EN_POP_GAME_STUTAS.GAMEEND)
            status = EN_POP_GAME_STUTAS.WAITING;

            //还原成等待状态，检查是否存在可点击项
            if (!HasAnswer)
            {
                ReBuildMap();
                CrabUAC.animation.Play("Crab_Lose", 1);
            }
            else
            ResetRound();
        }

        IEnumerator IEndTouch()
        {
            // Grace period that lets a brief slip off a pop continue the drag (see
            // PushIntoCheckStack).
            yield return new WaitForSeconds(0.3f);
            DestoryAllCheckStatck();
        }
        #endregion

        #region 下落
        void RefreshMap()
        {
            // Order is required: StartDrop follows the catch positions found first, and StartMove
            // animates the paths StartDrop recorded.
            Debuger.Log("StartRefreshingMap。。。。。。。。。。。。。。。。。。。");
            //寻找下落目标点
            GetCatchPosition();
            //开始下落
            StartDrop();
            //开始移动
            StartMove();
        }

        /// <summary>
        /// 发现下落目标点
        /// </summary>
        void GetCatchPosition()
        {
            // Rows go from the top (6) down because each cell's rule reads the already computed
            // cells in row y + 1.
            for (int j = 6; j >= 0; j--)
            {
                for (int i = 0; i < 7; i++)
                {
                    CheckSingleCatchPosition(new Pos(i, j));
                }
            }
        }

        void CheckSingleCatchPosition(Pos pos)
        {
            // Decides which cell refills this one; (14,14) is the sentinel for "nothing can reach
            // here".
            int i = pos.x, j = pos.y;

            PopMap[i, j].catchPosition = new Pos(0, 0);

            // Blocking cells never take a new pop.
            if (PopMap[i, j].data.CanBlock)         //这个位置不可以下落，下一个目标点默认为此时坐标：不动
            {
                PopMap[i, j].catchPosition = new Pos(14, 14);
            }
            else if (j == 6)                        //从后面开始检测，最后一行，则接其顶层
            {
                PopMap[i, j].catchPosition = new Pos(i, 7);
            }
            else if (PopMap[i, j + 1].catchPosition != 14 || (!PopMap[i, j + 1].data.CanBlock && !PopMap[i, j + 1].data.IsNull))         //中间行，接自己正上方
            {
                PopMap[i, j].catchPosition = new Pos(i, j + 1);
            }
            else if (i < 6 && PopMap[i + 1, j + 1].catchPosition != 14)         //中间行，接 斜上方 右上 ，右上方可波动
            {
                PopMap[i, j].catchPosition = new Pos(i + 1, j + 1);
            }
            else if (i > 0 && PopMap[i - 1, j + 1].catchPosition != 14)         //中间行，接 左上
            {
                PopMap[i, j].catchPosition = new Pos(i - 1, j + 1);
            }
            else                                    //按照此行为接，未检查到可用
            {
                PopMap[i, j].catchPosition = new Pos(14, 14);
            }
        }

        void StartDrop()
        {
            // Scans from the bottom row up so the lowest holes are filled first. height[x] is the
            // next spawn height in column x, starting at 7, so several new pops in one column
            // stack at 7, 8, ….
            moveDelayTime = 7;
            int[] height = new int[7];
            for (int i = 0; i < 7; i++)
            {
                height[i] = 7;
            }
            for (int j = 0; j < 7; j++)
            {
                for (int i = 0; i < 7; i++)
                {
                    if (PopMap[i, j].data.IsNull)        //遇到空泡泡，寻找落点
                    {
                        List<Pos> movePos = new List<Pos>();        //记录依次换去的位置
                        movePos.Add(new Pos(i, j));
                        // Follows the catch chain through consecutive empty cells, recording each
                        // in movePos, until it reaches a real pop, the spawn row or the sentinel.
                        Pos p = CheckToSwap(PopMap[i, j], ref movePos);
                        // The chain reaches the spawn row: a new pop is created in the column of
                        // the last chain cell and stored in this hole's slot, with its real
                        // position reconciled later by Despawn.
                        if (p.y == 7)
                        {
                            Pos lastPos = movePos[movePos.Count - 1];
                            int x = lastPos.x;

                            if (status == EN_POP_GAME_STUTAS.GAMEEND)
                            {
                                // At game end new pops use the creator of PopGameSetTemplate entry
                                // 10 instead of the level's own creator.
                                PopMap[i, j] = SinglePop.Create.SetSinglePop(TemplateMgr<PopGameSetTemplateMgr, PopGameSetTemplate>.Dic[10][CreatorIndex++, data.ColorCheckGroup], new Pos(x, height[x]));
                            }
                            else
                            {
                                PopMap[i, j] = SinglePop.Create.SetSinglePop(data.Creator[CreatorIndex++, data.ColorCheckGroup], new Pos(x, height[x]));
                            }


                            // The drop path runs from just below the spawn height down to row 7,
                            // then through the recorded cells in reverse down to the hole.
                            for (int v = height[x] - 1; v >= 7; v--)
                            {
                                PopMap[i, j].AddDropLine(x, v);
                            }
                            movePos.Reverse();
                            movePos.ForEach(dropPos => {
                                PopMap[i, j].AddDropLine(dropPos);
                            });

                            PopMap[i, j].catchPosition = new Pos(x, 7);
                            height[x]++;
                        }
                        else
                        {
                            // Nothing to do when the chain points back at the hole itself or ends
                            // at the (14,14) sentinel.
                            if (i == p.x && j == p.y)
                            {
                                continue;
                            }
                            else if (p.x >= 7 && p.y >= 7)
                            {
                                continue;
                            }
                            // Moves the found pop into the hole, passing the cells it crosses as
                            // its drop path.
                            Swap(new Pos(i, j), p, movePos);
                        }
                        // Cells along the path changed content, so their catch positions are
                        // recomputed before the scan continues upward.
                        movePos.ForEach(checkPos =>
                        {
                            CheckSingleCatchPosition(checkPos);
                        });
                    }
                }
            }

            for (int i = 0; i < 7; i++)
            {
                // Ends at least at 7, or at the highest spawn height used in any column.
                moveDelayTime = Mathf.Max(height[i], moveDelayTime);
            }

        }

        Pos CheckToSwap(SinglePop target, ref List<Pos> movePos)
        {
            // Spawn row reached; the caller creates a new pop.
            if (target.catchPosition.y == 7)
            {
                return target.catchPosition;
            }
            else if (target.catchPosition < 7 && this[target.catchPosition].data.IsNull)
            {
                movePos.Add(target.catchPosition);
                return CheckToSwap(this[target.catchPosition], ref movePos);
            }
            else
                return target.catchPosition;
        }

        void Swap(Pos p1, Pos p2, List<Pos> movePos = null)
        {
            if (movePos != null)
            {
                // The path is reversed so the moving pop travels from the farthest cell back down
                // to the hole.
                movePos.Reverse();
                movePos.ForEach(p => {
                    PopMap[p2.x, p2.y].AddDropLine(p);
                });
            }

            // The two slots and their catch positions are exchanged.
            SinglePop temp = PopMap[p1.x, p1.y];
            PopMap[p1.x, p1.y] = PopMap[p2.x, p2.y];
            PopMap[p2.x, p2.y] = temp;


            Pos ptemp = PopMap[p1.x, p1.y].catchPosition;
            PopMap[p1.x, p1.y].catchPosition = PopMap[p2.x, p2.y].catchPosition;
            PopMap[p2.x, p2.y].catchPosition = ptemp;

            PopMap[p1.x, p1.y].position = PopMap[p2.x, p2.y].position;
            PopMap[p2.x, p2.y].position = ptemp;

        }

        //当前地图没有解的时候调用此方法
        public void ReBuildMap()
        {
            //所有可点击泡泡集合 
            List<Pos> rebuildPosMap = new List<Pos>();
            //存储可点击的泡泡,以颜色为区分
            Dictionary<int, List<SinglePop>> sameColorGrop = new Dictionary<int, List<SinglePop>>();
            //需要放置同色泡泡的位置
            List<Pos> tempList = new List<Pos>();
            // Reshuffles a board with no chain: it finds three touchable pops of one colour and a
            // touchable pop with at least two touchable neighbours, sends the three pops to those
            // three cells, and scatters the other touchable pops randomly over the remaining
            // touchable cells. Non-touchable pops stay in place.
            List<SinglePop> popList = new List<SinglePop>();
            // The predicate also records every touchable cell in rebuildPosMap, giving the set of
            // cells available for the shuffle.
            List<SinglePop> touchList = FindSuchSinglePop(p =>
            {
                if (p.data.IsNull == false && p.data.CanTouch)
                {
                    rebuildPosMap.Add(p.position);
                }
                return !p.data.IsNull && p.data.CanTouch;
            });
            touchList.ForEach(p =>
            {
                if (!sameColorGrop.ContainsKey(p.data.ColorType))
                {
                    sameColorGrop[p.data.ColorType] = new List<SinglePop>();
                }
                // At most three pops per colour are kept, which is all the chain needs.
                if (sameColorGrop[p.data.ColorType].Count < 3)
                {
                    sameColorGrop[p.data.ColorType].Add(p);
                }
            });

           
            //找到有三个的颜色组
            foreach (var item in sameColorGrop.Values)
            {
                // The first group with three pops found in the dictionary is used.
                if (item.Count == 3)
                {
                    popList = item;
                    break;
                }
            }
            // With no colour having three touchable pops the board is left unchanged.
            if (popList.Count < 3)
            {
                Debuger.Log("无解1");
                return;
            }

            //找到一个能消除出来的放在列表里
            for (int index = 0; index < touchList.Count; index++)
            {
                tempList.Clear();
                //依据当前的泡泡，找到相邻的可点击泡泡的位置
                List<SinglePop> nearcheckList = GetNearestSinglePop(touchList[index]);
                int count = 0;
                for (int i = 0; i < nearcheckList.Count; i++)
                {
                    //找到2个可点击的相邻泡泡
                    if (rebuildPosMap.Contains(nearcheckList[i].position))
                    {
                        count++;
                        tempList.Add(nearcheckList[i].position);
                    }
                    
                    // Only the first two touchable neighbours are taken; they plus the centre form
                    // a valid chain because both touch the centre.
                    if (count == 2)
                        break;
                }
            

                if (count >= 2)
                {
                    tempList.Add(touchList[index].position);
                    break;
                
                }

            }

            // No cluster of three touchable cells exists, so the board is left unchanged.
            if (tempList.Count < 3)
            {
                Debuger.Log("无解2");
                return;
            }

            //把同色的三个泡泡换到这些位置上
            for (int i = 0; i < popList.Count; i++)
            {
                int index = rebuildPosMap.IndexOf(tempList[i]);
                popList[i].AddSwapLine(tempList[i]);
                // The three chosen pops and their target cells are removed so the random pass
                // cannot reuse them.
                touchList.Remove(popList[i]);
                rebuildPosMap.RemoveAt(index);
            }

            //其余泡泡随机换位置
            for (int i = 0; i < touchList.Count; i++)
            {
                // Each remaining pop takes a random free touchable cell, and each cell is used
                // once.
                int p = UnityEngine.Random.Range(0, rebuildPosMap.Count);
                touchList[i].AddSwapLine(rebuildPosMap[p]);
                rebuildPosMap.RemoveAt(p);
            }
            moveDelayTime = 1;
            // A slower 0.4 s move; its completion runs IMove, which checks HasAnswer again.
            StartMove(0.39999998f);
        }

        #endregion

        #region 反射飞机
        void UpdateLineData(Vector3 vc, int VertexCount, bool isBack = false)
        {

            // Extends or retracts the line while a chain exists; once checkList is empty the line
            // is ended, whatever position is passed.
            if (checkList.Count > 0)
            {
                mLines.SetVecror3List(vc, isBack);
            }
            else
            {
                mLines.LineEnd();
            }
        }

        void DestoryLastArrow()
        {
            // Removes the newest arrow of the drawn path as chained pops are destroyed.
            mLines.DestoryLastArrow();
        }
        #endregion

        #region 寻找路径

        SingleLine GetLineBetweenSinglePop(SinglePop sp1, SinglePop sp2)
        {
            // Only orthogonal neighbours have a segment, looked up by the shared coordinate and
            // the smaller other one: (3,2) and (3,3) give HORIZONTAL[3,2]. Diagonal or distant
            // pairs return null.
            if (sp1.position.x == sp2.position.x && Mathf.Abs(sp1.position.y - sp2.position.y) == 1)
            {
                return LINEMAP[EN_LINE_TYPE.HORIZONTAL][sp1.position.x, Mathf.Min(sp1.position.y, sp2.position.y)];
            }
            else if (sp1.position.y == sp2.position.y && Mathf.Abs(sp1.position.x - sp2.position.x) == 1)
            {
                return LINEMAP[EN_LINE_TYPE.VERTICAL][Mathf.Min(sp1.position.x, sp2.position.x), sp1.position.y];
            }
            return null;
        }
        #endregion
    }
}
