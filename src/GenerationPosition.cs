/*
 * Holds a fixed or ranged position: get returns start, or, when randomized, a point drawn per axis
 * between start and final.
 */
using UnityEngine;

[System.Serializable]
public class GenerationPosition
{
	public bool randomized;
	public Vector3 start;
	public Vector3 final;


	public GenerationPosition(bool randomized, Vector3 pos1, Vector3 pos2) {
		this.randomized = randomized;
		start = pos1;

		// When not randomized, final keeps its default zero vector, and get never reads it.
		if (randomized)
			final = pos2;
	}

	public GenerationPosition(GenerationPosition pos) {
		this.randomized = pos.randomized;
		start = pos.start;
		final = pos.final;
	}

	public Vector3 get() {

		if (randomized)
			return new Vector3 (
				Random.Range (start.x, final.x),
				Random.Range (start.y, final.y),
				Random.Range (start.z, final.z));

		return start;
	}
}
