/*
 * Controls a boss seagull that flies in, then weaves vertically and periodically spawns an object
 * from a pool chosen by world and level. While it is alive, the spawner's interval stays frozen,
 * and EndLevel unfreezes it. Weapon hits that pass the Invincibility guard cost one health each.
 * At zero health the sprite hides, kills are reported and EndLevel pools the unit a second later.
 * Touching the player damages the player and stops its steering, and once beyond the horizontal
 * bounds it is deactivated, waits, then is pooled and a new one spawned.
 */
using UnityEngine;

public class SabreSeagull : pelrarix.UnitBaseScript
{
    /// <summary>
    /// Hits for which protector.RegisterEvent returns true are ignored in OnTriggerEnter2D.
    /// </summary>
    Invincibility protector = new Invincibility(0.5f, "BonusWeapon");
    float interval = 3f;
    float timeout = 1f;
    bool acted;
    static Vector3 AfterSpeed = new Vector3(-0.5f, 0, 0);
    static Vector3 EscapeSpeed = new Vector3(3f, 0, 0);
    int maxhealth = 5;
    int health = 5;
    bool movementDisabled;
    static float viewportPos;
    Vector3 movement = new Vector3(0, 2f, 0);
    float limit = 3f;
    public int particlesOnDamage;
    public int particlesOnDeath;
    float exitTimer;
    int modifier;
    static float AliveInterval = 5.0f;
    static float speedLimit = 2.0f;
    static Vector2 HeightThreshold = new Vector2(-1f, 2.9f);
    ParticleSystem ps;
    string poolAccess;
    static Vector3 SpeedGain = new Vector3(0, 1.0f, 0);

    public override void OnCreate()
    {
        base.OnCreate();
        ps = GetComponentInChildren<ParticleSystem>();
        health = maxhealth;
        // Pool key built from the one-based world and level, so world 0 and level 2 give "1-3".
        poolAccess = string.Empty + (CustomLoadingManager.world + 1) + '-' + (CustomLoadingManager.level + 1);
        viewportPos = Camera.main.ViewportToWorldPoint(new Vector3(0.75f, 0, 0)).x;
        spawner.Interval.Frozen = false;
    }
    public override void OnSpawn()
    {
        base.OnSpawn();
        acted = false;
        health = maxhealth;
        movementDisabled = false;
        // Freezes the spawner interval for as long as this unit lives; only EndLevel and OnCreate
        // clear it again.
        spawner.Interval.Frozen = true;
        protector.Reset();
    }
    public void setHealth()
    {
        BossHealthBar.Instance.SetBossHealth(health, maxhealth, false);
    }
    public override void OnSpawnerUpdate()
    {
        base.OnSpawnerUpdate();
        // Past 11.1 units from center, the first frame starts exitTimer at AliveInterval and
        // deactivates the object; an exitTimer of 0 marks the countdown as not started.
        if (Mathf.Abs(transform.position.x) > 11.1f)
        {
            if (exitTimer == 0)
            {
                exitTimer = AliveInterval;
                gameObject.SetActive(false);
            }
            else
            {
                exitTimer -= Time.deltaTime;
                if (exitTimer <= 0f)
                {
                    exitTimer = 0f;
                    // When the countdown ends, the unit is pooled and its pool spawns another at
                    // once.
                    returnToPool();
                    pool.Spawn();
                }
            }
            return;
        }
        float ypos;
        // On first crossing viewportPos, speed becomes (-0.5, 2, 0) and the shooting interval
        // starts.
        if (!acted&& transform.position.x <= viewportPos)
        {
            speed = AfterSpeed + Vector3.up * speedLimit;
            acted = true;
            timeout = interval;
        }
        else if (acted && !movementDisabled)
        {
            // Same band steering as the Pterotron boss but with double the rate: 8 units per
            // second per second, stopping once the speed passes 2.
            switch (modifier)
            {
                case 0:
                    {
                        ypos = transform.position.y;
                        if (ypos < HeightThreshold.x || ypos > HeightThreshold.y)
                        {
                            // Above 2.9, modifier becomes -1 and pushes speed down; below -1 it
                            // becomes 1.
                            modifier = -(int)Mathf.Sign(ypos);
                        }
                        break;
                    }
                default:
                    {
                        speed += 4f * modifier * SpeedGain * speedLimit * Time.deltaTime;
                        if ((modifier < 0 && speed.y < -speedLimit) || (modifier > 0 && speed.y > speedLimit))
                        {
                            modifier = 0;
                        }
                        break;
                    }
            }
            // Every interval, 3 seconds, an object from the first pool under poolAccess is placed
            // at an offset of (-0.5, 0.2) from this unit.
            timeout -= Time.deltaTime;
            if (timeout <= 0f)
            {
                Storage.PoolManager[poolAccess].Pools[0].Spawn().transform.position = transform.position + new Vector3(-0.5f, 0.2f, 0);
                timeout = interval;
            }
        }
    }

    void EndLevel()
    {
        spawner.Interval.Frozen = false;
        // Re-enables the sprite hidden on death, so the pooled unit is visible when spawned again.
        GetComponent<SpriteRenderer>().enabled = true;
        returnToPool();
    }

    public void TakeDamage(int damage)
    {
        // Zero health means the unit is already waiting for EndLevel, so later hits do nothing.
        if (health == 0)
        {
            return;
        }
        anim.Play("react");
        ps.Play();
        ps.Emit(particlesOnDamage);
        ps.Play();
        health -= damage;
        if (health < 0)
        {
            health = 0;
        }
        // On death the sprite is hidden and EndLevel is invoked after one second rather than
        // pooling at once.
        if (health == 0)
        {
            ps.Emit(particlesOnDeath);
            QuestController.EnemyKill("SabreSeagull");
            QuestController.sabreSeagullKilled = true;
            // An extra quest report is made when the kill happens while SwipeHandScript.slowed is
            // set.
            if (SwipeHandScript.slowed)
            {
                QuestController.SabreSeagullEscapeKill();
            }
            GetComponent<SpriteRenderer>().enabled = false;
            Invoke("EndLevel", 1f);
        }
    }
    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.tag == "Weapon" || collider.gameObject.tag == "BonusWeapon")
        {
            if (protector.RegisterEvent(collider.gameObject.tag))
            {
                return;
            }
            TakeDamage(1);
            if (collider.gameObject.tag == "Weapon")
            {
                WeaponScript.Instance.collide(0.50f * (WeaponScript.Instance.transform.position + transform.position));
            }
            else
            {
                SpecialEffects.Instance.createEffect(1, 0.50f * (collider.gameObject.transform.position + transform.position));

            }
        }
        else if (collider.gameObject.tag == "Player")
        {
            MHControlScript.Instance.takeDamage(0.50f * (MHControlScript.Instance.transform.position + transform.position),false);
            // After touching the player, EscapeSpeed replaces its speed and movementDisabled stops
            // both steering and shooting until it crosses the exit bounds.
            speed = EscapeSpeed;
            movementDisabled = true;
        }
    }
}
