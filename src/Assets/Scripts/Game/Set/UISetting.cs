/*
 * Drives three on/off switches in the settings panel: music, sound and the one under "danmu".
 * Awake builds a DataSetting for each Toggle and keys it in m_data. OnEnable reloads every value
 * from SetMgr and snaps each thumb into place. A click on a thumb calls OnClickSetting, which
 * flips the value and applies it, then tweens the thumb and updates the UIToggle only when the
 * tween finishes.
 */
using UnityEngine;

using System.Collections.Generic;

[AddComponentMenu("Game/Setting")]
public class UISetting : MonoBehaviour
{
    /// <summary>
    /// Caches the child transforms of one switch found under the child named by key, and routes
    /// clicks on its Thumb to the given action with its Toggle.
    /// </summary>
    private class DataSetting
    {
        public Toggle type;
        public bool value;
        public UIToggle toggle;
        public Transform On, Off, Thumb, self;

        public DataSetting(Toggle _type, Transform par, string key, System.Action<Toggle> action)
        {
            type = _type;
            self = par.FindChild(key);
            toggle = self.FindChild("ON_OFF").GetComponent<UIToggle>();
            On = toggle.transform.FindChild("On");
            Off = toggle.transform.FindChild("Off");
            Thumb = toggle.transform.FindChild("Thumb");

            Utils.OnClick(Thumb, (UnityEngine.GameObject obj) =>
            {
                action(type);
            }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        }
    }

    Dictionary<Toggle, DataSetting> m_data = new Dictionary<Toggle, DataSetting>();
    public float m_moveTime = 0.1f;

    void Awake() {
        m_data[Toggle.Music] = new DataSetting(Toggle.Music, transform, "music", OnClickSetting);
        m_data[Toggle.Sound] = new DataSetting(Toggle.Sound, transform, "sound", OnClickSetting);
        m_data[Toggle.pmd] = new DataSetting(Toggle.pmd, transform, "danmu", OnClickSetting);

        // The "danmu" switch is visible only when VersionSwitch.WorldChat is on; it is still
        // created and refreshed while hidden.
        Utils.SetActive(m_data[Toggle.pmd].self, Singleton<VersionSwitch>.Instance().WorldChat);
    }

    void OnEnable()
    {
        // Runs on every enable, so the panel reflects SetMgr even if the values changed while it
        // was closed.
        Utils.ForEach(m_data, (Toggle t, DataSetting d) =>
        {
            d.value = Singleton<SetMgr>.Instance().Get(t);
            // A true value puts the thumb at the Off child's position and false at the On child's,
            // the same mapping the tweens in OnClickSetting use.
            d.Thumb.localPosition = d.value ? d.Off.localPosition : d.On.localPosition;
            d.toggle.value = d.value;
        });
    }

    void OnClickSetting(Toggle type)
    {
        // The value is flipped before it is applied, so each branch below receives the new state.
        m_data[type].value = !m_data[type].value;
        switch(type)
        {
            case Toggle.Music:
                MusicMngr.Instance().SetMusicOnOff(m_data[type].value);
                break;
            case Toggle.Sound:
                MusicMngr.Instance().SetMusicFxOnOff(m_data[type].value);
                break;
            // Only this switch is saved through SetMgr here; music and sound go to MusicMngr.
            case Toggle.pmd:
                Singleton<SetMgr>.Instance().SaveToggleDB(Toggle.pmd, m_data[type].value);
                break;
        }
        if(m_data[type].value)
        {
            // toggle.value is set in the completion callback, so the UIToggle changes only after
            // the m_moveTime slide ends.
            FlyTween.Build(m_data[type].Thumb.gameObject).SetEndPos(m_data[type].Off.localPosition)
            .FlyTweenSetType(FlyTweenType.LOCALPOSITON).SetTotalTime(m_moveTime)
            .SetOnComplete((UnityEngine.GameObject g) =>
            {
                m_data[type].toggle.value = m_data[type].value;
            }).Run();
        }
        else
        {
            FlyTween.Build(m_data[type].Thumb.gameObject).SetEndPos(m_data[type].On.localPosition)
            .FlyTweenSetType(FlyTweenType.LOCALPOSITON).SetTotalTime(m_moveTime)
            .SetOnComplete((UnityEngine.GameObject g) =>
            {
                m_data[type].toggle.value = m_data[type].value;
            }).Run();
        }
    }
}
