/*
 * Boss unit with a health bar that flies in from the right, bobs vertically, grabs enemies it
 * touches and throws them at the player. OnSpawnerUpdate steps through an intro move to 75% of
 * screen width, then a vertical oscillation, then after death a drift left until x <= -10, where
 * it returns to the pool and shows the level-cleared screen. A grabbed PatternUnitScript or
 * UnitBaseScript is frozen and carried, and a Timer built with holdTimeout and PreThrow plays the
 * attack. Throw launches the held unit toward the player. Weapons, rocks and its own returning
 * throw lower health, and at zero Death runs.
 */
using UnityEngine;
using pelrarix;

public class FlashGordonScript : PatternUnitScript {
    public static FlashGordonScript Instance;
    public float holdTimeout;
    public PoolableObject Attached => attached;
    private static float viewportPos;
    private static float speedLimit = 2.2f;
    private static Vector2 HeightThreshold = new Vector2(-1.3f, 2.9f);
    private static Vector3 SpeedGain = new Vector3(0, 1, 0);
    private Timer timeout;
    private int modifier;
    private PoolableObject attached;
    private bool holding;
    private bool introMoveEnded;
    private bool dead;
    private Timer timer;
    /// <summary>
    /// At 2 per weapon hit, 15 health takes eight hits: 13, 11, 9, 7, 5, 3, 1, then -1 clamped to
    /// 0.
    /// </summary>
    private int maxHealth = 15;
    private int health = 15;

    public override void OnCreate()
    {
        base.OnCreate();
        anim = GetComponent<Animator>();
        Instance = this;
        // World x at 75% of the viewport width; the intro move ends there.
        viewportPos = Camera.main.ViewportToWorldPoint(new Vector3(0.75f, 0, 0)).x;
    }

    public void setHealth()
    {
        BossHealthBar.Instance.SetBossHealth(health, maxHealth, false);
    }

    public override void OnSpawn() {
        health = maxHealth;
        BossHealthBar.Instance.SetBossHealth(health, maxHealth, false);
        // The boss cannot be hit during the intro until it reaches viewportPos.
        col.enabled = false;
        introMoveEnded = false;
        holding = false;
        modifier = 0;
    }

    public void TakeDamage(int damage) {
        anim.Play("Crash");
        health -= damage;
        // Clamping keeps the bar from getting a negative value and lets the exact zero check below
        // fire.
        if (health < 0) {
            health = 0;
        }
        setHealth();
        if (health == 0) {
            col.enabled = false;
            // Hides the health bar one second after the killing hit.
            Invoke(nameof(DisableHelathBar), 1);
            QuestController.BossFinish("Gordon");
            Death();
        }
    }

    public void DisableHelathBar()
    {
        BossHealthBar.Instance.Active = false;
    }

    public void Death() {
        // A held unit is thrown off first so it is not left attached to the dying boss.
        if (holding)
            Throw();
        anim.Play("Death");
        dead = true;
        // Drifts left and up until x <= -10, where OnSpawnerUpdate finishes the level.
        speed = new Vector3(-4, 2, 0);
    }

