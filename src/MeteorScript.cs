/*
 * Pooled meteor used as a bonus weapon. Each spawn uses up one from the static count, and when the
 * count runs out the spawner is frozen and ChangeSkyColor(false, false) is called. When it
 * collides with anything other than the player or a weapon, it shakes the camera, reports quest
 * hits in the game scene, plays an impact effect and returns to the pool. A trigger with a bird
 * knocks the bird down, and a trigger with a boss tag counts as a hit. When it falls below y -3.9
 * it leaves a ground effect that depends on the world.
 */
using UnityEngine;
using pelrarix;

public class MeteorScript : UnitBaseScript {
    /// <summary>
    /// Holds the spawner of the first meteor created, and it can be reached without an instance.
    /// </summary>
    public static IntervalSpawner spawn;

    SpriteRenderer rend;

    public static int count = 0;
    public static int[] MeteorGrades = new int[] { 3, 4, 5, 5 };

    public override void OnCreate() {
        base.OnCreate();

        // Meteors spawn only on demand: the spawner stays frozen until it is unfrozen and is
        // frozen again here once count reaches zero.
        spawner.Interval.Frozen = true;

        if (spawn == null)
            spawn = spawner;

        rend = GetComponent<SpriteRenderer>();
    }

    public override void OnSpawn() {
        base.OnSpawn();

        count--;
        if (speed.x >= 0)
            rend.flipX = true;
        else
            rend.flipX = false;

        // Keeps the horizontal speed at 1.5 or more: 0.8 becomes 1.5, -0.8 becomes -1.5, and 0
        // becomes 1.5 because Mathf.Sign(0) is 1.
        if (Mathf.Abs(speed.x) < 1.5f)
            speed.x = 1.5f * Mathf.Sign(speed.x);

        if (count <= 0) {
            spawner.Interval.Frozen = true;
            SkyScript.ChangeSkyColor(false, false);
        }
    }

    void Start () {
		
	}

    void OnCollisionEnter2D(Collision2D collision) {
        string tag = collision.gameObject.tag;

        if (tag != "Player" && tag != "Weapon") {
            CameraShakeScript.CameraShake(new Vector3(.2f, 0, 0), .1f, true);

            if (SpawnerScript.transformable.Contains(tag)) {
                collision.gameObject.tag = "PlayerReacted";
            }

            if (LoadableObjectManager.loadedLevel == (int)LoadableObjectManager.SceneType.Game) {
                QuestController.BonusWeaponHit(tag, true);
                QuestController.BonusUsage("Meteor");

                if(GameState.challenge && tag != "Laser") {
                    BonusGain.Spawn(transform.position);
                }
            }

            if(tag == "Boat") {
                collision.gameObject.SendMessage("BonusWeaponConnect");
            }

            SpecialEffects.Instance.createEffect(1, collision.contacts[0].point);
            returnToPool();
        }
    }

    void OnTriggerEnter2D(Collider2D other) {
        if(other.gameObject.tag == "Seagull" || other.gameObject.tag == "Bird") {
            CameraShakeScript.CameraShake(new Vector3(.2f, 0, 0), .1f, true);
            if (LoadableObjectManager.loadedLevel == (int)LoadableObjectManager.SceneType.Game) {
                QuestController.BonusWeaponHit("Seagull", true);
                QuestController.BonusUsage("Meteor");

                if(GameState.challenge) {
                    BonusGain.Spawn(transform.position);
                }
            }

            other.SendMessage("Down");
            returnToPool();
        }
        else if(SpawnerScript.bosses.Contains(other.gameObject.tag)) {
            CameraShakeScript.CameraShake(new Vector3(.2f, 0, 0), .1f, true);
            if (LoadableObjectManager.loadedLevel == (int)LoadableObjectManager.SceneType.Game) {
                QuestController.BonusWeaponHit(other.gameObject.tag, true);
                QuestController.BonusUsage("Meteor");
            }
            returnToPool();
        }
    }

	void Update () {
        if(transform.position.y < -3.9f) {
            SpecialEffects.Instance.createEffect(
                CustomLoadingManager.world == 1 ? 5 : 0, transform.position, Vector3.left * 2.5f, 2);
            returnToPool();
        }
	}
}
