/*
 * Supplies a velocity: min, or, when randomized, a vector drawn per axis between min and max.
 */
using UnityEngine;

[System.Serializable]
public class Speed
{
	public bool randomized;
	public Vector3 min;
	public Vector3 max;

	public Speed (bool randomized, Vector3 min, Vector3 max) {
		this.randomized = randomized;
		this.min = min;
		// When not randomized, max keeps its default zero vector, and get never reads it.
		if (randomized) this.max = max;
	}

	public Speed (Speed sp) {
		this.randomized = sp.randomized;
		min = sp.min;
		max = sp.max;
	}

	public Vector3 get ()
	{
		if (randomized)
			return new Vector3 (
				Random.Range (min.x, max.x),
				Random.Range (min.y, max.y),
				Random.Range (min.z, max.z));

		return min;
	}
}
