/*
 * Shows a popup after a prize-room match, in one of two modes. Restart mode lists the room's entry
 * costs and offers quit or restart. Time-not-enough mode offers only a confirm button. m_prizeRoom
 * must be set before SetReStartGameUI or TimeIsNotEnough is called, because both read it. Restart
 * picks an enter, register or cancel-registration request by match type and room status. Each
 * frame, Update finds the room with the same RoomID in RoomMgr's list and destroys the popup once
 * that room leaves the status that keeps the current mode open.
 */
using System;
using System.Collections.Generic;
using FrameWork;
using UnityEngine;
using SimpleJson;

public class UIReStartGame : MonoBehaviour
{
    /// <summary>
    /// True only while restart mode is shown. Update uses it to choose which room status keeps the
    /// popup alive.
    /// </summary>
    private bool m_isReStart;

    /// <summary>
    /// True only while time-not-enough mode is shown. It is never set at the same time as
    /// m_isReStart.
    /// </summary>
    private bool m_isTimeNotEnough;

    /// <summary>
    /// The room this popup describes, assigned from outside. OnYes and its helpers decide from this
    /// object's Type, Status and IsRegistration, not from m_netPrizeRoom.
    /// </summary>
    public PrizeRoom m_prizeRoom;

    private Transform m_quitButton;

    private Transform m_reStartButton;

    private Transform m_ensure;

    private Transform m_challengeNumObj;

    private UILabel m_challengeNumLabel;

    private Transform m_roomTopScore;

    private UILabel m_roomTopScoreLabel;

    private Transform m_roomTopRank;

    private UILabel m_roomTopRankLabel;

    private Transform m_challengeNeed;

    private UILabel m_challengeNeedLabel;

    /// <summary>
    /// Template that is cloned once into m_grid for each cost row that SetReStartGameUI shows.
    /// </summary>
    public Transform m_reStartNeedObj;

    private Transform m_grid;

    private Transform m_isReStartOrNot;

    private Transform m_timeIsNotEnough;

    /// <summary>
    /// The room with the same RoomID that Update last found in RoomMgr's list. Only Update writes
    /// or reads it.
    /// </summary>
    private PrizeRoom m_netPrizeRoom;

    /// <summary>
    /// The cost rows made by the last SetReStartGameUI call. They are destroyed and the list
    /// cleared at the start of the next call, so repeated calls do not stack rows.
    /// </summary>
    private List<Transform> m_limitObjList = new List<Transform>();

    /// <summary>
    /// Each lookup expects a child with that exact name. The mode methods dereference these fields
    /// without null checks.
    /// </summary>
    private void Awake()
    {
        m_quitButton          = transform.FindChild("Quit");
        m_reStartButton       = transform.FindChild("ReStart");
        m_challengeNumObj     = transform.FindChild("CanChallengeNum");
        m_challengeNumLabel   = m_challengeNumObj.GetComponent<UILabel>();
        m_roomTopScore        = transform.FindChild("RoomTopScore");
        m_roomTopScoreLabel   = m_roomTopScore.GetComponent<UILabel>();
        m_roomTopRank         = transform.FindChild("RoomTopRank");
        m_roomTopRankLabel    = m_roomTopRank.GetComponent<UILabel>();
        m_challengeNeed       = transform.FindChild("ChallengeNeed");
        m_challengeNeedLabel  = m_challengeNeed.GetComponent<UILabel>();
        m_ensure              = transform.FindChild("Ensure");
        m_isReStartOrNot      = transform.FindChild("isRestartOrNot");
        m_timeIsNotEnough     = transform.FindChild("TimeIsNotEnough");
        m_grid                = transform.FindChild("Grid");
    }

