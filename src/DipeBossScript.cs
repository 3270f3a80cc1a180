/*
 * Boss that slides in to a margin from the right screen edge, then every 7 to 11 seconds plays its
 * attack and picks a spot for a tail. Weapon and BonusWeapon triggers cost it health, and at zero
 * it slides off right and reports the finish. attack writes the static TailSpawnPosition and
 * vertical that DipeTailAttack reads on spawn, so it has to run before SpawnAttackTail.
 */
using System;
using UnityEngine;

using pelrarix;

public class DipeBossScript : PatternUnitScript
{
    private static float offset = 2.5f;
	private static Vector2 attackInterval = new Vector2(7f, 11f);
	private static Vector3 transitionSpeed = new Vector3(2.5f, 0f, 0f);
	private static int maxHealth = 20;

	public static Vector3 TailSpawnPosition;
	public static bool vertical = false;

	private static float xThreshold;
	private int health;
	private float timeout;

	private string objTag;

	private bool entering;

    private void SetThreshold()
    {
        // The right viewport edge in world x minus 2.5. It is shared, computed on create, and
        // mirrored for the left-side tail.
        xThreshold = Camera.main.ViewportToWorldPoint(Vector3.right).x - offset;
    }

	private void setAttackInterval()
	{
		timeout = UnityEngine.Random.Range(attackInterval.x, attackInterval.y);
	}

	private void attack()
	{
		anim.Play("attack");

        // Ints 0 to 2 choose one of three placements: a horizontal tail at the mirrored left
        // threshold at the player's height, or a vertical one at the player's x at one of two
        // heights from GameValues.yBorders.
        switch (UnityEngine.Random.Range(0, 3))
        {
            case 0:
                TailSpawnPosition = new Vector3(-xThreshold, MHControlScript.Instance.transform.position.y);
                vertical = false;
                break;
            case 1:
                TailSpawnPosition = new Vector3(MHControlScript.Instance.transform.position.x,
                    GameValues.yBorders.x + offset * 1.5f);
                vertical = true;
                break;
            case 2:
                TailSpawnPosition = new Vector3(MHControlScript.Instance.transform.position.x, 
                    GameValues.yBorders.y - offset);
                vertical = true;
                break;
        }

        setAttackInterval();
	}

    public void SpawnAttackTail()
    {
        // Even chance of DipeTailAttack or DipeTailDefend.
        switch (UnityEngine.Random.Range(0, 2))
        {
            case 0:
                DipeTailAttack.Spawn();
                break;
            case 1:
                DipeTailDefend.Spawn();
                break;
        }
    }

    public override void OnCreate() {
		base.OnCreate();
        SetThreshold();
    }

	public override void OnSpawn()
	{
		base.OnSpawn();

        col.enabled = true;
		setAttackInterval();
		health = maxHealth;
        BossHealthBar.Instance.SetBossHealth(health, maxHealth, false);
		entering = true;
	}

    public void takeDamage()
    {
        this.TakeHit(1);
    }

	private void TakeHit(int damage = 1)
	{
		health -= damage;
		if(health < 0)
			health = 0;

		anim.Play("takedamage");

		BossHealthBar.Instance.SetBossHealth(health, maxHealth, false);

		if(health == 0)
		{
			death ();
		}
	}

	private void death()
	{
		col.enabled = false;
		speed = transitionSpeed;
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		objTag = other.gameObject.tag;

		if(objTag == "Weapon" || objTag == "BonusWeapon")
		{
			if(objTag == "Weapon")
			{
				WeaponScript.Instance.collide (other.transform.position);
			}
			else
			{
				SpecialEffects.Instance.createEffect (1, new Vector3(other.transform.position.x,
					transform.position.y + UnityEngine.Random.Range(-0.7f, 0.7f)));
			}
			// Out of 20 health, Weapon hits cost 2 and BonusWeapon hits 1; takeDamage costs 1.
			this.TakeHit (objTag == "Weapon" ? 2 : 1);
		}
	}

    public override void OnSpawnerUpdate() {
        base.OnSpawnerUpdate();

		if(!entering && health > 0)
		{
			timeout -= Time.deltaTime;
			if(timeout <= 0f)
			{
				attack();
			}
		}

        // A dead boss moves right at 2.5 with its collider off and leaves once past x 12. Health 0
        // also stops attacks above.
        if (health == 0)
        {
            if (transform.position.x > 12f)
            {
                BossHealthBar.Instance.Active = false;
                QuestController.BossFinish("DipeBoss");
                returnToPool();
                return;
            }
        }

		if(entering)
		{
			if(transform.position.x < xThreshold)
			{
				entering = false;
				speed = Vector3.zero;
			}
		}
    }
}
