/*
 * A pooled flying enemy with two hit points. The first weapon hit, or the first hit from a tag in
 * SpawnerScript.reactAll, plays "Destroy", disables the collider and stops its sound, after which
 * OnSpawnerUpdate lets it fall under acc while turning it to face its velocity. Touching the
 * player hurts the player and removes the unit at once, and a Climber kills it outright. OnSpawn
 * resets hp, tag, rotation, collider and sound, so a pooled instance starts fresh. Each frame it
 * leaves the pool past x ±12, or through Death when it sinks to GameValues.DrownPosition.
 */
using UnityEngine;
using pelrarix;

public class BaronScript : UnitBaseScript
{
    /// <summary>
    /// Vertical acceleration in units per second squared. It is used in full for the fall after the
    /// first hit and at a tenth for the RandomMovement bobbing.
    /// </summary>
    private static float acc = -3f;

	public bool RandomMovement;
	/// <summary>
	/// Either +1 or -1, and only used when RandomMovement is set.
	/// </summary>
	private int direction;

	private AudioSource source;

	private int hp = 2;
	private bool HitByWeapon;

	private void OnCollisionEnter2D(Collision2D collision) {
		if (collision.gameObject.tag == "Player" || collision.gameObject.tag == "Weapon") {
			if (collision.gameObject.tag == "Player") {
				MHControlScript.Instance.takeDamage(collision.contacts[0].point, false);
				Death(false);
			}
			else if (collision.gameObject.tag == "Weapon") {
				hp--;
				HitByWeapon = true;
				switch (hp)  {
				case 1:
					anim.Play("Destroy");
					col.enabled = false;
					source.Stop();
					WeaponScript.Instance.collide(collision.contacts[0].point);
					break;
				case 0:
					WeaponScript.Instance.collide(collision.contacts[0].point);
					Death (false);
					break;
				}
			}	
		}
		else
		if (collision.gameObject.tag == "Climber") {
			SpecialEffects.Instance.createEffect(1, transform.position);
			hp = 0;
			Death(false);
		}
		else
		if (SpawnerScript.reactAll.Contains(collision.gameObject.tag)) {
			SpecialEffects.Instance.createEffect(1, transform.position);
			hp--;
			switch (hp)  {
			case 1:
				anim.Play("Destroy");
				col.enabled = false;
				source.Stop();
				break;
			case 0:
				Death (false);
				break;
			}
		}
	}

	private void Death(bool inWater) {
		col.enabled = false;
		transform.rotation = Quaternion.identity;
		// The quest is credited only if a weapon hit happened before death and the loaded scene is
		// the game scene.
		if (HitByWeapon && LoadableObjectManager.loadedLevel == (int)LoadableObjectManager.SceneType.Game) {
			QuestController.BaronDestroyed();
		}
		if (inWater) {
			returnToPool();
			SpecialEffects.Instance.createEffect(0, transform.position);
		}
		else returnToPool();
		source.Stop();
	}

	public override void OnCreate() {
		base.OnCreate();
		source = GetComponent<AudioSource>();
	}

	public override void OnSpawn() {
		base.OnSpawn();
		source.Play();
		gameObject.tag = "Baron";
		transform.rotation  = Quaternion.identity;
		hp = 2;
		HitByWeapon = false;
		col.enabled = true;
		if (RandomMovement) {
			// The unit starts moving toward y = 1. For example, y = 3 gives -Sign(2) = -1, so it
			// drifts down, and y = 0 gives +1. Mathf.Sign(0) is 1, so a unit at exactly y = 1 gets
			// -1.
			direction = -Mathf.RoundToInt(Mathf.Sign(transform.position.y - 1));
		}
		// The unit is moved to a safe position only once SafeSpawnGenerator has recorded a spawn.
		if (SafeSpawnGenerator.LastSpawn != 0) {
			transform.position = SafeSpawnGenerator.GetSafePosition();
		}
	}

	public void GordonGrab() {
		hp = 2;
		transform.rotation  = Quaternion.identity;
	}

	public override void OnSpawnerUpdate() {
		base.OnSpawnerUpdate();
		if (hp == 1) {
			speed += Vector3.up * acc * Time.deltaTime;
			// 57.29578 converts radians to degrees. Acos gives the unsigned angle of the velocity
			// (0 to 180), and -Sign(speed.y) gives it a sign. For example, speed (-1, 0): acos(-1)
			// = 180, Sign(0) = 1, so the angle is 160 + 180 = 340.
			transform.rotation = Quaternion.Euler(0, 0, 160 - 57.29578f * Mathf.Acos(speed.x / Mathf.Sqrt(speed.x * speed.x + speed.y * speed.y)) * -Mathf.Sign(speed.y));
		} else
		if (hp == 2 && RandomMovement) {
			speed += Vector3.up * acc / 10f * -direction * Time.deltaTime;
			transform.rotation = Quaternion.Euler(0, 0, 180 - 57.29578f * Mathf.Acos(speed.x / Mathf.Sqrt(speed.x * speed.x + speed.y * speed.y)) * -Mathf.Sign(speed.y));
			if (direction == 1 && transform.position.y > 2 || direction == -1 && transform.position.y < -1) {
				direction = -direction;
			}
		}
		// Exiting sideways skips Death, so no quest credit is given. The animation is reset to
		// "enemyfly" for reuse.
		if (transform.position.x < -12 || transform.position.x > 12) {
			anim.Play("enemyfly");
			GetComponent<AudioSource>().Stop();
			returnToPool();
		} else
		if (transform.position.y <= GameValues.DrownPosition) {
			Death (true);
		}
	}
}
