/*
 * A pooled stone thrown during the boss fight. Each stone drifts toward a random stop height while
 * speeding up to the right. On first touching the boss trigger unhit, it calls Reflect on the boss
 * and turns into a flying stone. A hit from a tag in SpawnerScript.reactAll also makes it fly: it
 * swaps the box collider for the circle collider and moves away from the contact point, falling
 * and spinning. A flying stone that reaches the boss before any reflect sends Damage and leaves
 * the pool. OnCreate stores its spawner in the static source, which BigBoss freezes and unfreezes.
 */
using UnityEngine;
using pelrarix;

public class BigBossStone : UnitBaseScript {
	
	private static float acc = 0.4f;
	private static float speedlimit = 2f;
	private static Vector2 threshold = new Vector2(-3f, 4f);
	private static Vector3 flySpeed = new Vector3(-4f, -2f, 0f);
	private static Vector2 stopRange = new Vector2(1f, 2f);
	private static float rotationSpeed = 180f;
	private static float HorizontalAcc = 3f;

	/// <summary>
	/// Static and shared by all stones, so the last stone created sets it.
	/// </summary>
	public static IntervalSpawner source;

	private bool reacted;
	private bool flying;
	private float rotation;
	private float stopAt;
	private int dir;

	private Collider2D standard;
	private Collider2D reactive;

	public override void OnCreate() {
		base.OnCreate ();
		standard = GetComponent<BoxCollider2D>();
		reactive = GetComponent<CircleCollider2D>();
		source = spawner;
	}

	public override void OnSpawn() {
		base.OnSpawn();
		gameObject.tag = "Stone";
		standard.enabled = true;
		reactive.enabled = false;
		reacted = false;
		flying = false;
		anim.Play("idle");
		rotation = 0f;
		SetRotation();
		// The height near which vertical speed is eased, in the range 1 to 2.
		stopAt = UnityEngine.Random.Range(stopRange.x, stopRange.y);
		dir = UnityEngine.Random.Range(0, 2);
		if (dir == 0) {
			dir = -1;
		}
		// X shifts by 1.2 times the player's x. When dir is -1, y is also scaled by -0.7; for
		// example, y = 3 becomes -2.1. The vertical speed is then flipped so the stone moves back
		// up.
		transform.position += Vector3.right * MHControlScript.Instance.transform.position.x * 1.2f - Vector3.up * transform.position.y * (dir == 1 ? 0 : 1.7f);
		if (dir == -1) {
			speed.y = -speed.y;
		}
	}

	private void SetRotation() {
		transform.rotation = Quaternion.Euler(0, 0, rotation);
	}

	private void PushBack() {
		speed.x += 1f;
	}

	private Vector3 GetReactiveSpeed(Vector3 point) {
		Vector3 direction = point - transform.position;
		// Each component points away from the contact, since flySpeed is negative. A contact to
		// the right and above gives (-4, -2).
		return new Vector3(flySpeed.x * Mathf.Sign(direction.x), flySpeed.y * Mathf.Sign(direction.y), 0);
	}

	private void React(Vector3 point) {
		if (!flying) {
			standard.enabled = false;
			reactive.enabled = true;
			flying = true;
			anim.Play("react");
			speed = GetReactiveSpeed(point);	
		}
		else returnToPool();
	}

	private void OnCollisionEnter2D(Collision2D collision) {
		if (SpawnerScript.reactAll.Contains(collision.gameObject.tag)) {
			React(collision.contacts[0].point);
			if (collision.gameObject.tag == "Player") {
				MHControlScript.Instance.takeDamage(collision.contacts[0].point, false);
			}
			else
			if (collision.gameObject.tag == "Weapon") {
				if (reacted && !flying) {
				PushBack();
				}
				WeaponScript.Instance.collide(collision.contacts[0].point);
			}
			else SpecialEffects.Instance.createEffect(1, collision.contacts[0].point);
		}
	}

	private void OnTriggerEnter2D(Collider2D other) {
		if (other.gameObject.tag == "BigBoss" && !reacted) {
			reacted = true;
			if (flying) {
				QuestController.EnemyKill("Fan");
				other.SendMessage("Damage");
				returnToPool();
				SpecialEffects.Instance.createEffect(1, transform.position);
			}
			else {
				other.SendMessage("Reflect");
				// The target point 2 units left of the boss sets the fly direction. The next lines
				// then cut horizontal speed by 3 and make sure it rises at 1 or more.
				React(other.transform.position - Vector3.right * 2f);
				speed.x -= 3f;
				if (speed.y < 1f) speed.y = 1f;
			}
		}
	}

	public override void OnSpawnerUpdate() {
		base.OnSpawnerUpdate();
		if (flying) {
			speed -= (Vector3.up * 3f) * Time.deltaTime;
			rotation -= Mathf.Sign(speed.x) * rotationSpeed * Time.deltaTime;
			SetRotation();
		}
		else {
			// Rightward speed grows by 1 per second while the stone is within 3.3 of the centre
			// line.
			if (Mathf.Abs(transform.position.y) < 3.3f) {
				speed.x += Time.deltaTime;
			}
			// Vertical speed is pushed toward stopAt only while the stone moves away from it, so
			// the stone swings around that height.
			if (transform.position.y < stopAt && speed.y < 0) {
				speed.y += Time.deltaTime;
			}
			else
			if (transform.position.y > stopAt && speed.y > 0) {
				speed.y -= Time.deltaTime;
			}
		}
		if (Mathf.Abs(transform.position.x) > 11) {
			returnToPool();
		}
		else
		if (flying) {
			// The drown line is lowered by the background offset that BigBoss raises in phase 2.
			if (transform.position.y < GameValues.DrownPosition - BackgroundPooler.yOffset) {
				SpecialEffects.Instance.createEffect(5, transform.position, Vector3.left * 2.5f, 2f);
				returnToPool();
			}
		}
	}
}
