/*
 * Draws the drag path as pooled particle segments. Callers add or remove points, and every change
 * clears all segments and rebuilds one for each consecutive pair of points, placed at their
 * midpoint and rotated from the first point toward the second.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PopLineDirection
{
}
public class PopGameLine : MonoBehaviour
{
    public Transform LinePartic;

    private Utils.SimplePool<ParticleLayer> mLineParticPool;

    private List<Vector3> mVector3Lsit = new List<Vector3>();

    private void Awake()
    {
        mLineParticPool = new Utils.SimplePool<ParticleLayer>(LinePartic);
    }

    public void DestoryLastArrow()
    {
        // Drops the oldest point (index 0) and redraws; an empty list is left alone.
        if (mVector3Lsit.Count >= 1)
        {
            mVector3Lsit.RemoveAt(0);
            UpdateLine();
        }
    }

    public void SetVecror3List(Vector3 vc, bool isBack = false)
    {
        // z is forced to 10 before both adding and removing, so Remove matches points added
        // earlier whatever z the caller passes; Remove takes out only the first equal point.
        vc.z = 10.0f;
        if (!isBack)
        {
            mVector3Lsit.Add(vc);
        }
        else
        {
            mVector3Lsit.Remove(vc);
        }

        UpdateLine();
    }

    internal void LineEnd()
    {
        mVector3Lsit.Clear();
        UpdateLine();
    }

    private void UpdateLine()
    {
        mLineParticPool.DestoryAll();
        // Fewer than two points draw nothing; three points give two segments, named "0" and "1".
        if (mVector3Lsit.Count <= 1)
        {
            return;
        }

        for (int i = 0; i < mVector3Lsit.Count - 1; i++)
        {
            var tagrert = mLineParticPool.Create(i.ToString(), transform, (mVector3Lsit[i] + mVector3Lsit[i + 1]) * 0.5f).transform;
            ChangeDir(tagrert, mVector3Lsit[i], mVector3Lsit[i + 1]);
        }
    }


    private void ChangeDir(Transform tf, Vector3 sp1, Vector3 sp2)
    {
        // Diagonal is tested first, so two identical points fall into it and get 45. Angles follow
        // the direction from sp1 to sp2: right 0, up 90, left 180, down -90, and the diagonals ±45
        // and ±135. Any other slope leaves the segment's rotation as it was.
        if (Mathf.Abs(sp1.x - sp2.x) == Mathf.Abs(sp1.y - sp2.y))
        {
            //对角线方向
            if (sp1.x - sp2.x > 0)
            {
                if (sp1.y - sp2.y > 0)
                {
                    //d3
                    tf.transform.localEulerAngles = new Vector3(0, 0, -135);
                }
                else
                {
                    //d1
                    tf.transform.localEulerAngles = new Vector3(0, 0, 135);
                }
            }
            else
            {
                if (sp1.y - sp2.y > 0)
                {
                    //d4
                    tf.transform.localEulerAngles = new Vector3(0, 0, -45);
                }
                else
                {
                    //d2
                    tf.transform.localEulerAngles = new Vector3(0, 0, 45);
                }
            }
        }
        else if (sp1.x == sp2.x)
        {
            //竖直方向
            if (sp1.y > sp2.y)
            {
                //3下
                tf.transform.localEulerAngles = new Vector3(0, 0, -90);
            }
            else
            {
                //4上
                tf.transform.localEulerAngles = new Vector3(0, 0, 90);
            }
        }
        else if (sp1.y == sp2.y)
        {
            //水平方向
            if (sp1.x > sp2.x)
            {
                //2左
                tf.transform.localEulerAngles = new Vector3(0, 0, 180);
            }
            else
            {
                //1右
                tf.transform.localEulerAngles = new Vector3(0, 0, 0);
            }
        }
    }   
}
