using pelrarix;
using UnityEngine;

// Token: 0x02000041 RID: 65
public class HostileMeteorScript : UnitBaseScript
{
	// Token: 0x0600022E RID: 558 RVA: 0x0000F918 File Offset: 0x0000DB18
	public static void Spawn()
	{
		// Arms a burst: the next maxCount spawns come from the shared spawner, then it freezes
		// itself again.
		HostileMeteorScript.count = HostileMeteorScript.maxCount;
		HostileMeteorScript.source.Interval.Frozen = false;
	}

	// Token: 0x0600022F RID: 559 RVA: 0x0000F934 File Offset: 0x0000DB34
	public override void OnCreate()
	{
		base.OnCreate();
		// Every meteor's spawner starts frozen; only Spawn unfreezes the one stored in source.
		this.spawner.Interval.Frozen = true;
		// The first created meteor's spawner becomes the shared source, so Spawn drives that
		// spawner only.
		if (HostileMeteorScript.source == null)
		{
			HostileMeteorScript.source = this.spawner;
		}
	}

	// Token: 0x06000230 RID: 560 RVA: 0x0000F96B File Offset: 0x0000DB6B
	public override void OnSpawn()
	{
		base.OnSpawn();
		// With count at 5, the fifth spawn brings it to 0 and freezes the spawner, ending the
		// burst.
		HostileMeteorScript.count--;
		if (HostileMeteorScript.count <= 0)
		{
			this.spawner.Interval.Frozen = true;
		}
		base.transform.rotation = HostileMeteorScript.rotation;
	}

	// Token: 0x06000231 RID: 561 RVA: 0x0000F9A3 File Offset: 0x0000DBA3
	public override void OnSpawnerUpdate()
	{
		base.OnSpawnerUpdate();
		if (base.transform.position.x < -11f)
		{
			this.returnToPool();
		}
	}

	// Token: 0x06000232 RID: 562 RVA: 0x0000F9C4 File Offset: 0x0000DBC4
	private void OnTriggerEnter2D(Collider2D other)
	{
		// A trigger contact with the weapon or the player consumes the meteor either way.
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

	// Token: 0x04000204 RID: 516
	public static IntervalSpawner source;

	// Token: 0x04000205 RID: 517
	private static Quaternion rotation = Quaternion.Euler(0f, 0f, -45f);

	// Token: 0x04000206 RID: 518
	private static int maxCount = 5;

	// Token: 0x04000207 RID: 519
	private static int count = 5;
}
