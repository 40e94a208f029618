/*
 * Controls one board piece. A template record sets how it looks: each of its two layers (base and
 * overlay) is either an armature cloned from PopGameMain.PopDicUAC or a plain sprite. Pieces are
 * spawned from the "PopPool" pool by Create and set up by SetSinglePop, which picks the template,
 * marks the background cell and places the object on a 92-unit grid. Every assignment to data
 * rebuilds the visuals through Setcolor(true), so death, victory, bomb and colour changes all go
 * through that one path. Input arrives on the TouchBox collider and is routed to the board owner
 * held by PopGameMgr, while Move consumes the waypoints in dropPositon one tween at a time.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using FrameWork;
using DragonBones;
using PopGame;

namespace PopGame
{
    [Serializable]
    public class SinglePop : MonoBehaviour
    {
        /// <summary>
        /// Armature cloned from PopGameMain.PopDicUAC for the base picture; all base-layer
        /// animations are played and stopped through it.
        /// </summary>
        private UnityArmatureComponent mSinglePopUAC = null;
        /// <summary>
        /// Overlay counterpart of mSinglePopUAC, cloned for AnotherPic and placed at Vector3.back,
        /// one unit from the base along z.
        /// </summary>
        private UnityArmatureComponent mAnotherSinglePopUAC = null;

        public int id = 0;
        private bool mSelected = false;
        /// <summary>
        /// Queue of board positions the piece flies through: Move consumes it from the front,
        /// AddDropLine appends to it and AddSwapLine replaces it.
        /// </summary>
        internal List<Pos> dropPositon = new List<Pos>();
        internal int score = 0;
        public Pos position;
        private TweenScale ts = null;
        //collider
        private BoxCollider m_bc = null;
        internal Pos catchPosition;

        private UISprite colorSprite = null;
        private UISprite antoherColorSprite = null;

        /// <summary>
        /// Each read spawns a new piece from the "PopPool" pool using the single-pop UI prefab and
        /// activates it; the caller must still call SetSinglePop to give it a template and
        /// position.
        /// </summary>
        internal static SinglePop Create
        {
            get
            {
                var go = PoolManager.Pools["PopPool"].Spawn(MonoSingleton<UIMgr>.Instance().GetPrefab(EN_UI_TYPE.UISINGLEPOP).transform).GetComponent<SinglePop>();
                Utils.SetActive(go, true);
                return go;
            }
        }
        PopSquareTemplate mData;      
        /// <summary>
        /// Setting a template copies its ID into id and rebuilds the look with Setcolor(true), so
        /// armatures are cloned fresh rather than reused.
        /// </summary>
        internal PopSquareTemplate data
        {
            get
            {
                return mData;
            }
            set
            {
                mData = value;
                id = mData.ID;                
                Setcolor(true);
            }
        }

        /// <summary>
        /// With isNew and a permanent-block template, both armatures are destroyed and both sprites
        /// hidden, leaving only the cell. Otherwise each layer is handled on its own: a picture
        /// name found in PopGameMain.PopDicUAC gets an armature (recloned only when isNew) and its
        /// sprite is hidden; any other name destroys that layer's armature and shows the sprite at
        /// 80x80, or hides it when the name is empty.
        /// </summary>
        private void Setcolor(bool isNew = false)
        {
            if (isNew && mData.IsEverBlock)
            {
                if (mSinglePopUAC != null)
                {
                    Destroy(mSinglePopUAC.gameObject);                   
                }
                if (mAnotherSinglePopUAC != null)
                {
                    Destroy(mAnotherSinglePopUAC.gameObject);                    
                }
                Utils.SetActive(colorSprite, false);
                Utils.SetActive(antoherColorSprite, false);
            }
            else
            {
                // Running animations are stopped first so a selected or link loop does not keep
                // playing over the restored look.
                StopPlayeAnimation();
                if (PopGameMain.PopDicUAC.ContainsKey(mData.BasePic))
                {
                    Utils.SetActive(colorSprite, false);
                    InitUnityArmatureComponent(isNew);
                }
                else
                {
                    if (mSinglePopUAC != null)
                    {
                        Destroy(mSinglePopUAC.gameObject);                        
                    }                    
                    //不是骨骼动画的节点类型
                    Utils.SetActive(colorSprite, !string.IsNullOrEmpty(mData.BasePic));
                    colorSprite.spriteName = mData.BasePic;
                    colorSprite.ResizeSprit(80, 80);
                }

                if (PopGameMain.PopDicUAC.ContainsKey(mData.AnotherPic))
                {
                    Utils.SetActive(antoherColorSprite, false);
                    InitAnotherUnityArmatureComponent(isNew);
                }
                else
                {
                    if (mAnotherSinglePopUAC != null)
                    {
                        Destroy(mAnotherSinglePopUAC.gameObject);                         
                    }
                    Utils.SetActive(antoherColorSprite, !string.IsNullOrEmpty(mData.AnotherPic));
                    antoherColorSprite.spriteName = mData.AnotherPic;
                    antoherColorSprite.ResizeSprit(80, 80);
                }
            }
        }

        /// <summary>
        /// When isNew, any old base clone is destroyed and a new one is cloned under this transform
        /// at local zero; otherwise the existing clone is kept. In both cases it is scaled by 100
        /// and put back to the idle loop.
        /// </summary>
        private void InitUnityArmatureComponent(bool isNew)
        {
            if (isNew)
            {
                if (mSinglePopUAC != null)
                {
                    Destroy(mSinglePopUAC.gameObject);
                    mSinglePopUAC = null;
                }
                mSinglePopUAC = PopGameMain.PopDicUAC[mData.BasePic].transform.Clone<UnityArmatureComponent>(transform, Vector3.zero);
            }           
            mSinglePopUAC.transform.localScale = Vector3.one * 100;
            ShowIdle();
        }

        private void InitAnotherUnityArmatureComponent(bool isNew)
        {
            if (isNew)
            {
                if (mAnotherSinglePopUAC != null)
                {
                    Destroy(mAnotherSinglePopUAC.gameObject);
                    mAnotherSinglePopUAC = null;
                }
                mAnotherSinglePopUAC = PopGameMain.PopDicUAC[mData.AnotherPic].transform.Clone<UnityArmatureComponent>(transform, Vector3.back);
            }
            mAnotherSinglePopUAC.transform.localScale = Vector3.one * 100;
            ShowIdle();
        }

        /// <summary>
        /// Children are found by the fixed names CurPic, AntoherPic and TouchBox, so the prefab
        /// must contain all three; this has to run before data is set, because Setcolor writes to
        /// these sprites.
        /// </summary>
        void Awake()
        {
            colorSprite = transform.FindChild("CurPic").GetComponent<UISprite>();
            antoherColorSprite = transform.FindChild("AntoherPic").GetComponent<UISprite>();
            m_bc = transform.FindChild("TouchBox").GetComponent<BoxCollider>();
            ts = GetComponent<TweenScale>();
            // Press and drag-over are hooked on the touch box rather than on the piece itself, so
            // the m_bc size set in SetSinglePop decides the hit area.
            UIEventListener.Get(m_bc.gameObject).onPress = onPress;
            UIEventListener.Get(m_bc.gameObject).onDragOver = onDragOver;
        }


        /// <summary>
        /// Unknown ids fall back to template 100001. With isNew, the board background at the
        /// position is shown unless the template is a permanent block. The drop queue is then
        /// cleared and the piece is placed and reset to unit scale; for example, position (3, 3)
        /// lands at local (0, 0, 0).
        /// </summary>
        internal SinglePop SetSinglePop(int id, Pos _positon, bool isNew = false)
        {
            if (FrameWork.TemplateMgr<PopSquareTemplateMgr, PopSquareTemplate>.Dic.CheckID(id))
            {
                data = FrameWork.TemplateMgr<PopSquareTemplateMgr, PopSquareTemplate>.Dic[id];
            }
            else
            {
                data = FrameWork.TemplateMgr<PopSquareTemplateMgr, PopSquareTemplate>.Dic[100001];
            }
            if (isNew)
            {
                if (data.IsEverBlock)
                {
                    PopGameMgr.Instance().main.SetSinglePoolBgActive(_positon, false);
                }
                else
                {
                    PopGameMgr.Instance().main.SetSinglePoolBgActive(_positon, true);
                }
            }
            GetArmature();
            dropPositon.Clear();
            position = _positon;
            gameObject.transform.localPosition = PositionToRealPositon(_positon);
            gameObject.transform.localScale = Vector3.one;            
            ShowBornEffect();
            m_bc.size = new Vector3(96.6f, 96.6f, 0);           
            return this;
        }

        private void GetArmature()
        {
        }

        private void ShowBornEffect()
        {
        }

        /// <summary>
        /// Only restarts a selected or link animation that is already running, and loops it; any
        /// other current animation, such as idle, is left as it is.
        /// </summary>
        internal void ShowSelectedEffect()
        {
            if (mSinglePopUAC.animationName == string.Format("{0}_xuanze", mData.BasePic))
            {
                PlayeAnimation("{0}_xuanze", -1);
            }
            else if (mSinglePopUAC.animationName == string.Format("{0}_lianjie", mData.BasePic))
            {
                PlayeAnimation("{0}_lianjie", -1);
            }
        }

        /// <summary>
        /// Restores the template look without recloning the armatures, which also puts them back to
        /// idle.
        /// </summary>
        internal void ShowUnSelectedEffect()
        {
            Debuger.Log("选中----------------------------");
            Setcolor();           
        }

        /// <summary>
        /// 新棋盘坐标转换到棋盘坐标
        /// </summary>
        internal static Vector3 PositionToRealPositon(Pos vec2)
        {
            // Each cell is 92 units and the board is shifted by 276 (three cells), so (0, 0) maps
            // to (-276, -276) and (3, 3) maps to the origin.
            return new Vector3(vec2.x * 92 - 276, vec2.y * 92 - 276, 0);
        }

        internal static Pos RealPositon2Position(Vector3 vec3)
        {
            // Inverse of PositionToRealPositon: the sum is cast to int and then integer-divided,
            // so any point inside a cell maps to that cell; for example, x = -230 gives 46 / 92 =
            // 0, and x = 0 gives 3.
            return new Pos((int)(vec3.x + 276) / 92, (int)(vec3.y + 276) / 92);
        }
        /// <summary>
        /// 添加掉落线的终点
        /// </summary>
        internal void AddDropLine(int x, int y)
        {
            dropPositon.Add(new Pos(x, y));
        }

        internal void AddDropLine(Pos p)
        {
            dropPositon.Add(p);
        }


        internal void AddSwapLine(Pos p)
        {
            // Any pending drop path is discarded so a swap goes straight to p in a single tween.
            dropPositon.Clear();
            dropPositon.Add(p);
        }
        /// <summary>
        /// 移动
        /// </summary>
        internal void Move(float time = 0.08f, Action action = null)
        {
            // An empty queue still runs action, so callers get their callback even when the piece
            // does not move.
            if (dropPositon.Count <= 0)
            {
                if (action != null)
                {
                    action();
                }
                return;
            }
            // Flies to the head of the queue in time seconds. The head is removed right after the
            // tween starts, and the completion callback calls Move again. For example, a queue
            // [(1,3), (1,2)] gives two chained tweens, after which the empty check runs action
            // once.
            FlyTween.Build(gameObject)
                .FlyTweenSetType(FlyTweenType.LOCALPOSITON)
                .SetEndPos(PositionToRealPositon(dropPositon[0]))
                .SetOnComplete(g =>
                {
                    Move(time, action);
                })
                .SetTotalTime(time)
                .Run();
            dropPositon.RemoveAt(0);
            return;
        }

        internal void Destory(List<SinglePop> lastBombList = null)
        {
            // Plays the template's death sound. A template with a bomb range hands the piece to
            // the board owner's bomb gathering, with that range and type, and then clears the
            // check stack; a range of 0 or less makes the piece die on its own through PopDie.
            MusicMngr.Instance().PlayUISound(data.DieMusic, false);
            //特效
            if (data.BombRange > 0)
            {
                PopGameMgr.Instance().main.GetBombSinglePop(this, data.BombRange, (EN_POPDESTORY_TYPE)data.BombType, lastBombList);
                PopGameMgr.Instance().main.DestoryAllCheckStatck(true);
            }
            else
            {
                PopDie();
            }

        }

        internal void PopVictoryTime(int leftStep)
        {
            // leftStep is clamped to at most 49 before the lookup, so 60 remaining steps reads
            // entry 49 and 5 reads entry 5. The entry's StepBomb id picks the new template, with
            // the same 100001 fallback as SetSinglePop.
            int id = FrameWork.TemplateMgr<PopGameDestoryTemplateMgr, PopGameDestoryTemplate>.Dic[Mathf.Min(49, leftStep)].StepBomb;
            if (FrameWork.TemplateMgr<PopSquareTemplateMgr, PopSquareTemplate>.Dic.CheckID(id))
            {
                data = FrameWork.TemplateMgr<PopSquareTemplateMgr, PopSquareTemplate>.Dic[id];
            }
            else
            {
                data = FrameWork.TemplateMgr<PopSquareTemplateMgr, PopSquareTemplate>.Dic[100001];
            }
            // A template flagged IsNull deactivates the piece.
            gameObject.SetActive(!data.IsNull);
        }
        
        internal void PopDie(EN_POPDESTORY_TYPE type = EN_POPDESTORY_TYPE.NONE)
        {
            // Particles are chosen before data changes, because the choice reads the dying
            // template's AnotherPic.
            PlayeParticWhenPopDie(type);
            // The piece turns into the template named by ChangeWhenDie, or 100001 when that id is
            // unknown, and is deactivated if the result is an IsNull template.
            if (FrameWork.TemplateMgr<PopSquareTemplateMgr, PopSquareTemplate>.Dic.CheckID(data.ChangeWhenDie))
            {
                data = FrameWork.TemplateMgr<PopSquareTemplateMgr, PopSquareTemplate>.Dic[data.ChangeWhenDie];
            }
            else
            {
                data = FrameWork.TemplateMgr<PopSquareTemplateMgr, PopSquareTemplate>.Dic[100001];
            }
            gameObject.SetActive(!data.IsNull);
        }

        private void PlayeParticWhenPopDie(EN_POPDESTORY_TYPE type = EN_POPDESTORY_TYPE.NONE)
        {
            // HOR and VER spawn a line effect plus a burst effect, and AREA spawns an area effect.
            // With NONE, an active piece spawns MISS when it has no overlay picture and HAIZAO
            // when it has one, and an inactive piece spawns nothing.
            if (type != EN_POPDESTORY_TYPE.NONE)
            {
                switch (type)
                {
                    case EN_POPDESTORY_TYPE.HOR:
                        {
                            //横爆
                            ICreatPartic(EN_SINGLEPOPPARTICTYPE.LINE_3);
                            ICreatPartic(EN_SINGLEPOPPARTICTYPE.BAOZHA_3);
                            break;
                        }
                    case EN_POPDESTORY_TYPE.VER:
                        {
                            //竖爆
                            ICreatPartic(EN_SINGLEPOPPARTICTYPE.LINE_4);
                            ICreatPartic(EN_SINGLEPOPPARTICTYPE.BAOZHA_4);
                            break;
                        }
                    case EN_POPDESTORY_TYPE.AREA:
                        {
                            //范围爆
                            ICreatPartic(EN_SINGLEPOPPARTICTYPE.AREABOOM);
                            break;
                        }
                }
            }
            else
            {
                if (gameObject.activeInHierarchy && string.IsNullOrEmpty(mData.AnotherPic))
                {
                    ICreatPartic(EN_SINGLEPOPPARTICTYPE.MISS);
                }
                else if (gameObject.activeInHierarchy && !string.IsNullOrEmpty(mData.AnotherPic))
                {
                    ICreatPartic(EN_SINGLEPOPPARTICTYPE.HAIZAO);
                }
            }
            // The overlay sprite is hidden here; the data assignment that follows in PopDie sets
            // it again from the new template.
            Utils.SetActive(antoherColorSprite, false);
        }

        internal void SpecialChange(int totalNum)
        {
            // Two lookups: entry totalNum of the destroy table gives BombId, which then picks the
            // new square template.
            data = FrameWork.TemplateMgr<PopSquareTemplateMgr, PopSquareTemplate>.Dic[FrameWork.TemplateMgr<PopGameDestoryTemplateMgr, PopGameDestoryTemplate>.Dic[totalNum].BombId];
        }

        internal void ItemColorChange(int targetId)
        {
            // Switches to the chosen template, rebuilding the look through the data setter.
            data = FrameWork.TemplateMgr<PopSquareTemplateMgr, PopSquareTemplate>.Dic[targetId];
            ShowBornEffect();
        }


        #region 手势触发

        /// <summary>
        /// state is true on press and false on release. The colour-change and bomb-item modes act
        /// only on release and only on touchable pieces, and show a hint pop otherwise. Bomb mode
        /// clears its flag after one use and notifies that item 4019 was used. In normal play,
        /// unclickable pieces forward press and release to StartTouch and EndTouch, and clickable
        /// pieces are destroyed on release when the game status is WAITING.
        /// </summary>
        private void onPress(GameObject go, bool state)
        {
            if (PopGameMgr.Instance().IsChangingColor)
            {
                if (!state)
                {
                    if (mData.CanTouch)
                    {
                        MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UIPOPCOLORCHANGE).GetComponent<UIPopGameColorChange>().SetTarget(this);
                    }
                    else
                    {
                        Singleton<UIPopsMgr>.Instance().CreateNormalPop("PROPHINT_012");
                    }
                }
            }
            else if (PopGameMgr.Instance().IsBoomItem)
            {
                if (!state)
                {
                    if (mData.CanTouch)
                    {
                        // The item template's Addition value is used as the bomb range.
                        PopGameMgr.Instance().main.GetBombSinglePop(this, FrameWork.TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[4019].Addition,EN_POPDESTORY_TYPE.SpecialDistance);
                        PopGameMgr.Instance().main.DestoryAllCheckStatck(true);
                        PopGameMgr.Instance().IsBoomItem = false;
                        Utils.Notify(FrameWork.UIGameMsgType.UINotify_PopGame_UsedUp, (int)4019);
                    }
                    else
                    {
                        Singleton<UIPopsMgr>.Instance().CreateNormalPop("PROPHINT_011");
                    }
                }
            }
            else
            {
                if (!mData.CanClick)
                {
                    if (state)
                    {
                        PopGameMgr.Instance().main.StartTouch();
                    }
                    else
                    {
                        PopGameMgr.Instance().main.EndTouch();
                    }
                }
                //点击
                if (mData.CanClick && !state && PopGameMgr.Instance().main.status == EN_POP_GAME_STUTAS.WAITING)
                {
                    Destory();
                }
            }
        }

        //触发经过
        private void onDragOver(GameObject go)
        {
            // Untouchable pieces never join the link; a piece that the board accepts onto its
            // check stack starts the looping link animation.
            if (!mData.CanTouch)
            {
                return;
            }
            if (PopGameMgr.Instance().main.PushIntoCheckStack(this))
            {
                PlayeAnimation("{0}_lianjie", -1);
            }
        }
        #endregion

        public override string ToString()
        {
            return "gameobject:" + gameObject.name + " positon:" + position + "  color" + mData.ColorType;
        }

        internal void ShowTips()
        {
            // Plays the link animation once as a hint, unlike the looping link animation used
            // while dragging.
            PlayeAnimation("{0}_lianjie", 1);
        }

        internal void ShowIdle()
        {
            PlayeAnimation("{0}_daiji", -1);
        }

        internal void RunScale()
        {
            ts.Replay();
        }

        internal void RestScore()
        {
            score = 0;            
        }

        /// <summary>
        /// animationName is a format pattern filled in with BasePic for the base layer and
        /// AnotherPic for the overlay. Nothing plays on either layer when the base armature is
        /// missing. Each layer is stopped and then played only if its armature has that animation,
        /// so a missing clip leaves the layer stopped.
        /// </summary>
        private void PlayeAnimation(string animationName = null, int playTimes = -1)
        {
            if (mSinglePopUAC == null || mSinglePopUAC.animation == null)
            {
                return;
            }
            mSinglePopUAC.animation.Stop();
            string mAnimationName = string.Format(animationName, mData.BasePic);
            if (mSinglePopUAC.animation.HasAnimation(mAnimationName))
            {                    
                mSinglePopUAC.animation.Play(mAnimationName, playTimes);
            }
            if (mAnotherSinglePopUAC != null && mAnotherSinglePopUAC.animation != null)
            {
                mAnotherSinglePopUAC.animation.Stop();
                string mAnotherAnimationName = string.Format(animationName, mData.AnotherPic);
                if (mAnotherSinglePopUAC.animation.HasAnimation(mAnotherAnimationName))
                {
                    mAnotherSinglePopUAC.animation.Play(mAnotherAnimationName, playTimes);
                }
            }
        }

        private void StopPlayeAnimation()
        {
            if (mSinglePopUAC != null)
            {
                mSinglePopUAC.animation.Stop();
            }
            if (mAnotherSinglePopUAC != null)
            {
                mAnotherSinglePopUAC.animation.Stop();
            }
        }

        /// <summary>
        /// Spawns the particle prefab for type from "PopPool" at this piece's world position, then
        /// passes the pool name and time to ParticleLayer.OnSpawn.
        /// </summary>
        private void ICreatPartic(EN_SINGLEPOPPARTICTYPE type,float time = 1.0f)
        {
            var par = (PoolManager.Pools["PopPool"].Spawn(PopGameMain.PopParDic[type],transform.position,Quaternion.identity) as Transform).GetComponent<ParticleLayer>();
            par.transform.localScale = Vector3.one;
            par.OnSpawn("PopPool", time);
        }
    }
}
