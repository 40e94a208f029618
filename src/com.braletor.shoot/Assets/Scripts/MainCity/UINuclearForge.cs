/*
 * Nuclear forge button, shown only when the version switch enables nuclear war. A click runs
 * Utils.CheckLimit against room template 1070's limit and, when it passes, broadcasts the nuclear
 * upgrade switch. The 'new' mark shows whether the bag holds enough of item 4206 for the next gun
 * level.
 */
using UnityEngine;

using FrameWork;

public class UINuclearForge : MonoBehaviour 
{
    Transform m_tfNew;

    #region mono
	void Awake () 
    {
        Utils.SetActive(transform, Singleton<VersionSwitch>.Instance().ShowNuclearWar);
        // When the switch hides the button, no click handler, mark or listener is set up.
        if (!Singleton<VersionSwitch>.Instance().ShowNuclearWar)
        {
            return;
        }
        Utils.OnClick(transform, CheckLimit, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        m_tfNew = transform.Find("new");

        Utils.Register(UIGameMsgType.UINotify_On_NuclearGunLevelUp, this, RefreshNew);
		RefreshNew();
	}
	#endregion

    void CheckLimit(UnityEngine.Object obj)
    {
        RoomTemplate roomTemplate = TemplateMgr<RoomTemplateMgr, RoomTemplate>.Dic[1070];

        Utils.CheckLimit(roomTemplate.Limit, () =>
        {
            Utils.Notify(UIGameMsgType.UINotify_Switch_NuclearWarUpdate, true);
        }, true);
    }

    void RefreshNew(object obj = null)
    {
        // A missing template for GunLevel + 1 turns the mark off. E.g. at level 3, template 4's
        // StrongStoneNum is compared with the bag count of item 4206, and the mark lights when the
        // count is at least that number.
        if(TemplateMgr<NuclearGunTemplateMgr, NuclearGunTemplate>.Dic.CheckID(Singleton<NuclearWarMgr>.Instance().GunLevel + 1))
        {
            Utils.SetActive(m_tfNew,TemplateMgr<NuclearGunTemplateMgr,NuclearGunTemplate>.Dic[Singleton<NuclearWarMgr>.Instance().GunLevel + 1].StrongStoneNum <= Singleton<Bag>.Instance().GetItemNum(4206));
        }
        else
        {
            Utils.SetActive(m_tfNew, false);
        }
    }
}
