/*
 * Rock unit that, once hit by a reacting tag, gets a downward kick and then falls under gravity.
 * Hits by the player, a boat or a rocket shatter it at once.
 */
using System;
using UnityEngine;

using pelrarix;

public class DeltaRockScript : UnitBaseScript
{
	/// <summary>
	/// A fixed sink line, used here instead of GameValues.DrownPosition; below it a splash effect
	/// plays and the rock returns to the pool.
	/// </summary>
	private static float threshold = -3.7f;
    private static Vector3 gravity = new Vector3(0, -6f);
	static Vector3[] offsets = new Vector3[] {new Vector3(-0.3f, 0.3f), new Vector3(0.3f, 0.3f), new Vector3(0f, -0.2f)};
 
    private bool reacted;

	public override void OnSpawn()
    {
        base.OnSpawn();
        reacted = false;

        //safe spawn
        if (SafeSpawnGenerator.SpawnCondition(1f))
        {
            transform.position = SafeSpawnGenerator.GetSafePosition();
        }
    }

	private void Start()
	{
	}

    private void CheckReturnConditions()
    {
        if(Mathf.Abs(transform.position.x) > 11f)
        {
            returnToPool();
        }
        else if(transform.position.y < threshold)
        {
            SpecialEffects.Instance.createEffect(0, transform.position);
            returnToPool();
        }
    }

	private void CreateEffects()
	{
		// Three effects at fixed offsets, upper left, upper right and below, make up the shatter.
		for(int i = 0; i < offsets.Length; i ++)
		{
			SpecialEffects.Instance.createEffect(1, transform.position + offsets[i], 
				new Vector3(-2.5f, 0f), 2f);
		}
	}

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(SpawnerScript.reactAll.Contains(collision.gameObject.tag))
        {
            if(collision.gameObject.tag == "Player" 
                || collision.gameObject.tag == "Boat"
                || collision.gameObject.tag == "Rocket")
            {
				if(collision.gameObject.tag == "Player")
				{
                    MHControlScript.Instance.takeDamage(collision.contacts[0].point, false);
				}
				CreateEffects();
                returnToPool();
            }
            else if(collision.gameObject.tag == "Weapon")
            {
                WeaponScript.Instance.collide(collision.contacts[0].point);
            }
            else
            {
                SpecialEffects.Instance.createEffect(1, collision.contacts[0].point);
            }

            // Every reacting hit adds an immediate 0.4 s worth of gravity, (0, -2.4), on top of
            // the per-frame -6 applied once reacted.
            speed += gravity * 0.4f;
            reacted = true;
        }
    }

	public override void OnSpawnerUpdate () 
	{
		base.OnSpawnerUpdate();

		CheckReturnConditions();

        if(reacted)
            speed += gravity * Time.deltaTime;
	}
}
