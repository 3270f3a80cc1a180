using System;
using UnityEngine;

// Token: 0x020000E9 RID: 233
public class Projector : PatternUnitScript
{
	// Token: 0x06000639 RID: 1593 RVA: 0x00036F84 File Offset: 0x00035184
	public override void OnCreate()
	{
		base.OnCreate();
		// Resting position is computed once from the viewport, so it follows the camera at
		// creation time only.
		Vector3 viewportPos = this.ViewportPos;
		Camera main = Camera.main;
		Vector3 position = main.ViewportToWorldPoint(viewportPos);
		position.z = 0f;
		this.pos = position;
	}

	// Token: 0x0600063A RID: 1594 RVA: 0x00036FC0 File Offset: 0x000351C0
	public override void OnSpawn()
	{
		base.OnSpawn();
		// Enters 2 units further from centre than its resting height, on the same side.
		base.transform.position = this.pos + Projector.offset * Mathf.Sign(this.pos.y);
		// Moves toward the centre at 2 units per second until it passes its resting height.
		this.speed = Projector.BaseSpeed * Mathf.Sign(this.pos.y);
		this.set = false;
	}

	// Token: 0x0600063B RID: 1595 RVA: 0x00037020 File Offset: 0x00035220
	private void SetTimer()
	{
		this.timer = UnityEngine.Random.Range(Projector.interval.x, Projector.interval.y);
	}

	// Token: 0x0600063C RID: 1596 RVA: 0x00037048 File Offset: 0x00035248
	public override void OnSpawnerUpdate()
	{
		base.OnSpawnerUpdate();
		if (!this.set)
		{
			// Stops once it is nearer the centre than the resting height, then starts the attack
			// timer.
			if (Mathf.Abs(base.transform.position.y) < Mathf.Abs(this.pos.y))
			{
				this.speed = Vector3.zero;
				this.SetTimer();
				this.set = true;
				return;
			}
		}
		else
		{
			this.timer -= Time.deltaTime;
			if (this.timer <= 0f)
			{
				// Shared statics tell the projectile which side fired: 0 for top, 1 for bottom.
				Projector.dir = ((this.pos.y > 0f) ? 0 : 1);
				Projector.SpawnPos = base.transform.position;
				Projectile.Spawn();
				this.anim.Play("ProjAttack");
				this.SetTimer();
			}
		}
	}

	// Token: 0x04000528 RID: 1320
	private static Vector3 offset = new Vector3(0f, 2f, 0f);

	// Token: 0x04000529 RID: 1321
	public Vector3 ViewportPos;

	// Token: 0x0400052A RID: 1322
	public static int dir = 0;

	// Token: 0x0400052B RID: 1323
	private Vector3 pos;

	// Token: 0x0400052C RID: 1324
	private static Vector2 interval = new Vector2(6f, 15f);

	// Token: 0x0400052D RID: 1325
	private float timer;

	// Token: 0x0400052E RID: 1326
	private bool set;

	// Token: 0x0400052F RID: 1327
	public static Vector3 SpawnPos = Vector3.zero;

	// Token: 0x04000530 RID: 1328
	private static Vector3 BaseSpeed = new Vector3(0f, -2f, 0f);
}
