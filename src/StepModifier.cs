/*
 * Serializable switches and settings for PatternSpawner.modify: each flag enables the modifier
 * beside it. Offset and speed reuse the position modifier type.
 */
using UnityEngine;

[System.Serializable]
public class StepModifier{
	public bool				QuantityModified;
	public QuantityModifier QModifier;

	public bool				PositionModified;
	public PositionModifier PModifier;

	public bool				OffsetModified;
	public PositionModifier OModifier;

	public bool				SpeedModified;
	public PositionModifier SModifier;

	public bool				IntervalModified;
	public IntervalModifier IModifier;
}
