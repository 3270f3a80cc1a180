using UnityEngine;

// Token: 0x020000D0 RID: 208
public class PatternBirdScript : PatternUnitScript
{
	// Token: 0x060005B3 RID: 1459 RVA: 0x00035082 File Offset: 0x00033282
	public override void OnSpawn()
	{
		base.OnSpawn();
		this.anim.Play("idle");
	}

	// Token: 0x060005B4 RID: 1460 RVA: 0x000034B1 File Offset: 0x000016B1
	public override void OnDespawn()
	{
		base.OnDespawn();
		// A timer other than -1 means the bird is still on the player; despawning releases it so
		// SeagullCount stays balanced.
		if (this.timer != -1f)
		{
			this.timer = -1f;
			base.transform.SetParent(SpawnerScript.Instance.transform);
			MHControlScript.Instance.SeagullCount--;
			this.speed = PatternBirdScript.AfterSpeed;
			this.anim.enabled = true;
		}
	}

	// Token: 0x060005B5 RID: 1461 RVA: 0x000034F1 File Offset: 0x000016F1
	public void Down()
	{
		this.col.enabled = false;
		this.speed = PatternBirdScript.AfterSpeed;
		SpecialEffects.Instance.createEffect(1, base.transform.position, default(Vector3), 0f);
	}

	// Token: 0x060005B6 RID: 1462 RVA: 0x0003536C File Offset: 0x0003356C
	public void DownCombo()
	{
		// In challenge mode a combo kill also drops a bonus.
		if (GameState.challenge)
		{
			BonusGain.Spawn(base.transform.position);
		}
		this.Down();
	}

	// Token: 0x060005B7 RID: 1463 RVA: 0x00035358 File Offset: 0x00033558
	private void OnTriggerEnter2D(Collider2D collider)
	{
		if (collider.gameObject.tag == "Player")
		{
			// Without invincibility the bird latches onto the player instead of dealing damage.
			if (!MHControlScript.Instance.Invincible)
			{
				this.col.enabled = false;
				this.speed = Vector3.zero;
				this.anim.Play("static");
				base.transform.SetParent(MHControlScript.Instance.transform);
				// Placed halfway between bird and player and 0.12 nearer the camera on z so it
				// draws in front.
				base.transform.position = 0.5f * (base.transform.position + MHControlScript.Instance.transform.position) - new Vector3(0f, 0f, 0.02f) - new Vector3(0f, 0f, 0.1f);
				this.rend.sortingLayerName = "Player";
				this.rend.sortingOrder = 3;
				MHControlScript.Instance.SeagullCount++;
				QuestController.TotalSeagullCount();
				QuestController.SeagullCount(MHControlScript.Instance.SeagullCount);
				this.timer = 0f;
				return;
			}
			// With invincibility on, the contact counts as a shield hit and the bird is knocked
			// away.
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

	// Token: 0x060005B8 RID: 1464 RVA: 0x000034D4 File Offset: 0x000016D4
	private void Awake()
	{
		this.rend = base.GetComponent<SpriteRenderer>();
	}

	// Token: 0x060005B9 RID: 1465 RVA: 0x000355B4 File Offset: 0x000337B4
	public override void OnSpawnerUpdate()
	{
		base.OnSpawnerUpdate();
		if (this.timer != -1f)
		{
			this.timer += Time.deltaTime;
			// After timeout (5 s) the bird lets go and flies down to the right.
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
			// Sorting is reset because the pooled bird may still be on the player layer.
			base.GetComponent<SpriteRenderer>().sortingLayerName = "Default";
			this.rend.sortingOrder = 0;
			return;
		}
		if (base.transform.position.y < GameValues.DrownPosition)
		{
			SpecialEffects.Instance.createEffect(5, base.transform.position, new Vector3(-2f, 0f, 0f), 2f);
			base.GetComponent<SpriteRenderer>().sortingLayerName = "Default";
			this.rend.sortingOrder = 0;
			this.returnToPool();
		}
	}

	// Token: 0x04000491 RID: 1169
	private SpriteRenderer rend;

	// Token: 0x04000492 RID: 1170
	private static Vector3 AfterSpeed = new Vector3(2f, -4f, 0f);

	// Token: 0x04000493 RID: 1171
	private float timeout = 5f;

	// Token: 0x04000494 RID: 1172
	private float timer = -1f;
}
