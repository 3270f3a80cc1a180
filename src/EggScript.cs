/*
 * Drives a single egg projectile that is launched on a random arc, spins while falling, and turns
 * back when struck. Spawn is ignored while an egg is already active. Update integrates speed and
 * gravity, at half tempo while slowed, and hides the egg past the left edge or below the drown
 * line. React reverses the velocity once. After that, collisions and triggers with Dipe, Bird or
 * Seagull targets send them messages and report to QuestController. The game-over, level-reset and
 * level-cleared callbacks all call Reset.
 */
using UnityEngine;

public class EggScript : LoadableObject
{
    public static EggScript Instance;

    private Animator anim;
    private Collider2D col;
    private bool active;
    private Vector3 speed;
    private static Vector3 InitSpeedA = new Vector3(-6, 5, 0);
    private static Vector3 InitSpeedB = new Vector3(-5, 7, 0);
    private static Vector3 Gravity = new Vector3(0, -3.8f, 0);
    private static Vector3 offset = new Vector3(1, 0, 0);
    private SpriteRenderer rend;
    private bool reacted;
    private float rotation;
    private static float RotationTempo = 360;
    private static float InitRotation = 55;
    private string objTag;

    public void Spawn(Vector3 position)
    {
        if (!active)
        {
            active = true;
            transform.position = position;
            // Random launch velocity between the two presets, e.g. t = 0.5 gives (-5.5, 6, 0).
            speed = Vector3.Lerp(InitSpeedA, InitSpeedB, Random.Range(0.0f, 1.0f));
            gameObject.SetActive(true);
            gameObject.tag = "Cata";
            anim.Play("eggstatic");
            reacted = false;
            rotation = InitRotation;
            transform.rotation = Quaternion.identity;
        }
    }

    /// <summary>
    /// Clearing active is what lets the next Spawn call through.
    /// </summary>
    public void Reset()
    {
        gameObject.SetActive(false);
        active = false;
    }

    protected override void Awake()
    {
        LoadableObjectManager.Add(this);
        Instance = this;
        anim = GetComponent<Animator>();
        col = GetComponent<Collider2D>();
        rend = GetComponent<SpriteRenderer>();
        // The egg stays hidden until Spawn activates it.
        gameObject.SetActive(false);
    }

    private void React()
    {
        // Makes React one-shot; later hits take the reacted branch in OnCollisionEnter2D.
        if (reacted)
            return;
        anim.Play("egg");
        // Velocity is mirrored then nudged, e.g. (-5, 3) becomes (5, -3) and then (4, -2.3).
        speed = -speed;
        speed += new Vector3(-1, 0.7f, 0);
        reacted = true;
        // Update stops spinning a reacted egg, so it is left upright.
        transform.rotation = Quaternion.identity;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        objTag = collision.gameObject.tag;
        if (reacted)
        {
            // A reflected egg reports every object it hits to QuestController except one tagged
            // "Reacted"; hitting anything other than a Dipe just adds downward speed.
            if (objTag != "Reacted")
                QuestController.EggReflect(collision.gameObject.tag);
            if (objTag == "Dipe")
            {
                // The egg is hidden before the message is sent; the message name depends on the
                // egg's own tag.
                Reset();
                collision.gameObject.SendMessage((gameObject.tag == "PlayerReacted") ? "reactCombo" : "react");
            }
            else
                speed -= new Vector3(0, 0.75f, 0);
        }
        else if (objTag == "Player")
        {
            React();
            MHControlScript.Instance.takeDamage(collision.contacts[0].point, false);
        }
        else if (collision.gameObject.tag == "Weapon")
        {
            // After this hit React sets reacted, so the kill is counted at most once per launch.
            QuestController.EnemyKill("Egg");
            React();
            WeaponScript.Instance.collide(collision.contacts[0].point);
        }
        else if (objTag == "BonusWeapon" || objTag == "Dipe")
        {
            // An unreflected egg touched by a bonus weapon or a Dipe bursts; any other unreflected
            // contact pushes it by (0.8, 0.6).
            Reset();
            SpecialEffects.Instance.createEffect(1, transform.position);
        }
        else
            speed += new Vector3(0.8f, 0.6f, 0);
    }

    public override void OnGameOver()
    {
        Reset();
    }

    public override void OnLevelReset()
    {
        Reset();
    }

    public override void OnLevelCleared()
    {
        Reset();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Triggers only matter once the egg has been reflected.
        if (!reacted)
            return;
        if (other.gameObject.tag == "Bird" || other.gameObject.tag == "Seagull")
        {
            if (other.gameObject.tag == "Bird")
                other.SendMessage((gameObject.tag == "PlayerReacted") ? "DownCombo" : "Down");
            else
                other.SendMessage("Down");
            QuestController.EggReflect(other.gameObject.tag);
        }
    }

    private void Update()
    {
        if (!PauseScript.paused && active)
        {
            // Halves both movement and gravity while the swipe slow-down is on.
            float tempo = (SwipeHandScript.slowed) ? 0.5f : 1;
            // Position is advanced with the old speed before gravity is added.
            transform.position += speed * Time.deltaTime * tempo;
            speed += Gravity * Time.deltaTime * tempo;
            if (!reacted)
            {
                transform.rotation = Quaternion.Euler(0, 0, rotation);
                rotation += Time.deltaTime * RotationTempo * tempo;
                // Keeps the spin angle within 0 to 360.
                if (rotation > 360)
                    rotation -= 360;
            }
            if (transform.position.x < -11)
                Reset();
            else if (transform.position.y < GameValues.DrownPosition)
            {
                // A drowning egg leaves a splash effect drifting left before it is hidden.
                SpecialEffects.Instance.createEffect(5, transform.position, Vector3.left * 2.5f, 2);
                Reset();
            }
        }
    }
}
