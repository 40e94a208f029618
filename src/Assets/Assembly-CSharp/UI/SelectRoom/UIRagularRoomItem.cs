/*
 * One entry in the regular room list. InitView fills the labels from the RoomTemplate for a room
 * id and stores that id. A click rechecks the room's Limit through Utils.CheckLimit; if the check
 * passes, it logs the choice, plays a sound and requests a seat, through NuclearWarMgr for room
 * 1070 and NetMgr for other rooms.
 */
using FrameWork;
using UnityEngine;

public class UIRagularRoomItem : MonoBehaviour
{
    private Transform m_transform;

    private UITexture m_icon;

    private UILabel m_name;
    private UILabel m_gunValue;
    private UILabel m_limitRange;
    private UILabel m_desc;
    private int m_roomId;
    private int m_minGold;

    private void Awake()
    {
        m_transform = transform;
        m_name = m_transform.FindChild("RoomInfo/RoomName").GetComponent<UILabel>();
        m_gunValue = m_transform.FindChild("RoomInfo/topGun").GetComponent<UILabel>();
        m_limitRange = m_transform.FindChild("RoomInfo/limitRange").GetComponent<UILabel>();
        m_icon = m_transform.FindChild("Icon").GetComponent<UITexture>();
        m_desc = m_transform.FindChild("RoomInfo/desc").GetComponent<UILabel>();
        UIEventListener.Get(gameObject).onClick = OnEnterRoom;
    }

    /// <summary>
    /// Uses the id stored by InitView; if that id has no template, the click does nothing.
    /// </summary>
    private void OnEnterRoom(GameObject room)
    {
        RoomTemplate roomTemplate = TemplateMgr<RoomTemplateMgr, RoomTemplate>.Dic[m_roomId];
        if (roomTemplate == null)
        {
            return;
        }

        Utils.CheckLimit(roomTemplate.Limit, () =>
        {
            MonoSingleton<TalkingDataCommonApi>.Instance().PlayerRegularRoomEvents(m_roomId);
            MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_002_SELECTROOM);
            if (m_roomId == 1070)
            {
                Singleton<NuclearWarMgr>.Instance().RequestSitdown();
            }
            else
            {
                MonoSingleton<NetMgr>.Instance().RequestSitdown(m_roomId);
            }
        }, true);
    }

    public void InitView(int roomId)
    {
        RoomTemplate roomTemplate = TemplateMgr<RoomTemplateMgr, RoomTemplate>.Dic[roomId];
        if (roomTemplate == null)
        {
            return;
        }

        // The id is stored only after the template is found, so a call that fails keeps the
        // previous id.
        m_roomId = roomId;
        m_name.text = roomTemplate.Name;
        m_gunValue.text = string.Format(Localization.Get("TEXT_REGULARROOMLIST_LABEL"), roomTemplate.MaxGunValue);
        m_desc.text = roomTemplate.Desc;
        // Room 1070's entry is visible only when ShowNuclearWar is set, and its limit label shows
        // MinGunValue in the same format as the top gun. Other rooms show the minimum gold read
        // from Limit under key "1004", with 0 as the default.
        if (m_roomId == 1070)
        {
            Utils.SetActive(transform, Singleton<VersionSwitch>.Instance().ShowNuclearWar);
            m_limitRange.text = string.Format(Localization.Get("TEXT_REGULARROOMLIST_LABEL"), roomTemplate.MinGunValue);
        }
        else
        {
            Utils.SetActive(transform, true);
            m_minGold = Utils.GetInt(roomTemplate.Limit, "1004", 0);
            m_limitRange.text = Utils.FormartGoldNum(m_minGold);
        }
    }
}
