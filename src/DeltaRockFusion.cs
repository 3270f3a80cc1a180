/*
 * Delta unit that rides a rock until its first reacting hit, which drops the rock through
 * FusionRock.Fall. Depending on the contact height, the delta is either launched right at once or
 * flies on unreacted until a later hit. Once reacted, any further hit removes it.
 */
using System;
using UnityEngine;

using pelrarix;

public class DeltaRockFusion : UnitBaseScript
{
	private static Vector3[] speedLimits = new Vector3[] { new Vector3(-5f, -0.5f), new Vector3(-4f, -0.2f) };
    private static Vector3 RockOffset = new Vector3(0.4f, -0.55f);

    public GameObject rock;

    private bool reacted;
    private bool onRock;

	private Rigidbody2D rig;

	public override void OnCreate()
	{
		base.OnCreate();
		rig = this.GetComponent<Rigidbody2D>();
	}

    public override void OnSpawn()
    {
        base.OnSpawn();
        anim.Play("static");
		gameObject.tag = "Delta";

        onRock = true;
        reacted = false;

        rock.SetActive(true);

        //safe spawn
        if (SafeSpawnGenerator.SpawnCondition(1f))
        {
            // LastSpawn is 1 after a top Dipe and -1 after a bottom one, so the delta is placed
            // one unit below or above the safe position.
            transform.position = SafeSpawnGenerator.GetSafePosition()
                + UnityEngine.Vector3.up * (-SafeSpawnGenerator.LastSpawn);
        }
    }

    public void OnCollisionEnter2D(Collision2D collision)
    {
        if(SpawnerScript.reactAll.Contains(collision.gameObject.tag))
        {
            if (reacted)
            {
                returnToPool();
            }
            else if (onRock)
            {
                // A random point between (-5, -0.5) and (-4, -0.2); halfway gives (-4.5, -0.35).
                speed = Vector3.Lerp(speedLimits[0], speedLimits[1], UnityEngine.Random.Range(0f, 1f));

                anim.Play("idle");

                onRock = false;
                rock.SetActive(false);
                
                // Contact higher than 0.5 below the centre launches the delta right at 4 straight
                // away. A lower contact only drops the rock and leaves the delta unreacted.
                if(collision.contacts[0].point.y > transform.position.y - 0.5f)
                {
                    FusionRock.Fall(transform.position + RockOffset, true);

                    speed = new Vector3(4f, 0, 0);

                    anim.Play("react");
                    reacted = true;

                    if(collision.gameObject.tag == "Weapon")
                    {
                        QuestController.DeltaRockPreciseHit();
                    }
                }
                else
                {
                    FusionRock.Fall(transform.position + RockOffset, false);
                }
            } 
            else if(!reacted)
            {
                speed = new Vector3(4f, 0, 0);
                anim.Play("react");
                reacted = true;
            }

            // Damage, weapon and effect handling runs for every reacting collision, including one
            // that has just removed the unit.
            if(collision.gameObject.tag == "Player")
            {
                MHControlScript.Instance.takeDamage(collision.contacts[0].point, false);
            }
            else if(collision.gameObject.tag == "Weapon")
            {
                WeaponScript.Instance.collide(collision.contacts[0].point);
            }
            else
            {
                SpecialEffects.Instance.createEffect(1, collision.contacts[0].point);
            }
        }
    }

    public override void OnSpawnerUpdate()
    {
        base.OnSpawnerUpdate();
        
        if (reacted)
        {
            // Up to 0.1 of vertical jitter is added every frame and accumulates, so the launched
            // path drifts randomly.
            speed += new Vector3(0, UnityEngine.Random.Range(-0.1f, 0.1f), 0);
        }

        if (transform.position.x < -12f || transform.position.x > 12f)
        {
            anim.Play("idle");
            returnToPool();
            reacted = false;
        }
        else if(transform.position.y < GameValues.DrownPosition)
        {
            SpecialEffects.Instance.createEffect(0, transform.position);
            anim.Play("idle");
            returnToPool();
            reacted = false;
        }
    }
}
