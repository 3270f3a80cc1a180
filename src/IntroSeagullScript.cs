/*
 * Seagull that latches onto the player on contact while they are not invincible. It parents itself
 * to the player and raises SeagullCount for about five seconds, then drops off. Against an
 * invincible player or a weapon it is knocked into a fall instead. timer is -1 while unattached
 * and counts up while attached.
 */
using UnityEngine;

public class IntroSeagullScript : PatternUnitScript
{
	public override void OnDespawn()
	{
		base.OnDespawn();
		// Detaching here as well keeps SeagullCount balanced when a latched seagull is despawned
		// early.
		if (this.timer != -1f)
		{
			this.timer = -1f;
			base.transform.SetParent(SpawnerScript.Instance.transform);
			MHControlScript.Instance.SeagullCount--;
			this.speed = new Vector3(-2f, -4f, 0f);
			this.anim.enabled = true;
		}
	}

	public void Down()
	{
		this.col.enabled = false;
		this.speed = new Vector3(-2f, -4f, 0f);
		base.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
		SpecialEffects.Instance.createEffect(1, base.transform.position, default(Vector3), 0f);
	}

	private void OnTriggerEnter2D(Collider2D collider)
	{
		if (collider.gameObject.tag == "Player")
		{
			if (!MHControlScript.Instance.Invincible)
			{
				this.col.enabled = false;
				this.speed = Vector3.zero;
				this.anim.enabled = false;
				base.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
				base.transform.SetParent(MHControlScript.Instance.transform);
				// Places it midway between seagull and player, with z reduced by 0.12 in total.
				base.transform.position = 0.5f * (base.transform.position + MHControlScript.Instance.transform.position) - new Vector3(0f, 0f, 0.02f) - new Vector3(0f, 0f, 0.1f);
				// Drawn on the player's sorting layer while attached; both pool-return paths below
				// restore Default and order 0.
				this.rend.sortingLayerName = "Player";
				this.rend.sortingOrder = 3;
				MHControlScript.Instance.SeagullCount++;
				QuestController.TotalSeagullCount();
				QuestController.SeagullCount(MHControlScript.Instance.SeagullCount);
				this.timer = 0f;
				return;
			}
			QuestController.BonusWeaponHit("Seagull", true);
			QuestController.ShieldHit("Seagull");
			if (GameState.challenge)
			{
				BonusGain.Spawn(base.transform.position);
			}
			// Damage is reported at the midpoint between the seagull and the player.
			MHControlScript.Instance.takeDamage(0.5f * (base.transform.position + collider.gameObject.transform.position), false);
			this.col.enabled = false;
			this.speed = new Vector3(-2f, -4f, 0f);
			base.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
			return;
		}
		else if (collider.gameObject.tag == "Weapon")
		{
			this.col.enabled = false;
			this.speed = new Vector3(-2f, -4f, 0f);
			base.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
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
			// timeout is 5, so a seagull stays attached for just over five seconds of updates.
			if (this.timer > this.timeout)
			{
				this.timer = -1f;
				this.speed = new Vector3(-2f, -4f, 0f);
				this.anim.enabled = true;
				base.transform.SetParent(SpawnerScript.Instance.transform);
				MHControlScript.Instance.SeagullCount--;
			}
		}
		// Leaving past x = -11 and sinking below DrownPosition both return it to the pool; sinking
		// also adds a left-drifting effect.
		if (base.transform.position.x < -11f)
		{
			this.returnToPool();
			base.GetComponent<SpriteRenderer>().sortingLayerName = "Default";
			this.rend.sortingOrder = 0;
			return;
		}
		if (base.transform.position.y < GameValues.DrownPosition)
		{
			SpecialEffects.Instance.createEffect(0, base.transform.position, new Vector3(-2f, 0f, 0f), 2f);
			base.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
			base.GetComponent<SpriteRenderer>().sortingLayerName = "Default";
			this.rend.sortingOrder = 0;
			this.returnToPool();
		}
	}

	private SpriteRenderer rend;

	private float timeout = 5f;

	private float timer = -1f;
}
