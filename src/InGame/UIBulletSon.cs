/*
 * Child piece of a multi-part skill bullet: it flies along its own up axis at the bullet's speed
 * and forwards every trigger contact to the parent UISkillBullet, which does all hit handling.
 */
using FrameWork;
using UnityEngine;

[AddComponentMenu("Game/UIBulletSon")]
public class UIBulletSon : MonoBehaviour
{
    UISkillBullet par;
    Bullet self;
    private float m_gap = 0.05f;    
    private float m_width;
    private float m_height;
    private int m_playerId;
    private BoxCollider m_bc;


    void Awake()
    {
        m_height = 3.6f - m_gap;
        m_width = 6.4f - m_gap;
        m_bc = transform.GetComponent<BoxCollider>();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other == null)
            return;
        par.OnTriggerEnter(other);
    }

    public void Init(UISkillBullet ub, Bullet b, int playerId, Vector3 bornLocalRotation)
    {
        par = ub;
        self = b;
        // Collider is active only for non-normal skills, the same rule the parent applies to its
        // own collider.
        if (m_bc)
            m_bc.enabled = !self.Skill.isNormal;
        m_playerId = playerId;
        // Starts at the parent's origin, then takes its fan angle from bornLocalRotation.
        transform.localPosition = Vector3.zero;
        InitRotate(bornLocalRotation);
    }

    void InitRotate(Vector3 bornLocalRotation)
    {
        transform.localEulerAngles = bornLocalRotation;
    }

    void Update()
    {
        if (self.Data.isMove)
        {
            transform.Translate(transform.up * Time.deltaTime * self.Data.bulletSpeed, Space.World);
        }
    }
}
