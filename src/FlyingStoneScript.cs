/*
 * Stone enemy that tracks the player's height while idle and then goes through three hit stages.
 * The first reacting hit swaps the box collider for the circle and stops vertical motion. The
 * second launches it diagonally away from the contact point, spinning under gravity. The third
 * returns it to the pool. While flying, it damages a DipeBoss trigger and bounces back off a
 * Pterotron. Leaving the left edge or sinking below the drown line removes it.
 */
using UnityEngine;
using pelrarix;

public class FlyingStoneScript : UnitBaseScript
{
    private static float acc = 0.4f;
    private static float speedlimit = 2;
    private static Vector2 threshold = new Vector2(-3, 4);
    private static Vector3 flySpeed = new Vector3(-4, -2, 0);
    private static float rotationSpeed = 180;
    private static float HorizontalAcc = 3;
    private bool reacted;
    private bool flying;
    private float rotation;

    /// <summary>
    /// The box collider is used before the first hit and the circle collider after it.
    /// </summary>
    private Collider2D standard;
    private Collider2D reactive;

    public override void OnCreate()
    {
        base.OnCreate();
        standard = GetComponent<BoxCollider2D>();
        reactive = GetComponent<CircleCollider2D>();
    }

    public override void OnSpawn()
    {
        base.OnSpawn();
        gameObject.tag = "Stone";
        standard.enabled = true;
        reactive.enabled = false;
        reacted = false;
        flying = false;
        anim.Play("idle");
        rotation = 0;
        SetRotation();
    }

    private void SetRotation()
    {
        transform.rotation = Quaternion.Euler(0, 0, rotation);
    }

    private void PushBack()
    {
        speed.x = 3;
    }

    private Vector3 GetReactiveSpeed(Vector3 point)
    {
        Vector3 distance = point - transform.position;
        // Each axis of flySpeed is flipped by the side of the contact, so the stone flies away
        // from it: a hit up and to the right gives (-4, -2), one down and to the left gives (4,
        // 2).
        return new Vector3(flySpeed.x * Mathf.Sign(distance.x), flySpeed.y * Mathf.Sign(distance.y), 0);
    }

    private void React(Vector3 point)
    {
        if (!reacted)
        {
            reacted = true;
            standard.enabled = false;
            reactive.enabled = true;
            anim.Play("react");
            // Only vertical motion stops; OnSpawnerUpdate then eases the horizontal speed toward
            // -2.5.
            speed.y = 0;
        }
        else if (!flying)
        {
            flying = true;
            speed = GetReactiveSpeed(point);
        }
        else
            returnToPool();
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (SpawnerScript.reactAll.Contains(collision.gameObject.tag))
        {
            React(collision.contacts[0].point);
            if (collision.gameObject.tag == "Player")
                MHControlScript.Instance.takeDamage(collision.contacts[0].point, false);
            else if (collision.gameObject.tag == "Weapon")
            {
                // React has already run, so this holds only when this hit was the first one: a
                // first weapon hit knocks the stone right at 3.
                if (reacted && !flying)
                    PushBack();
                WeaponScript.Instance.collide(collision.contacts[0].point);
            }
            else
                SpecialEffects.Instance.createEffect(1, collision.contacts[0].point);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (flying && other.gameObject.tag == "DipeBoss")
        {
            other.SendMessage("takeDamage");
            returnToPool();
            SpecialEffects.Instance.createEffect(1, transform.position);
        }
        else if (other.gameObject.tag == "Pterotron" && flying)
        {
            other.SendMessage("Reflect");
            // Reverses and adds leftward speed, e.g. (4, 2) becomes (-6.5, -2).
            speed = -speed + Vector3.left * 2.5f;
        }
    }

    public override void OnSpawnerUpdate()
    {
        base.OnSpawnerUpdate();
        if (flying)
        {
            // Gravity of 3 per second squared applies only while flying.
            speed -= Vector3.up * 3 * Time.deltaTime;
            // The spin direction follows the horizontal direction of travel.
            rotation -= Mathf.Sign(speed.x) * rotationSpeed * Time.deltaTime;
            SetRotation();
        }
        // Before the first hit, vertical speed is pulled toward the player's height at 0.4 times
        // the gap (a gap of 2 gives 0.8 per second squared), clamped to ±2 and zeroed when moving
        // further outside -3..4; after it, an unlaunched stone accelerates left at 3 until below
        // -2.5.
        if (!reacted)
        {
            speed += Vector3.up * acc * Time.deltaTime * (MHControlScript.Instance.transform.position.y - transform.position.y);
            if (Mathf.Abs(speed.y) > speedlimit)
                speed.y = speedlimit * Mathf.Sign(speed.y);
            if (transform.position.y < threshold.x && speed.y < 0)
                speed.y = 0;
            else if (transform.position.y > threshold.y && speed.y > 0)
                speed.y = 0;
        }
        else if (!flying && speed.x > -2.5f)
            speed.x -= HorizontalAcc * Time.deltaTime;
        if (transform.position.x < -11)
            returnToPool();
        else if (transform.position.y < GameValues.DrownPosition)
        {
            SpecialEffects.Instance.createEffect(5, transform.position, Vector3.left * 2.5f, 2);
            returnToPool();
        }
    }
}