    public Vector3 throwSpeed()
    {
        Vector3 dif = transform.position;
        Vector3 target = MHControlScript.Instance.transform.position;
        dif = target - dif;
        // The throw velocity always has magnitude 5 toward the player, e.g. a difference of (-3,
        // 4) stays (-3, 4).
        return dif.normalized * 5;
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        // Any trigger entry replays the attack animation if attached is still set, the hold time
        // has passed, and attached is within 0.5 horizontally.
        if (attached != null && timeout.TimePassed >= holdTimeout)
        {
            if (Mathf.Abs(attached.transform.position.x - transform.position.x) < 0.5f)
                PreThrow();
        }
        if (collider.gameObject.tag == "Weapon")
        {
            WeaponScript.Instance.collide(transform.position);
            TakeDamage(2);
        }
        else if (collider.gameObject.tag == "BonusWeapon")
        {
            SpecialEffects.Instance.createEffect(1, transform.position);
            TakeDamage(1);
        }
        else if (collider.gameObject.tag == "Rock" || collider.gameObject.tag == "Delta")
        {
            SpecialEffects.Instance.createEffect(1, transform.position);
            TakeDamage(1);
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        PoolableObject po = collision.gameObject.GetComponent<PoolableObject>();
        // The boss's own thrown unit coming back costs it 1 health and releases the reference.
        if (po != null && attached != null && po == attached)
        {
            SpecialEffects.Instance.createEffect(1, transform.position);
            TakeDamage(1);
            attached = null;
            return;
        }
        switch (collision.gameObject.tag)
        {
            case "Weapon":
                WeaponScript.Instance.collide(transform.position);
                TakeDamage(2);
                break;
            case "BonusWeapon":
                TakeDamage(1);
                break;
            // Rockets and DeltaStatic objects neither damage nor get grabbed.
            case "Rocket":
                break;
            case "DeltaStatic":
                break;
            case "Rock":
                SpecialEffects.Instance.createEffect(1, transform.position);
                TakeDamage(1);
                break;
            default:
                // Only one unit is held at a time; contacts while holding are ignored here.
                if (holding)
                    return;
                attached = collision.gameObject.GetComponent<PoolableObject>();
                if (attached == null)
                    return;
                // A grabbed unit is stopped and loses its collider, so it cannot collide while
                // carried.
                if (attached as PatternUnitScript != null)
                {
                    (attached as PatternUnitScript).SetSpeed(Vector3.zero);
                    attached.GetComponent<Collider2D>().enabled = false;
                    if (attached as IntroBaronScript != null)
                        (attached as IntroBaronScript).GordonGrab();
                }
                else if (attached as UnitBaseScript != null)
                {
                    (attached as UnitBaseScript).SetSpeed(Vector3.zero);
                    attached.GetComponent<Collider2D>().enabled = false;
                    if (attached as BaronScript != null)
                        (attached as BaronScript).GordonGrab();
                    else if (attached as DeltaScript != null && (attached as DeltaScript).Kill(collision.contacts[0].point))
                    {
                        TakeDamage(1);
                        attached = null;
                        return;
                    }
                }
                else
                {
                    // Poolable objects of other kinds are not grabbed.
                    attached = null;
                    return;
                }
                holding = true;
                // The boss's collider acts as a trigger while holding, so hits arrive through
                // OnTriggerEnter2D until 0.4 s after Throw.
                col.isTrigger = true;
                timeout = new Timer(holdTimeout, false, new Timer.ActivationDelegate(PreThrow));
                // The tag is "Gordon" while holding and goes back to "Untagged" after the throw.
                gameObject.tag = "Gordon";
                break;
        }
    }



    public void PreThrow()
    {
        anim.Play("Attack");
    }

    public void Throw()
    {
        holding = false;
        if (attached as PatternUnitScript != null)
        {
            (attached as PatternUnitScript).SetSpeed(throwSpeed());
            // Undoes the -0.1 z offset used while carrying, putting the unit back at the boss's
            // depth.
            attached.transform.position += new Vector3(0, 0, 0.1f);
            // After 0.4 s this re-enables the thrown unit's collider and makes the boss solid
            // again; the closure reads attached when it runs, not when it was created.
            timer = new Timer(0.4f, false, delegate {
                attached.GetComponent<Collider2D>().enabled = true;
                col.isTrigger = false;
            });
        }
        else if (attached as UnitBaseScript != null)
        {
            (attached as UnitBaseScript).SetSpeed(throwSpeed());
            attached.transform.position += new Vector3(0, 0, 0.1f);
            timer = new Timer(0.4f, false, delegate {
                attached.GetComponent<Collider2D>().enabled = true;
                col.isTrigger = false;
            });
        }
        gameObject.tag = "Untagged";
    }

    public override void OnDespawn() {
        base.OnDespawn();
        dead = false;
        introMoveEnded = false;
        holding = false;
        // Pending hold and throw timers are destroyed so their callbacks do not run on a pooled
        // boss.
        if (timer != null) timer.Destroy();
        if (timeout != null) timeout.Destroy();
    }

    public override void OnSpawnerUpdate() {
        base.OnSpawnerUpdate();
        if (!introMoveEnded)
        {
            // When the boss reaches viewportPos it starts sinking at 1 per second and becomes
            // hittable.
            if (transform.position.x <= viewportPos)
            {
                speed = new Vector3(0, -1, 0);
                col.enabled = true;
                introMoveEnded = true;
            }
        }
        else if (!dead)
        {
            switch (modifier)
            {
                case 0:
                    float yPos = transform.position.y;
                    if (yPos < HeightThreshold.x || yPos > HeightThreshold.y)
                        modifier = -(int)Mathf.Sign(yPos);
                    break;
                default:
                    // Accelerates toward the band at 3.5 * 2.2 = 7.7 per second squared until
                    // |speed.y| passes 2.2, then modifier 0 lets it coast to the opposite edge;
                    // going from -1 to +2.2 takes about 0.42 s.
                    speed += 3.5f * modifier * SpeedGain * speedLimit * Time.deltaTime;
                    if ((modifier < 0 && speed.y < -speedLimit) || (modifier > 0 && speed.y > speedLimit))
                        modifier = 0;
                    break;
            }
        }
        if (holding)
            attached.transform.position = transform.position - new Vector3(0, 0, 0.1f);
        // Only a dead boss that has drifted off the left side ends the level.
        if (transform.position.x <= -10 && dead)
        {
            dead = false;
            returnToPool();
            LevelClearedScript.Instance.gameObject.SetActive(true);
            LevelClearedScript.Instance.call();
        }
    }
}
