/*
 * Single hand-strike bonus. Spawn places the hand below and to the left of a clamped target, and
 * Active shows it while Activate resets it. Update then moves the hand to the target over
 * movingTime, plays the strike with its collider on for windupTime, and fades it out before hiding
 * it. Seagulls it hits are knocked down, and any collision is reported to quests. Pausing stops
 * the sequence through Working.
 */
using UnityEngine;
using DG.Tweening;

public class StrikeHandScript : LoadableObject {
    public static StrikeHandScript Instance;

    public GameObject effect;
    static bool active;
    /// <summary>
    /// Setting this to true shows the object and restarts the strike; setting it to false only
    /// hides it.
    /// </summary>
    public static bool Active {
        get { return active; }
        set {
            Instance.gameObject.SetActive(value);
            active = value;

            if (value)
                Instance.Activate();
        }
    }

    public Vector2 radiusDiff;
    public float windupTime, movingTime, yDiff;
    public int particleCount;
    CircleCollider2D col;

    public bool Working { get; set; }

    float t;
    int phase;

    protected override void Awake() {
        base.Awake();
        // Instance must be set before Active, because the Active setter goes through Instance.
        Instance = this;
        Active = false;

        anim = GetComponent<Animator>();
        rend = GetComponent<SpriteRenderer>();

        Working = true;
    }

    public void Activate() {
        col = GetComponent<CircleCollider2D>();
        col.radius = radiusDiff.x;
        // The collider stays off while the hand moves in and is enabled only for phase 2.
        col.enabled = false;
        t = 0;
        phase = 1;
        // A fade-out still running from the last strike is dropped, so it cannot end this one.
        fadeOut.Kill();
        rend.DOFade(1, 1);
        effect.transform.localScale = Vector3.zero;
    }

    static Vector3 spawnPosition, targetPosition;
    static Vector3 offset = new Vector3(1, 2, 0);
    Animator anim;
    SpriteRenderer rend;
    Tween fadeOut;

    public static void Spawn(Vector3 targetPosition) {
        Vector3 clampedTarget;

        // Clamps y to the range -3 to 3; for example, a target of (4, 5, 2) becomes (4, 3, 2).
        if (targetPosition.y > 3)
            clampedTarget = new Vector3(targetPosition.x, 3, targetPosition.z);
        else
            if (targetPosition.y < -3)
            clampedTarget = new Vector3(targetPosition.x, -3, targetPosition.z);
        else
            clampedTarget = targetPosition;

        // With offset (1,2,0), that target ends at (3, 1, 0), and the hand starts yDiff below it.
        spawnPosition = clampedTarget - offset - new Vector3(0, Instance.yDiff, 0);
        spawnPosition.z = 0;
        Instance.transform.position = spawnPosition;
        StrikeHandScript.targetPosition = clampedTarget - offset;
        StrikeHandScript.targetPosition.z = 0;

        Active = true;
        
    }

    public override void OnGamePaused(bool paused) {
        Working = !paused;
    }


    public void Emit() {
    }

    void OnTriggerEnter2D(Collider2D other) {
        if(other.gameObject.tag == "Seagull") {
            QuestController.BonusWeaponHit("Seagull", true);
            other.SendMessage("Down");
        }
    }

    void OnCollisionEnter2D(Collision2D collision) {
        QuestController.BonusWeaponHit(collision.gameObject.tag, true);
        if (collision.gameObject.tag == "Boat") {
            collision.gameObject.SendMessage("BonusWeaponConnect");
        }
    }

    void Update() {
        if (Working) {
            switch (phase) {
                case 1:
                    transform.position = Vector3.Lerp(spawnPosition, targetPosition, t);
                    t += Time.deltaTime / movingTime;

                    if (t >= 1) {
                        t = 0;
                        phase = 2;
                        anim.Play("HandStrike");
                        col.enabled = true;
                    }
                    break;
                case 2:
                    t += Time.deltaTime / windupTime;
                    if (t >= 1) {
                        // Phase 0 leaves Update idle until the next Activate.
                        phase = 0;
                        col.enabled = false;

                        t = 0;

                        effect.transform.localScale = Vector3.zero;

                        // When the fade completes, setting Active to false hides the object.
                        fadeOut = rend.DOFade(0, 1).OnComplete(() => Active = false);
                    }
                    break;
            }
        }
    }
}
