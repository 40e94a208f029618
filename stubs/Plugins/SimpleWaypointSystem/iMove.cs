// Stands in for Simple Waypoint System's iMove: follows pathContainer's waypoints on the frame loop,
// speed seconds for each stretch between two waypoints; currentPoint is the waypoint last reached
// (where a move starts). onStart is set, as on the game's boss and shadow prefabs: the game calls
// Start() to set a mover going once it has given it a path.
// sizeToAdd_x is kept for the game to set; the stand-in's movement does not use it.
using SimpleWaypointSystem;
using UnityEngine;

public class iMove : MonoBehaviour
{
    public PathManager pathContainer;
    public bool onStart = true;
    public bool moveToPath;
    public int currentPoint;
    public float speed = 5f;
    public float sizeToAdd_x;

    readonly PathWalker m_walker = new PathWalker();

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
        currentPoint = m_walker.Begin(transform, pathContainer, currentPoint, moveToPath);
    }

    public void Stop()
    {
        m_walker.moving = false;
    }

    void Update()
    {
        currentPoint = m_walker.Step(transform, Time.deltaTime, len => speed, currentPoint);
    }
}
