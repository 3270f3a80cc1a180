/*
 * Crocodile that, on its first reacting hit, is launched diagonally. It then weaves by repeatedly
 * pushing its speed against its direction and knocks down seagulls and birds it touches. react
 * sets reacted, after which OnSpawnerUpdate calls UpdateRotation. A second hit, the screen edge or
 * the drown line returns it to the pool.
 */
using System;
using UnityEngine;

using pelrarix;

public class CrocoScript : UnitBaseScript {

    private static Vector3 speedlimits = new Vector2(2, 5);
    private static float timeout = 0.2f;

    private bool reacted;
    private bool turning;
    private float timer;
    private Vector3 turn;
    private bool hitByPlayer;

    public override void OnSpawn() {
        base.OnSpawn();

        reacted = false;
        col.enabled = true;
        turning = false;
        hitByPlayer = false;
        // Half the 0.2 s period, so a launched croco flies straight for 0.1 s before it starts
        // turning.
        timer = timeout / 2f;
        gameObject.tag = "Croco";

        //safe spawning
        if (SafeSpawnGenerator.SpawnCondition(2f))
        {
            transform.position = SafeSpawnGenerator.GetSafePosition();
        }
    }

    private Vector3 GetRandomSpeed() {
        // Both axes share one random sign, so the launch is up-right or down-left, with each
        // component between 2 and 5.
        float sign = Mathf.Sign(UnityEngine.Random.Range(-5f, 5f));
        return new Vector3(sign*UnityEngine.Random.Range(speedlimits.x, speedlimits.y), 
            sign*UnityEngine.Random.Range(speedlimits.x, speedlimits.y), 0f);
    }

    private void GetTurn() {
        Vector2 signs = new Vector2(Mathf.Sign(-speed.x), Mathf.Sign(-speed.y));

        // The integer range is -100 to 98, so x is zeroed in 99 of 199 cases. The other axis gets
        // a push against its current direction of 3 times 2 to 5, that is 6 to 15.
        if(UnityEngine.Random.Range(-100, 99) >= 0)
            signs.x = 0;
        else
            signs.y = 0;

        turn = new Vector3(3f * signs.x * UnityEngine.Random.Range(speedlimits.x, speedlimits.y), 
            3f * signs.y * UnityEngine.Random.Range(speedlimits.x, speedlimits.y), 0f);
    }

    private void UpdateRotation() {
        if(turning) {
            // Scaling by deltaTime / timeout adds the whole turn over one 0.2 s period. A new turn
            // is then drawn from the updated speed.
            speed += turn * (Time.deltaTime / timeout);
            timer -= Time.deltaTime;
            if(timer <= 0f) {
                timer = timeout;
                GetTurn();
            }
        } else {
            timer -= Time.deltaTime;
            if(timer <= 0f) {
                timer = timeout;
                turning = true;
                // The collider disabled by react comes back when turning starts, 0.1 s after
                // launch.
                col.enabled = true;
                GetTurn();
            }
        }

        // Atan only spans -90 to 90 degrees, so 180 is added when moving left; 135 is a fixed
        // offset on top.
        transform.rotation = Quaternion.Euler(0, 0, 135 + (speed.x > 0 ? 0 : 180) + Mathf.Rad2Deg*Mathf.Atan(speed.y/speed.x));
    }

    void react() {
        reacted = true;
        anim.Play("react");
        speed = GetRandomSpeed();
        col.enabled = false;
    }

    void OnCollisionEnter2D(Collision2D collision) {
        if(SpawnerScript.reactAll.Contains(collision.gameObject.tag)) {
            if(!reacted) {
                react();
            } else {
                // A second hit on a launched croco removes it, but the tag checks below still run
                // for this collision.
                anim.Play("idle");
                returnToPool();
            }

            if(collision.gameObject.tag == "Player") {
                hitByPlayer = true;
                MHControlScript.Instance.takeDamage(collision.contacts[0].point, false);
            } else if(collision.gameObject.tag == "Weapon") {
                hitByPlayer = true;
                WeaponScript.Instance.collide(collision.contacts[0].point);
            } else if (collision.gameObject.tag == "Climber") {
                SpecialEffects.Instance.createEffect(1, collision.contacts[0].point);
                anim.Play("idle");
                returnToPool();
            } else {
                // A croco already launched by the player, a Weapon or a BonusWeapon that then hits
                // something else counts for the quest.
                if (reacted && hitByPlayer) {
                    QuestController.FlyingCrocoHit();
                } else if(collision.gameObject.tag == "BonusWeapon") {
                    hitByPlayer = true;
                }
                if(collision.gameObject.tag == "PlayerReacted" && GameState.challenge) {
                    BonusGain.Spawn(transform.position);
                    // In challenge mode, a croco struck by a PlayerReacted unit takes that tag, so
                    // birds it later hits get DownCombo instead of Down.
                    gameObject.tag = "PlayerReacted";
                }
                SpecialEffects.Instance.createEffect(1, collision.contacts[0].point);
            }
        }
    }

    void OnTriggerEnter2D(Collider2D other) {
        if(reacted) {
            if(other.gameObject.tag == "Seagull" || other.gameObject.tag == "Bird") {
                other.SendMessage(gameObject.tag == "PlayerReacted" && other.gameObject.tag == "Bird" ? "DownCombo" : "Down");
                QuestController.FlyingCrocoHit();
                SpecialEffects.Instance.createEffect(1, transform.position);
                anim.Play("idle");
                returnToPool();
            }
        }
    }

    public override void OnSpawnerUpdate() {
        base.OnSpawnerUpdate();

        if(reacted) {
            UpdateRotation();
        }

        if(Mathf.Abs(transform.position.x) > 11.1f || transform.position.y > 5.3f) {
            anim.Play("idle");
            returnToPool();
        } else if(transform.position.y < GameValues.DrownPosition) {
            SpecialEffects.Instance.createEffect(5, transform.position, Vector3.left * 2.5f, 2f);
            anim.Play("idle");
            returnToPool();
        }
    }
}
