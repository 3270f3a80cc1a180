/*
 * Controls enemy spawning for each game session by turning on the poolers of the current world and
 * level (or the challenge or secret-level pooler) together with the shared RegularPooler, and
 * tears them down again. LoadableObjectManager events drive it: OnGameStart resets gameplay
 * systems and starts the pools, pause toggles Active, and level cleared, reset and game over stop
 * or destroy them. Awake must run first, because it builds the [world][level] pooler table that
 * Active and the other methods index. It also takes screenshots and calls a callback after a fixed
 * delay.
 */
using System.Collections;
using System.Collections.Generic;
using pelrarix;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class SpawnerScript : LoadableObject
{
    public static SpawnerScript Instance;
    public delegate void ScreenShotCallback();
    private static ScreenShotCallback response;

    public GameObject feathers;

    public VisualPooler[] World1;
    public VisualPooler[] World2;
    public VisualPooler[] World3;
    public VisualPooler ChallengeMode;

    public VisualPooler SecretLevel;
    public VisualPooler RegularPooler;

    /// <summary>
    /// World 2 reports only SecretLevel; other worlds need both the level or challenge pooler
    /// (chosen by GameState.challenge) and RegularPooler to be active.
    /// </summary>
    public  bool Active
    {
        get
        {
            if (CustomLoadingManager.world == 2)
            {
                return SecretLevel.Active;
            }

            return (EnemyPoolers[CustomLoadingManager.world][CustomLoadingManager.level].Active && !GameState.challenge || ChallengeMode.Active && GameState.challenge) && RegularPooler.Active;
        }
        set
        {
            if (CustomLoadingManager.world == 2)
            {
                SecretLevel.Active = value;
                // In world 2 the regular pooler is always switched off, whatever value is set.
                RegularPooler.Active = false;
            }
            else if (!GameState.challenge)
            {
                EnemyPoolers[CustomLoadingManager.world][CustomLoadingManager.level].Active = value;
                RegularPooler.Active = value;
                
            }
            else
            {
                ChallengeMode.Active = value;
                RegularPooler.Active = value;
            }
        }
    }

    private int[] unitsInGame;
    public static List<string> reactAll = new List<string> { "Player", "PlayerReacted", "Weapon", "Boat", "Delta", "Climber", "Baron", "Heli", "Unfortunate1", "Rocket", "BigSeagull", "BonusWeapon", "Rock", "DeltaStatic", "Meteor", "Laser", "Reacted", "Dipe", "Pterix", "Trex", "Cata", "Croco", "Stone", "SoloPterix", "Frog", "DipeTail" };
    public static List<string> transformable = new List<string> { "Boat", "Delta", "Climber", "Baron", "Heli", "Unfortunate1", "Rocket", "Rock", "Dipe", "Pterix", "Trex", "Cata", "Croco", "Stone", "SoloPterix" }; 
    public static List<string> bosses = new List<string> { "BigSeagull", "Gordon", "Boss1", "Pterotron", "DipeBoss", "BigBoss" };

    public static bool paused = false;
    private static float timeout = 1.5f;

    public static string Screenshot = "Screenshot.png";

    /// <summary>
    /// Requests the capture and then waits timeout seconds of summed frame time before calling
    /// back, which gives the image file time to be written.
    /// </summary>
    public IEnumerator MakeScreenshot()
    {
        Application.CaptureScreenshot(Screenshot);
        float t = timeout;
        while (t > 0)
        {
            t -= Time.deltaTime;
            yield return null;
        }
        response();
        yield return null;
    }

    public void CaptureScreen(ScreenShotCallback callback)
    {
        // The callback is held in a static field, so a second request made before the first
        // finishes replaces it, and both coroutines call the newer one.
        response = callback;
        StartCoroutine("MakeScreenshot");
    }

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
        // Builds the jagged table indexed [world][level] from the three inspector arrays, and a
        // parallel table of each pooler's EventInfo.
        EnemyPoolers = new VisualPooler[3][];
        EnemyPoolers[0] = World1;
        EnemyPoolers[1] = World2;
        EnemyPoolers[2] = World3;
        EventInfos = new EventInfo[3][];
        for (int i = 0; i < 3; i++)
        {
            EventInfos[i] = new EventInfo[EnemyPoolers[i].Length];
            for (int j = 0; j < EventInfos[i].Length; j++)
            {
                EventInfos[i][j] = EnemyPoolers[i][j].GetComponent<EventInfo>();
            }
        }
    }

    public static EventInfo[][] EventInfos;
    EventInfo info;

    public override void OnGamePaused(bool paused)
    {
        SpawnerScript.paused = paused;
        if (LoadableObjectManager.loadedLevel == (int)LoadableObjectManager.SceneType.Game)
        {
            // Only Game and Tutorial scenes have poolers to toggle; other scenes only record the
            // paused flag.
            Active = !paused;
        }
        else if (LoadableObjectManager.loadedLevel == (int)LoadableObjectManager.SceneType.Tutorial)
        {
            IntroLevel.Instance.tutorialPooler.Active = !paused;
        }
    }

    Timer levelTimer;

    public void EndLevel()
    {
        LevelClearedScript.Instance.gameObject.SetActive(true);
        LevelClearedScript.Instance.call();
    }

    private void QuestInit()
    {
        info.ShowQuestInfo();
    }

    public override void OnGameStart()
    {
        GameState.GameStartCount++;
        // Shows an ad on every fifth start (5, 10, 15 and so on) unless ads are turned off.
        if (GameState.GameStartCount % 5 == 0 && !GameState.NoAds)
        {
            AdManager.ShowSimpleAd();
        }
        SafeSpawnGenerator.Reset();

        BonusTimers.Instance.Reset();
        MHControlScript.Instance.resetWeapon();
        WeaponScript.Instance.ResetCooldown();
        SwipeHandScript.Instance.ResetModifiers();

        GameValues.Recalculate();
        TopBorderScript.Instance.SetPosition(CustomLoadingManager.world != 2);

        if (CustomLoadingManager.world == 2)
        {
            Active = true;
            SecretLevel.Init();
        }
        else
        {
            if (!GameState.challenge)
            {
                // info is stored here for QuestInit, which Invoke runs 0.1 s later.
                info = EnemyPoolers[CustomLoadingManager.world][CustomLoadingManager.level].GetComponent<EventInfo>();

                // Active is set before InitAllPools, so the current level pooler and RegularPooler
                // are both switched on when they initialise.
                Active = true;
                InitAllPools();

                Invoke("QuestInit", 0.1f);

                SkyScript.ChangeSkyColor(false, true);

                QuestController.OnGameStart();
                (RegularPooler.PrefabPools[0].Spawner as IntervalSpawner).Interval.Frozen = false;
                AnalyticsManager.Instance.LogScreen("Game");
            }
            else
            {
                // Challenge runs initialise RegularPooler and ChallengeMode, and freeze the
                // interval of the first regular pool, which normal runs unfreeze.
                Active = true;
                RegularPooler.Init();
                ChallengeMode.Init();
                ChallengeScore.Start();

                (RegularPooler.PrefabPools[0].Spawner as IntervalSpawner).Interval.Frozen = true;
            }
        }
    }

    /// <summary>
    /// A cleared level destroys the pools, while OnGameOver only sets Active to false and leaves
    /// them in place.
    /// </summary>
    public override void OnLevelCleared()
    {
        CameraShakeScript.Reset();
        BonusTimers.Instance.Reset();
        MHControlScript.Instance.resetWeapon();
        destroyAllPools();
        feathers.SetActive(false);
    }

    public override void OnGameOver()
    {
        CameraShakeScript.Reset();
        BonusTimers.Instance.Reset();
        MHControlScript.Instance.resetWeapon();

        if (levelTimer != null)
        {
            levelTimer.Destroy();
        }
        feathers.SetActive(false);
        Active = false;
    }

    public override void OnLevelReset()
    {
        CameraShakeScript.Reset();
        BonusTimers.Instance.Reset();
        if (levelTimer != null)
        {
            levelTimer.Destroy();
        }
        feathers.SetActive(false);
        destroyAllPools();
    }

    VisualPooler[][] EnemyPoolers;

    public void InitAllPools()
    {
        RegularPooler.Init();
        EnemyPoolers[CustomLoadingManager.world][CustomLoadingManager.level].Init();
    }

    /// <summary>
    /// The challenge flag is checked before the world, so a challenge run destroys the challenge
    /// and regular pools even in world 2.
    /// </summary>
    public void destroyAllPools()
    {
        Active = false;

        if (GameState.challenge)
        {
            ChallengeMode.DestroyPools();
            RegularPooler.DestroyPools();
        }
        else
        {
            if (CustomLoadingManager.world == 2)
            {
                SecretLevel.DestroyPools();
            }
            else
            {
                EnemyPoolers[CustomLoadingManager.world][CustomLoadingManager.level].DestroyPools();
                RegularPooler.DestroyPools();
            }
        }

    }

    /// <summary>
    /// Loading the game scene starts a game through LoadableObjectManager.GameStart; any other
    /// scene only destroys the level timer.
    /// </summary>
    public override void OnLevelLoad(int level)
    {
        if (level == (int)LoadableObjectManager.SceneType.Game) {
            ControlsScript.Instance.show();
            LoadableObjectManager.GameStart();
        } else {
            if (levelTimer != null)
            {
                levelTimer.Destroy();
            }
        }
    }

    public void setUnitsInGame(int[] units)
    {
        this.unitsInGame = units;
    }

}
