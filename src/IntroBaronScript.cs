using System;
using UnityEngine;

// Token: 0x020000B4 RID: 180
public class IntroBaronScript : PatternUnitScript
{
	// Token: 0x0600050F RID: 1295 RVA: 0x000308C0 File Offset: 0x0002EAC0
	private void OnCollisionEnter2D(Collision2D collision)
	{
		if (collision.gameObject.tag == "Player" || collision.gameObject.tag == "Weapon")
		{
			if (collision.gameObject.tag == "Player")
			{
				MHControlScript.Instance.takeDamage(collision.contacts[0].point, false);
				this.Death(false);
				return;
			}
			if (collision.gameObject.tag == "Weapon")
			{
				// Two weapon hits are needed: the first leaves hp at 1 and starts the falling
				// wreck, the second kills.
				this.hp--;
				this.HitByWeapon = true;
				if (this.hp == 1)
				{
					this.anim.Play("Destroy");
					// Collider is off while wrecked, so the second hit in practice comes only from
					// a later re-enable or not at all; falling into water then ends it.
					this.col.enabled = false;
					this.source.Stop();
					WeaponScript.Instance.collide(collision.contacts[0].point);
					return;
				}
				if (this.hp == 0)
				{
					WeaponScript.Instance.collide(collision.contacts[0].point);
					this.Death(false);
					return;
				}
			}
		}
		else
		{
			// Climber contact is fatal regardless of remaining hp.
			if (collision.gameObject.tag == "Climber")
			{
				SpecialEffects.Instance.createEffect(1, base.transform.position, default(Vector3), 0f);
				this.hp = 0;
				this.Death(false);
				return;
			}
			if (SpawnerScript.reactAll.Contains(collision.gameObject.tag))
			{
				SpecialEffects.Instance.createEffect(1, base.transform.position, default(Vector3), 0f);
				this.hp--;
				if (this.hp == 1)
				{
					this.anim.Play("Destroy");
					this.col.enabled = false;
					this.source.Stop();
					return;
				}
				if (this.hp == 0)
				{
					this.Death(false);
				}
			}
		}
	}

	// Token: 0x06000510 RID: 1296 RVA: 0x00030ACC File Offset: 0x0002ECCC
	public void GordonGrab()
	{
		// Restores full hp and upright pose when grabbed.
		this.hp = 2;
		base.transform.rotation = Quaternion.identity;
	}

	// Token: 0x06000511 RID: 1297 RVA: 0x00030AE8 File Offset: 0x0002ECE8
	private void Death(bool inWater)
	{
		this.col.enabled = false;
		base.transform.rotation = Quaternion.identity;
		// Quest credit is given only if a weapon hit this unit and the loaded level is 2.
		if (this.HitByWeapon && LoadableObjectManager.loadedLevel == 2)
		{
			QuestController.BaronDestroyed();
		}
		if (inWater)
		{
			this.returnToPool();
			SpecialEffects.Instance.createEffect(0, base.transform.position, default(Vector3), 0f);
		}
		else
		{
			this.returnToPool();
		}
		this.source.Stop();
	}

	// Token: 0x06000512 RID: 1298 RVA: 0x00030B74 File Offset: 0x0002ED74
	public override void OnCreate()
	{
		base.OnCreate();
		this.source = base.GetComponent<AudioSource>();
	}

	// Token: 0x06000513 RID: 1299 RVA: 0x00030B88 File Offset: 0x0002ED88
	public override void OnDespawn()
	{
		if (this.t != null)
		{
			this.t.Destroy();
		}
	}

	// Token: 0x06000514 RID: 1300 RVA: 0x00030BA8 File Offset: 0x0002EDA8
	public override void OnSpawn()
	{
		base.OnSpawn();
		this.source.Play();
		base.transform.rotation = Quaternion.identity;
		// hp 2 means intact, 1 means falling wreck, 0 means dead.
		this.hp = 2;
		this.HitByWeapon = false;
		this.col.enabled = true;
	}

	// Token: 0x06000515 RID: 1301 RVA: 0x00030BE0 File Offset: 0x0002EDE0
	public override void OnSpawnerUpdate()
	{
		base.OnSpawnerUpdate();
		// While wrecked, gravity (acc = -3 per second squared) bends the path down and the sprite
		// is turned to follow the velocity; 57.29578 converts radians to degrees.
		if (this.hp == 1)
		{
			this.speed += Vector3.up * IntroBaronScript.acc * Time.deltaTime;
			base.transform.rotation = Quaternion.Euler(0f, 0f, 160f - 57.29578f * Mathf.Acos(this.speed.x / Mathf.Sqrt(this.speed.x * this.speed.x + this.speed.y * this.speed.y)) * -Mathf.Sign(this.speed.y));
		}
		if (base.transform.position.x < -12f || base.transform.position.x > 12f)
		{
			this.anim.Play("enemyfly");
			base.GetComponent<AudioSource>().Stop();
			this.returnToPool();
			return;
		}
		// Dropping to the water line drowns the unit with a splash.
		if (base.transform.position.y <= GameValues.DrownPosition)
		{
			this.Death(true);
		}
	}

	// Token: 0x04000404 RID: 1028
	private int hp = 2;

	// Token: 0x04000405 RID: 1029
	private AudioSource source;

	// Token: 0x04000406 RID: 1030
	private static float acc = -3f;

	// Token: 0x04000407 RID: 1031
	private Timer t;

	// Token: 0x04000408 RID: 1032
	private bool HitByWeapon;
}
