/*
 * An enemy that advances to 80% of the right border, pauses three seconds, then leaps at the
 * player at 5.5 units/s. During the pause only Weapon, BonusWeapon or Dipe hits interrupt it. The
 * first hit from any reactAll tag knocks it right and it then swings back to chase the player. A
 * second hit removes it and credits a kill for weapon or player hits.
 */
using System;
using pelrarix;
using UnityEngine;

public class TrexScript : UnitBaseScript
{
	private static float threshold = -2.7f;
	private static Vector3 acc = new Vector3(0f, -2f, 0f);
    private static float interval = 3f;
    private static float HorizontalAcc = 3f;
    private bool preparation = true;
    private bool reacted, launched, launched2;
	private string objTag;
    private float timeout;


    public override void OnSpawn()
    {
        base.OnSpawn();
        this.reacted = false;
        // The initializer's true is overridden here, so each spawn begins in the advance step.
        this.preparation = false;
        this.col.enabled = true;
        this.gameObject.tag = "Trex";
        if(SafeSpawnGenerator.SpawnCondition(2f)) this.transform.position = SafeSpawnGenerator.GetSafePosition();
        timeout = TrexScript.interval;
        launched = false;
        launched2 = false;
    }


    private void OnCollisionEnter2D(Collision2D collision)
	{
		objTag = collision.gameObject.tag;
        if(preparation)
        {
            // During the pause, other tags are ignored entirely.
            if(objTag != "Weapon" && objTag != "BonusWeapon" && objTag != "Dipe") return;
            preparation = false;
            this.speed.x = -2.5f;
        }
		if(SpawnerScript.reactAll.Contains(objTag))
		{
            // reacted is still false on the first hit, so a kill is credited only on the second.
            if(this.reacted)
            {
                if(objTag.Contains("Weapon") || objTag == "Player")
                {
                    QuestController.EnemyKill("Trex");
                }
            }
			if(!reacted)
			{
				reacted = true;
				this.anim.Play("react");
				// The first hit knocks it right at 3 units/s; OnSpawnerUpdate then slows this.
				this.speed.x = 3f;
			}
			else
			{
				SpecialEffects.Instance.createEffect(1, this.transform.position);
				this.anim.Play("idle");
				this.returnToPool();
			}
			if(objTag == "Player")
			{
				MHControlScript.Instance.takeDamage(collision.contacts[0].point, false);
			}
			else
			{
				if(objTag == "Weapon")
				{
					WeaponScript.Instance.collide(collision.contacts[0].point);
				}
				else
				{
					if(objTag == "Dipe")
					{
						SpecialEffects.Instance.createEffect(1, collision.contacts[0].point);
						// A Dipe hit from its right side aims it at the player at 4.5 units/s.
						if(collision.contacts[0].point.x > this.transform.position.x)
						{
							setSpeedTowardPlayer(4.5f);
						}
					}
					else
					{
						if(objTag == "PlayerReacted" && GameState.challenge)
						{
							// In challenge mode, a hit by a PlayerReacted unit spawns a bonus and
							// retags this unit so it passes the effect on.
							BonusGain.Spawn(this.transform.position);
							gameObject.tag = "PlayerReacted";
						}

						SpecialEffects.Instance.createEffect(1, collision.contacts[0].point);
					}
				}
			}
		}
	}

    private void setSpeedTowardPlayer(float abs)
    {
        // The 3D difference is normalized before z is zeroed, so any z gap shortens the planar
        // speed.
        this.speed = abs * (MHControlScript.Instance.transform.position - this.transform.position).normalized;
        this.speed.z = 0f;
    }

    public override void OnSpawnerUpdate()
    {
        base.OnSpawnerUpdate();
        if(this.reacted)
        {
            // After a knock, speed.x falls by 3 units/s² from 3 to −3.5, taking about 2.2 s. It
            // then aims once at the player.
            if(this.speed.x > -3.5f && !launched2)
            { 
                this.speed.x -= Time.deltaTime * TrexScript.HorizontalAcc;
                if(this.speed.x <= -3.5f)
                {
                    launched2 = true;
                    setSpeedTowardPlayer(4.5f);
                }
            }
        }
        else
        {
            //Подготовка к прыжку в сторону Головного Мозга
            if(preparation)
            {
                timeout -= Time.deltaTime;
                if(timeout <= 0)
                {
                    preparation = false;
                    setSpeedTowardPlayer(5.5f);
                }
            }
            else
            {
                if(!launched)
                {
                    //первый прыжок в горизонтальном направлении
                    if(this.transform.position.x < GameValues.xBorders.y * .8f)
                    {
                        this.speed = Vector3.zero;
                        preparation = true;
                        launched = true;
                    }
                }
            }
        }
        if (this.transform.position.x < -11f)
        {
            this.anim.Play("idle");
            returnToPool();
        }
    }
}
