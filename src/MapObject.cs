/*
 * Drifts pooled map decorations sideways at a speed scaled by the environment speed modifier. Each
 * spawn picks a random sprite, and an object is despawned once it passes 8 units from the centre
 * on x.
 */
using UnityEngine;

public class MapObject : IntervalSpawnerObject
{
    public Sprite[] sprites;
    private SpriteRenderer rend;

    public Vector3 Speed
    {
        get
        {
            return speed;
        }
        set
        {
            speed = value;
        }
    }

    public override void OnCreate()
    {
        base.OnCreate();
        rend = GetComponent<SpriteRenderer>();
        transform.parent = NewMenuScript.Instance.MapObjectPooler.transform;
        // Half of the created objects are mirrored: speed reversed, x negated and the sprite
        // flipped, so they cross from the other side.
        if (Random.Range(0, 2) == 1)
        {
            speed = -speed;
            transform.position = new Vector3(-transform.position.x, transform.position.y, transform.position.z);
            rend.flipX = true;
        }
        else
        {
            rend.flipX = false;
        }
    }

    public override void OnSpawn()
    {
        base.OnSpawn();
        rend.sprite = sprites[Random.Range(0, sprites.Length)];
    }

    public override void OnSpawnerUpdate()
    {
        transform.position += speed * Time.deltaTime * ProgressiveSpeedScript.Instance.GetSpeedModifier(ProgressiveSpeedScript.UnitGroup.Environment);
    }

    private void Update()
    {
        if (Mathf.Abs(transform.position.x) > 8)
        {
            pool.Despawn(this);
        }
    }
}
