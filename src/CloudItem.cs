/*
 * Pooled cloud that takes a random sprite on spawn and drifts at the environment speed while
 * following changes in the background's vertical offset.
 */
using UnityEngine;
using pelrarix;
using DG.Tweening;

public class CloudItem : EnvironmentItem
{
    public Sprite[] sprites;

    SpriteRenderer rend;

    public override void OnCreate()
    {
        base.OnCreate();
        rend = GetComponent<SpriteRenderer>();
    }

    public override void OnSpawn()
    {
        base.OnSpawn();
        rend.sprite = sprites[Random.Range(0, sprites.Length)];

        // Cancels the yOffset that EnvironmentItem.OnSpawn subtracts, leaving only the layer's
        // parallax shift.
        this.transform.position += Vector3.up * BackgroundPooler.yOffset;
    }

    public override void OnSpawnerUpdate()
    {
        // Adding OffsetDelta each tick keeps the cloud moving with the shifting background.
        this.transform.position += speed * Time.deltaTime * ProgressiveSpeedScript.Instance.GetSpeedModifier(ProgressiveSpeedScript.UnitGroup.Environment) + Vector3.up * BackgroundPooler.OffsetDelta;
        if (Mathf.Abs(transform.position.x) > 12)
        {
            pool.Despawn(this);
        }
    }
}
