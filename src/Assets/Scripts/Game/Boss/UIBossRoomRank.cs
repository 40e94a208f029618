/*
 * Runs the boss room's side panel: a part counter, the time left with a countdown in the last 30
 * seconds, and up to four ranked player rows, plus buttons that slide the panel in and out. Awake
 * caches the child transforms, hides the rows and the countdown, and registers handlers with the
 * game manager. Score, player-enter and player-quit messages all rebuild the ranking from the game
 * manager's player list into the static playerScore list and redraw the rows. Part counts come
 * from the boss template and the boss room manager, and UIBossRoom calls InitRankView when the
 * room resets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FrameWork;
using UnityEngine;
using Debuger = FrameWork.Debuger;

[AddComponentMenu("Game/UIBossRoomRank")]
public class UIBossRoomRank : MonoBehaviour
{
    #region Fields
    private Transform m_transform;
    private Transform m_msg;
    
    private UILabel m_partNum;       
    private UILabel m_leftTime;      
    private Transform m_ranks;
    private Transform m_popButton;      
    private Transform m_pushButton;      
    private TweenPosition m_tweener;

    /// <summary>
    /// Holds the row transforms rank_0 to rank_3 in index order; FreshRank fills them from the end.
    /// </summary>
    private ArrayList m_rankList = new ArrayList();
    
    private UILabel m_countLabel;       
    /// <summary>
    /// Public because it must be set before Awake, which reads its UILabel.
    /// </summary>
    public Transform m_countDown;

    /// <summary>
    /// Set when the boss is killed so the countdown stays hidden; OnInitTime clears it, and so does
    /// the countdown reaching zero.
    /// </summary>
    private bool m_isBossDie = false;
    #endregion

    /// <summary>
    /// Static so the end view can clear it; each recalculation replaces it with a newly sorted
    /// list.
    /// </summary>
    public static List<Player> playerScore = new List<Player>();
    private bool m_isFresh;

    private int m_curPartNum;
    private int m_totlePart;
    private int m_totleLeftTime;
    #region Unity lifecycle

    private void Awake()
    {
        m_transform = transform.FindChild("Tween");
        m_msg       = m_transform.FindChild("BossMsg");

        m_leftTime  = m_msg.FindChild("Time").GetComponent<UILabel>();
        m_partNum   = m_msg.FindChild("componentNum").GetComponent<UILabel>();

        m_ranks     = m_transform.FindChild("Rank");
        m_popButton = m_transform.FindChild("popButton");
        m_pushButton = m_transform.FindChild("pushButton");
        m_tweener   = m_transform.GetComponent<TweenPosition>();
        m_countLabel = m_countDown.GetComponent<UILabel>();
        m_countDown.gameObject.SetActive(false);

        // Exactly four rows named rank_0 to rank_3 are expected under Rank.
        for (int i = 0; i < 4;i++ )
        {
            Transform rank = m_ranks.FindChild("rank_" + i);
            rank.gameObject.SetActive(false);
            m_rankList.Add(rank);
        }

        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Calculate_Score, this, OnCalculate);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Shoot_Down_Part, this, OnShootDownPart);
        // The enter and quit messages reuse OnCalculate, so the board reorders whenever the set of
        // players changes.
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_New_Player_Enter, this, OnCalculate);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Player_Quit, this, OnCalculate);

        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Fresh_Time, this, OnFreshTime);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Init_Time, this, OnInitTime);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Init_BossMsg, this, OnInitBossMsg);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Boss_Been_Killed, this, OnBossDie);
        EventListen();
    }

    private void OnInitBossMsg(object obj)
    {
        if (!gameObject.activeInHierarchy)
            return;

        BossTemplate bt = TemplateMgr<BossTemplateMgr, BossTemplate>.Dic[Singleton<BossRoomMgr>.Instance().CurBossId];

        if (bt == null)
        {
            Debuger.Log(Singleton<BossRoomMgr>.Instance().CurBossId);
        }

        // The total comes from the template's ShedNum and the remaining count from the manager,
        // shown as current/total, for example 3/5.
        m_totlePart = bt.ShedNum;
        m_curPartNum = Singleton<BossRoomMgr>.Instance().PartNum;       	
        m_partNum.text = m_curPartNum.ToString() + "/" + m_totlePart.ToString();
    }

    private void OnInitTime(object obj)
    {
        m_isBossDie = false;
        if (!gameObject.activeInHierarchy)
            return;
        Debuger.Log("OnInitTime==="+ Singleton<BossRoomMgr>.Instance().BossRoomTime);
        
        // The reloaded count reaches the label on the next FreshRank or shoot-down update.
        m_curPartNum = Singleton<BossRoomMgr>.Instance().PartNum;

        m_countDown.gameObject.SetActive(false);
    }

    private void OnFreshTime(object obj)
    {
        if (!gameObject.activeInHierarchy)
            return;

        if (obj == null)
            return;
        Clock clock = (Clock)obj;

        if (clock.Key != EN_CLOCK_TYPE.BOSSROOM)
        {
            return;
        }
        OnchangeTime(Utils.FomatTime(clock.leftSecond));
        // The countdown shows only while 0 to 30 seconds are left and the boss is alive. Both
        // tweens are reset and replayed on every tick, so the number pulses once per update, and
        // the label shows the floored seconds.
        if ((clock.leftSecond <= 30) && (clock.leftSecond >= 0) && (m_isBossDie == false))
        {
            m_countDown.gameObject.SetActive(true);
            m_countDown.transform.position = new Vector3(0.0f, 5.8f,0);
            m_countDown.GetComponent<TweenAlpha>().ResetToBeginning();
            m_countDown.GetComponent<TweenScale>().ResetToBeginning();

            m_countDown.GetComponent<TweenAlpha>().PlayForward();
            m_countDown.GetComponent<TweenScale>().PlayForward();
            m_countLabel.text = Mathf.FloorToInt(clock.leftSecond).ToString();
            OnchangeTime(Utils.FomatTime(clock.leftSecond));
            // At zero seconds left, the countdown hides and the boss flag is cleared.
            if ((clock.leftSecond == 0) || (m_isBossDie == true))
            {
                m_countDown.gameObject.SetActive(false);
                m_isBossDie = false;
            }
        }
        else
        {
            m_countDown.gameObject.SetActive(false);
        }
    }

    private void OnchangeTime(string time)
    {
        m_leftTime.text = time;
    }

    private void OnShootDownPart(object obj)
    {
        if (!gameObject.activeInHierarchy) return;
        // The count is decremented locally for each message; OnInitBossMsg and InitRankView reload
        // it from the manager.
        m_curPartNum--;     
        m_partNum.text = m_curPartNum.ToString() + "/" + m_totlePart.ToString();
    }

    private void EventListen()
    {
        UIEventListener.Get(m_popButton.gameObject).onClick = OnPop;
        UIEventListener.Get(m_pushButton.gameObject).onClick = OnPush;
    }

    private void ResetView()
    {
        // All four rows are hidden before FreshRank redraws, so rows of players who left
        // disappear.
        foreach (Transform rank in m_rankList)
        {
            rank.gameObject.SetActive(false);
        }
    }

    private void OnEnable()
    {
        ResetView();
    }

    private void OnPop(GameObject pop)
    {
        // OnPop slides the panel forward and shows the push button; OnPush plays the tween back
        // and restores the pop button.
        m_tweener.enabled = true;
        m_tweener.PlayForward();
        m_popButton.gameObject.SetActive(false);
        m_pushButton.gameObject.SetActive(true);
    }

    private void OnPush(GameObject pop)
    {
        m_tweener.enabled = true;
        m_tweener.PlayReverse();
        m_popButton.gameObject.SetActive(true);
        m_pushButton.gameObject.SetActive(false);
    }

    public void InitRankView(int bossId)
    {
        playerScore.Clear();
        BossTemplate template = TemplateMgr<BossTemplateMgr, BossTemplate>.Dic[Singleton<BossRoomMgr>.Instance().CurBossId];

        if (template == null)
        {
            Debuger.Log(Singleton<BossRoomMgr>.Instance().CurBossId);
        }
        else
        {
            Debuger.Log("InitRankView==="+Singleton<BossRoomMgr>.Instance().BossRoomTime);
            m_totlePart = template.ShedNum;
            m_curPartNum = Singleton<BossRoomMgr>.Instance().PartNum;       
            m_partNum.text = m_curPartNum.ToString() + "/" + m_totlePart.ToString();
            // OnCalculate ignores its argument, so null is passed, but it still returns early
            // while the panel is inactive; the OnPop call then opens the panel on every room
            // reset.
            OnCalculate(null);
            OnPop(null);
        }
    }

    private void OnCalculate(object obj)
    {
        if (!gameObject.activeInHierarchy)
            return;

        playerScore = QustSort();		

        FreshRank();
    }

    private List<Player> QustSort()
    {
        List<Player> plist = new List<Player>();

        foreach (Player player in Singleton<GameMgr>.Instance().PlayerList.Values)
        {
            plist.Add(player);
        }
        // The comparer returns the score difference cast to int, which gives ascending order. For
        // scores 50, 200 and 120, the list becomes 50, 120, 200.
        plist.Sort(delegate(Player x, Player y) { return (int)(x.Score - y.Score); });
        return plist;
    }

    private void FreshRank()
    {
        ResetView();
        int i = 0;
        m_partNum.text = m_curPartNum.ToString() + "/" + m_totlePart.ToString();
        foreach (Player player in playerScore)
        {
            // Rows are filled from the end. With three players sorted 50, 120, 200: 50 goes to
            // rank_2, 120 to rank_1 and 200 to rank_0, so the highest score lands in the first
            // row.
            Transform rank = (Transform)m_rankList[playerScore.Count - i - 1];
            rank.gameObject.SetActive(true);
            rank.FindChild("username").GetComponent<UILabel>().text = player.NickName;
            rank.FindChild("score").GetComponent<UILabel>().text = player.Score.ToString();
            rank.FindChild("icon").GetComponent<UISprite>().spriteName = Utils.GetFaceId(player.Icon);
            i++;
        }
    }

    private void OnBossDie(object obj)
    {
        // Only sets the flag; on the next time tick the outer condition fails and the countdown
        // hides.
        m_isBossDie = true;
        return;
    }

    #endregion
}
