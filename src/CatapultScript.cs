/*
 * Catapult unit that plays its attack animation after a random 1.5 to 2.75 seconds and launches an
 * egg from FireMoment, returning to the pool past x -11.
 */
using System;
using UnityEngine;

using pelrarix;

public class CatapultScript : UnitBaseScript
{
	/// <summary>
	/// Shared by all catapults: reset on each spawn and advanced by every catapult's update.
	/// DipeScript reads it to push bottom Dipes right.
	/// </summary>
	public static float SpawnTimer = 0f;

    private static Vector2 TimeLimits = new Vector2(1.5f, 2.75f);
    private static Vector3 diff = new Vector3(0.91f, -0.8f, 0);

    public GameObject egg;

    private float timer;

    public override void OnSpawn()
    {
        base.OnSpawn();

        timer = UnityEngine.Random.Range(TimeLimits.x, TimeLimits.y);
        egg.SetActive(true);

        //SafeSpawnGenerator adjust
        if (SafeSpawnGenerator.Timer < 1f)
        {
            // If a Dipe spawned under a second ago (DipeScript resets this timer), the catapult
            // shifts one unit right and attacks a second later.
            transform.Translate(Vector3.right);
            timer += 1f;
        }
        SpawnTimer = 0f;
    }

    public void FireMoment()
    {
        egg.SetActive(false);
        EggScript.Instance.Spawn(transform.position + diff);
    }

    public override void OnSpawnerUpdate()
    {
        base.OnSpawnerUpdate();
        SpawnTimer += Time.deltaTime;

        if (timer > 0f)
        {
            timer -= Time.deltaTime;
            if (timer <= 0f)
            {
                timer = 0f;
                anim.Play("attack");
            }
        }

        if(transform.position.x < -11f)
        {
            returnToPool();
        }
    }
}
