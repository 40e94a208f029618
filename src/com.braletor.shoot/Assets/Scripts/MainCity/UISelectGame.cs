/*
 * Extra-games button, shown only when the version switch enables extra games; a click runs a
 * shared static handler that opens the game selection UI.
 */
using UnityEngine;

using FrameWork;

public class UISeletGame : MonoBehaviour {

    static UIEventListener.VoidDelegate eventHandler = (g) =>
    {
        MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UISELECTGAMES);
    };

	#region mono
	void Awake()
    {
        gameObject.SetActive(Singleton<VersionSwitch>.Instance().OpenExtraGame);
        Utils.OnClick(transform, eventHandler, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

	#endregion
}
