/*
 * Serializable pair of a Transform and a Vector3 offset, editable in the inspector.
 */
using UnityEngine;

[System.Serializable]
public class LinkedShakeCamera
{
    public Transform transform;
    public Vector3 diff;
}
