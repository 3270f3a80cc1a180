/*
 * Keeps the collider on only while the sprite's alpha is exactly 1, so the button can be hit only
 * when fully faded in; the collider starts off.
 */
using UnityEngine;

public class ComicButton : MonoBehaviour {

    Collider col;
    SpriteRenderer rend;

	void Awake () {
        col = GetComponent<Collider>();
        rend = GetComponent<SpriteRenderer>();
        col.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
	    if (rend.color.a == 1)
        {
            col.enabled = true;
        } else {
            col.enabled = false;
        }
	}
}
