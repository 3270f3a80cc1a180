/*
 * Singleton shield hand. Spawn shows it below-left of the player and makes the player invincible
 * for a time set by element 3's grade. Phase 1 moves it onto the player, switching to the front
 * sorting layer at 70% of the move, then plays the touch animation. GoToPhase2 records the current
 * position and phase 2 moves the hand back to the spawn point, returning to the back layer at 30%,
 * then hides it. Game over, level reset and level cleared hide it at once.
 */
using UnityEngine;

public class ShieldHandScript : LoadableObject
{
    public static ShieldHandScript Instance;

    /// <summary>
    /// Invincibility seconds, indexed by element 3's Grade (0–3).
    /// </summary>
    public static float[] durations = new float[] {5, 6, 7, 7};

    private static Vector3 offset = new Vector3(0, 2f, 0);
    private static Vector3 diff = new Vector3(-2f, 0, 0);
    private static Vector3 spawnPosition;
    private static Vector3 targetPosition;

    public float movingTime;

    private Animator anim;

    private SpriteRenderer rend;

    private float t;
    private int phase;
    private bool front;

    private static bool active = false;

    /// <summary>
    /// The setter also toggles the GameObject, so it needs Instance.
    /// </summary>
    public static bool Active
    {
        get { return active; }
        set
        {
            Instance.gameObject.SetActive(value);
            active = value;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
        Active = false;
        anim = GetComponent<Animator>();
        rend = GetComponent<SpriteRenderer>();
    }

    public static void Spawn()
    {
        Active = true;
        // The player position plus (-2,0,0) minus (0,2,0) gives a spawn point 2 units left of and
        // 2 below the player, with z set to 0.
        spawnPosition = MHControlScript.Instance.transform.position + diff - offset;
        spawnPosition.z = 0;
        Instance.transform.position = spawnPosition;
        Instance.phase = 1;
        Instance.Shield();
    }

    public void GoToPhase2()
    {
        phase = 2;
        t = 0;
        targetPosition = transform.position;
        targetPosition.z = 0;
    }

    public void Shield()
    {
        MHControlScript.Instance.SetInvincible(durations[BonusInterface.Instance.elements[3].Grade]);
    }

    private void ToFront()
    {
        rend.sortingLayerName = "Player";
        rend.sortingOrder = 110;
    }

    private void ToBack()
    {
        rend.sortingLayerName = "Default";
        rend.sortingOrder = 0;
    }

    private void Reset()
    {
        Active = false;
        phase = 0;
        t = 0;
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


    // Update is called once per frame
    private void Update()
    {
        switch (phase)
        {
            case 1:
                // The end point is the player's current position, so the hand follows a moving
                // player.
                transform.position = Vector3.Lerp(spawnPosition, MHControlScript.Instance.transform.position, t);
                t += Time.deltaTime / movingTime;
                if (t >= 0.7f && !front)
                {
                    ToFront();
                    front = true;
                }
                if (t >= 1)
                {
                    // Phase 0 stops the movement while the animation plays.
                    phase = 0;
                    anim.Play("touch");
                }
                break;
            case 2:
                transform.position = Vector3.Lerp(targetPosition, spawnPosition, t);
                t += Time.deltaTime / movingTime;
                if (t >= 0.3f && front)
                {
                    ToBack();
                    front = false;
                }
                if (t >= 1)
                {
                    // Clears the flag, then the Active setter also hides the object.
                    active = false;
                    t = 0;
                    phase = 0;
                    Active = false;
                }
                break;
        }
    }
}
