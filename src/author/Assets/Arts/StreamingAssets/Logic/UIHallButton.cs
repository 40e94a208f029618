/*
 * Drives the hall's button anchors. It hides or shows the side buttons when the left bar pops,
 * hides the whole object when the player quits a room, and shows the lottery and equipment bars
 * depending on the current room. On a level change it queues tutorial arrows for the puzzle bar or
 * the level-up reward button.
 */
using UnityEngine;
using FrameWork;

public class UIHallButton : MonoBehaviour {
    /// <summary>
    /// Buttons toggled together by the left-bar pop message.
    /// </summary>
    public Transform[] m_tansform;
    Transform m_levelPackage;
    Transform m_leftBar;
    Transform m_lotteryBar;
    Transform m_equimentBar;

    void Awake() {
        m_leftBar = transform.Find("Anchors/LeftBar");
        m_lotteryBar = transform.Find("Anchors/LotteryBar");
        m_levelPackage = transform.Find("Anchors/Level_Button");
        m_equimentBar = transform.Find("Anchors/EquipmentBar");
        // Handlers are registered in Awake, so they keep working while this object is inactive.
        Utils.Register(UIGameMsgType.UINotify_PopLeftBar, this, OnPopClick);
        Utils.Register(UIGameMsgType.UINotify_Player_Quit_Room, this, g => this.gameObject.SetActive(false));
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Change_level, this, AddIntoGuide);
    }

    void OnEnable() {
        // The lottery bar shows only outside room 1001, and only when the version switch allows
        // lottery.
        m_lotteryBar.gameObject.SetActive(Singleton<GameMgr>.Instance().RoomId != 1001 && Singleton<VersionSwitch>.Instance().ShowLottery);
        // The equipment bar is hidden only in room 1070.
        m_equimentBar.gameObject.SetActive(!(Singleton<GameMgr>.Instance().RoomId == 1070));
    }

    #region Logic
    /// <summary>
    /// 按键更新
    /// </summary>
    void OnPopClick(object obj) {
        // The payload must be a bool. When it is true every listed button hides, and when it is
        // false they all show.
        Utils.ForEach(m_tansform.Length, i => {
            Utils.SetActive(m_tansform[i], (bool)obj == false);
        });

    }

    void AddIntoGuide(object obj) {
        // A null payload counts as false, so no guide is added.
        bool src = obj == null ? false : (bool)obj;
        if (src) {
            int level = Singleton<GameMgr>.Instance().Self.Level;
            // Levels 5 and 7 to 12 do not overlap, so at most one guide arrow is queued per level
            // change.
            if (level == 5) {
                MonoSingleton<Guide>.Instance().AddGuideObject(
                new NotifyObject {
                    Instance = m_leftBar.gameObject,
                    CallBack = k => Singleton<UIPopsMgr>.Instance().CreateGuideArrow(
                                m_leftBar, "RANDOM_GUIDE_TIP_UNLOCK_PUZZLE", 150, EN_POS.NONE, 3.5f)
                });
            }

            if (level >= 7 && level <= 12) {
                MonoSingleton<Guide>.Instance().AddGuideObject(
                new NotifyObject {
                    Instance = m_levelPackage.gameObject,
                    CallBack = k => Singleton<UIPopsMgr>.Instance().CreateGuideArrow(
                            m_levelPackage, "RANDOM_GUIDE_TIP_LEVELUP_AWARD", 150, EN_POS.NONE, 3.5f)
                });
            }
        }
    }
    #endregion
}
