/*
 * Serializable settings that pair a quantity change with optional limits and an invert-on-limit
 * flag.
 */
using System;
using UnityEngine;

[Serializable]
public class QuantityModifier
{
    public ObjectQuantity QuantityChange;
    public bool QuantityLimited;
    public Vector2 QuantityLimits;
    public bool InvertOnLimitReach;
}
