/*
 * Pooled pickup. On spawn it picks a random sprite, sizes its box collider to that sprite and
 * restarts a scale pulse between scaleMin and scaleMax. On touching the Player it adds one stock
 * to the bonus element with the same index and returns to the pool, so the order of sprites must
 * match BonusInterface.elements.
 */
using UnityEngine;

public class BonusObject : IntervalSpawnerObject
{
    public Sprite[] sprites;
    public Vector3 scaleMin;
    public Vector3 scaleMax;
    public float pulseTime;
    private int dir = 1;
    private SpriteRenderer rend;
    private BoxCollider2D col;
    private int id;
    private float t;

    public override void OnCreate()
    {
        base.OnCreate();
        rend = gameObject.GetComponent<SpriteRenderer>();
        col = gameObject.GetComponent<BoxCollider2D>();
    }

    public override void OnSpawn()
    {
        base.OnSpawn();
        // The sprite index doubles as the element index used on pickup.
        int id = Random.Range(0, sprites.Length);
        rend.sprite = sprites[id];
        this.id = id;

        col.size = new Vector2(rend.sprite.bounds.size.x, rend.sprite.bounds.size.y);
        col.enabled = true;
        transform.localScale = Vector3.one;
        // The first grow phase starts halfway between scaleMin and scaleMax.
        t = 0.5f;
        dir = 1;
    }


    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.tag == "Player")
        {
            // Disabling the collider and zeroing speed first stops a second pickup before the
            // object returns to the pool.
            col.enabled = false;
            speed = Vector3.zero;
            BonusInterface.Instance.elements[id].Add();
            returnToPool();
        }
    }

    public override void OnSpawnerUpdate()
    {
        base.OnSpawnerUpdate();
        // Each half of the pulse lasts pulseTime seconds, so a pulseTime of 0.5 gives a 1 s cycle.
        // t restarts at 0 on each flip, dropping any overshoot.
        switch (dir)
        {
            case 1:
                transform.localScale = Vector3.Lerp(scaleMin, scaleMax, t);
                t += Time.deltaTime / pulseTime;
                if (t >= 1)
                {
                    dir = -dir;
                    t = 0;
                }
                break;
            case -1:
                transform.localScale = Vector3.Lerp(scaleMax, scaleMin, t);
                t += Time.deltaTime / pulseTime;
                if (t >= 1)
                {
                    dir = -dir;
                    t = 0;
                }
                break;
        }
    }
}
