// Stands in for Simple Waypoint System's hoMove: follows pathContainer's waypoints on the frame loop.
// speed is the time in seconds the whole path takes (ChangeSpeed changes it, originSpeed keeps the
// value the move started with); currentPoint is the waypoint last reached (where a move starts).
// Disabling the mover (the game does so before it gives a fish back to its pool) stops it and
// sends it back to the path's start. As on the game's fish and boss prefabs, a mover starts on its
// own; the game calls Start() to set one going once it has given it a path. A path's last waypoint can
// send a message to the mover's object (as SWS's waypoint messages do: the game's fish end with ObjDestroy).
using SimpleWaypointSystem;
using UnityEngine;

public class hoMove : MonoBehaviour
{
    public PathManager pathContainer;
    public bool moveToPath;
    public int currentPoint;
    public float speed = 5f;
    public string endMessage;

    readonly PathWalker m_walker = new PathWalker();
    float m_pathLength;

    public float originSpeed { get; private set; }

    public void Start()
    {
        StartMove();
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
        currentPoint = m_walker.Begin(transform, pathContainer, currentPoint, moveToPath);
    }

    public void Stop()
    {
        m_walker.moving = false;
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
        m_walker.paused = true;
    }

    public void Resume()
    {
        m_walker.paused = false;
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
        bool moving = m_walker.moving;
        currentPoint = m_walker.Step(transform, Time.deltaTime, len => m_pathLength > 0f ? len * speed / m_pathLength : 0f, currentPoint);
        if (moving && !m_walker.moving && !string.IsNullOrEmpty(endMessage))
        {
            SendMessage(endMessage, SendMessageOptions.DontRequireReceiver);
        }
    }
}
