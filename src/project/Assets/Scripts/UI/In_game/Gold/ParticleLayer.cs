/*
 * Sets sorting order and render queue for every renderer under this object, and plays, stops and
 * times out the child particle systems, ParticleControllor delays and, optionally, Animators.
 * OnSpawn replays the group and returns it to the named pool after a lifetime. On low-end devices,
 * parts marked checkForQuanlity are hidden or despawned at once in play mode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FrameWork;

[ExecuteInEditMode]
public class ParticleLayer : MonoBehaviour {

	public int m_sortingOrder = 1;
	public int m_RenderQueue;
	/// <summary>
	/// When set, sorting order and render queue are added as offsets instead of being assigned.
	/// </summary>
	public bool needReclac;
    public bool needAnimator;
    public bool checkForQuanlity = false;
	List<ParticleSystem> m_Particles = new List<ParticleSystem>(); 
	List<Renderer> m_Renderer = new List<Renderer>();
	List<ParticleControllor> m_ParticleCotrollors = new List<ParticleControllor>();
    List<Animator> m_Animator = new List<Animator>();

	public int SortingOrder
	{
		get{ return m_sortingOrder;}
		// Reapplies only on a real change.
		set{
			if(value != m_sortingOrder)
			{
				m_sortingOrder = value;
				SetParticleOrder();
			}
		}
	}

	public int RenderQueue
	{
		get{ return m_RenderQueue;}
		set{
			if(value != m_RenderQueue)
			{
				m_RenderQueue = value;
                SeteRenderQueue();
			}
		}
	}

    /// <summary>
    /// With ExecuteInEditMode this also runs in the editor, but the low-end check applies only in
    /// play mode. Component lists are gathered once here, so children added later are not managed.
    /// </summary>
    void Awake()
    {
        if (checkForQuanlity && Define.IS_LOW_MECHINE && Application.isPlaying)
        {
            gameObject.SetActive(false);
            return;
        }
        m_Particles = Utils.GetAllComponents<ParticleSystem>(transform, (p) => { return !(bool)GetComponent<ParticleControllor>(); });
        m_Renderer = Utils.GetAllComponents<Renderer>(transform);
        m_ParticleCotrollors = Utils.GetAllComponents<ParticleControllor>(transform);
        if (needAnimator)
        {
            m_Animator = Utils.GetAllComponents<Animator>(transform);
        }
        SetParticleOrder();
    }

    private void SetParticleOrder()
    {
        for (int i = 0; i < m_Renderer.Count; i++)
        {
            if (m_Renderer[i] != null)
            {
                if (needReclac)
                {
                    // Example: order 10 with a renderer at 3 gives 13, and a renderer at 12 stays
                    // 12. A second pass leaves 13 alone because 10 is not greater.
                    if (m_sortingOrder > m_Renderer[i].sortingOrder)
                    {
                        m_Renderer[i].sortingOrder += m_sortingOrder;
                    }
                }
                else
                {
                    m_Renderer[i].sortingOrder = m_sortingOrder;
                }
            }
        }
    }

    private void SeteRenderQueue()
    {
        // Runs only in play mode; Renderer.material gives each renderer its own material instance.
        // Awake does not call this, so render queues change only through the RenderQueue setter.
        if (Application.isPlaying)
        {
            for (int i = 0; i < m_Renderer.Count; i++)
            {
                if (m_Renderer[i] != null && m_Renderer[i].material != null)
                {
                    if (needReclac)
                    {
                        if (m_RenderQueue > m_Renderer[i].material.renderQueue)
                        {
                            m_Renderer[i].material.renderQueue += m_RenderQueue;
                        }
                    }
                    else
                    {
                        m_Renderer[i].material.renderQueue = m_RenderQueue;
                    }
                }
            }
        }
    }

    public void OnSpawn(string poolName , float time = 2f)
    {
        if (checkForQuanlity && Define.IS_LOW_MECHINE && Application.isPlaying)
        {
            PoolManager.Pools[poolName].Despawn(this.gameObject.transform);
            return;
        }
        // Cancels a despawn still pending from an earlier spawn, so a reused object gets a fresh
        // timer.
        StopAllCoroutines(); 
        if (gameObject.activeInHierarchy)
        {
            Replay();
            StartCoroutine(DestroyParticle(time,poolName));
        }
        else
        {
            // An inactive object cannot run coroutines, so it is stopped and despawned
            // immediately.
            Stop();
            PoolManager.Pools[poolName].Despawn(this.gameObject.transform);
        }
    }

    /// <summary>
    /// The pool named here must exist in PoolManager.Pools.
    /// </summary>
    IEnumerator DestroyParticle(float lastTime,string poolName)
    {
        yield return new WaitForSeconds(lastTime);
        Stop();
        PoolManager.Pools[poolName].Despawn(this.gameObject.transform);
    }
    public void Stop()
	{
		for(int i = 0 ;i < m_Particles.Count ; i ++)
		{
			if(m_Particles != null)
			{
				m_Particles[i].Stop();
			}
		}

        
        for (int i=0;i<m_ParticleCotrollors.Count;i++)
        {
            if(m_ParticleCotrollors!=null)
            {
                // Also cancels each controllor's pending delayed start.
                m_ParticleCotrollors[i].Stop();
            }
        }
        if (needAnimator)
        {
            for (int i = 0; i < m_Animator.Count; i++)
            {
                if (m_Animator != null)
                {
                    m_Animator[i].Stop();
                }
            }
        }
	}

    public void Replay()
    {
        Stop();
        Play();
    }

	public void Play()
	{
        if (checkForQuanlity && Define.IS_LOW_MECHINE && Application.isPlaying)
        {
            // Deactivates rather than despawns, unlike OnSpawn's low-end path.
            gameObject.SetActive(false);
            return;
        }
		for(int i = 0 ;i < m_Particles.Count ; i ++)
		{
			if(m_Particles != null)
			{
				m_Particles[i].Play();
			}
		}

        for (int i = 0; i < m_ParticleCotrollors.Count; i++)
        {
            if (m_ParticleCotrollors != null)
            {
                // Controllors start after their own delay instead of immediately.
                m_ParticleCotrollors[i].Play();
            }
        }
        if (needAnimator)
        {
            for (int i = 0; i < m_Animator.Count; i++)
            {
                if (m_Animator != null)
                {
                    m_Animator[i].Play(0);
                }
            }
        }
	}
}
