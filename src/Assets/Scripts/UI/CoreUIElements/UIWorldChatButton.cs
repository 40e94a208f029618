/*
 * Shows the button only when the version switch enables world chat; clicking it creates the world
 * chat UI.
 */
using UnityEngine;

public class UIWorldChatButton : MonoBehaviour
{
    private void Awake()
    {
        gameObject.SetActive(Singleton<VersionSwitch>.Instance().WorldChat);

        Utils.OnClick(transform, (g) =>
            {
                MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UIWORLDCHAT);
            },EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }
}
