/*
 * Spins the object about z at speed degrees per second, starting from its z angle at Awake.
 */
using UnityEngine;

public class RotatingObject : MonoBehaviour {
    public float speed;
	private float rotation;
	void Awake () {
        rotation = transform.rotation.eulerAngles.z;
	}
	
	// Update is called once per frame
	void Update () {
        rotation += Time.deltaTime * speed;
        transform.rotation = Quaternion.Euler(0, 0, rotation);
	}
}
