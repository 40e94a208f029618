 /*
  * Shows the online-time reward box and keeps its countdown across openings by saving the
  * remaining seconds in PlayerPrefs under a key built from the player's Uid. OnEnable reads that
  * saved value and does one of three things: it starts or resumes the ONLINE clock, it signals
  * that a reward is ready, or it stops everything once all rewards are taken. Each clock tick
  * reaches OnReFreshTime, which writes the remaining seconds back. When the clock reaches zero,
  * OnReFreshTime broadcasts UINotify_New_OnLine with true, and OnTipNewOnline turns that message
  * into the splash and label state. Clicking the box opens the online award UI.
  */
 using UnityEngine;
using FrameWork;

public class UIBoxView : MonoBehaviour 
{

    /// <summary>
    /// Read when the component is constructed, so it holds whichever player GameMgr reports as Self
    /// at that moment, and the key built in Awake depends on it.
    /// </summary>
    Player player = Singleton<GameMgr>.Instance().Self;

    Transform m_boxSplash;

    UILabel m_timeLab;

    string playerkeys;

	// Use this for initialization
	void Awake ()
    {
        m_boxSplash = transform.FindChild("New");
        m_timeLab = transform.FindChild("time").GetComponent<UILabel>();
        // The value under this key is 0 when no countdown is saved and 1 once the clock has run
        // out without the reward being taken. Otherwise it is the remaining seconds, as written by
        // OnReFreshTime.
        playerkeys = "_OnlineTime"+ player.Uid;
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_New_OnLine, this, OnTipNewOnline);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Fresh_Time, this, OnReFreshTime);
        Utils.Register(UIGameMsgType.UINotify_Player_Quit_Room, this, (o)=>
        {
            // 围观炮台房离开时倒计时停止
            Clock.StopClock(EN_CLOCK_TYPE.ONLINE);
        });
        Utils.OnClickNoScale(transform, OnOpenOnlineView,EN_MUSIC_TYPE.MUSIC_001_BUTTON);
	}

    void OnEnable()
    {
        m_timeLab.text = string.Empty;
        // Refreshes the label at once if the ONLINE clock is still running from before this view
        // was disabled.
        if (Clock.CheckClock(EN_CLOCK_TYPE.ONLINE))
        { 
          OnReFreshTime(Clock.GetClock(EN_CLOCK_TYPE.ONLINE));
        }
        // 上次领奖时间是否过期
        if(player.GetOnLineReward == 0)
        {
            player.GetOnLineReward = 0;
            int time = TemplateMgr<OnLineTemplateMgr, OnLineTemplate>.Dic[0].Times;

            // 判断时间是否已经过期
            if (PlayerPrefs.GetInt(playerkeys) >= time)
            {
                PlayerPrefs.SetInt(playerkeys, time);
            }

            // 如果时间为0
            else if(PlayerPrefs.GetInt(playerkeys) == 0)
            {
                PlayerPrefs.SetInt(playerkeys, 0);
            }
        }
        // 没有领最后一个
        if (player.GetOnLineReward < TemplateMgr<OnLineTemplateMgr, OnLineTemplate>.Dic.Count)
        {

            // 如果时间为0
            if (PlayerPrefs.GetInt(playerkeys) == 0)
            {
                Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_New_OnLine, false);
                // No saved countdown, so the clock starts from the full Times of the next reward.
                // That reward is indexed by how many rewards have already been taken.
                CreateClock(TemplateMgr<OnLineTemplateMgr, OnLineTemplate>.Dic[player.GetOnLineReward].Times);
            }
            else if(PlayerPrefs.GetInt(playerkeys) == 1)
            {
                Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_New_OnLine, true);
            }
            // 如果时间还没有完不显示动画
            else
            {
                // Resumes the countdown from the stored remaining seconds.
                CreateClock(PlayerPrefs.GetInt(playerkeys));
                Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_New_OnLine, false);
            }
            
            
        }
        // 如果领的是最后一个
        else
        {
           
            // All rewards are taken, so the saved value is cleared and the clock stopped. The null
            // payload makes OnTipNewOnline show the finished text.
            PlayerPrefs.SetInt(playerkeys, 0);
            Clock.StopClock(EN_CLOCK_TYPE.ONLINE);
            Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_New_OnLine, null);
        }


    }


    void CreateClock(int leftTime)
    {
        Clock.CreateClock(EN_CLOCK_TYPE.ONLINE, leftTime, null, null, null);
    }


    void OnReFreshTime(object o)
    {
        if (o == null)
        {
            return;
        }
        Clock c = (Clock)o;

        if (c.Key != EN_CLOCK_TYPE.ONLINE)
        {
            return;
        }
        // 到时间并且没领
        if (c.leftSecond <= 0)
        {
            PlayerPrefs.SetInt(playerkeys, 1);
            Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_New_OnLine, true);
            return;
        }
        // Saving on every tick is what lets OnEnable resume the countdown after the view is
        // reopened.
        PlayerPrefs.SetInt(playerkeys, c.leftSecond);
        // 应该考虑gameObject的状态是否是Inactive的问题
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        m_timeLab.text = Utils.FomatTime(c.leftSecond);
    }

    void OnTipNewOnline(object ob)
    {
        // 已经领光了就不显示
        if (ob == null || player.GetOnLineReward >= TemplateMgr<OnLineTemplateMgr, OnLineTemplate>.Dic.Count)
        {
            m_boxSplash.gameObject.SetActive(false);
            m_timeLab.text = "TEXT_ONLINE_01";
            return;
        }
        // The payload is a bool. True shows the splash and the award label, while false hides only
        // the splash and leaves the label to the clock.
        bool isShow = System.Convert.ToBoolean(ob);
        if (!isShow)
        {
            m_boxSplash.gameObject.SetActive(false);
        }
        else
        {
            m_timeLab.text = "GainAward";
            m_boxSplash.gameObject.SetActive(true);
        }
    }

    void OnOpenOnlineView(GameObject obj)
    {
        MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.ONLINEAWARD);
    }

}
