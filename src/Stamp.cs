/*
 * Places a stamp at a viewport point with a random 10 to 20 degree tilt, showing a localized
 * sprite and emitting particles when completed, or an empty sprite otherwise; Reset hides it until
 * Set runs again.
 */
using UnityEngine;
[System.Serializable]
public class Stamp
{
    public GameObject main;
    public Vector3 ViewportPos;
    public SpriteRenderer rend;
    public ParticleSystem ps;
    public Sprite[] localizations;
    static Vector2 rotationLimits = new Vector2 (10, 20);
    static public int count = 20;

    public bool Set (bool completed)
    {
        bool status;
        Vector3 newPos = Camera.main.ViewportToWorldPoint (ViewportPos);
        newPos.z = -5.01f;
        main.transform.position = newPos;
        main.transform.rotation = Quaternion.Euler (0, 0, Random.Range (rotationLimits.x, rotationLimits.y));
        if (completed) {
            // Indexed by GameState.LanguageId, so localizations needs an entry for every language
            // id.
            rend.sprite = localizations [GameState.LanguageId];
            status = true;
        } else {
            rend.sprite = null;
            status = false;
        }
        rend.enabled = true;
        if (status) {
            // count is static, so changing it affects every stamp.
            ps.Emit (count);
        }
        return status;
    }

    public void Reset ()
    {
        rend.enabled = false;
    }
}
