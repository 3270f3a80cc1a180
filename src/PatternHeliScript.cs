/*
 * Pattern-driven helicopter: the first contact with a tag from SpawnerScript.reactAll starts a
 * crash arc of (-3, 3), and each contact is routed by tag to player damage, weapon feedback, an
 * effect or a return to the pool.
 */
using System;
using UnityEngine;

public class PatternHeliScript : PatternUnitScript
{
	public override void OnSpawn()
	{
		base.OnSpawn();
		// Reset on every spawn since pooled instances keep their last state.
		this.reacted = false;
		base.gameObject.tag = "Heli";
		this.col.enabled = true;
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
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

	public override void OnSpawnerUpdate()
	{
		base.OnSpawnerUpdate();
		// Because the crash arc climbs, y > 6 also clears crashed helicopters.
		if (base.transform.position.x < -12f || base.transform.position.y > 6f)
		{
			this.anim.Play("idle");
			this.returnToPool();
		}
	}

	private bool reacted;
}
