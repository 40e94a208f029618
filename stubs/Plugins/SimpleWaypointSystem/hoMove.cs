// Stands in for Simple Waypoint System's hoMove: follows pathContainer's waypoints on the frame loop.
// speed is the time in seconds the whole path takes (ChangeSpeed changes it, originSpeed keeps the
// value the move started with); currentPoint is the waypoint last reached (where a move starts).
// Disabling the mover (the game does so before it gives a fish back to its pool) stops it and
// sends it back to the path's start. onStart is set, as on the game's fish and boss prefabs:
// the game calls Start() to set a mover going once it has given it a path.
using SimpleWaypointSystem;
using UnityEngine;

public class hoMove : MonoBehaviour
{
    public PathManager pathContainer;
    public bool onStart = true;
    public bool moveToPath;
    public int currentPoint;
    public float speed = 5f;

    [System.NonSerialized]
    PathWalker m_walker;
    float m_pathLength;

    public float originSpeed { get; private set; }

    PathWalker Walker
    {
        get { return m_walker ?? (m_walker = new PathWalker()); }
    }

    public void Start()
    {
        if (onStart)
        {
            StartMove();
        }
    }

    public void StartMove()
    {
        if (pathContainer == null)
        {
            return;
        }
        originSpeed = speed;
        Transform[] wps = pathContainer.waypoints;
        m_pathLength = 0f;
        for (int i = 1; i < wps.Length; i++)
        {
            m_pathLength += Vector3.Distance(wps[i - 1].position, wps[i].position);
        }
        currentPoint = Walker.Begin(transform, pathContainer, currentPoint, moveToPath);
    }

    public void Stop()
    {
        Walker.moving = false;
    }

    public void Reset()
    {
        Stop();
        currentPoint = 0;
        if (pathContainer != null)
        {
            transform.position = pathContainer.waypoints[0].position;
        }
    }

    public void Pause()
    {
        Walker.paused = true;
    }

    public void Resume()
    {
        Walker.paused = false;
    }

    public void ChangeSpeed(float value)
    {
        speed = value;
    }

    void OnDisable()
    {
        Stop();
        currentPoint = 0;
    }

    void Update()
    {
        currentPoint = Walker.Step(transform, Time.deltaTime, len => m_pathLength > 0f ? len * speed / m_pathLength : 0f, currentPoint);
    }
}
