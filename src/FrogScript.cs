/*
 * Frog hanging on a rope that either swings or dies when hit. A hit within 0.65 of the body
 * height, or any player contact, kills it: it falls from (2, -4) with extra downward acceleration.
 * Any other hit on a still frog starts a swing away from the contact side. OnSpawnerUpdate applies
 * a restoring acceleration that swings it back and forth about zero angle. While swinging it
 * knocks down Bird and Seagull triggers, and kills made through the frog are reported to
 * QuestController.
 */
using UnityEngine;
using pelrarix;

public class FrogScript : UnitBaseScript
{
    private static float RotationAcc = 90;
    private static Vector3 AfterSpeed = new Vector3(2, -4, 0);
    /// <summary>
    /// The body sits 3.8 below the transform; with the transform at y 2 the body is at -1.8, so a
    /// hit at -1.5 kills.
    /// </summary>
    private static float offset = -3.8f;
    private static float acc = 3;
    private bool reacted;
    private float rotation;
    private float rotatingSpeed;
    private CircleCollider2D frog;
    private BoxCollider2D rope;

    public override void OnCreate()
    {
        base.OnCreate();
        frog = GetComponent<CircleCollider2D>();
        rope = GetComponent<BoxCollider2D>();
        rotation = 0;
    }

    public override void OnSpawn()
    {
        base.OnSpawn();
        gameObject.tag = "Frog";
        reacted = false;
        rotation = 0;
        rotatingSpeed = 0;
        anim.Play("idle");
        transform.rotation = Quaternion.identity;
        rope.enabled = true;
    }

    private void React(Vector3 point, bool player = false)
    {
        if (!reacted)
        {
            // A hit away from the body only starts a swing when the frog hangs straight, turning
            // opposite to the contact side; a hit on an already dead frog returns it to the pool.
            if (Mathf.Abs(point.y - (transform.position.y + offset)) < 0.65f || player)
            {
                reacted = true;
                anim.Play("death");
                speed = AfterSpeed;
                rope.enabled = false;
            }
            else if (rotation == 0)
                rotatingSpeed = -RotationAcc * Mathf.Sign(point.x - transform.position.x);
        }
        else
            returnToPool();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Triggers do nothing until a swing has started.
        if (rotatingSpeed == 0)
            return;
        if (other.gameObject.tag == "Bird" || other.gameObject.tag == "Seagull")
        {
            other.gameObject.SendMessage("Down");
            // Only counted while the frog is tilted.
            if (rotation != 0)
                QuestController.FrogUsage();
        }

    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (SpawnerScript.reactAll.Contains(collision.gameObject.tag))
        {
            // Player contact always kills, whatever the height.
            React(collision.contacts[0].point, collision.gameObject.tag == "Player");
            if (collision.gameObject.tag == "Player")
                MHControlScript.Instance.takeDamage(collision.contacts[0].point, false);
            else if (collision.gameObject.tag == "Weapon")
                WeaponScript.Instance.collide(collision.contacts[0].point);
            else
            {
                if (rotation != 0)
                    QuestController.FrogUsage();
                SpecialEffects.Instance.createEffect(1, collision.contacts[0].point);
            }
        }
    }

    public override void OnSpawnerUpdate()
    {
        base.OnSpawnerUpdate();
        // A dead frog gains 3 per second squared of downward speed on top of AfterSpeed.
        if (reacted)
            speed += Vector3.down * acc * Time.deltaTime;
        else
        {
            if (rotatingSpeed != 0)
            {
                // Restoring acceleration of 90 degrees per second squared toward zero angle
                // (Mathf.Sign(0) counts as positive); below speed 2 while still moving away from
                // zero, the speed is reversed at the turning point.
                rotatingSpeed -= Mathf.Sign(rotation) * RotationAcc * Time.deltaTime;
                if (Mathf.Abs(rotatingSpeed) < 2 && rotatingSpeed * rotation > 0)
                    rotatingSpeed = -rotatingSpeed;
            }
            // Rotation is applied every update, even while the speed is zero.
            rotation += rotatingSpeed * Time.deltaTime;
            transform.rotation = Quaternion.Euler(0, 0, rotation);
        }
        if (transform.position.x < -11)
            returnToPool();
        else if (transform.position.y < GameValues.DrownPosition + 0.3f)
        {
            // The drown check sits 0.3 above the usual line.
            SpecialEffects.Instance.createEffect(5, transform.position, Vector3.left * 2.5f, 2);
            returnToPool();
        }
    }
}
