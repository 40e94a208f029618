/*
 * Shows three shadow copies named MRY_0 to MRY_2 through the attached Animator. It spawns a pooled
 * boss particle effect on one chosen copy when MRY_AiXin is called with that copy's index.
 */
using UnityEngine;
using FrameWork;

public class MeiRenYuShadow : MonoBehaviour
{
    Transform MRY_0;
    Transform MRY_1;
    Transform MRY_2;
    Vector3 m_position;
    Transform m_MRYShadow;
    public Animator m_animator;
    void Awake()
    {
        MRY_0 = transform.FindChild("MRY_0");
        MRY_1 = transform.FindChild("MRY_1");
        MRY_2 = transform.FindChild("MRY_2");
        m_animator = gameObject.GetComponent<Animator>();
    }

    /// <summary>
    /// Fetches the Animator again, restarts it from layer 0, activates all three copies, then fires
    /// the "play" trigger.
    /// </summary>
    public void PlayMRYShadowEffect()
    {

        m_animator = gameObject.GetComponent<Animator>();
        m_animator.Play(0);

        Utils.SetActive(MRY_0, true);
        Utils.SetActive(MRY_1, true);
        Utils.SetActive(MRY_2, true);
        m_animator.SetTrigger("play");
    }

    public void MRY_AiXin(int t)
    {
        Debuger.Log(t + "21314124");
        // Any t other than 0, 1 or 2 keeps the copy chosen by the previous call.
        switch (t)
        {
            case 0: m_position = MRY_0.position;
                m_MRYShadow = MRY_0;
                break;
            case 1: m_position = MRY_1.position;
                m_MRYShadow = MRY_1;
                break;
            case 2: m_position = MRY_2.position;
                m_MRYShadow = MRY_2;
                break;
            default:
                break;
        }
        Transform meirenyu = EffectMngr.Instance().CreateBossEffect(EN_PREFAB_TYPE.MEIRENYU_AIXIN, m_position, m_MRYShadow);
        // The effect copies the shadow's local rotation; the localPosition set last overrides the
        // world position assigned just before it.
        meirenyu.localEulerAngles = m_MRYShadow.localEulerAngles;
        meirenyu.position = m_MRYShadow.position;
        meirenyu.localPosition = new Vector3(0,1,0);
        // Per ParticleLayer.OnSpawn, the effect replays and returns itself to "BossEffectPools"
        // after 0.6 seconds.
        meirenyu.GetComponent<ParticleLayer>().OnSpawn("BossEffectPools", 0.6f);
    }
}
