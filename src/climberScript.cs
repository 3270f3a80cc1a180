/*
 * Enemy unit that reacts once to hits from the player, from weapons or from other tags in
 * SpawnerScript.reactAll by playing a hit animation, and applies the contact's effect on every
 * collision that gets past the hit count. HitTop, HitBottom and HitUp switch its three extra
 * colliders, and each spawn resets them to top-only. Each spawn also records the climber in
 * SafeSpawnGenerator (side, id, timer); a climber adds frame time to the shared timer only while
 * its ident matches the current id. It goes back to the pool once it passes x = -11.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using pelrarix;

public class climberScript : UnitBaseScript
{
    public Collider2D top, bot, up;
    public bool upsideDown;
    /// <summary>
    /// Tags that trigger a reaction on the first hit; any other reactAll tag must hit maxHitCount
    /// times.
    /// </summary>
    private static List<string> OneHitKO = new List<string> { "Weapon", "Player", "BonusWeapon", "Rock" };

    private static int maxHitCount = 3;

    int hitCount;
    bool reacted;

    int ident = -1;

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player" || collision.gameObject.tag == "Weapon" || SpawnerScript.reactAll.Contains(collision.gameObject.tag))
        {
            // Tags outside OneHitKO count up and return early: with maxHitCount 3, the first two
            // hits do nothing and the third goes on.
            if (SpawnerScript.reactAll.Contains(collision.gameObject.tag) && !OneHitKO.Contains(collision.gameObject.tag))
            {
                hitCount++;
                if (hitCount < maxHitCount)
                    return;
            }

            Vector3 contactPoint = collision.contacts[0].point;
            // The animation plays only on the first qualifying hit after a spawn; the damage or
            // effect below runs on every one.
            if (!reacted)
            {
                if(upsideDown)
                {
                    transform.rotation = Quaternion.identity;
                    anim.Play("hitUpsideDown");
                    FallingRock.SpawnRock(transform.position);
                }
                else
                {
                    // A contact below the spawner's position counts as a bottom hit, any other as
                    // a top hit.
                    if (contactPoint.y < spawner.Position.get().y)
                        anim.Play("hitBottom");
                    else
                        anim.Play("hitTop");
                }
                reacted = true;
            }
            if (collision.gameObject.tag == "Player")
                MHControlScript.Instance.takeDamage(collision.contacts[0].point, false);
            else if (collision.gameObject.tag == "Weapon")
            { WeaponScript.Instance.collide(collision.contacts[0].point); }
            else
                SpecialEffects.Instance.createEffect(1, collision.contacts[0].point);
        }
    }

    public void HitTop()
    {
        top.enabled = false;
    }

    /// <summary>
    /// Hands collision from the main and top colliders over to bot.
    /// </summary>
    public void HitBottom()
    {
        top.enabled = false;
        col.enabled = false;
        bot.enabled = true;
    }
    /// <summary>
    /// Leaves only the up collider enabled.
    /// </summary>
    public void HitUp()
    {
        top.enabled = false;
        col.enabled = false;
        bot.enabled = false;
        up.enabled = true;
    }

    public override void OnSpawn()
    {
        base.OnSpawn();
        hitCount = 0;

        if(upsideDown)
        {
            // Mirrors y around 0.75, so y 2 becomes -0.5; together with the 180° turn this places
            // the climber upside down.
            transform.position = new Vector3(transform.position.x, - transform.position.y + 1.5f, transform.position.z);
            transform.rotation = Quaternion.Euler(0, 0, 180);
            // LastSpawn records the side: 1 for upside-down, -1 otherwise.
            SafeSpawnGenerator.LastSpawn = 1;
        }
        else
        {
            SafeSpawnGenerator.LastSpawn = -1;
        }

        bot.enabled = false;
        top.enabled = true;
        up.enabled = false;
        reacted = false;
        // The tag is set on every spawn, so a pooled instance always collides as a climber.
        this.gameObject.tag = "Climber";

        // The new id marks this climber as the latest one and restarts the shared timer.
        SafeSpawnGenerator.id++;
        ident = SafeSpawnGenerator.id;
        SafeSpawnGenerator.Timer = 0;
    }

    /// <summary>
    /// Same reaction as a collision, but with no hit counting or damage; upright climbers always
    /// play hitTop.
    /// </summary>
    public void Down()
    {
        if (!reacted)
        {
            if (upsideDown)
            {
                transform.rotation = Quaternion.identity;
                anim.Play("hitUpsideDown");
                FallingRock.SpawnRock(transform.position);
            }
            else
                anim.Play("hitTop");
            reacted = true;
        }
    }


    public override void OnSpawnerUpdate()
    {
        base.OnSpawnerUpdate();

        if (ident == SafeSpawnGenerator.id)
            SafeSpawnGenerator.Timer += Time.deltaTime;

        if (transform.position.x < -11)
        {
            // Switching to idle before pooling lets a reused instance start in the idle animation.
            anim.Play("idle");
            returnToPool();
        }
    }
}
