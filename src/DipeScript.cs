/*
 * Obstacle unit placed either at its spawn point or, flipped and raised 5.5, at the top. It
 * records its spawn in SafeSpawnGenerator, which catapults and other units read on spawn. When
 * hit, it disables its top collider and moves left at 2.5.
 */
using System;
using UnityEngine;

using pelrarix;

public class DipeScript : UnitBaseScript
{

    public bool UpsideDown;
    public bool RandomSpawn;
    public float prob;
    
    private static Vector3 StaticSpeed = new Vector3(-2.5f, 0f, 0f);
    private static Vector3 ChangePos = new Vector3(0, 5.5f, 0);
    private static Vector3 ChangeScale = new Vector3(1, -1, 1);

    private BoxCollider2D top;
    private CircleCollider2D bottom;
    private bool reacted;

    private int ident = -1;

    public override void OnCreate()
    {
        base.OnCreate();
        top = GetComponent<BoxCollider2D>();
        bottom = GetComponent<CircleCollider2D>();
    }

    public override void OnSpawn() {
        base.OnSpawn();
        top.enabled = true;
        bottom.enabled = true;
        reacted = false;
        gameObject.tag = "Dipe";

        if (!RandomSpawn)
        {
            if (UpsideDown)
            {
                SpawnTop();
            }
            else
            {
                SpawnBottom();
            }
        }
        else
        {
            // With prob 0.7, about seven spawns in ten go to the bottom.
            float rand = UnityEngine.Random.Range(0f, 1f);
            if(rand <= prob)
            {
                SpawnBottom();
            }
            else
            {
                SpawnTop();
            }
        }

        // Resetting Timer lets CatapultScript see a recent Dipe and shift itself right.
        SafeSpawnGenerator.id++;
        ident = SafeSpawnGenerator.id;
        SafeSpawnGenerator.Timer = 0f;
    }

    private void SpawnTop()
    {
        transform.localScale = ChangeScale;
        transform.position += ChangePos;

        SafeSpawnGenerator.LastSpawn = 1;
    }

    private void SpawnBottom()
    {
        transform.localScale = Vector3.one;

        // Within 2 seconds of a catapult spawn, the Dipe moves right by 6 minus that time: 0.5 s
        // gives 5.5 units.
        if(CatapultScript.SpawnTimer < 2f)
        {
            transform.position += Vector3.right * (6f - CatapultScript.SpawnTimer);
        }

        SafeSpawnGenerator.LastSpawn = -1;
    }

    private void react()
    {
        // Reacts only once; later hits leave speed and colliders as they are.
        if (reacted)
            return;

        anim.Play("react");
        speed = StaticSpeed;
        top.enabled = false;
        reacted = true;
    }

	private void reactCombo()
	{
		if(GameState.challenge)
		{
			BonusGain.Spawn(transform.position);
		}
		react ();
	}

    private void restore()
    {
        anim.Play("idle");
        top.enabled = true;
        reacted = false;
    }

    private void OnCollisionEnter2D(Collision2D collision) {
        string objTag = collision.gameObject.tag;
        if(SpawnerScript.reactAll.Contains(objTag)) {
            if(objTag == "Player") {
                // A second player hit also disables the bottom collider, so both cached colliders
                // are off.
                if(reacted)
                    bottom.enabled = false;
                react();
                MHControlScript.Instance.takeDamage(collision.contacts[0].point, false);
            } else if(objTag == "Weapon") {
                react();
                WeaponScript.Instance.collide(collision.contacts[0].point);
            } else {
                if(objTag == "BonusWeapon" || objTag == "Laser")
                    react();

                SpecialEffects.Instance.createEffect(1, collision.contacts[0].point);
            }
        }
    }

    public override void OnSpawnerUpdate() {
        base.OnSpawnerUpdate();

        if(transform.position.x < -11f) {
            // Restoring before pooling returns the instance with its top collider and idle
            // animation back.
            restore();
            returnToPool();
        }
    }
}
