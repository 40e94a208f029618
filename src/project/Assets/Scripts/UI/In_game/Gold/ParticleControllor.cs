/*
 * Restarts the attached ParticleSystem after a configurable delay of 0 to 10 seconds. Stop and
 * OnDisable cancel a pending delayed start and halt emission.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleControllor : MonoBehaviour
{
    ParticleSystem ps;
    [Range(0f, 10f)]
    public float delay;

    void Awake()
    {
        ps = GetComponent<ParticleSystem>();
    }

    public void Play()
    {
        StartCoroutine(IPlay());
    }

    /// <summary>
    /// Stops first so the system stays silent for the whole delay, even if it was already playing.
    /// </summary>
    IEnumerator IPlay()
    {
        ps.Stop();
        yield return new WaitForSeconds(delay);
        ps.Play();
    }

    public void Stop()
    {
        StopAllCoroutines();
        ps.Stop();
    }

    void OnDisable()
    {
        Stop();
    }
}
