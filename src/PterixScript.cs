/*
 * Drives a pooled flying enemy that reacts to its first hit and is removed on a later one.
 * OnCollisionEnter2D sorts contacts by tag and passes them to react. On the first call, react
 * swaps the circle collider for the box collider, plays the react animation and may reverse the
 * horizontal speed. On any later call it reports a hit and returns the unit to the pool. Once
 * reacted, OnSpawnerUpdate adds a downward acceleration each frame and removes the unit when it
 * passes the left edge or sinks below the drown height, while OnTriggerEnter2D lets it knock down
 * birds and seagulls.
 */
using UnityEngine;

public class PterixScript:pelrarix.UnitBaseScript
{
    /// <summary>
    /// Downward acceleration added to speed only after the unit has reacted, 2.2 units per second
    /// per second.
    /// </summary>
    static Vector3 acc = new Vector3(0, -2.2f, 0);
     Collider2D idle, after;
     SpriteRenderer rend;
    bool reacted;
    float timeout;
    /// <summary>
    /// Seconds during which further BonusWeapon contacts are ignored after one is handled.
    /// </summary>
    static float BonusInvincibilityTimer = 0.3f;

	public override void OnCreate()
	{
        base.OnCreate ();
        idle = GetComponent<CircleCollider2D>();
        after = GetComponent<BoxCollider2D>();
        rend = GetComponent<SpriteRenderer>();
    }
	public override void OnSpawn()
	{
		base.OnSpawn();
		// The pooled object may come back reacted, so reset restores the idle collider, the
		// unflipped sprite and the unreacted state.
		reset ();

		gameObject.tag = "Pterix";
		if (SafeSpawnGenerator.SpawnCondition (2.0f)) {
			transform.position = SafeSpawnGenerator.GetSafePosition ();
		}
        timeout = 0f;
    }
    void reset()
    {
        idle.enabled = true;
        after.enabled = false;
        reacted = false;
        rend.flipX = false;
    }
    void restore()
    {
        idle.enabled = true;
        after.enabled = false;
        anim.Play("idle");
    }
    void react(string tag, bool inverse = false)
    {
        if (!reacted) {
            reacted = true;
            anim.Play("react");
            idle.enabled = false;
            after.enabled = true;
            // When the contact lies left of center, speed.x is reversed and pushed 1.5 further, so
            // 3 becomes -4.5, and the sprite flips to match.
            if (inverse) {
                speed.x = -speed.x - 1.5f;
                rend.flipX = true;
            }
        } else {
            // On a later reaction, hits are reported to the quest system except for these three
            // tags, then the unit is set back to idle and pooled.
            if (tag != "Reacted" && tag != "Cata" && tag != "Player") {
                QuestController.CrocodileHit(tag);
            }
            restore();
            returnToPool();
        }
    }
    void OnCollisionEnter2D(Collision2D collision)
	{
		string tag = collision.gameObject.tag;
		// True when the first contact point lies left of the unit's position; react uses it to
		// send the unit back the other way.
		bool inverse = collision.contacts [0].point.x - transform.position.x < 0;
		// Only tags listed in SpawnerScript.reactAll are handled; any other collision is ignored.
		if (SpawnerScript.reactAll.Contains (tag)) {
            // The kill is counted before react runs, because react returns an already reacted unit
            // to the pool.
            if (reacted && tag == "Weapon")
            {
                QuestController.EnemyKill("Pterix");
            }
            // A reacted unit hitting a Dipe passes the reaction on to it and stays active; an
            // unreacted one reacts itself.
            if (tag == "Dipe") {
				if (reacted) {
                    QuestController.CrocodileHit("Dipe");
					collision.gameObject.SendMessage ("react");
				} else {
					react(tag,inverse);
				}
			} else if (tag == "Weapon") {
				react(tag, inverse);
				WeaponScript.Instance.collide (collision.contacts [0].point);
			} else if (tag == "Player") {
                if (reacted)
                { 
                    QuestController.EnemyKill("Pterix");
                }
				react(tag,inverse);
				MHControlScript.Instance.takeDamage (collision.contacts [0].point,false);
			} else {
				if (tag == "BonusWeapon") {
					// Within 0.3 seconds of the last handled BonusWeapon contact, a new one is
					// ignored entirely, including the reaction and effect.
					if (timeout > 0f) {
						return;
					}
                    timeout = BonusInvincibilityTimer;
                    if (reacted)
                    {
                        QuestController.EnemyKill("Pterix");
                    }
                } else if (tag == "PlayerReacted" && GameState.challenge) {
                    // In challenge mode, being struck by a PlayerReacted unit spawns a bonus and
                    // retags this one, so its later trigger contacts send DownCombo to birds.
                    BonusGain.Spawn(transform.position);
                    gameObject.tag = "PlayerReacted";
                }
                react(tag,inverse);
                SpecialEffects.Instance.createEffect(1, collision.contacts[0].point);
			}
        }
    }
    void OnTriggerEnter2D(Collider2D other)
    {
        if (!reacted)
        {
            return;
        }
        if (other.gameObject.tag == "Bird" || other.gameObject.tag == "Seagull")
        {
            // Contacts only count after reacting; birds touched by a unit tagged PlayerReacted get
            // DownCombo, and every other bird or seagull gets Down.
            other.SendMessage(gameObject.tag == "PlayerReacted" && other.gameObject.tag == "Bird" ? "DownCombo" : "Down");
            QuestController.CrocodileHit(other.gameObject.tag);
        }
    }
    public override void OnSpawnerUpdate()
	{
		base.OnSpawnerUpdate ();
        if (timeout > 0f)
        {
            timeout -= Time.deltaTime;
        }
        if (reacted)
        {
            // After one second of being reacted, speed.y has dropped by 2.2.
            speed += acc * Time.deltaTime;
        }
        // restore puts the idle collider back before pooling; drowning also plays effect 5
        // drifting left.
        if (transform.position.x < -11) {
            restore();
            returnToPool ();
        } else if (transform.position.y < GameValues.DrownPosition) {
            SpecialEffects.Instance.createEffect (5, transform.position, Vector3.left * 2.5f, 2f);
            restore();
            returnToPool();
        }
	}
}
