/*
 * Shows a rage gauge in one of two visual sets: while growing, sprite1 and slider1 carry the
 * value; otherwise the particle layer, sprite2 and slider2 carry it. SetValue switches to the
 * matching set on each call and hides the other, and Shine replays the colour tween on demand.
 */
using FrameWork;
using UnityEngine;

public class UIRageSkillSlider : MonoBehaviour
{
    public UISprite m_sprite1;
    public UISprite m_sprite2;
    public UISlider m_slider1;
    public UISlider m_slider2;

    public ParticleLayer m_pl;
    public TweenColor m_TC;
    public void Shine()
    {
        if (m_TC != null)
        {
            m_TC.Replay();
        }
    }
    /// <summary>
    /// v goes to both fillAmount and slider value, so it is taken as a 0..1 fraction, e.g. 0.4
    /// fills two fifths. Active-state checks avoid redundant SetActive calls, and any widget may be
    /// left unassigned.
    /// </summary>
    public void SetValue(float v, bool isGrow)
    {
        if (isGrow)
        {
            if (m_pl != null && m_pl.gameObject.activeInHierarchy)
            {
                Utils.SetActive(m_pl, false);
            }
            if (m_sprite2 != null && m_sprite2.gameObject.activeInHierarchy)
            {
                Utils.SetActive(m_sprite2, false);
            }
            if (m_slider2 != null)
            {
                if (m_slider2.gameObject.activeInHierarchy)
                {
                    Utils.SetActive(m_slider2, false);
                }
                // The hidden slider is zeroed so that switching back later starts from empty
                // rather than from an old value.
                m_slider2.value = 0;
            }
            if (m_sprite1 != null)
            {
                if (!m_sprite1.gameObject.activeInHierarchy)
                {
                    Utils.SetActive(m_sprite1, true);
                }
                m_sprite1.fillAmount = v;
            }
            if (m_slider1 != null)
            {
                if (!m_slider1.gameObject.activeInHierarchy)
                {
                    Utils.SetActive(m_slider1, true);
                }
                m_slider1.value = v;
            }
        }
        else
        {
            // The particle layer shows only in the non-growing state and is hidden whenever the
            // gauge is growing.
            if (m_pl != null && !m_pl.gameObject.activeInHierarchy)
            {
                Utils.SetActive(m_pl, true);
            }
            if (m_sprite1 != null && m_sprite1.gameObject.activeInHierarchy)
            {
                Utils.SetActive(m_sprite1, false);
            }
            if (m_slider1 != null)
            {
                if (m_slider1.gameObject.activeInHierarchy)
                {
                    Utils.SetActive(m_slider1, false);
                }
                m_slider1.value = 0;
            }
            if (m_sprite2 != null)
            {
                if (!m_sprite2.gameObject.activeInHierarchy)
                {
                    Utils.SetActive(m_sprite2, true);
                }
                m_sprite2.fillAmount = v;
            }
            if (m_slider2 != null)
            {
                if (!m_slider2.gameObject.activeInHierarchy)
                {
                    Utils.SetActive(m_slider2, true);
                }
                m_slider2.value = v;
            }
        }
    }
}
