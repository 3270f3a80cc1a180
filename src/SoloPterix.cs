/*
 * An enemy that flies with the spawner's motion until a collision with any tag in
 * SpawnerScript.reactAll makes it react. A reacted one is thrown at (3, −3) and falls, and it can
 * then damage a DipeBoss on contact. It returns to the pool when it leaves the left side or sinks
 * below the drown line.
 */
using System;
using pelrarix;
using UnityEngine;

public class SoloPterix : UnitBaseScript
{
	private static Vector3 AfterSpeed = new Vector3(3f, -3f, 0f);
	private static float acc = 4f;
	private bool reacted;

    public override void OnSpawn()
    {
        base.OnSpawn();
        this.gameObject.tag = "SoloPterix";
        reacted = false;
        this.anim.Play("idle");
        // Moved to a generated position only when SafeSpawnGenerator.SpawnCondition(2f) allows it;
        // otherwise it keeps its spawner position.
        if(SafeSpawnGenerator.SpawnCondition(2f)) this.transform.position = SafeSpawnGenerator.GetSafePosition();
    }

    private void React()
    {
        // Reacts only once; later collisions still apply their damage and effects.
        if(!reacted)
        {
            reacted = true;
            this.speed = SoloPterix.AfterSpeed;
            this.anim.Play("react");
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
	{
		if (SpawnerScript.reactAll.Contains(collision.gameObject.tag))
		{
            this.React();
			if (collision.gameObject.tag == "Player")
			{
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
		}
	}

    private void OnTriggerEnter2D(Collider2D other)
	{
		// Only a reacted one hurts a DipeBoss, and it is consumed by the hit.
		if(other.gameObject.tag == "DipeBoss" && reacted)
		{
			other.SendMessage("takeDamage");
			returnToPool();
			SpecialEffects.Instance.createEffect(1, this.transform.position);
		}
	}

    public override void OnSpawnerUpdate()
    {
        base.OnSpawnerUpdate();
        if(reacted)
        {
            // Falls with a downward acceleration of 4 units/s² after reacting.
            speed += Vector3.down * acc * Time.deltaTime;
        }
        if (this.transform.position.x < -11f)
        {
            returnToPool();
        } 
        else if(this.transform.position.y < GameValues.DrownPosition)
        {
            SpecialEffects.Instance.createEffect(5, transform.position, Vector3.left * 2.5f, 2f);
            returnToPool();
        }
    }
}
