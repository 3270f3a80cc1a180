using System;
using UnityEngine;

// Token: 0x020000C6 RID: 198
public class LaserEye : PatternUnitScript
{
	// Token: 0x0600055A RID: 1370 RVA: 0x0003230C File Offset: 0x0003050C
	private void Start()
	{
	}

	// Token: 0x0600055B RID: 1371 RVA: 0x00003525 File Offset: 0x00001725
	public override void OnCreate()
	{
		base.OnCreate();
	}

	// Token: 0x0600055C RID: 1372 RVA: 0x0003231C File Offset: 0x0003051C
	public override void OnSpawn()
	{
		base.OnSpawn();
		this.alpha = 0f;
		// Idle time before firing is picked from the range timeout.x to timeout.y.
		this.timer = UnityEngine.Random.Range(this.timeout.x, this.timeout.y);
		this.pos = Camera.main.ViewportToWorldPoint(LaserEye.ViewportPosition);
		this.pos.z = 0f;
		// Integer Range excludes the upper bound, so the height is -2, -1, 0 or 1.
		this.pos.y = (float)UnityEngine.Random.Range(-2, 2);
		base.transform.position = this.pos + LaserEye.offset;
	}

	// Token: 0x0600055D RID: 1373 RVA: 0x000323B8 File Offset: 0x000305B8
	public override void OnSpawnerUpdate()
	{
		base.OnSpawnerUpdate();
		// Phase 1: slides in from 2 units right over one second as alpha rises to 1.
		if (this.alpha < 1f && this.timer > 0f)
		{
			this.alpha += Time.deltaTime;
			base.transform.position = this.pos + LaserEye.offset * (1f - this.alpha);
			return;
		}
		// Phase 2: waits, then fires the laser once when the timer crosses zero.
		if (this.timer > 0f)
		{
			this.timer -= Time.deltaTime;
			if (this.timer <= 0f)
			{
				this.laser.Play("laserFire");
				return;
			}
		}
		else if (this.timer > -3f)
		{
			this.timer -= Time.deltaTime;
			return;
		}
		// Phase 4: slides back out as alpha falls, then returns to the pool at 0.
		if (this.timer <= -3f)
		{
			this.alpha -= Time.deltaTime;
			base.transform.position = this.pos + LaserEye.offset * (1f - this.alpha);
			if (this.alpha <= 0f)
			{
				this.returnToPool();
			}
		}
	}

	// Token: 0x04000460 RID: 1120
	private static Vector3 ViewportPosition = new Vector3(1f, 0.5f, 0f);

	// Token: 0x04000461 RID: 1121
	private static Vector3 offset = new Vector3(2f, 0f, 0f);

	// Token: 0x04000462 RID: 1122
	public Animator laser;

	// Token: 0x04000463 RID: 1123
	public Vector2 timeout;

	// Token: 0x04000464 RID: 1124
	private float alpha;

	// Token: 0x04000465 RID: 1125
	private float timer;

	// Token: 0x04000466 RID: 1126
	private Vector3 pos;
}
