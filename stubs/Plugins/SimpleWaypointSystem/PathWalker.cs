// Shared by the hoMove and iMove stand-ins (Simple Waypoint System): walks a transform's world
// position along a path's waypoints, segment by segment, and tells the last waypoint it reached.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SimpleWaypointSystem
{
    internal class PathWalker
    {
        readonly List<Vector3> m_points = new List<Vector3>();
        readonly List<int> m_waypoint = new List<int>();
        int m_seg;
        float m_along;      // part of the current stretch done, 0..1
        public bool moving;
        public bool paused;

        // from the current position to waypoint "from" first (moveToPath), or straight from waypoint "from"
        public int Begin(Transform tr, PathManager path, int from, bool moveToPath)
        {
            m_points.Clear();
            m_waypoint.Clear();
            m_seg = 0;
            m_along = 0f;
            paused = false;
            Transform[] wps = path.waypoints;
            from = Mathf.Clamp(from, 0, wps.Length - 1);
            if (moveToPath)
            {
                m_points.Add(tr.position);
                m_waypoint.Add(from);
            }
            else
            {
                tr.position = wps[from].position;
            }
            for (int i = from; i < wps.Length; i++)
            {
                m_points.Add(wps[i].position);
                m_waypoint.Add(i);
            }
            moving = m_points.Count > 1;
            return from;
        }

        // segSeconds(length) is how long a segment of that length takes; returns the waypoint last reached
        public int Step(Transform tr, float dt, Func<float, float> segSeconds, int currentPoint)
        {
            while (moving && !paused && dt > 0f)
            {
                Vector3 a = m_points[m_seg];
                Vector3 b = m_points[m_seg + 1];
                float seconds = segSeconds(Vector3.Distance(a, b));
                float left = (1f - m_along) * seconds;
                if (dt < left)
                {
                    m_along += dt / seconds;
                    tr.position = a + (b - a) * m_along;
                    return currentPoint;
                }
                dt -= left;
                m_along = 0f;
                m_seg++;
                tr.position = b;
                currentPoint = m_waypoint[m_seg];
                moving = m_seg < m_points.Count - 1;
            }
            return currentPoint;
        }
    }
}
