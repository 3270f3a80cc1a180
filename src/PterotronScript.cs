/*
 * Runs a boss enemy with a health bar, a periodic laser and a vertical weaving motion. Each frame
 * OnSpawnerUpdate takes one of three paths. While dying, it falls until it reaches a fixed height
 * and then reports the boss finished. While firing, it holds still for LaserTime before its saved
 * speed is restored. Otherwise it counts down to the next laser and steers between two heights.
 * Weapon and BonusWeapon triggers call TakeDamage, which updates the health bar and switches to
 * dying when health reaches zero.
 */
using UnityEngine;

public class PterotronScript:PatternUnitScript
{
    static float speedLimit = 3.0f;
    /// <summary>
    /// World x at 75% of the main camera's viewport width, shared by all instances and set in
    /// OnCreate.
    /// </summary>
    static float viewportPos;
    static int maxhealth = 14;
    /// <summary>
    /// Random range in seconds between lasers; y is also the wait before the first laser after
    /// spawn.
    /// </summary>
    static Vector2 LaserTimeout = new Vector2(5.0f, 10.0f);
    public Animator laser;
    static Vector3 SpeedGain = new Vector3(0, 1.0f, 0);
    static Vector2 HeightThreshold = new Vector2(-1f, 2.9f);
    static float LaserTime = 2.5f;
    float currentSpeed;
    bool positionSet;

    bool dying;
    bool firing;
    int modifier;
    float timeout;
    int health;
    Vector3 savedSpeed;
    public override void OnCreate()
    {
        base.OnCreate();
        viewportPos = Camera.main.ViewportToWorldPoint(new Vector3(0.75f, 0, 0)).x;
    }
    public override void OnSpawn()
    {
        base.OnSpawn();
        health = maxhealth;
        BossHealthBar.Instance.SetBossHealth(health, maxhealth, false);
        positionSet = false;
        dying = false;
        firing = false;
        modifier = 0;
        timeout = LaserTimeout.y;
    }
    public void setHealth()
    {
        BossHealthBar.Instance.SetBossHealth(health, maxhealth, false);
    }
    public void TakeDamage(int damage = 1)
    {
        // A boss already at zero health ignores further damage, so the death sequence starts only
        // once.
        if (health <= 0)
        {
            return;
        }
        if (!firing)
        {
            anim.Play("takedamage");
        }
        // Health is clamped at zero; with a maximum of 14, seven Weapon hits of 2 kill it.
        health -= damage;
        if (health < 0)
        {
            health = 0;
        }
        setHealth();
        if (health == 0)
        {
            // Dying speed starts as (1, -1, 0) and then gains downward speed each frame in
            // OnSpawnerUpdate.
            speed = -SpeedGain;
            dying = true;
            anim.Play("death");
            speed.x = 1f;
        }
    }
    public void Reflect()
    {
        if (!firing && !dying)
        {
            anim.Play("reflect");
        }
    }
    public void LaserFire()
    {
        laser.Play("laserFire");
    }
    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.tag == "Weapon" || collider.gameObject.tag == "BonusWeapon")
        {
            if (collider.gameObject.tag == "Weapon")
            {
                WeaponScript.Instance.collide(0.50f * (WeaponScript.Instance.transform.position + transform.position));
                TakeDamage(2);
            }
            else
            {
                SpecialEffects.Instance.createEffect(1, 0.50f * (collider.gameObject.transform.position + transform.position));
                TakeDamage();
            }
        }
    }

    public override void OnSpawnerUpdate()
    {
        base.OnSpawnerUpdate();
        float height;
        if (dying)
        {
            // Each second the fall speeds up by 3 units per second; at a y of -3.7 or below, the
            // boss reports finished, hides the health bar and is pooled.
            speed -= SpeedGain * speedLimit * Time.deltaTime;
            if (transform.position.y <= -3.7f)
            {
                QuestController.BossFinish("Pterotron");
                SpecialEffects.Instance.createEffect(5, transform.position, new Vector3(2.5f, 0f, 0f), 2f);
                BossHealthBar.Instance.Active = false;
                returnToPool();
            }
        }
        else if (firing)
        {
            timeout -= Time.deltaTime;
            if (timeout <= 0f)
            {
                // After a laser ends, the next one waits a random 5 to 10 seconds and the movement
                // saved at its start resumes.
                timeout = Random.Range(LaserTimeout.x, LaserTimeout.y);
                firing = false;
                speed = savedSpeed;
            }
        }
        else
        {
            // Runs once, on the first frame left of viewportPos, to start rising at speedLimit;
            // every other frame, including those before it, counts down the laser timer and
            // steers.
            if (!positionSet&&transform.position.x<viewportPos)
            {
                positionSet = true;
                speed = SpeedGain * speedLimit;
            }
            else
            {
                timeout -= Time.deltaTime;
                if (timeout <= 0f)
                {
                    timeout = LaserTime;
                    // Starting a laser saves and zeroes the speed, so the boss holds still for
                    // LaserTime seconds.
                    firing = true;
                    anim.Play("laser");
                    savedSpeed = speed;
                    speed = Vector3.zero;
                }
                switch (modifier)
                {
                    case 0:
                        {
                            height = transform.position.y;
                            if (height < HeightThreshold.x || height > HeightThreshold.y)
                            {
                                // Leaving the band between -1 and 2.9 sets modifier opposite to
                                // the height's sign: above 2.9 gives -1, below -1 gives 1.
                                modifier = -(int)Mathf.Sign(height);
                            }
                            break;
                        }
                    default:
                        {
                            // Speed changes by 6 units per second per second in the modifier's
                            // direction until it passes speedLimit, for example from 3 to below -3
                            // in about a second, then steering waits for the next band exit.
                            speed += 2f * modifier * SpeedGain * speedLimit * Time.deltaTime;
                            if ((modifier < 0 && speed.y < -speedLimit) || (modifier > 0 && speed.y > speedLimit))
                            {
                                modifier = 0;
                            }
                            break;
                        }
                }
            }
        }
    }
}
