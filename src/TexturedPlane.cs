/*
 * Each spawn applies the base setup and then tilts the object -90° about the x axis.
 */
using UnityEngine;

public class TexturedPlane : RenderedObject {

    // Use this for initialization
    public override void OnSpawn() {
        base.OnSpawn();
        transform.rotation = Quaternion.Euler(-90f, 0, 0);
    }
}
