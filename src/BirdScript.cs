/*
 * A pooled bird that can latch onto the player. When the player touches it without invincibility,
 * it stops, parents to the player, draws on the Player layer and raises SeagullCount, and timer
 * starts at 0. After timeout seconds, or on despawn, it detaches, lowers the count and falls with
 * AfterSpeed. An invincible player, a weapon, Down or DownCombo knock it away instead. Leaving the
 * left edge or dropping below the drown line sends it back to the pool with its sorting reset.
 */
using UnityEngine;
using pelrarix;

public class BirdScript : UnitBaseScript {

	private static Vector3 AfterSpeed = new Vector3(2f, -4f, 0f);

	private SpriteRenderer rend;
	private float timeout = 5f;
	/// <summary>
	/// -1 means not attached, and any other value is seconds spent attached.
	/// </summary>
	private float timer = -1f;

	public override void OnSpawn() {
		base.OnSpawn();
		anim.Play("idle");
	}

	public override void OnDespawn() {
		base.OnDespawn();
		// Undoes an attachment so a bird despawned while attached does not leave SeagullCount too
		// high.
		if (timer != -1f) {
			timer = -1f;
			transform.SetParent(SpawnerScript.Instance.transform);
			MHControlScript.Instance.SeagullCount -= 1;
			speed = AfterSpeed;
			anim.enabled = true;
		}
	}

	public void Down() {
		col.enabled = false;
		speed = AfterSpeed;
		SpecialEffects.Instance.createEffect(1, transform.position);
	}

	public void DownCombo() {
		if (GameState.challenge) {
			BonusGain.Spawn(transform.position);
		}
		Down();
	}
	
		private void OnTriggerEnter2D(Collider2D collider) {
		if (collider.gameObject.tag == "Player") {
			if (MHControlScript.Instance.Invincible == false) {
				col.enabled = false;
				speed = Vector3.zero;
				anim.Play("static");
				transform.SetParent(MHControlScript.Instance.transform);
				// Placed halfway between bird and player, with z lowered by 0.12 in total.
				transform.position = 0.5f * (transform.position + MHControlScript.Instance.transform.position) - new Vector3(0, 0, 0.02f) - new Vector3(0, 0, 0.1f);
				rend.sortingLayerName = "Player";
				rend.sortingOrder = 3;
				MHControlScript.Instance.SeagullCount += 1;
				QuestController.TotalSeagullCount();
				QuestController.SeagullCount(MHControlScript.Instance.SeagullCount);
				timer = 0f;
			}
			else {
				QuestController.BonusWeaponHit("Bird", true);
				QuestController.ShieldHit("Bird");
				if (GameState.challenge) {
					BonusGain.Spawn(transform.position);
				}
				MHControlScript.Instance.takeDamage(0.5f * (transform.position + collider.gameObject.transform.position), false);
				col.enabled = false;
				speed = AfterSpeed;
			}
		}
		else
		if (collider.gameObject.tag == "Weapon") {
			col.enabled = false;
			anim.Play("react");
			speed = AfterSpeed;
			WeaponScript.Instance.collide(0.5f * (transform.position + collider.gameObject.transform.position));
		}
	}

	public override void OnSpawnerUpdate() {
		base.OnSpawnerUpdate();
		if (timer != -1f) {
			timer += Time.deltaTime;
			if (timer > timeout) {
				timer = -1f;
				speed = AfterSpeed;
				anim.Play("after");
				transform.SetParent(SpawnerScript.Instance.transform);
				MHControlScript.Instance.SeagullCount -= 1;
			}
		}
		// An attached bird had its sorting changed to layer Player, order 3, so both exits restore
		// it before reuse.
		if (transform.position.x < -11f) {
			returnToPool();
			GetComponent<SpriteRenderer>().sortingLayerName = "Default";
			rend.sortingOrder = 0;
		}
		else
		if (transform.position.y < GameValues.DrownPosition) {
			SpecialEffects.Instance.createEffect(5, transform.position, new Vector3(-2.5f, 0, 0), 2);
			GetComponent<SpriteRenderer>().sortingLayerName = "Default";
			rend.sortingOrder = 0;
			returnToPool();
		}
	}

	private void Awake()
	{
		// rend is used in the trigger and update paths, so it is cached here.
		rend = GetComponent<SpriteRenderer>();
	}
}
