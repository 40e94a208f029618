/*
 * Tracks the fish king event in the current room. Assigning CurrentFishType a type from the pool's
 * fish king list marks it alive, broadcasts its arrival and fetches room info. GetCurrentInfo and
 * GetNextTime each keep polling the server through clocks that request again when they run out.
 * The gold award request stores the award and either shows the info view or reports success to a
 * callback. The logout delegate resets the state.
 */
using System;
using FrameWork;
using SimpleJson;
using UnityEngine;

public class FishKingMgr : Singleton<FishKingMgr>
{
    public Item SingleAward { get; set; }
    public FishKingRoomInfo CurrentInfo { get; set; }
    private FishType m_currentFishType;
    /// <summary>
    /// The setter only acts on a real change. IsAlive is set true for fish king types but is never
    /// set false here; only InitData resets it.
    /// </summary>
    public FishType CurrentFishType
    {
      get { return m_currentFishType;}
      set
      {
        if(m_currentFishType != value)
        {
          m_currentFishType = value;
          if (FishPoolMngr.Instance().FishKingList.Contains(m_currentFishType))
          {
            IsAlive = true;
            Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Fish_Coming, m_currentFishType);
            GetCurrentInfo(m_currentFishType);
          }
        }
      }
    }
    public bool IsAlive { get; set; }

    public FishKingMgr()
    {
        InitData();
        Singleton<GameMgr>.Instance().AddIntoLogoutDelegate(() => 
        {
            InitData();
        });
    }
    
    public void InitData()
    {
        IsAlive = false;
        // Setting the type to none clears the previous one, so the next fish king of the same type
        // counts as a change and fires again.
        CurrentFishType = FishType.Fish_TYPE_NONE;
    }

    /// <summary>
    /// 获取下场nextTime
    /// </summary>
    public void GetNextTime()
    {
        JsonObject js = new JsonObject();
        // Rooms other than regular and invite rooms send -1 as the room ID.
        int roomID = -1;
        switch (Singleton<GameMgr>.Instance().RoomKindId)
        {
            case GameType.Regular_Room:
            case GameType.Inivite_Room:
                roomID = Singleton<GameMgr>.Instance().RoomId;
                break;
        }
        js["roomID"] = roomID;
        MonoSingleton<Net>.Instance().Request(RequestPro.FishKingNextTime, js, 
            (JsonObject js1) => 
            {
                FishKingNextTime response = new FishKingNextTime(js1);
                // A positive countdown starts the next-time clock, which re-requests when it
                // expires, and stores the returned name as the clock's extra data. A zero or
                // negative countdown ends the polling.
                if (response.leftSecond > 0)
                {
                    Clock.CreateClock(EN_CLOCK_TYPE.FISHKINGNEXT, response.leftSecond, null,
                        (Clock over) =>
                        {
                            GetNextTime();
                        });
                    Clock.GetClock(EN_CLOCK_TYPE.FISHKINGNEXT).extra = response.name;
                }
            });
    }

    #region 金鲨相关

    /// <summary>
    /// With `isGetReward` false this only queries: result 1 opens the gold info view in award mode.
    /// With it true, the callback receives true only for result 0. Results 0 and 1 both store the
    /// returned award.
    /// </summary>
    public void GetGoldAward(bool isGetReward, Action<bool> action = null)
    {
        JsonObject js = new JsonObject();
        js["isGetReward"] = isGetReward;
        MonoSingleton<Net>.Instance().Request(RequestPro.FishKingGetAward, js,
            (JsonObject js1) =>
            {
                FishKingGetAward response = new FishKingGetAward(js1);
                if (response.result == 0 || response.result == 1)
                {
                    SingleAward = response.award;
                }
                if (!isGetReward)
                {
                    if (response.result == 1)
                    {
                        ShowCurrentInfo(FishType.FishKing_Gold, true);
                    }
                }
                else
                {
                    if (action != null)
                    {
                        action(response.result == 0);
                    }
                }
            });
    }

    /// <summary>
    /// 获取金鲨当前的信息 
    /// </summary>
    public void GetCurrentInfo(FishType fishType)
    {
        JsonObject js = new JsonObject();
        js["fishType"] = (int)fishType;
        MonoSingleton<Net>.Instance().Request(RequestPro.FishKingRoomInfo, js, 
            (JsonObject js1) => 
            {
                // The parsed info replaces CurrentInfo on every reply, even when the countdown has
                // ended.
                CurrentInfo = new FishKingRoomInfo(js1);
                if (CurrentInfo.leftSecond > 0)
                {
                    Clock.CreateClock(EN_CLOCK_TYPE.FISHKINGCURRENT, CurrentInfo.leftSecond, null,
                        (Clock over) =>
                        {
                            // The expiry callback re-requests the same fish type it was created
                            // for. The view below, however, is shown for whatever type is current
                            // when the reply arrives.
                            GetCurrentInfo(fishType);
                        });
                    ShowCurrentInfo(m_currentFishType);
                }
                else
                {
                    Clock.StopClock(EN_CLOCK_TYPE.FISHKINGCURRENT);
                }                
            });
    }

    /// <summary>
    /// The view is created only while playing in a regular or invite room; elsewhere the call does
    /// nothing.
    /// </summary>
    void ShowCurrentInfo(FishType fishType, bool isGetAward = false)
    {
        if (Singleton<GameMgr>.Instance().IsPlaying &&
            (Singleton<GameMgr>.Instance().RoomKindId == GameType.Regular_Room ||
             Singleton<GameMgr>.Instance().RoomKindId == GameType.Inivite_Room))
        {
            MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UIFISHKINGROOMINFO)
                        .GetComponent<UIFishKingRoomInfo>().InitView(fishType, isGetAward);
        }
    }
    #endregion
}
