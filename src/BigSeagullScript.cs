/*
 * A boss seagull. It flies in until x reaches three quarters of the camera viewport, then bobs
 * vertically and fires a pooled projectile every interval seconds. Weapon hits cost 2 health and
 * bonus-weapon hits cost 1. Each hit updates the boss health bar. At zero health it hides its
 * sprite and calls EndLevel after two seconds.
 */
using UnityEngine;

public class BigSeagullScript : PatternUnitScript {

	private static float speedLimit = 2f;
	private static Vector2 HeightThreshold = new Vector2(-1f, 2.9f);
	private static Vector3 SpeedGain = new Vector3(0, 1f, 0);
	/// <summary>
	/// Static, so all instances share the world x that OnCreate computes from the main camera.
	/// </summary>
	private static float viewportPos;

	private bool acted;

	public int particlesOnDamage;
	public int particlesOnDeath;

	private int modifier;

	private ParticleSystem ps;

	private float interval = 3f;
	private float timeout = 1f;
	private int maxhealth = 10;
	private int health = 10;
	private Vector3 movement = new Vector3(0, 2f, 0f);
	private float limit = 3f;
	private string poolAccess;

	public override void OnCreate() {
		base.OnCreate();
		ps = GetComponentInChildren<ParticleSystem>();
		health = maxhealth;
		// Pool key built from 1-based world and level, for example world 0 and level 2 give "1-3".
		poolAccess = (string.Empty + (CustomLoadingManager.world + 1) + "-" + (CustomLoadingManager.level + 1));
		viewportPos = Camera.main.ViewportToWorldPoint(new Vector3(0.75f, 0, 0)).x;
	}

	public override void OnSpawn() {
		base.OnSpawn();
		BossHealthBar.Instance.SetBossHealth(health, maxhealth, false);
		acted = false;
		modifier = 0;
	}

	public void setHealth() {
		BossHealthBar.Instance.SetBossHealth(health, maxhealth, false);
	}

	public override void OnSpawnerUpdate() {
		base.OnSpawnerUpdate();
		// The activation frame only sets upward speed and resets the shot timer, then returns.
		if (!acted && transform.position.x >= viewportPos) {
			speed = Vector3.up * speedLimit;
			acted = true;
			timeout = interval;
			return;
		}
		if (acted) {
			switch (modifier) {
			case 0:
				float h = this.transform.position.y;
				if (h < HeightThreshold.x || h > HeightThreshold.y) {
					// Leaving the band sets modifier opposite to the height's sign. For example, h
					// = 3 gives -1 (accelerate down) and h = -1.5 gives +1.
					modifier = -(int)Mathf.Sign(h);
				}
				break;
			default:
				// Acceleration is 4 × 1 × 2 = 8 units per second squared. Once vertical speed
				// passes ±2 in that direction, modifier returns to 0 and the bird coasts.
				this.speed += modifier * 4 * SpeedGain * speedLimit * Time.deltaTime;
				if (modifier < 0 && this.speed.y < -speedLimit || modifier > 0 && this.speed.y > speedLimit) {
					modifier = 0;
				}
				break;
			}
			timeout -= Time.deltaTime;
			if (timeout <= 0) {
				// Always spawns from the first pool under that key.
				GameObject projectile = Storage.PoolManager[poolAccess].Pools[0].Spawn();
				projectile.transform.position = transform.position + new Vector3(-0.5f, 0.2f, 0f);
				timeout = interval;
			}
		}
	}

	private void EndLevel() {
		BossHealthBar.Instance.Active = false;
		QuestController.BossFinish("BigSeagull");
	}

	public void TakeDamageAtPoint(Vector3 point, int damage) {
		WeaponScript.Instance.collide(point);
		TakeDamage(damage);
	}

	public void UnfortunateCollision() {
		TakeDamage(1);
	}

	public void TakeDamage(int damage) {
		// Health is clamped at zero below, so this check makes later hits do nothing.
		if (health == 0) return;
		anim.Play("damaged");
		ps.Play();
		ps.Emit(particlesOnDamage);
		ps.Play();
		health -= damage;
		if (health < 0) health = 0;
		setHealth();
		if (health == 0) {
			ps.Emit(particlesOnDeath);
			GetComponent<SpriteRenderer>().enabled = false;
			Invoke("EndLevel", 2f);
		}
	}

	private void OnCollisionEnter2D(Collision2D collision) {
		if (collision.gameObject.tag == "Weapon") {
			TakeDamageAtPoint(collision.contacts[0].point, 2);
		}
		else
		if (collision.gameObject.tag == "BonusWeapon") {
			TakeDamageAtPoint(collision.contacts[0].point, 1);
		}
	}
}
