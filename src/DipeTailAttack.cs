/*
 * Tail strike spawned from a static pool at the spot DipeBossScript picked. It damages the player
 * at most once and returns to the pool after 6 seconds.
 */
using UnityEngine;

using pelrarix;

public class DipeTailAttack : PatternUnitScript
{
	private float lifetime;
	private bool damaged;

	public static PrefabPool source;

	public override void OnCreate()
	{
		base.OnCreate();
		source = pool as PrefabPool;
	}

	public override void OnSpawn()
	{
		base.OnSpawn();
		transform.position = DipeBossScript.TailSpawnPosition;
		if(DipeBossScript.vertical)
		{
			// Vertical tails turn -90 degrees for a positive y spot and +90 for a negative one.
			transform.rotation = Quaternion.Euler(0, 0, -Mathf.Sign(DipeBossScript.TailSpawnPosition.y)*90f);
		}
		else
		{
			transform.rotation = Quaternion.identity;
		}
		anim.Play("tailprepare");
		lifetime = 6f;
		damaged = false;
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if(other.gameObject.tag == "Player")
		{
			if(!damaged)
			{
				MHControlScript.Instance.takeDamage (other.transform.position, false);
				// The collider goes off after the first damage, so the player is hit only once per
				// spawn.
				col.enabled = false;
				damaged = true;
			}
		}
	}

    public override void OnSpawnerUpdate() {
        base.OnSpawnerUpdate();
		lifetime -= Time.deltaTime;
		if(lifetime <= 0f)
		{
			returnToPool();
		}
    }

	public static void Spawn()
	{
		if(source != null)
			source.Spawn();
		else
			Debug.Log("Pool instance is empty.");
	}
}
