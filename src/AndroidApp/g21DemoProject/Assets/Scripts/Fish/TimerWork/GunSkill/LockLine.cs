/*
 * Draws the lock-on line from a start point to a target and keeps a pooled particle effect at the
 * target end. Awake caches three child line objects. OnEnable resets them to the normal look and
 * releases any leftover end effect. OnDisable returns the effect to the "LiLianChangEffect" pool.
 * Each SetLockLine call picks which lines are visible for the energy or normal state, swaps the
 * end effect only when the state changes, and repositions every line and the effect through
 * SetLineStartEndPos.
 */
using UnityEngine;
using FrameWork;

/// <summary>
/// 锁定技能线.
/// </summary>
public class LockLine : MonoBehaviour
{
    //lin1 是在能量状态下显示的线，平普状态下不显示
    Transform m_item1;

    //普通状态下的线
    Transform m_item2;

    //能量状态下的线
    Transform m_item3;

    //线打在鱼身上的粒子效果
    Transform m_lineEndEffect;

    //锁定技能引用
    Transform m_fishReference;


    /// <summary>
    /// State passed to the previous SetLockLine call, used to decide whether the current end effect
    /// is the wrong kind; OnEnable does not reset it.
    /// </summary>
    bool m_isEnergyState;

    /// <summary>
    /// Children must be named exactly "Item_1" to "Item_3" and each must carry a LineRenderer,
    /// because later code reads it without null checks.
    /// </summary>
    void Awake()
    {
        m_item1 = transform.FindChild("Item_1");
        m_item2 = transform.FindChild("Item_2");
        m_item3 = transform.FindChild("Item_3");
    }

    void OnEnable()
    {
        // Starts in the normal look: Item_1 and Item_2 visible, Item_3 hidden.
        m_item1.gameObject.SetActive(true);
        m_item2.gameObject.SetActive(true);
        m_item3.gameObject.SetActive(false);

        // Item_1 at 19000 draws behind Item_2 and Item_3 at 20000, and the end effect's children
        // get 21000 in SetLineStartEndPos, so the particles draw over every line.
        m_item1.GetComponent<LineRenderer>().sortingOrder = 19000;
        m_item2.GetComponent<LineRenderer>().sortingOrder = 20000;
        m_item3.GetComponent<LineRenderer>().sortingOrder = 20000;

        m_item1.GetComponent<LineRenderer>().sortingLayerID = 0;
        m_item2.GetComponent<LineRenderer>().sortingLayerID = 0;
        m_item3.GetComponent<LineRenderer>().sortingLayerID = 0;

        if (m_lineEndEffect != null)
        {
            // Despawns only an effect object that is still active; either way the reference is
            // cleared so the next SetLockLine spawns a fresh one.
            if (m_lineEndEffect.gameObject.activeInHierarchy)
            {
                PoolManager.Pools["LiLianChangEffect"].Despawn(m_lineEndEffect);
            }
            m_lineEndEffect = null;
        }
        m_fishReference = null;

    }

