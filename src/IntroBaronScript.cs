/*
 * Two-hit enemy whose hp drives its phases. At 2 it flies normally. At 1 it plays Destroy, loses
 * its collider, goes silent and falls under gravity with its nose following the velocity. At 0, or
 * on drowning or a climber hit, it dies and returns to the pool. A death counts toward a quest
 * only after a weapon hit in the Game scene.
 */
using System;
using UnityEngine;

public class IntroBaronScript : PatternUnitScript
{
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
				this.hp--;
				// Remembered for Death, which credits the quest only when this is set.
				this.HitByWeapon = true;
				if (this.hp == 1)
				{
					this.anim.Play("Destroy");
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
			if (collision.gameObject.tag == "Climber")
			{
				SpecialEffects.Instance.createEffect(1, base.transform.position, default(Vector3), 0f);
				// Forcing hp to 0 makes a climber hit fatal however much hp remains.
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

	public void GordonGrab()
	{
		this.hp = 2;
		base.transform.rotation = Quaternion.identity;
	}

	private void Death(bool inWater)
	{
		this.col.enabled = false;
		base.transform.rotation = Quaternion.identity;
		if (this.HitByWeapon && LoadableObjectManager.loadedLevel == (int)LoadableObjectManager.SceneType.Game)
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

	public override void OnCreate()
	{
		base.OnCreate();
		this.source = base.GetComponent<AudioSource>();
	}

	public override void OnDespawn()
	{
		if (this.timer != null)
		{
			this.timer.Destroy();
		}
	}

	public override void OnSpawn()
	{
		base.OnSpawn();
		this.source.Play();
		base.transform.rotation = Quaternion.identity;
		this.hp = 2;
		// Cleared on each spawn so a reused baron cannot credit the quest without a new weapon
		// hit.
		this.HitByWeapon = false;
		this.col.enabled = true;
	}

	public override void OnSpawnerUpdate()
	{
		base.OnSpawnerUpdate();
		if (this.hp == 1)
		{
			// acc is -3, so the vertical speed drops by 3 units per second while falling.
			this.speed += Vector3.up * IntroBaronScript.acc * Time.deltaTime;
			// This is the velocity angle in degrees. For speed (-2, -2), acos(-0.707) gives 135,
			// and the negative y makes the result 160 - 135 = 25 degrees.
			base.transform.rotation = Quaternion.Euler(0f, 0f, 160f - 57.29578f * Mathf.Acos(this.speed.x / Mathf.Sqrt(this.speed.x * this.speed.x + this.speed.y * this.speed.y)) * -Mathf.Sign(this.speed.y));
		}
		if (base.transform.position.x < -12f || base.transform.position.x > 12f)
		{
			this.anim.Play("enemyfly");
			base.GetComponent<AudioSource>().Stop();
			this.returnToPool();
			return;
		}
		// Drowning uses Death(true), which also creates effect 0 at the baron's position.
		if (base.transform.position.y <= GameValues.DrownPosition)
		{
			this.Death(true);
		}
	}

	private int hp = 2;

	private AudioSource source;

	private static float acc = -3f;

	private Timer timer;

	private bool HitByWeapon;
}
