/*
 * Pooled helicopter enemy: the first contact with a tag from SpawnerScript.reactAll starts a crash
 * arc, and each contact is then routed by tag to player damage, weapon feedback, an effect or a
 * return to the pool.
 */
using System;
using pelrarix;
using UnityEngine;

public class HeliScript : UnitBaseScript
{
	public override void OnSpawn()
	{
		base.OnSpawn();
		// Reset on every spawn because pooled objects keep their last state.
		this.reacted = false;
		base.gameObject.tag = "Heli";
		this.col.enabled = true;
		if (SafeSpawnGenerator.SpawnCondition(2f))
		{
			base.transform.position = SafeSpawnGenerator.GetSafePosition();
		}
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		if (SpawnerScript.reactAll.Contains(collision.gameObject.tag))
		{
			if (!this.reacted)
			{
				this.reacted = true;
				// Only the first contact sets the up-left crash velocity.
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

	public override void OnSpawnerUpdate()
	{
		base.OnSpawnerUpdate();
		// The crash climbs, so y > 6 also removes crashed helicopters.
		if (base.transform.position.x < -12f || base.transform.position.y > 6f)
		{
			this.anim.Play("idle");
			this.returnToPool();
		}
	}

	private bool reacted;
}
