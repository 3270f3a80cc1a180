/*
 * Serializable countdown for spawning. set draws a wait of min, or a random value between min and
 * max; each step subtracts the frame time scaled by ProgressiveSpeedScript's spawn modifier unless
 * Frozen is set, and isReady turns true once the countdown drops below zero.
 */
using UnityEngine;
using System;

[Serializable]
public class GenerationInterval
{

    public bool randomized;

    public float min;
    public float max;
    private float modifier;

    private bool frozen;

    private float toTheNext;

    public GenerationInterval(bool randomized, float min, float max)
    {
        this.randomized = randomized;
        this.min = min;

        // max stays 0 when not randomized, since only min is used then.
        if (randomized)
        {
            this.max = max;
        }
    }

    /// <summary>
    /// Copies only the settings; toTheNext starts at 0, so the copy is not ready until set runs.
    /// </summary>
    public GenerationInterval(GenerationInterval interval)
    {
        this.randomized = interval.randomized;
        this.min = interval.min;
        this.max = interval.max;
    }

    private void UpdateModifier()
    {
        modifier = modifier * ProgressiveSpeedScript.Instance.GetSpawnModifier();
    }

    public bool Frozen
    {
        get { return frozen; }
        set { frozen = value; }
    }

    public void set()
    {
        this.toTheNext = randomized ? UnityEngine.Random.Range(min, max) : min;
        return;
    }

    public float get()
    {
        // Draws a fresh value without touching the countdown.
        return randomized ? UnityEngine.Random.Range(min, max) : min;
    }

    public void step()
    {
        if (!frozen)
        {
            // Example: a 2 s wait with spawn modifier 1.2 runs out after about 1.67 s of real
            // time.
            modifier = Time.deltaTime;
            UpdateModifier();

            toTheNext -= modifier;
        }
    }

    public bool isReady()
    {
        return toTheNext < 0;
    }
}
