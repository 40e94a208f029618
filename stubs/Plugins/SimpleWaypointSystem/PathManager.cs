// Stands in for Simple Waypoint System's PathManager: a named path whose waypoints are the given
// transforms, or, when none are given, the object's children in order.
using UnityEngine;

public class PathManager : MonoBehaviour
{
    public Transform[] waypoints;

    void Awake()
    {
        if (waypoints == null || waypoints.Length == 0)
        {
            waypoints = new Transform[transform.childCount];
            for (int i = 0; i < waypoints.Length; i++)
            {
                waypoints[i] = transform.GetChild(i);
            }
        }
    }
}
