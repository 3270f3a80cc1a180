/*
 * Rotates an aiming arrow about Z between defaultRotation and the angle of the maxCharge vector,
 * following a charge fraction; the object hides itself in Awake and in Reset and is reached
 * through the static Instance.
 */
using UnityEngine;

public class ArrowScript : MonoBehaviour {

    public static ArrowScript Instance;

    public float defaultRotation;
    public Vector3 maxCharge;

    private float maxAngle;
    private Quaternion defaultRotationQuaternion;

    void Awake()
    {
        Instance = this;
        defaultRotationQuaternion = Quaternion.Euler(0, 0, defaultRotation);
        transform.rotation = defaultRotationQuaternion;
        // Angle of maxCharge from the +X axis in degrees, from acos(x/length); the result lies in
        // 0–180 whatever the sign of maxCharge.y.
        maxAngle = Mathf.Rad2Deg * Mathf.Acos(maxCharge.x / Mathf.Sqrt(maxCharge.x * maxCharge.x + maxCharge.y * maxCharge.y));
        gameObject.SetActive(false);
    }

    public void SetRotation(float percent)
    {
        // Modulo 2 followed by -|p-1|+1 makes a triangle wave: percent 0.5 gives half the sweep, 1
        // gives maxAngle, 1.5 gives half again and 2 returns to defaultRotation.
        float p = percent % 2f;
        transform.rotation = Quaternion.Euler(0, 0, defaultRotation + (maxAngle - defaultRotation) * (-Mathf.Abs(p - 1f) + 1f));
    }

    public void Reset()
    {
        transform.rotation = defaultRotationQuaternion;
        gameObject.SetActive(false);
    }
}
