/*
 * A pooled boat. The first player or weapon hit lifts it, plays "crash", swaps its main collider
 * for a circle collider and opens a 0.3-second window in which all collisions are ignored. After
 * that, any further hit launches it at (2, 2.5) and reports a quest strike. Colliding with
 * something else while reacted counts as a boat strike. It returns to the pool beyond x ±11.1 or
 * above y = 6, with reacted and its animation reset.
 */
using UnityEngine;
using pelrarix;

public class BoatScript : UnitBaseScript {

	private int r;
	private bool reacted;

	private CircleCollider2D secondary;
	private Timer timeout;
	private bool bonus;

	private void OnCollisionEnter2D(Collision2D collision) {
		if (bonus) return;
		if (collision.gameObject.tag == "Player" || collision.gameObject.tag == "Weapon") {
			if (!reacted) {
				speed += new Vector3(0,2.5f,0);
				anim.Play("crash");
				reacted = true;
				col.enabled = false;
				bonus = true;
				secondary.enabled = true;
				// The Timer clears bonus after 0.3 seconds. OnDespawn destroys it so it cannot
				// fire on a reused boat.
				timeout = new Timer(0.3f, false, () => {bonus = false;});
			}

			if (collision.gameObject.tag == "Player") {
				MHControlScript.Instance.takeDamage(collision.contacts[0].point, false);
				// The first hit has just set bonus, so this launch happens only on later hits.
				if (reacted && !bonus) {
					speed = new Vector3(2f, 2.5f, 0f);
					QuestController.FlyingBoatStrike();
				}
			}
			else if (collision.gameObject.tag == "Weapon") {
				WeaponScript.Instance.collide(collision.contacts[0].point);
				if (reacted && !bonus) {
					speed = new Vector3(2f, 2.5f, 0f);
					QuestController.FlyingBoatStrike();
				}
			}
		}
		else if (collision.gameObject.tag == "BonusWeapon") {
			if (reacted && !bonus) {
				speed = new Vector3(2f, 2.5f, 0f);
				QuestController.FlyingBoatStrike();
			}
		}
		else {
			if (reacted) {
				QuestController.BoatStrike();
				speed = new Vector3(2f, 2.5f, 0f);
			}
		}
	}

	public override void OnCreate() {
		base.OnCreate();
		secondary = GetComponent<CircleCollider2D>();
		secondary.enabled = false;
	}

	public override void OnSpawn() {
		base.OnSpawn();
		col.enabled = true;
		secondary.enabled = false;
		bonus = false;
		gameObject.tag = "Boat";
	}

	public override void OnDespawn() {
		base.OnDespawn();
		if (timeout != null) {
			timeout.Destroy();
		}
	}

	/// <summary>
	/// Same first reaction as a collision, but with no ignore window, so the next hit can launch
	/// the boat straight away.
	/// </summary>
	public void BonusWeaponConnect() {
		if (bonus) return;
		if (!reacted) {
			speed += new Vector3(0,2.5f,0);
			anim.Play("crash");
			reacted = true;
			col.enabled = false;
			secondary.enabled = true;
			SpecialEffects.Instance.createEffect(1, transform.position);
		}
		else {
			speed = new Vector3(2,2.5f,0);	
			QuestController.FlyingBoatStrike();
		}
	}

	public override void OnSpawnerUpdate() {
		base.OnSpawnerUpdate();
		if (Mathf.Abs(transform.position.x) > 11.1f || transform.position.y > 6) {
			anim.Play("idle");
			reacted = false;
			returnToPool();
		}
	}

}
