// Stands in for PoolManager: PoolManager.Pools[name] is the pool of that name, made on first use on
// the scene's object of that name (as the game's scenes carry their pools) or on a new object
// of that name; it goes with its scene. Spawn takes a despawned copy of the prefab or instantiates
// a new one, under the pool's object and active; Despawn deactivates it and keeps it for the next
// Spawn of the same prefab.
using System.Collections.Generic;
using UnityEngine;

public static class PoolManager
{
    public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();

    public class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> m_pools = new Dictionary<string, SpawnPool>();

        public SpawnPool this[string poolName]
        {
            get
            {
                SpawnPool pool;
                if (!m_pools.TryGetValue(poolName, out pool) || pool == null)
                {
                    GameObject go = GameObject.Find(poolName) ?? new GameObject(poolName);
                    pool = go.AddComponent<SpawnPool>();
                    pool.poolName = poolName;
                    m_pools[poolName] = pool;
                }
                return pool;
            }
        }

        internal void Remove(SpawnPool pool)
        {
            SpawnPool known;
            if (pool.poolName != null && m_pools.TryGetValue(pool.poolName, out known) && known == pool)
            {
                m_pools.Remove(pool.poolName);
            }
        }
    }

    public class SpawnPool : MonoBehaviour
    {
        internal string poolName;

        readonly List<Transform> m_spawned = new List<Transform>();
        readonly Dictionary<Transform, Transform> m_prefabOf = new Dictionary<Transform, Transform>();
        readonly Dictionary<Transform, List<Transform>> m_despawned = new Dictionary<Transform, List<Transform>>();

        public Transform group
        {
            get { return transform; }
        }

        public Transform Spawn(Transform prefab)
        {
            return Spawn(prefab, Vector3.zero, Quaternion.identity);
        }

        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
        {
            List<Transform> free;
            Transform inst = null;
            if (m_despawned.TryGetValue(prefab, out free))
            {
                free.RemoveAll(t => t == null);
                if (free.Count > 0)
                {
                    inst = free[free.Count - 1];
                    free.RemoveAt(free.Count - 1);
                }
            }
            if (inst == null)
            {
                inst = (Transform)Instantiate(prefab, pos, rot);
                m_prefabOf[inst] = prefab;
            }
            inst.position = pos;
            inst.rotation = rot;
            inst.parent = group;
            m_spawned.Add(inst);
            inst.gameObject.SetActive(true);
            return inst;
        }

        public void Despawn(Transform instance)
        {
            if (!m_spawned.Remove(instance))
            {
                Debug.LogError(string.Format("SpawnPool {0}: {1} is not a spawned instance", poolName, instance != null ? instance.name : "null"));
                return;
            }
            instance.gameObject.SetActive(false);
            instance.parent = group;
            Transform prefab = m_prefabOf[instance];
            List<Transform> free;
            if (!m_despawned.TryGetValue(prefab, out free))
            {
                m_despawned[prefab] = free = new List<Transform>();
            }
            free.Add(instance);
        }

        public void DespawnAll()
        {
            foreach (Transform inst in m_spawned.ToArray())
            {
                Despawn(inst);
            }
        }

        public bool IsSpawned(Transform instance)
        {
            return m_spawned.Contains(instance);
        }

        void OnDestroy()
        {
            Pools.Remove(this);
        }
    }
}
