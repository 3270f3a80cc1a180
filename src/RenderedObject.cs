/*
 * Pooled object that caches its Renderer after base creation and exposes it along with the
 * half-size of its bounds.
 */
using UnityEngine;
using pelrarix;

public class RenderedObject : PoolableObject
{
    protected Renderer objectRenderer;

    public Renderer ObjectRenderer
    {
        get { return objectRenderer; }
    }

    public Vector2 Size
    {
        // Extents are half the bounds, so a 2 by 4 sprite reports (1, 2).
        get { return new Vector2(objectRenderer.bounds.extents.x, objectRenderer.bounds.extents.y); }
    }

    public override void OnCreate()
    {
        base.OnCreate();
        objectRenderer = GetComponent<Renderer>();
    }
}
