/*
 * Delta unit that flies toward where the player was at spawn, or in one spawn in three comes from
 * behind, and bounces away horizontally when hit. flipX starts true only for deltas from behind.
 * The collision and Pterotron handlers both read and rewrite flipX alongside reacted.
 */
using System;
using UnityEngine;

using pelrarix;

public class DeltaScript : UnitBaseScript
{
	private static Vector3 startSpeed = new Vector3(0, -3, 0);
	private static Vector3 accel = new Vector3(0f, -3, 0f);

    public bool FromBehind;

	private bool reacted;
    private bool delay;

	private Rigidbody2D rig;
	private SpriteRenderer rend;

    private string objTag;

	public override void OnCreate()
	{
		base.OnCreate();
		rig = this.GetComponent<Rigidbody2D>();
		rend = this.GetComponent<SpriteRenderer>();
	}

    public override void OnSpawn()
    {
        base.OnSpawn();
        anim.Play("idle");
		gameObject.tag = "Delta";
        reacted = false;

        rig.WakeUp();

        //conditional spawning
        if (FromBehind && UnityEngine.Random.Range(0, 3) == 0)
        {
            Vector3 pos = transform.position;
            pos.x = -pos.x;
            transform.position = pos;

            speed = -speed + Vector3.left * 1.5f;
            rend.flipX = true;

            UnfortunatePilotScript.ShowWarning(pos.y);
            
        }
        else
        {
            rend.flipX = false;

            //safe spawn
            if (SafeSpawnGenerator.SpawnCondition(2f))
            {
                transform.position = SafeSpawnGenerator.GetSafePosition();
            }

            speed.y = getVerticalSpeed();
        }
    }

    private float getVerticalSpeed()
    {
        Vector3 start = transform.position;
        Vector3 end = MHControlScript.Instance.transform.position;

        // Vertical speed that reaches the player's current y when the delta reaches the player's
        // x. From (10, 2) to (0, 0) with speed.x -5, time is -2 and the result is -1.
        float time = (start.x - end.x) / speed.x;
        return (start.y - end.y) / time;
    }

    public bool Kill(Vector3 point)
    {
        // Only a delta already knocked away can be killed this way; the return value tells the
        // caller whether it was.
        if (reacted)
        {
            returnToPool();
            SpecialEffects.Instance.createEffect(1, point);
            return true;
        }
        return false;
    }

    public void OnCollisionEnter2D(Collision2D collision)
    {
        if (delay)
        {
            return;
        }

        objTag = collision.gameObject.tag;

        if (SpawnerScript.reactAll.Contains(objTag))
        {
            if (reacted || objTag == "Dipe")
            {
                returnToPool();
            }
            else
            {
                // A delta from behind hit by the player or a frog bounces left; all others bounce
                // right. Afterwards flipX stays set only for a frog hit from behind.
                if (rend.flipX && (objTag == "Player" || objTag == "Frog"))
                    speed = new Vector3(-4f, 0, 0);
                else
                    speed = new Vector3(4f, 0, 0);
                
                anim.Play("react");
                reacted = true;
                rend.flipX = objTag == "Frog" && rend.flipX;
            }

            if (objTag == "Player")
            {
                MHControlScript.Instance.takeDamage(collision.contacts[0].point, false);
            }
            else if (objTag == "Weapon")
            {
                // Checked after the react step above, so on a first weapon hit flipX has already
                // been cleared.
                if (rend.flipX && reacted)
                    QuestController.GordonReflect();
                WeaponScript.Instance.collide(collision.contacts[0].point);
            }
            else
            {
                if(objTag == "BonusWeapon" && rend.flipX && reacted)
                    QuestController.GordonReflect();
				if(objTag == "PlayerReacted" && GameState.challenge)
				{
					BonusGain.Spawn(transform.position);
					gameObject.tag = "PlayerReacted";
				}
                SpecialEffects.Instance.createEffect(1, collision.contacts[0].point);
            }

            // The physics body sleeps after each reacting hit and is woken again in OnSpawn.
            rig.Sleep();
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.gameObject.tag == "Pterotron")
        {
            // Reflects off a Pterotron if knocked away or coming from behind: speed flips and
            // flipX becomes reacted. An unreacted delta also loses 2.5 on x, so (1.5, 0) becomes
            // (-4, 0).
            if(reacted || (!reacted && rend.flipX))
            {
                other.SendMessage("Reflect");
                speed = -speed;
                rend.flipX = reacted;
                if (!reacted)
                    speed.x -= 2.5f;
            }
        }
    }

    public override void OnSpawnerUpdate() {
        base.OnSpawnerUpdate();

        if (reacted) {
            speed += new Vector3(0, UnityEngine.Random.Range(-0.1f, 0.1f), 0);
        }

        if (transform.position.x < -12f || transform.position.x > 12f)
        {
            anim.Play("idle");
            returnToPool();
            reacted = false;
        }
        else if (transform.position.y < GameValues.DrownPosition)
        {
            SpecialEffects.Instance.createEffect(0, transform.position);
            anim.Play("idle");
            returnToPool();
            reacted = false;
        }
    }
}
