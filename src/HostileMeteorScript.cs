/*
 * Meteors come in bursts of five. Every unit freezes its spawner when created. Spawn refills the
 * shared count and unfreezes the first recorded spawner. Each spawn then lowers the count, and the
 * spawner refreezes when the count reaches zero.
 */
using pelrarix;
using UnityEngine;

public class HostileMeteorScript : UnitBaseScript
{
	public static void Spawn()
	{
		// Relies on source, so at least one meteor must have been created before this is called.
		HostileMeteorScript.count = HostileMeteorScript.maxCount;
		HostileMeteorScript.source.Interval.Frozen = false;
	}

	public override void OnCreate()
	{
		base.OnCreate();
		this.spawner.Interval.Frozen = true;
		if (HostileMeteorScript.source == null)
		{
			HostileMeteorScript.source = this.spawner;
		}
	}

	public override void OnSpawn()
	{
		base.OnSpawn();
		HostileMeteorScript.count--;
		if (HostileMeteorScript.count <= 0)
		{
			this.spawner.Interval.Frozen = true;
		}
		base.transform.rotation = HostileMeteorScript.rotation;
	}

	public override void OnSpawnerUpdate()
	{
		base.OnSpawnerUpdate();
		if (base.transform.position.x < -11f)
		{
			this.returnToPool();
		}
	}

	/// <summary>
	/// Weapon and player contacts both use up the meteor and send it back to the pool.
	/// </summary>
	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.tag == "Weapon")
		{
			WeaponScript.Instance.collide(other.transform.position);
			this.returnToPool();
			return;
		}
		if (other.gameObject.tag == "Player")
		{
			MHControlScript.Instance.takeDamage(other.transform.position, false);
			this.returnToPool();
		}
	}

	public static IntervalSpawner source;

	private static Quaternion rotation = Quaternion.Euler(0f, 0f, -45f);

	private static int maxCount = 5;

	private static int count = 5;
}
