/*
 * Supplies an object count: min, or a random value from min to max.
 */
using UnityEngine;

[System.Serializable]
public class ObjectQuantity
{
	public bool randomized;
	public int min;
	public int max;
    public ObjectQuantity(ObjectQuantity quant)
    {
        this.randomized = quant.randomized;
        this.min = quant.min;
        this.max = quant.max;
    }
	public int Get ()
	{
		// Integer Random.Range excludes its upper bound, hence max+1; for example, min 2 and max 4
		// give 2, 3 or 4.
		if (randomized)
			return max != min ? Random.Range (min, max+1) : max;
		return min;
	}
}
