/*
 * Activates one entry of rfs at random, each equally likely, on every enable and deactivates the
 * rest.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;

public class UIRandomShow : MonoBehaviour
{
    public Transform[] rfs;

    void OnEnable()
    {
        int rnd = Random.Range(0, rfs.Length);

        Utils.ForEach(rfs.Length, i =>
        {
            Utils.SetActive(rfs[i], i == rnd);
        });
    }
}
