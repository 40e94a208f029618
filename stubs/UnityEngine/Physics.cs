// Stand-in for the Unity engine: colliders (box bounds), trigger messages sent by the frame loop, and raycasts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        internal virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds bounds
        {
            get
            {
                Vector3 s = Vector3.Scale(size, transform.lossyScale);
                // Rotation is ignored, so a turned box is tested as if unrotated, unlike Unity's
                // collider bounds.
                return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }

    public struct LayerMask
    {
        static readonly string[] s_names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        /// <summary>
        /// Names set in a project's layer settings are unknown here and give -1.
        /// </summary>
        public static int NameToLayer(string layerName) { return Array.IndexOf(s_names, layerName); }
    }

    public static class Physics
    {
        static readonly HashSet<long> s_touching = new HashSet<long>();

        static bool Live(Collider c) { return !c.m_destroyed && c.enabled && c.m_go.activeInHierarchy; }

        internal static void Reset() { s_touching.Clear(); }

        // after each fixed step: OnTriggerEnter to both objects when a pair with a trigger starts to overlap
        internal static void RunTriggers()
        {
            List<Collider> live = World.s_colliders.FindAll(Live);
            HashSet<long> now = new HashSet<long>();
            List<Collider[]> entered = new List<Collider[]>();
            for (int i = 0; i < live.Count; i++)
            {
                Bounds bi = live[i].bounds;
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    // Unlike Unity, no Rigidbody is needed, and only OnTriggerEnter is sent, never
                    // Stay or Exit.
                    if ((!a.isTrigger && !b.isTrigger) || (object)a.m_go == (object)b.m_go || !bi.Intersects(b.bounds)) continue;
                    long k = ((long)Math.Min(a.m_instanceId, b.m_instanceId) << 32) | (uint)Math.Max(a.m_instanceId, b.m_instanceId);
                    now.Add(k);
                    if (!s_touching.Contains(k)) entered.Add(new Collider[] { a, b });
                }
            }
            s_touching.Clear();
            s_touching.UnionWith(now);
            foreach (Collider[] p in entered)
            {
                if (Live(p[0]) && Live(p[1])) World.SendMessage(p[0].m_go, "OnTriggerEnter", p[1], SendMessageOptions.DontRequireReceiver);
                if (Live(p[0]) && Live(p[1])) World.SendMessage(p[1].m_go, "OnTriggerEnter", p[0], SendMessageOptions.DontRequireReceiver);
            }
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool hit = false;
            foreach (Collider c in World.s_colliders)
            {
                if (!Live(c) || (layerMask & (1 << c.m_go.layer)) == 0) continue;
                float d;
                if (!Hit(ray, c.bounds, out d) || d > maxDistance || (hit && d >= hitInfo.distance)) continue;
                hit = true;
                hitInfo.m_collider = c;
                hitInfo.distance = d;
            }
            return hit;
        }

        // slab test of a ray against a box
        static bool Hit(Ray ray, Bounds b, out float dist)
        {
            // Starting tmin at 0 lets a ray from inside a box hit it at distance 0, but Unity's
            // raycast misses a collider that contains its origin.
            float tmin = 0f, tmax = float.PositiveInfinity;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] mn = { b.min.x, b.min.y, b.min.z }, mx = { b.max.x, b.max.y, b.max.z };
            dist = 0f;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < mn[i] || o[i] > mx[i]) return false;
                    continue;
                }
                float t1 = (mn[i] - o[i]) / d[i], t2 = (mx[i] - o[i]) / d[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
                if (tmin > tmax) return false;
            }
            dist = tmin;
            return true;
        }
    }
}
