/*
 * Holds one fish's id, chair id, path type, fish type and time as plain properties with no logic.
 */
using UnityEngine;
using FrameWork;

public class Fish 
{
    private int m_fishId;
    private int m_chairId;
    private int m_pthType;
    private FishType m_fishType;
    private float m_fishTime;

    public int FishId
    {
        get { return m_fishId; }
        set { m_fishId = value; }
    }

    public int ChairId
    {
        get { return m_chairId; }
        set { m_chairId = value; }
    }

    public FishType FishType
    {
        get { return m_fishType; }
        set { m_fishType = value; }
    }

    public int PthType
    {
        get { return m_pthType; }
        set { m_pthType = value; }
    }

    public float FishTime
    {
        get { return m_fishTime; }
        set { m_fishTime = value; }
    }
}
