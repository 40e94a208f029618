/*
 * Shows the end-of-fight result only after two separate inputs have both arrived. RoomEndMsg
 * reports that the fight is over, and AwardMessage parses rank and rewards from JSON after a
 * two-second delay. Each path sets its flag and calls ShowEndView, which does nothing until both
 * flags are true. It then opens either the success panel, with pooled reward icons and a particle
 * effect, or the fail panel, with gold and rank. The ensure button clears the panels and the pool,
 * quits the room and sends the close-boss-room message; disabling the object resets the views and
 * both flags.
 */
using System;
using System.Collections.Generic;
using FrameWork;
using UnityEngine;
using Debuger = FrameWork.Debuger;
using SimpleJson;
using System.Collections;
using static Utils;

public class UIBossRoomEndView : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// Passed to the SimplePool in Awake, so it must be set before Awake runs.
    /// </summary>
    public Transform m_awardItem;
    Transform m_success;
    List<Item> m_awardItemStringList = new List<Item>();
    UIGrid m_successBottomLabel;
    Transform m_successBossSuccess;
    Transform m_successButton;
    Transform m_shareButton;
    Transform m_failButton;
    Transform m_mingCiLabel;
    ParticleSystem m_bossSuccessParticleSystem;
    Transform m_dark;
    Transform m_fail;
    UILabel m_failPaiMing;
    UILabel m_failJiangLi;
    UILabel m_failBossName;

    /// <summary>
    /// The caller sets this before RoomEndMsg. It chooses the success or fail panel, and m_bossID
    /// also picks the boss name shown on the fail panel.
    /// </summary>
    public bool m_playerIsSuccess;
    public int m_bossID;
    int m_jingBi;
    int m_ruChangQuan;
    int m_rank;

    SimplePool<UIItemIcon> mPool;

    /// <summary>
    /// m_awardMsgComing is set once the award JSON has been parsed and m_waitForAward once the
    /// fight end is reported; OnEnable, OnEnsure and disabling all clear both.
    /// </summary>
    bool m_awardMsgComing;
    bool m_waitForAward;

    #endregion

    #region Unity lifecycle

    private void Awake()
    {
        mPool = new SimplePool<UIItemIcon>(m_awardItem);
        m_dark = transform.FindChild("dark");
        m_success = transform.FindChild("BossSuccess");
        m_successBossSuccess = transform.FindChild("BossSuccess/BossSuccess");
        m_successBottomLabel = transform.FindChild("BossSuccess/BottomLabel").GetComponent<UIGrid>();
        m_mingCiLabel = m_successBossSuccess.FindChild("MingCiLabel");
        m_bossSuccessParticleSystem = m_success.FindChild("Particle").GetComponent<ParticleSystem>();
        // The effect is stopped at start so it plays only when the success view opens.
        m_bossSuccessParticleSystem.Stop();
        m_successButton = m_success.FindChild("EnsureButton");
        m_shareButton = m_success.FindChild("ShareButton");
        m_fail = transform.FindChild("BossFail");
        m_failJiangLi = m_fail.FindChild("JinBiJiangLi/Value").GetComponent<UILabel>();
        m_failPaiMing = m_fail.FindChild("PaiMing/Value").GetComponent<UILabel>();
        m_failButton = m_fail.FindChild("EnsureButton");
        m_failBossName = m_fail.FindChild("BossTaoZou/BossNameLabel").GetComponent<UILabel>();
        m_fail.gameObject.SetActive(false);
    }
    
    void OnEnable()
    {
        m_awardMsgComing = false;
        m_waitForAward = false;
    }

    #endregion

    #region Methods

    void InitFailView(bool hasPass, int bossId)
    {
        m_fail.gameObject.SetActive(true);
        m_success.gameObject.SetActive(false);
        m_dark.gameObject.SetActive(true);
        Utils.OnClick(m_failButton, OnEnsure, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        m_failJiangLi.text = m_jingBi.ToString();
        m_failPaiMing.text = m_rank.ToString();
        // Any boss id other than 2001 shows the second name key.
        m_failBossName.text = bossId == 2001 ? "TEXT_BOSSNAME_01" : "TEXT_BOSSNAME_02";
    }

    public void AwardMessage(object objs)
    {
        // The object is activated first because Unity cannot start a coroutine on an inactive
        // object; if it was inactive, this activation runs OnEnable, which clears both flags.
        transform.gameObject.SetActive(true);
        // The payload must be a JsonObject, because any other type throws on this cast.
        JsonObject message = (JsonObject)objs;
        StartCoroutine(AwardMessageDelay(message));
    }

    IEnumerator AwardMessageDelay(JsonObject objMsg)
    {
        Debuger.Log("Boss奖励消息已经到来" + objMsg.ToString());
        // The award waits two seconds before it is parsed; if the object is disabled during that
        // time, the coroutine stops and the award is never recorded.
        yield return new WaitForSeconds(2f);
        
        JsonObject message = objMsg;

        // The rank entry is required and the Award entry is optional; without Award the item list
        // stays empty and m_jingBi keeps its previous value.
        m_rank = Convert.ToInt32(message["rank"]);        
        m_awardItemStringList.Clear();
        if (message.ContainsKey("Award"))
        {
            JsonObject award = message["Award"] as JsonObject;
            m_awardItemStringList = Item.CreateItemListFromJson(award);
            // The gold reward is read from the award's 1001 entry, with -1 when it is absent, and
            // is shown on the fail panel.
            m_jingBi = Utils.GetInt(award, "1001", -1);
        }
        
        m_awardMsgComing = true;
        ShowEndView();
    }

    void ShowEndView()
    {
        Debuger.Log("Show m_awardMsgComing:" + m_awardMsgComing + "  m_waitForAward:" + m_waitForAward);

        // Example: RoomEndMsg arrives first, sets m_waitForAward and returns here without showing
        // anything; two seconds after AwardMessage, m_awardMsgComing becomes true and that call
        // opens the view.
        if (m_awardMsgComing && m_waitForAward)
        {
            transform.gameObject.SetActive(true);
            if (m_playerIsSuccess == true)
            {
                Debuger.Log("SUCCESS!!!!!!!!!!!!!!!!!!!!!!!!!");
                InitSuccessView(true);
            }
            else
            {
                Debuger.Log("FAIL!!!!!!!!!!!!!!!!!!!!!!!!!");
                InitFailView(false, m_bossID);
            }
        }
    }

    public void RoomEndMsg()
    {
        m_waitForAward = true;
        ShowEndView();
    }

    void InitSuccessView(bool hasPass)
    {
        m_playerIsSuccess = true;
        m_fail.gameObject.SetActive(false);
        m_success.gameObject.SetActive(true);
        m_dark.gameObject.SetActive(true);
        m_shareButton.gameObject.SetActive(false);
        Utils.OnClick(m_successButton, OnEnsure, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_shareButton, OnShare, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        m_success.gameObject.SetActive(true);
        m_mingCiLabel.GetComponent<UILabel>().text = m_rank.ToString();
        Utils.GetAllComponents<TweenScale>(m_successBossSuccess, null).ForEach(ts =>
        {
            ts.Replay();
        });
        // Icons from an earlier show are released before new ones are created. Only items that
        // exist with a positive count get an icon, keyed by template id.
        mPool.DestoryAll();
        
        foreach (Item m in m_awardItemStringList)
		{
            if(m.IsExist && m.Num > 0){
                mPool.Create(m.ItemTemplateId.ToString(), m_successBottomLabel.transform).Set(m);
            }
		}
        // The grid is repositioned after all icons are added, so its layout covers the whole list.
        m_successBottomLabel.Reposition();
        // Stop followed by Play restarts the effect from the beginning even if it is still
        // playing.
        m_bossSuccessParticleSystem.Stop();
        m_bossSuccessParticleSystem.Play();

        // Clears the static score list that the rank panel fills.
        UIBossRoomRank.playerScore.Clear();
    }

    void OnShare(GameObject obj)
    {
        m_shareButton.gameObject.SetActive(false);
        MonoSingleton<ShareSdkUtils>.Instance().CurrentScreenImage();
    }

    void OnEnsure(GameObject button)
    {
        m_shareButton.gameObject.SetActive(true);
        mPool.DestoryAll();
        m_fail.gameObject.SetActive(false);
        m_success.gameObject.SetActive(false);
        m_dark.gameObject.SetActive(false);

        // The quit comes before the close notification. UIBossRoom answers that notification by
        // getting the end view from the UI manager and calling its CloseBossRoom.
        Singleton<GameMgr>.Instance().QuitRoom(GameType.Room_Max);

        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Close_BossRoom, null);      
        m_awardMsgComing = false;
        m_waitForAward = false;
    }

    private void AndroidBackRegisterEvent_CloseRoom()
    {
        m_shareButton.gameObject.SetActive(true);
        mPool.DestoryAll();
        m_fail.gameObject.SetActive(false);
        m_success.gameObject.SetActive(false);
        m_dark.gameObject.SetActive(false);
        m_awardMsgComing = false;
        m_waitForAward = false;
    }

    /// <summary>
    /// Hides the panels and releases the icons but, unlike OnEnsure, leaves the flags and the share
    /// button as they are.
    /// </summary>
    public void CloseBossRoom(object obj)
    {
        mPool.DestoryAll();
        m_fail.gameObject.SetActive(false);
        m_success.gameObject.SetActive(false);
        m_dark.gameObject.SetActive(false);
    }

    /// <summary>
    /// Disabling resets the views and flags, so a half-finished result does not carry over to the
    /// next show.
    /// </summary>
    private void OnDisable()
    {
        AndroidBackRegisterEvent_CloseRoom();
    }
    #endregion
}
