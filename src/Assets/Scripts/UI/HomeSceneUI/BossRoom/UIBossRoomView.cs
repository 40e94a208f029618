/*
 * Fills the boss selection list. When enabled, it replays the grid's slide-in tween, pushes a back
 * handler that sends the back-to-main message, and starts a coroutine that binds the three cards.
 * A room-state message reruns that coroutine while the view is active. Card 0 gets room 2002 and
 * card 1 gets room 2001, each with its boss template. Card 2 is left empty and is shown only when
 * the appraisal switch is off.
 */
using FrameWork;
using UnityEngine;
using Debuger = FrameWork.Debuger;
using System.Collections.Generic;
using System.Collections;

public class UIBossRoomView : MonoBehaviour
{
    #region Fields
    private Transform m_transform;
    private Transform m_bossCard;
    private Transform m_enterBoss;
    private bool isExit = true;
    private Transform m_view;
    private Transform bossItem;
    private Transform[] _BossItem;
    private Transform m_tipClone;
    private Player player = Singleton<GameMgr>.Instance().Self;
    #endregion

    /// <summary>
    /// At least three cards must be assigned, because the coroutine uses indices 0 to 2.
    /// </summary>
    public List<UIBossRoomCard> m_rooms;


    #region Unity lifecycle

    private void Awake()
    {
        m_transform = transform;
        m_bossCard = m_transform.Find("View/BossRoom/Grid");
        Utils.Register(UIGameMsgType.UINotify_Change_BossRoom_State, this, ReFreshSingleBossCard);
    }

    private void ReFreshSingleBossCard(object obj)
    {
        if (!gameObject.activeInHierarchy)
            return;

        StartCoroutine(InitViewFromTemplate());
    }

    private void OnEnable()
    {
        m_bossCard.GetComponent<TweenPosition>().Replay();
        StartCoroutine(InitViewFromTemplate());
        MonoSingleton<BackEventMgr>.Instance().PushStack(transform, (o) =>
        {
            Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Back_To_Main, null);
        });
    }

    private void OnDisable()
    {
        // Resetting the tween here lets the next OnEnable replay it from the start.
        m_bossCard.GetComponent<TweenPosition>().ResetToBeginning();
    }

    // 这个携程主要是为了界面真正出来之后再刷新界面数据。保证时刷新做得事情用户真正看到了
    IEnumerator InitViewFromTemplate()
    {
        yield return null;
        
        m_rooms[0].ShowBossListUI(Singleton<RoomMgr>.Instance().BossRoomById(2002), TemplateMgr<BossTemplateMgr, BossTemplate>.Dic[2002]);
        m_rooms[1].ShowBossListUI(Singleton<RoomMgr>.Instance().BossRoomById(2001), TemplateMgr<BossTemplateMgr, BossTemplate>.Dic[2001]);
        m_rooms[2].EmptyCard();
        Utils.SetActive<UIBossRoomCard>(m_rooms[2], !Singleton<VersionSwitch>.Instance().OpenAppraisal);
    }

    #endregion
}
