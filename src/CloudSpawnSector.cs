/*
 * Returns a uniformly random point inside the rectangle spanned by the x and y of the two corners,
 * at depth z.
 */
using UnityEngine;
using pelrarix;
using DG.Tweening;

[System.Serializable]
public class CloudSpawnSector
{
    public Vector3 LowerLeft;
    public Vector3 UpperRight;
    public float z;

    public Vector3 GetPosition()
    {
        return new Vector3(Random.Range(LowerLeft.x, UpperRight.x),
                         Random.Range(LowerLeft.y, UpperRight.y),
                         z);
    }

}
