/*
 * Bird that latches onto the player on contact while they are not invincible. It parents itself to
 * the player and raises SeagullCount for about five seconds. Otherwise a hit knocks it onto the
 * AfterSpeed path of (2, -4). timer is -1 while unattached. Down and DownCombo let other code
 * knock it out, and DownCombo also spawns a bonus in challenge mode.
 */
using UnityEngine;

public class PatternBirdScript : PatternUnitScript
{
	public override void OnSpawn()
	{
		base.OnSpawn();
		this.anim.Play("idle");
	}

	public override void OnDespawn()
	{
		base.OnDespawn();
		// Detaching on despawn keeps SeagullCount balanced if a latched bird is removed early.
		if (this.timer != -1f)
		{
			this.timer = -1f;
			base.transform.SetParent(SpawnerScript.Instance.transform);
			MHControlScript.Instance.SeagullCount--;
			this.speed = PatternBirdScript.AfterSpeed;
			this.anim.enabled = true;
		}
	}

	public void Down()
	{
		this.col.enabled = false;
		this.speed = PatternBirdScript.AfterSpeed;
		SpecialEffects.Instance.createEffect(1, base.transform.position, default(Vector3), 0f);
	}

	public void DownCombo()
	{
		if (GameState.challenge)
		{
			BonusGain.Spawn(base.transform.position);
		}
		this.Down();
	}

	private void OnTriggerEnter2D(Collider2D collider)
	{
		if (collider.gameObject.tag == "Player")
		{
			if (!MHControlScript.Instance.Invincible)
			{
				this.col.enabled = false;
				this.speed = Vector3.zero;
				this.anim.Play("static");
				base.transform.SetParent(MHControlScript.Instance.transform);
				// Placed midway between bird and player, with z reduced by 0.12 in total.
				base.transform.position = 0.5f * (base.transform.position + MHControlScript.Instance.transform.position) - new Vector3(0f, 0f, 0.02f) - new Vector3(0f, 0f, 0.1f);
				// Sorting goes back to Default, order 0 on both pool-return paths below.
				this.rend.sortingLayerName = "Player";
				this.rend.sortingOrder = 3;
				MHControlScript.Instance.SeagullCount++;
				QuestController.TotalSeagullCount();
				QuestController.SeagullCount(MHControlScript.Instance.SeagullCount);
				this.timer = 0f;
				return;
			}
			// Against an invincible player the hit is counted for the bonus-weapon and shield
			// quests before damage is reported.
			QuestController.BonusWeaponHit("Bird", true);
			QuestController.ShieldHit("Bird");
			if (GameState.challenge)
			{
				BonusGain.Spawn(base.transform.position);
			}
			MHControlScript.Instance.takeDamage(0.5f * (base.transform.position + collider.gameObject.transform.position), false);
			this.col.enabled = false;
			this.speed = PatternBirdScript.AfterSpeed;
			return;
		}
		else if (collider.gameObject.tag == "Weapon")
		{
			this.col.enabled = false;
			this.anim.Play("react");
			this.speed = PatternBirdScript.AfterSpeed;
			WeaponScript.Instance.collide(0.5f * (base.transform.position + collider.gameObject.transform.position));
		}
	}

	private void Awake()
	{
		this.rend = base.GetComponent<SpriteRenderer>();
	}

	public override void OnSpawnerUpdate()
	{
		base.OnSpawnerUpdate();
		if (this.timer != -1f)
		{
			this.timer += Time.deltaTime;
			// After timeout seconds the bird drops off, plays after and is reparented under the
			// spawner.
			if (this.timer > this.timeout)
			{
				this.timer = -1f;
				this.speed = PatternBirdScript.AfterSpeed;
				this.anim.Play("after");
				base.transform.SetParent(SpawnerScript.Instance.transform);
				MHControlScript.Instance.SeagullCount--;
			}
		}
		if (base.transform.position.x < -11f)
		{
			this.returnToPool();
			base.GetComponent<SpriteRenderer>().sortingLayerName = "Default";
			this.rend.sortingOrder = 0;
			return;
		}
		// Sinking below DrownPosition spawns a left-drifting effect and returns the bird to the
		// pool.
		if (base.transform.position.y < GameValues.DrownPosition)
		{
			SpecialEffects.Instance.createEffect(5, base.transform.position, new Vector3(-2f, 0f, 0f), 2f);
			base.GetComponent<SpriteRenderer>().sortingLayerName = "Default";
			this.rend.sortingOrder = 0;
			this.returnToPool();
		}
	}

	private SpriteRenderer rend;

	private static Vector3 AfterSpeed = new Vector3(2f, -4f, 0f);

	private float timeout = 5f;

	private float timer = -1f;
}
