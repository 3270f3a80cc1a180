/*
 * Each frame maps the parent's world x linearly from the limits range onto the offsets range for
 * the local x, keeping def's y and z.
 */
using UnityEngine;

public class MovingShadowScript : MonoBehaviour {


	public Vector3 def;
	public Vector2 limits;
	public Vector2 offsets;
	// Update is called once per frame
	void Update () {
		float parentX = transform.parent.position.x;
		float shadowOffset = offsets.x + ((parentX - limits.x) / (limits.y - limits.x)) * (offsets.y - offsets.x);

		transform.localPosition = new Vector3 (shadowOffset, def.y, def.z);
	}
}
