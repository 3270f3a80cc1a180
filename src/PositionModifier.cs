/*
 * Serializable settings that pair a position change with optional X and Y limits and an
 * invert-on-limit flag.
 */
using System;
using UnityEngine;

[Serializable]
public class PositionModifier
{
    public GenerationPosition PositionChange;
    public bool PositionLimited;
    public bool InvertOnLimitReach;
    public Vector2 XPositionLimits;
    public Vector2 YPositionLimits;
}