    /// <summary>
    /// Switches to restart mode, rebuilds the cost rows from the room detail's roomLimit, and fills
    /// the score, rank and challenge-count labels.
    /// </summary>
    public void SetReStartGameUI(int topScore, int topRank, int num)
    {
        m_isReStart = true;
        m_isTimeNotEnough = false;
        m_quitButton.gameObject.SetActive(true);
        m_reStartButton.gameObject.SetActive(true);
        m_challengeNumObj.gameObject.SetActive(true);
        m_roomTopScore.gameObject.SetActive(true);
        m_roomTopRank.gameObject.SetActive(true);
        m_challengeNeed.gameObject.SetActive(true);
        m_ensure.gameObject.SetActive(false);
        m_isReStartOrNot.gameObject.SetActive(false);
        m_timeIsNotEnough.gameObject.SetActive(false);
        Debuger.Log("请求的RoomID" + m_prizeRoom.RoomID);
        // Assigning onClick, rather than adding to it, replaces any earlier handler, so repeated
        // calls leave one handler per button.
        UIEventListener.Get(m_quitButton.gameObject).onClick = Quit;
        UIEventListener.Get(m_reStartButton.gameObject).onClick = ReStart;
        if (m_limitObjList != null)
        {
            foreach (Transform limitTransform in m_limitObjList)
            {
                UnityEngine.Object.Destroy(limitTransform.gameObject);
            }
            m_limitObjList.Clear();
        }
        // roomLimit maps a cost key to its required amount. Each key becomes at most one row.
        PrizeRoomDetail detail = Singleton<RoomMgr>.Instance().PrizeRoomById(m_prizeRoom.RoomID).detail;
        JsonObject roomLimit = detail.roomLimit;
        int limitCount = 0;
        foreach (string key in roomLimit.Keys)
        {
            int itemId = Utils.TryParseInt(key);
            // Key mapping: 2001 becomes 1001, 2002 becomes 2001, 2003 becomes 1101, and "fatigue"
            // or 1201 become 1201. Keys 1001, 1003, 1004 and 1005 stay at -1 and are skipped. Any
            // other key is parsed and used as its own label id. For example, {"2002":3,"1004":1}
            // gives one row, labelled with id 2001 followed by the amount 3.
            int labelId = -1;
            if (key == "2001")
            {
                labelId = 1001;
            }
            else if (key == "2002")
            {
                labelId = 2001;
            }
            else if (key == "2003")
            {
                labelId = 1101;
            }
            else if (key == "fatigue" || key == "1201")
            {
                labelId = 1201;
            }
            else if (key != "1005" && key != "1004" && key != "1003" && key != "1001")
            {
                labelId = Utils.TryParseInt(key);
            }
            // A row is created only for a positive label id, so parsing any other key must yield a
            // value above zero.
            if (labelId > 0)
            {
                limitCount++;
                GameObject limitObj = NGUITools.AddChild(m_grid.gameObject, m_reStartNeedObj.gameObject);
                m_limitObjList.Add(limitObj.transform);
                limitObj.transform.localScale = Vector3.one;
                // Rows are named by the order they were added: "1001", "1002", "1003".
                limitObj.name = "100" + limitCount;
                Debuger.Log("物品Id" + itemId);
                limitObj.GetComponent<UILabel>().oldText = Utils.GetLabelById(labelId) + "0x0" + roomLimit[key];
                limitObj.GetComponent<UILabel>().depth = 100;
                limitObj.GetComponent<UILabel>().fontSize = 15;
            }
        }
        // Only one to three rows get explicit positions, spaced about 118 units apart at x = 0,
        // 118 and 235. Four or more rows get no position here.
        if (m_limitObjList.Count == 1)
        {
            m_limitObjList[0].transform.localPosition = Vector3.zero;
        }
        else if (m_limitObjList.Count == 2)
        {
            m_limitObjList[0].transform.localPosition = new Vector3(0f, 0f, 0f);
            m_limitObjList[1].transform.localPosition = new Vector3(118f, 0f, 0f);
        }
        else if (m_limitObjList.Count == 3)
        {
            m_limitObjList[0].transform.localPosition = Vector3.zero;
            m_limitObjList[1].transform.localPosition = new Vector3(118f, 0f, 0f);
            m_limitObjList[2].transform.localPosition = new Vector3(235f, 0f, 0f);
        }
        m_roomTopScoreLabel.text    = topScore.ToString();
        m_roomTopRankLabel.text     = topRank.ToString();
        m_challengeNumLabel.text    = num.ToString();
    }

    /// <summary>
    /// Time-not-enough mode shows only the score, the rank, the time message and the confirm
    /// button.
    /// </summary>
    public void TimeIsNotEnough(int topScore, int topRank, int needMoney = 0, int num = 0)
    {
        m_isReStart                 = false;
        m_isTimeNotEnough           = true;
        m_quitButton.gameObject.SetActive(false);
        m_reStartButton.gameObject.SetActive(false);
        m_challengeNumObj.gameObject.SetActive(false);
        m_roomTopScore.gameObject.SetActive(true);
        m_roomTopRank.gameObject.SetActive(true);
        m_challengeNeed.gameObject.SetActive(false);
        m_ensure.gameObject.SetActive(true);
        m_isReStartOrNot.gameObject.SetActive(false);
        m_timeIsNotEnough.gameObject.SetActive(true);
        m_roomTopScoreLabel.text    = topScore.ToString();
        m_roomTopRankLabel.text     = topRank.ToString();
        // Confirm just closes the popup through Quit.
        UIEventListener.Get(m_ensure.gameObject).onClick = Quit;
    }

    /// <summary>
    /// Clearing both flags stops Update from running further room checks while the object waits to
    /// be destroyed.
    /// </summary>
    private void Quit(object obj)
    {
        m_isReStart = false;
        m_isTimeNotEnough = false;
        UnityEngine.Object.Destroy(gameObject);
    }

