/*
 * Sets a material's top limit to the player's y plus a point between limits.x and limits.y chosen
 * by current/max; a ratio of 0.5 gives the midpoint.
 */
using UnityEngine;

public class WeaponCooldown : MonoBehaviour {
    public Vector2 limits;
    public Material mat;

    public void UpdateCooldown(float current, float max) {
        float ratio = current / max;

        mat.SetFloat("_TopLimit", MHControlScript.Instance.transform.position.y + limits.x + ratio * (limits.y - limits.x));
    }
}
