/*
 * Abstract base for a boss behaviour. It holds the boss id, a death flag and cached references to
 * the animator, collider, sprite renderer and two movement components, each behind a plain get/set
 * property. Subclasses must supply skill, death, path setup and survival handling. CreateBossPart
 * and ReWalking are optional hooks with empty bodies, so a boss that does not override them
 * ignores those calls.
 */
using UnityEngine;

public abstract class BossObj : MonoBehaviour {

    protected int m_ID;
    protected bool m_bossIsDie = false;
    protected Animator m_bossAnimator;
    protected BoxCollider m_bossBoxCollider;
    protected SpriteRenderer m_bossSpriteRender;
    protected iMove m_bossIMove;
    protected hoMove m_bosshoMove;

    public int bossID {
        get { return m_ID; }
        set { m_ID = value; }
    }

    public bool bossIsDie {
        get { return m_bossIsDie; }
        set { m_bossIsDie = value; }
    }

    public Animator bossAnimator {
        get { return m_bossAnimator; }
        set { m_bossAnimator = value; }
    }

    public SpriteRenderer bossSpriteRender {
        get { return m_bossSpriteRender; }
        set { m_bossSpriteRender = value; }
    }

    public BoxCollider bossBoxCollider {
        get { return m_bossBoxCollider; }
        set { m_bossBoxCollider = value; }
    }

    public iMove bossIMove {
        get { return m_bossIMove; }
        set { m_bossIMove = value; }
    }

    public hoMove bossHoMove {
        get { return m_bosshoMove; }
        set { m_bosshoMove = value; }
    }

    public abstract void BossSkill(Skill bossSkill);

    public abstract void BossDie();

    /// <summary>
    /// Subclasses decide how isSync, pathPoint, pos and speed are used; the base class stores none
    /// of these arguments.
    /// </summary>
    public abstract void SetPath(int bossId, PathManager path, bool isSync, int pathPoint,Vector3 pos, float speed);

    public abstract void BossSurvival();

    public virtual void CreateBossPart(int partId, Vector3 pos, bool isSync, int pathPoint, float speed = 0.3f) {

    }

    public virtual void ReWalking() {

    }

}
