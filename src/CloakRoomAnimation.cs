using UnityEngine;

/// <summary>
/// Bends the cloak-room elements between two angles; SetTarget picks the end (0 idle, 1 climbing)
/// and each OnUpdate eases toward it.
/// </summary>
public class CloakRoomAnimation : MonoBehaviour
{
    public Transform[] elements;
    public Vector2 angles;
    public float speed;

    private float current;
    private float target;

    public void SetTarget(float value)
    {
        target = value;
    }

    public void OnUpdate()
    {
        current = Mathf.Lerp(current, target, speed * Time.deltaTime);
        foreach (Transform element in elements)
        {
            element.localRotation = Quaternion.Euler(0, 0, Mathf.Lerp(angles.x, angles.y, current));
        }
    }
}
