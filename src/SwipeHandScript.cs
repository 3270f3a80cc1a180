/*
 * Slow-time bonus. Spawn shows a hand, raises it from y -5 to -1 over movingTime and calls Slow.
 * Slow halves background, enemy and environment speed and lowers the music pitch for a duration
 * based on grade. A Timer restores everything through ResetModifiers when that time is up.
 * GoToPhase2 lowers the hand and hides it. Game over, level reset and level clear stop the timer
 * and restore speeds at once.
 */
using UnityEngine;
using pelrarix;

public class SwipeHandScript : LoadableObject {
    public static SwipeHandScript Instance;
    static bool active;
    public static bool Active {
        get { return active; }
        set {
            Instance.gameObject.SetActive(value);
            active = value;
        }
    }

    public float movingTime;

    /// <summary>
    /// Seconds of slow time, indexed by the grade of BonusInterface element 2; for example, grade 1
    /// gives 6.
    /// </summary>
    public static float[] durations = new float[] { 5, 6, 7, 7 };

    static Vector3 spawnPosition = new Vector3(0,-5,0);
    static Vector3 targetPosition = new Vector3(0,-1,0);

    Animator anim;

    Timer timer;

    /// <summary>
    /// Static flag, true between Slow and ResetModifiers.
    /// </summary>
    public static bool slowed = false;

    float t;
    int phase;

    protected override void Awake() {
        base.Awake();
        Instance = this;
        Active = false;

        anim = GetComponent<Animator>();
    }

    public static void Spawn() {
        Active = true;
        Instance.transform.position = spawnPosition;
        Instance.phase = 1;

        Instance.Slow();
    }

    void Reset() {
        Active = false;

        // Destroying the timer keeps a pending ResetModifiers from firing after the reset.
        if (timer != null)
            timer.Destroy();

        phase = 0;
        t = 0;
    }

    public void ResetModifiers() {
        ProgressiveSpeedScript.Instance.SetModifier(ProgressiveSpeedScript.UnitGroup.Background, 1);
        ProgressiveSpeedScript.Instance.SetModifier(ProgressiveSpeedScript.UnitGroup.Enemy, 1);
        ProgressiveSpeedScript.Instance.SetModifier(ProgressiveSpeedScript.UnitGroup.Environment, 1);
        MusicScript.Instance.SetPitch(1);
        slowed = false;
    }

    public void Slow() {
        if(LoadableObjectManager.loadedLevel == (int)LoadableObjectManager.SceneType.Game)
            QuestController.BonusUsage("SlowTime");

        ProgressiveSpeedScript.Instance.SetModifier(ProgressiveSpeedScript.UnitGroup.Background, .5f);
        ProgressiveSpeedScript.Instance.SetModifier(ProgressiveSpeedScript.UnitGroup.Enemy, .5f);
        ProgressiveSpeedScript.Instance.SetModifier(ProgressiveSpeedScript.UnitGroup.Environment, .5f);
        slowed = true;
        MusicScript.Instance.SetPitch(.7f);

        // Shows on bonus cooldown slot 1 the same duration that the timer uses.
        BonusTimers.SetCd(1, durations[BonusInterface.Instance.elements[2].Grade]);

        timer = new Timer(
            durations[BonusInterface.Instance.elements[2].Grade],
            false, ResetModifiers);
    }

    public void GoToPhase2() {
        phase = 2;
        t = 0;
    }

    public override void OnGameOver() {
        Reset();
        ResetModifiers();
    }

    public override void OnLevelReset() {
        Reset();
        ResetModifiers();
    }

    public override void OnLevelCleared() {
        Reset();
        ResetModifiers();
    }

    void Update() {
        switch (phase) {
            case 1:
                transform.position = Vector3.Lerp(spawnPosition, targetPosition, t);
                t += Time.deltaTime / movingTime;

                if (t >= 1) {
                    // Phase 0 holds the hand at the target once the swipe animation starts.
                    phase = 0;

                    anim.Play("swipe");
                }
                break;
            case 2:
                transform.position = Vector3.Lerp(targetPosition, spawnPosition, t);
                t += Time.deltaTime / movingTime;

                if (t >= 1) {
                    active = false;
                    t = 0;
                    
                    phase = 0;

                    Active = false;
                }
                break;
        }
    }
}
