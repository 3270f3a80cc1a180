/*
 * Pooled rocks whose spawner interval is frozen in OnCreate; they appear through Fall, which
 * spawns them at a position from RockSpawner's pool. A rock spawned with stat true hangs still
 * until a reacting tag hits it, and from then on gravity of 5 pulls it down. Player, Boat or
 * Climber contact bursts it; otherwise it falls until the drown line returns it to the pool.
 */
using UnityEngine;
using pelrarix;


public class FusionRock : UnitBaseScript
{
    public static IntervalSpawner RockSpawner;
    private static Vector3 gravity = new Vector3(0, -5, 0);
    private static Vector3[] offsets = new Vector3[] {
        new Vector3(-0.3f, 0.3f, 0), new Vector3(0.3f, 0.3f, 0), new Vector3(0, -0.2f, 0)
    };
    private bool reacted;

    private void CreateEffects()
    {
        for (int i = 0; i < offsets.Length; ++i)
            SpecialEffects.Instance.createEffect(1, transform.position + offsets[i], new Vector3(-2.5f, 0, 0), 2);
    }

    public static void Fall(Vector3 position, bool stat)
    {
        FusionRock rock = RockSpawner.Pool.Spawn(position) as FusionRock;
        rock.transform.position = position;
        // stat false makes the rock fall from the start.
        rock.reacted = !stat;
    }

    public override void OnCreate()
    {
        base.OnCreate();
        // Each created rock sets this again, so RockSpawner ends up as the spawner of the last one
        // created.
        spawner.Interval.Frozen = true;
        RockSpawner = spawner;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        string tag = collision.gameObject.tag;
        if (SpawnerScript.reactAll.Contains(tag))
        {
            if (tag == "Player" || tag == "Boat" || tag == "Climber")
            {
                if (tag == "Player")
                    MHControlScript.Instance.takeDamage(collision.contacts[0].point, false);
                // Three small bursts around the rock drift left.
                CreateEffects();
                returnToPool();
            }
            else if (tag == "Weapon")
                WeaponScript.Instance.collide(collision.contacts[0].point);
            else
                SpecialEffects.Instance.createEffect(1, collision.contacts[0].point);
            // The first reacting hit of any kind starts the fall.
            if (!reacted)
                reacted = true;
        }
    }

    public override void OnSpawnerUpdate()
    {
        base.OnSpawnerUpdate();
        if (reacted)
            speed += gravity * Time.deltaTime;
        if (transform.position.y < GameValues.DrownPosition)
        {
            SpecialEffects.Instance.createEffect(0, transform.position);
            returnToPool();
        }
    }
}
