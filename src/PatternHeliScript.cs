using System;
using UnityEngine;

// Token: 0x020000D7 RID: 215
public class PatternHeliScript : PatternUnitScript
{
	// Token: 0x060005E1 RID: 1505 RVA: 0x00036255 File Offset: 0x00034455
	public override void OnSpawn()
	{
		base.OnSpawn();
		this.reacted = false;
		base.gameObject.tag = "Heli";
		this.col.enabled = true;
	}

	// Token: 0x060005E2 RID: 1506 RVA: 0x00036288 File Offset: 0x00034488
	private void OnCollisionEnter2D(Collision2D collision)
	{
		// The crash reaction happens once per life; later contacts still apply damage or effects.
		if (SpawnerScript.reactAll.Contains(collision.gameObject.tag))
		{
			if (!this.reacted)
			{
				this.reacted = true;
				this.speed = new Vector3(-3f, 3f, 0f);
				this.anim.Play("crash");
			}
			if (collision.gameObject.tag == "Player")
			{
				this.col.enabled = false;
				MHControlScript.Instance.takeDamage(collision.contacts[0].point, false);
				return;
			}
			if (collision.gameObject.tag == "Weapon")
			{
				WeaponScript.Instance.collide(collision.contacts[0].point);
				return;
			}
			if (collision.gameObject.tag == "Climber")
			{
				SpecialEffects.Instance.createEffect(1, collision.contacts[0].point, default(Vector3), 0f);
				this.anim.Play("idle");
				this.returnToPool();
				return;
			}
			SpecialEffects.Instance.createEffect(1, collision.contacts[0].point, default(Vector3), 0f);
		}
	}

	// Token: 0x060005E3 RID: 1507 RVA: 0x000363E2 File Offset: 0x000345E2
	public override void OnSpawnerUpdate()
	{
		base.OnSpawnerUpdate();
		// Leaves past the left edge or above the top after crashing.
		if (base.transform.position.x < -12f || base.transform.position.y > 6f)
		{
			this.anim.Play("idle");
			this.returnToPool();
		}
	}

	// Token: 0x04000497 RID: 1175
	private bool reacted;
}
