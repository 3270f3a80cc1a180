/*
 * A pilot enemy that usually enters from the right. On non-9 levels, one in three enemies with
 * FromBehind set enters from the mirrored left side after a warning effect. A hit from a reactAll
 * tag knocks it right and puts it in a reacted state, after which further collisions add gravity.
 * Reacted pilots hitting a BigSeagull, or any pilot hitting Boss1, count a quest hit and are
 * removed. It also returns to the pool past x ±12 or below the drown line.
 */
using System;
using pelrarix;
using UnityEngine;

public class UnfortunatePilotScript : UnitBaseScript
{
	private Rigidbody2D rig;
	private SpriteRenderer rend;

	private bool reacted;
	private float delay;
    public bool FromBehind = true;

    private bool gravity;

    public override void OnCreate()
    {
        base.OnCreate();
        rig = GetComponent<Rigidbody2D>();
        rend = GetComponent<SpriteRenderer>();
    }

    public override void OnSpawn()
    {
        base.OnSpawn();
        rig.WakeUp();
        col.enabled = true;
        this.reacted = false;
        this.gameObject.tag = "Unfortunate1";
        // Random.Range(0, 3) is 0 in one case of three. On level 9 such a spawn still enters
        // normally.
        if(this.FromBehind && UnityEngine.Random.Range(0, 3) == 0)
        {
            if(CustomLoadingManager.level == 9)
            {
                rend.flipX = false;
                if(SafeSpawnGenerator.SpawnCondition(2f)) this.transform.position = SafeSpawnGenerator.GetSafePosition();
            }
            else
            {
                Vector3 position = this.transform.position;
                position.x = -position.x;
                this.transform.position = position;
                // Reversing speed and then adding 1.5 to the left turns, for example, (−3, 0, 0)
                // into (1.5, 0, 0).
                this.speed = -this.speed;
                this.speed += Vector3.left * 1.5f;

                rend.flipX = true;
                UnfortunatePilotScript.ShowWarning(position.y);
            }
        }
        else
        {
            rend.flipX = false;
            if(SafeSpawnGenerator.SpawnCondition(2f)) this.transform.position = SafeSpawnGenerator.GetSafePosition();
        }

        this.gravity = false;
    }

    public static void ShowWarning(float y)
    {
        // Keeps the x of the player's gamePos viewport point and puts the warning at the pilot's
        // height.
        Vector3 position = Camera.main.ViewportToWorldPoint(MHControlScript.Instance.gamePos);
        position.y = y;
        position.z = 0f;
        SpecialEffects.Instance.createEffect(4, position);
    }

    private void OnCollisionEnter2D(Collision2D collision)
	{
        // Any collision after reacting pushes it down and starts gravity of 1 unit/s².
        if(reacted)
        {
            this.speed.y -= .5f;
            this.gravity = true;
        }

		// An unreacted pilot touching a BigSeagull only becomes kinematic and otherwise ignores
		// it.
		if (collision.gameObject.tag == "BigSeagull" && !this.reacted)
		{
			rig.isKinematic = true;
			return;
		}
		if (SpawnerScript.reactAll.Contains(collision.gameObject.tag) && collision.gameObject.tag != "BigSeagull")
		{
			if (collision.gameObject.tag == "Climber")
			{
				this.anim.Play("idle");
				SpecialEffects.Instance.createEffect(1, collision.contacts[0].point);
				returnToPool();
			}
			else
			{
				if (collision.gameObject.tag == "Unfortunate1")
				{
					rend.flipX = false;
					this.speed = new Vector3(5f, UnityEngine.Random.Range(-0.5f, 0.5f), 0f);
					this.reacted = true;
				}
				else
				{
					rend.flipX = false;
					this.speed = new Vector3(5f, 0f, 0f);
					this.reacted = true;
				}
				this.anim.Play("Destroy");
				rig.isKinematic = false;
				if (collision.gameObject.tag == "Player")
				{
					// reacted was just set, so every player hit disables the collider and sleeps
					// the body. OnSpawnerUpdate re-enables both after 1 s.
					if (this.reacted)
					{
						col.enabled = false;
						rig.Sleep();
						delay = 1f;
					}
					MHControlScript.Instance.takeDamage(collision.contacts[0].point, false);
				}
				else
				{
					if (collision.gameObject.tag == "Weapon")
					{
						WeaponScript.Instance.collide(collision.contacts[0].point);
					}
					else
					{
						SpecialEffects.Instance.createEffect(1, collision.contacts[0].point);
					}
				}
				// Sleeps the body after any knock; physics resumes when the player-hit delay
				// expires or the next spawn wakes it.
				rig.Sleep();
			}
		}
		else
		{
			if (collision.gameObject.tag == "Boss1" || collision.gameObject.tag == "BigSeagull")
			{
				if (collision.gameObject.tag == "BigSeagull")
				{
					if (this.reacted)
					{
						QuestController.SeagullHit();
						// Only a reacted pilot notifies the seagull and is consumed.
						collision.gameObject.SendMessage("UnfortunateCollision");
						this.anim.Play("idle");
						SpecialEffects.Instance.createEffect(1, collision.contacts[0].point);
						returnToPool();
					}
					else
					{
						return;
					}
				}
				else
				{
					QuestController.SeagullHit();
					this.anim.Play("idle");
					SpecialEffects.Instance.createEffect(1, collision.contacts[0].point);
					returnToPool();
				}
			}
		}
	}

    public override void OnSpawnerUpdate()
    {
        base.OnSpawnerUpdate();
        if(this.delay > 0)
		{
			delay -= Time.deltaTime;
			if (delay <= 0f)
			{
				rig.WakeUp();
				col.enabled = true;
			}
		}
        if(gravity)
        {
            this.speed.y -= Time.deltaTime;
        }
        if (this.transform.position.x < -12f || this.transform.position.x > 12f)
        {
            this.anim.Play("idle");
            returnToPool();
        }
        else if(this.transform.position.y < GameValues.DrownPosition)
        {
            // The drown effect is type 5 in world 1 and type 0 elsewhere.
            SpecialEffects.Instance.createEffect(CustomLoadingManager.world == 1?5:0
            	, this.transform.position, new Vector3(-2.5f, 0f, 0f), 2.0f);
            this.anim.Play("idle");
            returnToPool();
        }
    }
}
