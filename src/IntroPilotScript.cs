/*
 * Pilot enemy that reacts to touching the player or a weapon by disabling its collider, playing
 * Destroy and being pushed right at 6 units per second, then returns to the pool once it passes x
 * = ±12.
 */
using UnityEngine;

public class IntroPilotScript : PatternUnitScript
{
	private void OnCollisionEnter2D(Collision2D collision)
	{
		if (collision.gameObject.tag == "Player" || collision.gameObject.tag == "Weapon")
		{
			this.col.enabled = false;
			this.anim.Play("Destroy");
			this.speed = new Vector3(6f, 0f, 0f);
			if (collision.gameObject.tag == "Player")
			{
				MHControlScript.Instance.takeDamage(collision.contacts[0].point, false);
				return;
			}
			if (collision.gameObject.tag == "Weapon")
			{
				WeaponScript.Instance.collide(collision.contacts[0].point);
			}
		}
	}

	public override void OnSpawnerUpdate()
	{
		base.OnSpawnerUpdate();
		if (base.transform.position.x < -12f || base.transform.position.x > 12f)
		{
			this.anim.Play("idle");
			this.returnToPool();
		}
	}
}
