/*
 * Limit-energy button: a click broadcasts the switch message. Each enable asks NuclearWarMgr for
 * limit-energy info and hides the button when the request fails and the feature is not open.
 */
using UnityEngine;

using FrameWork;

/// <summary>
/// 核武器,限时充能
/// </summary>
public class UILimitEnergyButton : MonoBehaviour {
    static UIEventListener.VoidDelegate eventHandler = (go) =>
    {
        Utils.Notify(UIGameMsgType.UINotify_Switch_LimitEnergy, true);
    }; 
  
    #region mono
    void Awake () {
        Utils.OnClick(transform, eventHandler, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    void OnEnable()
    {
        Singleton<NuclearWarMgr>.Instance().GetLimitEnergyMes((isSucce, _limitEnergyMesage) =>
        {
            // This callback only ever hides the button; nothing in this class shows it again.
            if (isSucce == false && Singleton<NuclearWarMgr>.Instance().OpenLimitEnergy == false)
            {
                Utils.SetActive(transform, false);
            } 
        }, 0);
    }

    #endregion
}