    private void ReStart(object obj)
    {
        OnYes();
    }

    /// <summary>
    /// Branches on m_prizeRoom.Type. Any other type does nothing.
    /// </summary>
    private void OnYes()
    {
        Debuger.Log("结束ReStart" + m_prizeRoom.Type + m_prizeRoom.Status);
        if (m_prizeRoom.Type == PrizeMatchType.WHOLE_DAY_OPEN)
        {
            UpdateWholeDayOpen();
        }
        else if (m_prizeRoom.Type == PrizeMatchType.DEPEND_TIME_OPEN)
        {
            UpdateDependTimeOpen();
        }
        else if (m_prizeRoom.Type == PrizeMatchType.DEPEND_PEOPLE_OPEN)
        {
            UpdateDepenPeopleOpen();
        }
    }

    /// <summary>
    /// Whole-day rooms go straight to entering. OnEnterMatchRoom sends the request only while the
    /// status is 1.
    /// </summary>
    private void UpdateWholeDayOpen()
    {
        OnEnterMatchRoom();
    }

    /// <summary>
    /// Statuses 1 and 2 toggle registration: apply when not registered (0), cancel when registered
    /// (1). Statuses 3 and 4 enter only when registered. Any other combination does nothing, and
    /// the popup stays open.
    /// </summary>
    private void UpdateDependTimeOpen()
    {
        Debuger.Log(string.Concat(new object[]
        {
            "定时大奖赛是否注册",
            m_prizeRoom.IsRegistration,
            "状态是",
            m_prizeRoom.Status
        }));
        if (m_prizeRoom.Status == 1)
        {
            if (m_prizeRoom.IsRegistration == 0)
            {
                OnApplyMatchRoom();
            }
            else if (m_prizeRoom.IsRegistration == 1)
            {
                OnCancelApplyMatchRoom();
            }
        }
        else if (m_prizeRoom.Status == 2)
        {
            if (m_prizeRoom.IsRegistration == 0)
            {
                OnApplyMatchRoom();
            }
            else if (m_prizeRoom.IsRegistration == 1)
            {
                OnCancelApplyMatchRoom();
            }
        }
        else if (m_prizeRoom.Status == 3)
        {
            Debuger.Log("定时大奖赛进入条件状态是3");
            if (m_prizeRoom.IsRegistration == 1)
            {
                OnEnterMatchRoom();
            }
        }
        else if (m_prizeRoom.Status == 4)
        {
            if (m_prizeRoom.IsRegistration == 1)
            {
                OnEnterMatchRoom();
            }
        }
    }

    /// <summary>
    /// Status 1 toggles registration. Statuses 2 and 3 enter only when registered.
    /// </summary>
    private void UpdateDepenPeopleOpen()
    {
        if (m_prizeRoom.Status == 1)
        {
            if (m_prizeRoom.IsRegistration == 0)
            {
                OnApplyMatchRoom();
            }
            else if (m_prizeRoom.IsRegistration == 1)
            {
                OnCancelApplyMatchRoom();
            }
        }
        else if (m_prizeRoom.Status == 2)
        {
            if (m_prizeRoom.IsRegistration == 1)
            {
                OnEnterMatchRoom();
            }
        }
        else if (m_prizeRoom.Status == 3)
        {
            if (m_prizeRoom.IsRegistration == 1)
            {
                OnEnterMatchRoom();
            }
        }
    }