    /// <summary>
    /// Returns the effect to the pool but keeps the reference; OnEnable clears it when the object
    /// comes back.
    /// </summary>
    void OnDisable()
    {
        if (m_lineEndEffect != null)
        {
            PoolManager.Pools["LiLianChangEffect"].Despawn(m_lineEndEffect);
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 设置锁定线.
    /// </summary>
    /// <param name="startPos">Start position.</param>
    /// <param name="endPos">End position.</param>
    /// <param name="isEnergyState">If set to <c>true</c> is energy state.</param>
    public void SetLockLine(Vector3 startPos, Vector3 endPos, bool isEnergyState)
    {
        // Item_1 stays visible in both states; only Item_2 and Item_3 trade places.
        if (isEnergyState)//在能量的状态下，显示能量的线，不显示默认的线
        {
            m_item1.gameObject.SetActive(true);
            m_item2.gameObject.SetActive(false);
            m_item3.gameObject.SetActive(true);

            // Example: first energy call with no effect spawns the energy effect; a later normal
            // call sees m_isEnergyState true, despawns it and spawns the normal one; repeated
            // calls in the same state keep the existing effect.
            if (m_lineEndEffect == null)
            {
                m_lineEndEffect = EffectMngr.Instance().PropsEffect(PropType.Lock_Fish, EN_PREFAB_TYPE.LILIANCHANG_SUODINGONLINEEND_ENERGY);
                m_lineEndEffect.position = endPos;
            }
            else
            {
                //之前已经创建了粒子特效，然后判断粒子特效的状态，当粒子特效之前是普通的状态就去销毁之前的粒子特效
                //然后创建对应的能量粒子特效
                if (!m_isEnergyState)
                {
                    PoolManager.Pools["LiLianChangEffect"].Despawn(m_lineEndEffect);
                    m_lineEndEffect = null;
                    m_lineEndEffect = EffectMngr.Instance().PropsEffect(PropType.Lock_Fish, EN_PREFAB_TYPE.LILIANCHANG_SUODINGONLINEEND_ENERGY);
                    m_lineEndEffect.position = endPos;
                }
            }

            // Needs m_lineEndEffect to be set by the branch above, since SetLineStartEndPos moves
            // it and reads its children.
            SetLineStartEndPos(startPos, endPos);

            m_isEnergyState = isEnergyState;

        }
        else
        {
            m_item1.gameObject.SetActive(true);
            m_item2.gameObject.SetActive(true);
            m_item3.gameObject.SetActive(false);

            //创建普通的粒子效果
            if (m_lineEndEffect == null)
            {
                m_lineEndEffect = EffectMngr.Instance().PropsEffect(PropType.Lock_Fish, EN_PREFAB_TYPE.LILIANCHANG_SUODINGONLINEEND_NORMAL);
                m_lineEndEffect.position = endPos;
            }
            else
            {

                //之前已经创建了粒子特效，然后判断粒子特效的状态，当粒子特效之前是能实的状态就去销毁之前的粒子特效
                //然后创建对应的普通的粒子特效
                if (m_isEnergyState == true)
                {
                    PoolManager.Pools["LiLianChangEffect"].Despawn(m_lineEndEffect);
                    m_lineEndEffect = null;
                    m_lineEndEffect = EffectMngr.Instance().PropsEffect(PropType.Lock_Fish, EN_PREFAB_TYPE.LILIANCHANG_SUODINGONLINEEND_NORMAL);
                    m_lineEndEffect.position = endPos;
                }

            }
            SetLineStartEndPos(startPos, endPos);
            m_isEnergyState = isEnergyState;
        }
    }


    /// <summary>
    /// Pushes the start one unit away from the target in the XY plane and forces z to 0. Example:
    /// start (0,0), end (3,4) gives direction (-0.6,-0.8), so the lines start at (-0.6,-0.8,0). If
    /// start equals end in XY, Vector3.Normalize returns zero and the start is used as is.
    /// </summary>
    void SetLineStartEndPos(Vector3 startPos, Vector3 endPos)
    {
        Vector3 mi = new Vector3(startPos.x - endPos.x, startPos.y - endPos.y, 0);
        mi = Vector3.Normalize(mi);
        //将跟踪点偏移
        Vector3 pos = new Vector3(startPos.x + mi.x, startPos.y + mi.y, 0);

        m_item1.GetComponent<LineRenderer>().SetPosition(0, pos);
        m_item1.GetComponent<LineRenderer>().SetPosition(1, endPos);

        m_item2.GetComponent<LineRenderer>().SetPosition(0, pos);
        m_item2.GetComponent<LineRenderer>().SetPosition(1, endPos);

        m_item3.GetComponent<LineRenderer>().SetPosition(0, pos);
        m_item3.GetComponent<LineRenderer>().SetPosition(1, endPos);

        // The end effect follows the target on every call, not only when it is spawned.
        m_lineEndEffect.position = endPos;

        // Every child of the effect must have a ParticleSystem and a Renderer; their order 21000
        // keeps them above the lines.
        for (int i = 0; i < m_lineEndEffect.childCount; i++)
        {
            m_lineEndEffect.GetChild(i).GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingOrder = 21000;
            m_lineEndEffect.GetChild(i).GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerID = 0;
        }
    }
}
