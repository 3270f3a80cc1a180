/*
 * Pooled parachutist that heals the player on contact and counts as missed if it falls below y -5;
 * in the game scene both outcomes are reported to quests. Static tables indexed by Grade set its
 * spawn interval and drop count, and stopGen and startGen freeze and resume the spawner.
 */
using UnityEngine;
using pelrarix;

public class ParachuteManScript : UnitBaseScript {
    public static ParachuteManScript Instance;

    public static float[] SpawnTimers = new float[] {15, 13, 11, 10};
    public static int[] CountLimits = new int[] {5, 6, 7, 10};
    public static int Grade = 0;
    public static int DropsLeft = 0;

    public static void SetDrops() {
        // For example, Grade 2 gives 7 drops.
        DropsLeft = CountLimits[Grade];
    }

    AudioSource source;

    void OnTriggerEnter2D(Collider2D collider) {
        if (collider.gameObject.tag == "Player") {
            MHControlScript.Instance.heal();
            if(LoadableObjectManager.loadedLevel == (int)LoadableObjectManager.SceneType.Game) {
                QuestController.ParachuteCollect();
            }
            returnToPool();
        }
    }

    public override void OnSpawn() {
        base.OnSpawn();

        string clip = "Fall";
        // World 1 plays the "Fall2" clip instead of "Fall".
        if (CustomLoadingManager.world == 1)
            clip += "2";

        anim.Play(clip);

        if(LoadableObjectManager.loadedLevel == (int)LoadableObjectManager.SceneType.Tutorial &&
            Tutorial.state == Tutorial.TutorialState.Parachute) {
            new Timer(1.4f, false,
                new Timer.ActivationDelegate(Tutorial.Instance.ParachuteHint));
        }

        source.Play();
    }

    void Awake() {
        Instance = this;
    }

    public override void OnCreate() {
        base.OnCreate();
        // This check runs before source is assigned on the next line, so the spawner is frozen on
        // create and needs startGen before it runs.
        if (source == null) { stopGen(); }
        source = GetComponent<AudioSource>();
        // Minimum interval from the grade; for example, Grade 2 gives 11.
        spawner.Interval.min = SpawnTimers[Grade];
    }

    void Update() {
        if (transform.position.y < -5f) {
            if(LoadableObjectManager.loadedLevel == (int)LoadableObjectManager.SceneType.Game) {
                QuestController.ParachuteMissed();
            }
            returnToPool();
        }
    }

    public void stopGen() {
        spawner.Interval.Frozen = true;
    }

    public void startGen() {
        spawner.Interval.Frozen = false;
    }
}
