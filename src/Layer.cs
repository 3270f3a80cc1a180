/*
 * Endless scrolling strip: pooled sections laid side by side under a holder object that slides
 * each frame at scrollspeed times the background speed modifier. When the tracked section is more
 * than half a viewport off screen, it is despawned, and a section is spawned one width beyond the
 * last one. Init must run before onUpdate because it creates the holder and the first sections.
 */
using System;
using UnityEngine;
using pelrarix;
using DG.Tweening;

[Serializable]
public class Layer
{

    public GameObject QuadHolder{
        get
        {
            return quadHolder;
        }
    }

    const float translatePoint = 1;
    public PrefabPool pool;
    public float scrollspeed;   //Layer's scroll speed(negative for right-to-left movement)
    public float parallaxVerticalOffset;
    public float offset;
    private int sectionCount;
    private float coef;
    public float ypos;
    GameObject quadHolder;                 //Parent object for this layer
    int index;

    private Vector3 position;

    private PoolableObject first;       //First object of this layer

    public void Init(GameObject parent,int index) { //Initializes layer, creates first quads
        
        sectionCount = pool.PoolSize;        
        // Scroll direction as -1, 0 or 1.
        coef = (scrollspeed==0)?0:Mathf.Sign(scrollspeed);
        // Starts at the viewport edge on the -coef side: the left edge for coef 1, the right edge
        // for -1, the centre when still.
        position = Camera.main.ViewportToWorldPoint(new Vector3(0.5f + 0.5f* (-coef), 0.5f, 0));
        position.y = ypos;

        position.z = 0;
        position.x -= offset;

        this.index = index;
        quadHolder = new GameObject("Layer " + index);
        quadHolder.transform.parent = parent.transform;
        // Holder at height 20, with depth -0.1 times the index, so higher indices sit at smaller
        // z.
        quadHolder.transform.position = new Vector3(0, 20, -0.1f*index);

        pool.Init();

        for (int i = 0; i < sectionCount; i++) {

            GameObject spawned = pool.Spawn(quadHolder.transform.position + position).gameObject;
            spawned.transform.parent = quadHolder.transform;
            float width = spawned.GetComponent<Renderer>().bounds.extents.x;
            // Sections after the first are shifted by a half-width and the cursor moves twice.
            // With extents 5, offset 0 and coef 1, centres land at 0, 10 and 20, so sections of
            // width 10 abut.
            if (i > 0)
            {
                spawned.transform.Translate(width * coef, 0, 0);
                position.x += width * coef + offset;
            }
            position.x += width * coef + offset;
        }
        // Pooled[0] is tracked as the section that leaves first.
        first = pool.Pooled[0];
    }

    bool layerProgressCondition(){
        float x = Camera.main.WorldToViewportPoint(first.transform.position).x;
        // x is in viewport units, so -0.5 is half a screen past the left edge.
        return (x < -0.5f && scrollspeed > 0) || (x > 1.5f && scrollspeed < 0);
    }

    public void onUpdate()
    {
        // Layer 0 ignores yOffset; every layer adds its parallax offset.
        quadHolder.transform.position = new Vector3(quadHolder.transform.position.x - scrollspeed * Time.deltaTime * ProgressiveSpeedScript.Instance.GetSpeedModifier(ProgressiveSpeedScript.UnitGroup.Background), 
                                                    20 - ((index != 0)? BackgroundPooler.yOffset : 0) + parallaxVerticalOffset * BackgroundPooler.VerticalParallaxModifier, -0.1f * index);
        if (layerProgressCondition())
        {
            pool.Despawn(first);
            
            RenderedObject holder = (RenderedObject)pool.Spawn(quadHolder.transform.position + position);
            float width = holder.Size.x;
            holder.transform.Translate(width * coef, 0, 0);
            // Advances by a full width plus two offsets, matching the spacing set in Init.
            position.x += (width * coef + offset) * 2;
            first = pool.Pooled[0];
        }
    }
}
