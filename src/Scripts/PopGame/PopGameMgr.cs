/*
 * Runs the session flow of the pop mode. It covers joining the room, starting a level, reporting a
 * win and dropping props. Each of these is a server request whose callback updates shared state
 * and swaps UI. EnterPopWorld asks to enter the room, and EnterPopGame takes the first room from
 * the reply and sits down in it. EnterLevel must succeed before LevelVictory or
 * ShowChallengeFailed, since it sets CurSelectLevel, CurLevelMaxScore and main. ShowPop then shows
 * the rewards and advances the levels, and a failed start or finish falls back through LeavelLevel
 * to the select screen.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.SocialPlatforms;
using SimpleJson;
using FrameWork;

namespace PopGame
{
    /// <summary>
    /// Value type built in one constructor call; a copy still shares the same singlePopId list,
    /// since List is a reference type.
    /// </summary>
    public struct PopGameGoal
    {
        public List<int> singlePopId;
        public string popPic;
        public int singlePopNum;
        public string PopAnotherPic;

        public PopGameGoal(List<int> id, int num, string icon, string popAnotherPic)
        {
            singlePopId = id;
            singlePopNum = num;
            popPic = icon;
            PopAnotherPic = popAnotherPic;
        }
    }

    public struct PopGameRank
	{
		public int rank;
		public string nickName;
		public int score;
		
		public PopGameRank(int _rank, string _nickName, int _score)
		{
			rank = _rank;
			nickName = _nickName;
			score = _score;
		}
		
		/// <summary>
		/// Resets rank and score to -1 and the name to empty; PopRank treats any rank of 0 or less
		/// as unranked, so a cleared entry shows the no-rank text.
		/// </summary>
		internal void Clear()
		{
			rank = -1;
			nickName = string.Empty;
			score = -1;
		}
	}

    public class PopGameMgr : Singleton<PopGameMgr>
    {
        public const int LINENUM = 7;

        public const int NONECATCH = 14;

        public const float CHECKTIME = 0.3f;

        public const int PICRANGE = 80;

        /// <summary>
        /// Grid spacing used by SingleLine.PositionToRealPositon: each grid step moves a line this
        /// many units.
        /// </summary>
        public const float SIDEHEIGHT = 92;

        public const float MOVETIME = 0.08f;

        public const float TIPTIME = 5f;

        public const int LINERENDERCOUNT = 0;

        /// <summary>
        /// SingleLine falls back to this id when the requested id fails its template check.
        /// </summary>
        public const int ENMPTYPOPSINGLE = 100001;//空泡泡ID

        public const float GAMEENDSHOWTIME = 0.3f;

        public PopGameMain main;
        public List<PopGameGoal> PopGameGoal = new List<PopGameGoal>();

        public int CurTotalScore; //当前总得分
        public int CurMaxLevel;
        private int mCurSelectLevel;

        /// <summary>
        /// Writes are clamped to 1..number of level templates, so the ++ in ShowPop stops at the
        /// last level: with 30 templates, 31 is stored as 30.
        /// </summary>
        public int CurSelectLevel
        {
            get{ return mCurSelectLevel; }
            set{ mCurSelectLevel = Mathf.Clamp(value, 1, TemplateMgr<PopGameDataTemplateMgr, PopGameDataTemplate>.Dic.Count); }
        }

        /// <summary>
        /// Sends the start request with the table, chair and room from GameMgr, and everything else
        /// happens in the reply. On result 0 the level is committed before the main UI is built, so
        /// main.EnterLevel and the analytics call read the new CurSelectLevel. Any other result,
        /// including a missing one (read as -1), shows an error pop and returns to level select.
        /// </summary>
        public void EnterLevel(int level)
        {
            SimpleJson.JsonObject obj = new SimpleJson.JsonObject();
            obj["levelID"] = level;
            obj["tableID"] = Singleton<GameMgr>.Instance().TableId;
            obj["chairID"] = Singleton<GameMgr>.Instance().Self.ChairId;
            obj["roomID"] = Singleton<GameMgr>.Instance().RoomId;
            Debuger.Log(obj);
            MonoSingleton<Net>.Instance().Request(RequestPro.eliminationStartLevel, obj, (o) =>
            {
                Debuger.Log(o);
                if (Utils.GetInt(o, "result", -1) == 0)
                {
                    CurSelectLevel = level;
                    Debuger.Log(o);
                    // Best score for this level from selfRank, or -1 when absent; ShowPop compares
                    // against it.
                    CurLevelMaxScore = Utils.GetInt(Utils.GetJson(o, "selfRank"), "score", -1);
                    ClosePopGameSelect();
                    MusicMngr.Instance().PlayBGM(EN_MUSIC_TYPE.MUSIC_BG_POPGAMESTAR, true);
                    // main is replaced on every successful start; ShowChallengeFailed and other
                    // scripts reach it through this singleton.
                    main = MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UIPOPGAMEMGR).GetComponent<PopGameMain>();
                    main.EnterLevel(level, o);
                    MonoSingleton<TalkingDataCommonApi>.Instance().PopGameTd(EventsCausation.连连消进入, CurSelectLevel);
                }
                else
                {
                    Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_ENTERROOM_ERROR");
                    LeavelLevel();
                }
            });
        }

        public int CurLevelMaxScore;

        public int CurRewardLevel;

        /// <summary>
        /// IsChangingColor and IsBoomItem are set by tools 4016 and 4019 in PopToolsItem; while
        /// either is true, both of those tools refuse to start.
        /// </summary>
        public bool IsChangingColor;

        public bool IsBoomItem;

        /// <summary>
        /// Opens level select before destroying the game UI, then restores the select music; used
        /// both for failed requests and for quitting.
        /// </summary>
        public void LeavelLevel()
        {
            OpenPopGameSelect();
            MonoSingleton<UIMgr>.Instance().DestoryUI(EN_UI_TYPE.UIPOPGAMEMGR);
            MusicMngr.Instance().PlayBGM(EN_MUSIC_TYPE.MUSIC_BG_POPGAME, true);
        }

        public void OpenPopGameSelect()
        {
            MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UIPOPGAMESELECT);
        }

        public void ClosePopGameSelect()
        {
            MonoSingleton<UIMgr>.Instance().DestoryUI(EN_UI_TYPE.UIPOPGAMESELECT);
        }

        /// <summary>
        /// Requests a prop drop for the current seat. Result 0 shows the awarded items and result 1
        /// shows the server's error text. Any other result is ignored without feedback.
        /// </summary>
        public void DropItem()
        {
            SimpleJson.JsonObject obj = new SimpleJson.JsonObject();
            obj["tableID"] = Singleton<GameMgr>.Instance().TableId;
            obj["chairID"] = Singleton<GameMgr>.Instance().Self.ChairId;
            obj["roomID"] = Singleton<GameMgr>.Instance().RoomId;
            MonoSingleton<Net>.Instance().Request(RequestPro.eliminationDropProps, obj, j =>
            {
                Debuger.Log(j);
                if (Utils.GetInt(j, "result", -1) == 0)
                {
                    Singleton<UIPopsMgr>.Instance().CreateAwardPop(Utils.GetJson(j, "items"));
                }
                else if (Utils.GetInt(j, "result", -1) == 1)
                {
                    Singleton<UIPopsMgr>.Instance().CreateNormalPop(Utils.GetString(j, "error", string.Empty));
                }
            }, false, true, string.Empty, null, 60f);
        }

        /// <summary>
        /// The reply goes to ShowPop, which reads CurSelectLevel again when it arrives rather than
        /// using the value sent here.
        /// </summary>
        public void LevelVictory(int score)
        {
            SimpleJson.JsonObject obj = new SimpleJson.JsonObject();
            obj["levelID"] = CurSelectLevel;
            obj["tableID"] = Singleton<GameMgr>.Instance().TableId;
            obj["chairID"] = Singleton<GameMgr>.Instance().Self.ChairId;
            obj["roomID"] = Singleton<GameMgr>.Instance().RoomId;
            obj["score"] = score;
            Debuger.Log(obj);
            MonoSingleton<TalkingDataCommonApi>.Instance().PopGameTd(EventsCausation.连连消进入, CurSelectLevel);
            MonoSingleton<Net>.Instance().Request(RequestPro.eliminationFinishLevel, obj, j =>
            {
                ShowPop(j, score);
            });
        }

        private void ShowPop(SimpleJson.JsonObject js, int score)
        {
            Debuger.Log(js);
            // Cleared first so the success screen lists only this reply's rewards.
            mAwardItem.Clear();
            if (Utils.GetInt(js, "result", -1) == 0)
            {
                GameObject go = MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.POPCHALLENGESUCCEED);
                Dictionary<string, string> AwardJson = new Dictionary<string, string>();
                var prosObj = Utils.GetJson(js, "award");
                var prosArray = Utils.GetArray(prosObj, "propsArray");
                // Each element of propsArray is an object of id-to-count pairs, and all are merged
                // into one dictionary; Add throws if the same key appears in two elements.
                foreach (var item in prosArray)
                {
                    Utils.ForEach(item as JsonObject, (o, b) => { AwardJson.Add(o, b.ToString()); });
                }
                // Keys are parsed to item ids and looked up again through the parsed id's string,
                // pairing each id with its parsed count, e.g. {"1001":5} gives Item(1001, 5).
                int[] popIDS = new int[AwardJson.Keys.Count];
                int index = 0;
                foreach (var key in AwardJson.Keys)
                {
                    popIDS[index] = Utils.TryParseInt(key);
                    mAwardItem.Add(new Item(popIDS[index], Utils.TryParseInt(AwardJson[popIDS[index].ToString()])));
                    index++;
                }
                // The third argument is the larger of the stored best and this score: best 500
                // with score 700 gives 700, and best 800 gives 800. A missing best of -1 yields
                // the score for any score of -1 or more. The cost is read before CurSelectLevel
                // advances, so it belongs to the level just cleared.
                go.GetComponent<PopChallengeSucceed>().InitPopSucceed(CurSelectLevel, score,
                    CurLevelMaxScore - score > 0 ? CurLevelMaxScore : score, mAwardItem, Singleton<PopGameMgr>.Instance().CurSelectLevel.Get_PopGameDataTemplate().Cost);
                // CurMaxLevel moves only when the cleared level was the furthest reached, and it
                // is checked before CurSelectLevel advances; replaying an earlier level leaves it
                // unchanged.
                if (CurSelectLevel == CurMaxLevel)
                {
                    CurMaxLevel++;
                }
                CurSelectLevel++;
            }
            else
            {
                LeavelLevel();
            }
        }

        /// <summary>
        /// The reply's room list goes to EnterPopGame, which sits down in the chosen room.
        /// </summary>
        public void EnterPopWorld()
        {
            MonoSingleton<NetMgr>.Instance().RequestEnterRoom(GameType.Pop_Room, js=> 
            {
                EnterPopGame(new getRoomList(js).roomList);
            });
        }

        public void EnterPopWorldSuccess()
        {
            OpenPopGameSelect();
        }

        /// <summary>
        /// Reads only the first room in the list. It records that room's kind on GameMgr in every
        /// case, but fills mPopRoom only when the kind is Pop_Room and leaves it null otherwise.
        /// </summary>
        private void GetRoomList(JsonArray roomlist_msg)
        {
            if (roomlist_msg == null) return;
            mPopRoom = null;
            GameType roomType = (GameType)0;
            JsonObject roomJso = roomlist_msg[0] as JsonObject;
            roomType = (GameType)Convert.ToInt32(roomJso["gameKind"]);
            Singleton<GameMgr>.Instance().RoomKindId = roomType;
            if (roomType == GameType.Pop_Room)
            {
                mPopRoom = new Room();
                mPopRoom.KindID = (GameType)Utils.GetInt(roomJso, "gameKind", -1);
                mPopRoom.RoomID = System.Convert.ToInt32(roomJso["id"]);
            }
        }

        /// <summary>
        /// mPopRoom is cleared and rebuilt from the list before sitting down, and the sit-down
        /// reply's room list is parsed the same way to refresh it.
        /// </summary>
        private void EnterPopGame(JsonArray roomlist_msg)
        {
            if (roomlist_msg == null) return;
            mPopRoom = null;
            GetRoomList(roomlist_msg);
            MonoSingleton<NetMgr>.Instance().RequestSitdown(mPopRoom.RoomID, js => 
            {
                GetRoomList(new getRoomList(js).roomList);
            }, 65535, string.Empty, -1);
        }

        /// <summary>
        /// Relies on main from the last successful EnterLevel.
        /// </summary>
        public void ShowChallengeFailed()
        {
            main.ShowChallengeFailedView();
        }

        private List<Item> mAwardItem = new List<Item>();

        private Room mPopRoom;
    }
}
