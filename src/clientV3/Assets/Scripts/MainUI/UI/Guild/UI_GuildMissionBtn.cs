/*
 * Guild mission entry button. A click refreshes the player's guild info, and the mission view
 * opens only when that fetch reports true. The New marker follows whether the guild manager
 * reports an unclaimed award, and it is rechecked on enable and on every self-info update.
 */
using FrameWork;
using UnityEngine;


public class UIGUildMissionBtn : MonoBehaviour
{
    public Transform m_newPoint;
    public void Awake()
    {
        Utils.Register(UIGameMsgType.UINotify_Update_GuildSelfInfo, this, ChangePoint);
        Utils.OnClick(transform, go =>
        {
            Singleton<GuildMgr>.Instance().GetSelfInfo(res =>
            {
                if (res)
                    Utils.Notify(UIGameMsgType.UINotify_Switch_GuildMission, true);
            });
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    public void OnEnable()
    {
        ChangePoint();
    }

    public void ChangePoint(object obj = null)
    {
        Utils.SetActive(m_newPoint, Singleton<GuildMgr>.Instance().CheckHasAward());
    }
}
