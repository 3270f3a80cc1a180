/*
 * A pool unit that slides in from beyond the left border at a random height, holds, then slides
 * back out. A player touching it during the slide-in sets the controller's Intro flag for two
 * seconds, after which the flag is cleared and the hand retracts.
 */
using System;
using pelrarix;
using UnityEngine;

public class SecretHandGrab : UnitBaseScript
{
	private static Vector3 offset = new Vector3(-2.7f, 0f, 0f);
	private static Vector2 limits = new Vector2(-2.5f, 2.5f);
	private static float timeHold = 2f;
	private float holding;
	private int phase;
	private bool taken;

    public override void OnSpawn()
    {
        base.OnSpawn();
        transform.rotation = Quaternion.Euler(0f, 0f, -90f);
        Vector3 position = Vector3.right * GameValues.xBorders.x + offset 
        							+ Vector3.up * UnityEngine.Random.Range(limits.x, limits.y);
		transform.position = position;
		phase = 0;
		holding = 0f;
		taken = false;
		anim.Play("static");
    }

    private void OnTriggerEnter2D(Collider2D other)
	{
		if(other.gameObject.tag == "Player" && phase == 0)
		{
			taken = true;
			MHControlScript.Instance.Intro = true;
			holding = timeHold;
			anim.Play("set");
		}
	}

    public override void OnSpawnerUpdate()
    {
        base.OnSpawnerUpdate();
        switch(phase)
		{
			case 0:
				speed.x += Time.deltaTime * 1.5f;
				if(transform.position.x > GameValues.xBorders.x)
				{
					speed = Vector3.zero;
					phase++;
				}
				break;
			case 1:
				holding -= Time.deltaTime;
				// An untouched hand has holding 0, so it leaves one frame after stopping. Intro is
				// cleared in either case.
				if(holding < 0f)
				{
					MHControlScript.Instance.Intro = false;
					phase++;
					speed = GameValues.StaticSpeed;
					if(taken)
					{
						anim.Play("unset");
					}
					else
					{
						anim.Play("set");
					}
				}
				break;
			case 2:
				speed.x -= Time.deltaTime * 2f;
				// Returns to the pool once it is back 2.7 units past the left border, where it
				// spawned.
				if(transform.position.x < GameValues.xBorders.x + offset.x)
				{
					returnToPool();
				}
				break;
		}
    }
}
