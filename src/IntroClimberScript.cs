/*
 * Tutorial obstacle that cycles through four spawn patterns and turns how the player gets past it
 * into movement-tutorial progress. A static counter picks the pattern on each spawn. Patterns 0
 * and 1 grant progress when they scroll off unhit, while patterns 2 and 3 come as a pair and grant
 * progress only through the modifier countdown. A collision with the player picks a hit animation
 * once and, if damage was armed at spawn, hurts the player. The first climber also shows a warning
 * text that appears only once.
 */
using UnityEngine;
using pelrarix;


public class IntroClimberScript : PatternUnitScript {

    public static int count = 0;
    public static bool damagePlayer = false;
    public Collider2D top, bot, up;
    bool reacted = false;
    bool upsideDown = false;
    private static PatternSpawner source;
    public static Vector3 SpawnPosition = new Vector3(11,-1.6f,0);
    /// <summary>
    /// Copied from damagePlayer at spawn, so arming damage affects only climbers spawned
    /// afterwards.
    /// </summary>
    private bool makeDamage = false;
    private bool showWarning = false;
    public static bool WarningShown = false;

    private bool giveProgress = false;
    /// <summary>
    /// Shared by all climbers. It is set to 1 after a harmless hit on a non-progress climber,
    /// counted down as such climbers pass unhit, and reset to 0 by progress climbers.
    /// </summary>
    public static int modifier = 0;

    public override void OnCreate()
    {
        base.OnCreate();
        source = spawner;
        count = 0;
    }

    public static void Spawn()
    {
        source.Pool.Spawn();
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            Vector3 hitPoint = collision.contacts[0].point;
            if (!reacted)
            {
                if (upsideDown == true)
                {
                    transform.rotation = Quaternion.identity;
                    anim.Play("hitUpsideDown");
                    FallingRock.SpawnRock(transform.position);

                }
                else
                {
                    // For an upright climber, the hit animation depends on whether the contact is
                    // below or above the spawner's reference height.
                    if (hitPoint.y < spawner.Position.get().y)
                    {
                        anim.Play("hitBottom");
                    }
                    else
                    {
                        anim.Play("hitTop");
                    }
                }
                reacted = true;
            }

            if (makeDamage == true && damagePlayer)
            {
                MHControlScript.Instance.takeDamage(hitPoint, false);
                // Clearing the static flag means an armed climber damages the player only once,
                // until damagePlayer is set again.
                damagePlayer = false;
            } else {
                if (!giveProgress)
                    modifier = 1;
                SpecialEffects.Instance.createEffect(1, hitPoint);
            }
        }
    }

    public void HitTop()
    {
        top.enabled = false;
    }

    /// <summary>
    /// Each hit state changes which collider is live: here the main and top colliders go off and
    /// bot takes over.
    /// </summary>
    public void HitBottom()
    {
        top.enabled = false;
        col.enabled = false;
        bot.enabled = true;
    }

    public void HitUp()
    {
        top.enabled = false;
        col.enabled = false;
        bot.enabled = false;
        up.enabled = true;
    }

    public override void OnSpawn()
    {
        base.OnSpawn();
        // The pattern comes from count before it is incremented: 0 is upright, 1 is upside-down
        // half a unit further left, 2 is upright 0.75 lower, and 3 is upside-down 0.75 lower.
        switch (count % 4)
        {
            case 0:
                upsideDown = false;
                transform.position = SpawnPosition;
                giveProgress = true;
                break;
            case 1:
                upsideDown = true;
                transform.position = SpawnPosition - (Vector3.right) * 0.5f;
                giveProgress = true;
                break;
            case 2:
                upsideDown = false;
                transform.position = SpawnPosition - (Vector3.up) * 0.75f;
                giveProgress = false;
                break;
            case 3:
                upsideDown = true;
                transform.position = SpawnPosition - (Vector3.up) * 0.75f;
                giveProgress = false;
                break;
        }
        if (upsideDown == true)
        {
            // Mirrors the height around 0.6 and turns the sprite over; pattern 1 at y -1.6 ends at
            // y 2.8.
            transform.position = new Vector3(transform.position.x, -transform.position.y + 1.2f, transform.position.z);
            transform.rotation = Quaternion.Euler(0, 0, 180);
        }
        bot.enabled = false;
        top.enabled = true;
        up.enabled = false;
        reacted = false;
        gameObject.tag = "Climber";
        count++;
        makeDamage = false;
        if (damagePlayer == true)
        {
            makeDamage = true;
        }
        showWarning = (count == 1 && !WarningShown);
        // Right after a pattern-2 climber, count is 3. Another climber is requested at once and
        // takes pattern 3, making the pair.
        if (count % 4 == 3)
            Spawn();
    }


    void Resume() {
        TutorialText.Instance.Hide();
    }

    public override void OnSpawnerUpdate()
    {
        base.OnSpawnerUpdate();
        if (transform.position.x < -11)
        {
            if (!reacted)
            {
                // Progress stops counting once MovingTutotialState reaches 5.
                if(Tutorial.MovingTutotialState < 5 && giveProgress) {
                    modifier = 0;
                    InfoPanel.AddProgressValue(1);
                    Tutorial.MovingTutotialState++;
                } else if (Tutorial.MovingTutotialState < 5 && !giveProgress) {
                    // Non-progress climbers: from 0, the first unhit one moves modifier to -1 and
                    // the second grants progress. After a harmless hit sets it to 1, neither
                    // climber grants progress.
                    switch (modifier) {
                        case 1: modifier--; break;
                        case 0: modifier--; break;
                        case -1: InfoPanel.AddProgressValue(1);
                                 Tutorial.MovingTutotialState++;
                                 break;

                    }
                }
            }
            else if (giveProgress)
                modifier = 0;
            
            anim.Play("idle");
            returnToPool();
        }
        else if (transform.position.x < GameValues.xBorders.y * 0.45f && showWarning == true)
        {
            // The warning appears once, for the first climber, when it passes 45% of the right
            // border; Resume hides it two seconds later.
            TutorialText.Instance.Set(1, transform.position + Vector3.right * 2.5f, -2.5f);
            showWarning = false;
            WarningShown = true;
            Invoke("Resume", 2f);


        }
    }
}
