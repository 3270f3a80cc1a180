/*
 * Serializable settings that pair an interval change with optional limits and a flag to invert on
 * reaching them.
 */
using System;
using UnityEngine;

[Serializable]
public class IntervalModifier
{
    public GenerationInterval IntervalChange;
    public bool IntervalLimited;
    public Vector2 IntervalLimits;
    public bool InvertOnLimitReach;
}