    /// <summary>
    /// Sends the re-enter request only for whole-day at status 1, time-based at status 3, and
    /// people-based at status 2. It destroys the popup in every case. For example, a time-based
    /// room at status 4 closes with no request sent.
    /// </summary>
    private void OnEnterMatchRoom()
    {
        MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_002_SELECTROOM, false);
        if (m_prizeRoom.Type == PrizeMatchType.WHOLE_DAY_OPEN && m_prizeRoom.Status == 1)
        {
            Debuger.Log("进入全天大奖赛比赛比赛RoomID是" + m_prizeRoom.RoomID);
            MonoSingleton<NetMgr>.Instance().OnEnterPrizeRoomAgain(m_prizeRoom.RoomID, null);
        }
        if (m_prizeRoom.Type == PrizeMatchType.DEPEND_TIME_OPEN && m_prizeRoom.Status == 3)
        {
            MonoSingleton<NetMgr>.Instance().OnEnterPrizeRoomAgain(m_prizeRoom.RoomID, null);
        }
        if (m_prizeRoom.Type == PrizeMatchType.DEPEND_PEOPLE_OPEN && m_prizeRoom.Status == 2)
        {
            MonoSingleton<NetMgr>.Instance().OnEnterPrizeRoomAgain(m_prizeRoom.RoomID, null);
        }
        UnityEngine.Object.Destroy(gameObject);
    }

    /// <summary>
    /// Unlike entering, registration requests leave the popup open.
    /// </summary>
    private void OnApplyMatchRoom()
    {
        MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_002_SELECTROOM, false);
        MonoSingleton<NetMgr>.Instance().RequestRegistration(m_prizeRoom.RoomID, false);
    }

    private void OnCancelApplyMatchRoom()
    {
        MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_002_SELECTROOM, false);
        MonoSingleton<NetMgr>.Instance().RequestCancelRegistration(m_prizeRoom.RoomID);
    }

    /// <summary>
    /// Polls RoomMgr every frame. If no room with this RoomID is in the list, the popup stays. The
    /// log lines print m_prizeRoom.Status, not the status just read.
    /// </summary>
    private void Update()
    {
        // Restart mode survives only while whole-day is at 1, time-based at 3, or people-based at
        // 2. These are the same pairs that OnEnterMatchRoom accepts.
        if (m_isReStart)
        {
            List<PrizeRoom> prizeRoomList = Singleton<RoomMgr>.Instance().PrizeRoomList;
            foreach (PrizeRoom room in prizeRoomList)
            {
                if (room.RoomID == m_prizeRoom.RoomID)
                {
                    m_netPrizeRoom = room;
                    if (m_netPrizeRoom.Type == PrizeMatchType.WHOLE_DAY_OPEN)
                    {
                        if (m_netPrizeRoom.Status != 1)
                        {
                            Debuger.Log("此时对UI销毁roomID" + m_prizeRoom.RoomID + "状态" + m_prizeRoom.Status);
                            m_isReStart = false;
                            m_isTimeNotEnough = false;
                            UnityEngine.Object.Destroy(base.gameObject);
                        }
                    }
                    else if (m_netPrizeRoom.Type == PrizeMatchType.DEPEND_TIME_OPEN)
                    {
                        if (m_netPrizeRoom.Status != 3)
                        {
                            Debuger.Log("此时对UI销毁roomID" + m_prizeRoom.RoomID + "状态" + m_prizeRoom.Status);
                            m_isReStart = false;
                            m_isTimeNotEnough = false;
                            UnityEngine.Object.Destroy(base.gameObject);
                        }
                    }
                    else if (m_netPrizeRoom.Type == PrizeMatchType.DEPEND_PEOPLE_OPEN && m_netPrizeRoom.Status != 2)
                    {
                        Debuger.Log("此时对UI销毁roomID" + m_prizeRoom.RoomID + "状态" + m_prizeRoom.Status);
                        m_isReStart = false;
                        m_isTimeNotEnough = false;
                        UnityEngine.Object.Destroy(base.gameObject);
                    }
                }
            }
        }
        // Time-not-enough mode survives only while whole-day is at 2, time-based at 4, or
        // people-based at 3. For example, a time-based room moving from 4 to 1 destroys the popup
        // on the next frame.
        if (m_isTimeNotEnough)
        {
            List<PrizeRoom> prizeRoomList = Singleton<RoomMgr>.Instance().PrizeRoomList;
            foreach (PrizeRoom room in prizeRoomList)
            {
                if (room.RoomID == m_prizeRoom.RoomID)
                {
                    m_netPrizeRoom = room;
                    if (m_netPrizeRoom.Type == PrizeMatchType.WHOLE_DAY_OPEN)
                    {
                        if (m_netPrizeRoom.Status != 2)
                        {
                            Debuger.Log("此时对UI销毁roomID" + m_prizeRoom.RoomID + "状态" + m_prizeRoom.Status);
                            m_isReStart = false;
                            m_isTimeNotEnough = false;
                            UnityEngine.Object.Destroy(base.gameObject);
                        }
                    }
                    else if (m_netPrizeRoom.Type == PrizeMatchType.DEPEND_TIME_OPEN)
                    {
                        if (m_netPrizeRoom.Status != 4)
                        {
                            Debuger.Log("此时对UI销毁roomID" + m_prizeRoom.RoomID + "状态" + m_prizeRoom.Status);
                            m_isReStart = false;
                            m_isTimeNotEnough = false;
                            UnityEngine.Object.Destroy(base.gameObject);
                        }
                    }
                    else if (m_netPrizeRoom.Type == PrizeMatchType.DEPEND_PEOPLE_OPEN && m_netPrizeRoom.Status != 3)
                    {
                        Debuger.Log("此时对UI销毁roomID" + m_prizeRoom.RoomID + "状态" + m_prizeRoom.Status);
                        m_isReStart = false;
                        m_isTimeNotEnough = false;
                        UnityEngine.Object.Destroy(base.gameObject);
                    }
                }
            }
        }
    }
}
