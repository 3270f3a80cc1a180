/*
 * Base for pooled scenery. On creation it parents itself to one background layer's holder; on
 * spawn it shifts its height by that layer's parallax offset. On each spawner tick it moves by
 * speed times the environment speed modifier.
 */
using UnityEngine;
using pelrarix;
using DG.Tweening;

public class EnvironmentItem : IntervalSpawnerObject
{
    /// <summary>
    /// Index into BackgroundPooler's current layers; it must be in range when OnCreate and OnSpawn
    /// run.
    /// </summary>
    public int boundToLayer;

    public Vector3 Speed
    {

        set
        {
            speed = value;
        }
        get
        {
            return speed;
        }
    }
    public override void OnCreate() {
        base.OnCreate();
        transform.parent = BackgroundPooler.Instance.GetCurrentLayers()[boundToLayer].QuadHolder.transform;
    }

    public override void OnSpawn()
    {
        base.OnSpawn();
        transform.position += Vector3.up * BackgroundPooler.Instance.GetCurrentLayers()[boundToLayer].parallaxVerticalOffset * BackgroundPooler.VerticalParallaxModifier - Vector3.up * BackgroundPooler.yOffset;
    }

    public override void OnSpawnerUpdate()
    {
        this.transform.position += speed * Time.deltaTime * ProgressiveSpeedScript.Instance.GetSpeedModifier(ProgressiveSpeedScript.UnitGroup.Environment);
        // Returned to the pool once it is more than 12 units from x = 0 on either side.
        if (Mathf.Abs(transform.position.x) > 12)
        {
            pool.Despawn(this);
        }
    }
}
