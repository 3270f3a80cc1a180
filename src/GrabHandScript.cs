/*
 * Pooled hand strike. Phase 0 moves the hand from its spawn point by Movement with an ease-in
 * while its collider is live; phase 1 lifts it along postMovement and back while fading, then
 * returns it to the pool. Hits on anything other than BonusWeapon, Player or Weapon set the shared
 * static shake flag. The first hand that finishes phase 0 with the flag set shakes the camera and
 * clears it, so a group of hands shakes once. GrabHandsController clears the flag before each
 * group.
 */
using UnityEngine;

public class GrabHandScript : pelrarix.PoolableObject
{
    public float transitionTime;
    public Vector3 Movement;

    private SpriteRenderer rend;
    private Collider2D col;
    private float t;
    private Vector3 InitPos;
    /// <summary>
    /// -1 is idle: Update does nothing until OnSpawn sets phase 0.
    /// </summary>
    private int phase = -1;

    private static Vector3 postMovement = new Vector3(0, 1.5f, 0);

    public static bool shake = false;

    public override void OnCreate()
    {
        rend = GetComponent<SpriteRenderer>();
        col = GetComponent<Collider2D>();
        base.OnCreate();
        // Needs GrabHandsController.Instance to exist when the pool creates hands.
        transform.parent = GrabHandsController.Instance.transform;
    }

    public override void OnSpawn()
    {
        base.OnSpawn();
        phase = 0;
        setColor(1);
        InitPos = transform.position;
        col.enabled = true;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        string tag = collision.gameObject.tag;

        if (tag != "BonusWeapon" && tag != "Player" && tag != "Weapon")
        {
            shake = true;

        // Quest tracking and bonus gains only happen in the Game scene; in challenge mode, lasers
        // give no gain.
        if (LoadableObjectManager.loadedLevel == (int)LoadableObjectManager.SceneType.Game)
        {
            QuestController.BonusWeaponHit(tag, true);
            QuestController.BonusUsage("Fist");
            if (GameState.challenge && tag != "Laser")
            {
                BonusGain.Spawn(collision.contacts[0].point);
            }
        }
        if (SpawnerScript.transformable.Contains(tag))
        {
            // Retagging marks the target as already handled by the player.
            collision.gameObject.tag = "PlayerReacted";
        }
        SpecialEffects.Instance.createEffect(1, collision.contacts[0].point);
        if (tag == "Boat")
        {
            collision.gameObject.SendMessage("BonusWeaponConnect");
        }
        }
    }


    /// <summary>
    /// Seagulls and birds arrive as triggers, are all counted as "Seagull" hits and are sent Down.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Seagull" || other.gameObject.tag == "Bird")
        {
            shake = true;
            QuestController.BonusWeaponHit("Seagull", true);
            other.SendMessage("Down");
            if (GameState.challenge)
            {
                BonusGain.Spawn(other.transform.position);
            }
        }
    }

    private void setColor(float value)
    {
        Color c = rend.color;
        c.a = value;
        rend.color = c;
    }

    // Update is called once per frame
    private void Update()
    {
        switch (phase)
        {
            case 0:
                t += Time.deltaTime / transitionTime;
                // Displacement grows as t squared, so at t = 0.5 the hand has covered a quarter of
                // Movement.
                transform.position = InitPos + Movement * Mathf.Pow(t, 2);
                if (t >= 1)
                {
                    if (shake)
                    {
                        CameraShakeScript.CameraShake(new Vector3(0, -0.3f, 0), 0.1f, true);
                        shake = false;
                    }
                    phase = 1;
                    t = 0;
                    // The collider is live only during the strike.
                    col.enabled = false;
                }
                break;
            case 1:
                t += Time.deltaTime / transitionTime;
                if (t < 0.5f)
                {
                    // The offset factor equals 4t(1-t): 0 at t = 0, a peak of 1 (full
                    // postMovement) at t = 0.5, and back to 0 at t = 1.
                    transform.position = InitPos + Movement + postMovement *
                                         (-Mathf.Pow(2 * t, 2) + 2 * (2 * t));
                }
                else
                {
                    transform.position = InitPos + Movement + postMovement *
                                         (-Mathf.Pow(2 * t, 2) + 2 * (2 * t));
                }
                // Alpha falls linearly from 1 to 0 over phase 1.
                setColor(1 - t);
                if (t >= 1)
                {
                    phase = -1;
                    t = 0;
                    returnToPool();
                }
                break;
        }
    }
}
