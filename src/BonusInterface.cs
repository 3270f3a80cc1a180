/*
 * Singleton controller for the bonus slots. It keeps one cooldown timer per element, chooses which
 * slots are visible from the unlocked grade and the scene, and runs a slot's effect when asked and
 * off cooldown. Awake registers with LoadableObjectManager and sizes the timers; Inst sets
 * Instance, which Start needs because BonusActions.Init reads it. Action starts a cooldown, Update
 * counts it down while Active, and pause, level-cleared and game-over events switch Active. The
 * static SetGrade advances unlock progress between levels.
 */
using UnityEngine;

public class BonusInterface : LoadableObject
{
    /// <summary>
    /// OpenLevels[Grade] is the completed level that unlocks the next slot; OpenOrder lists element
    /// indices in unlock order.
    /// </summary>
    private static int[] OpenLevels = new int[] { 0, 1, 4, 6 };
    private static int[] OpenOrder = new int[] { 3, 2, 0, 1 };
    private static int MaxGrade = 4;

    /// <summary>
    /// Fractions of the vertical border range that bound the cooldown material limit.
    /// </summary>
    private static Vector2 ViewportLimits = new Vector2(0.03f, 0.17f);

    private float startTime;
    public static BonusInterface Instance;

    public static int Grade = 1;
    public static bool ShowUnlockInfo = false;

    private int trackedId = -1;
    public int TrackedId
    { get { return trackedId; } set { trackedId = value; } }

    private bool movingObjectActive = false;
    /// <summary>
    /// The setter toggles the moving object, which only exists after Start.
    /// </summary>
    public bool MovingObjectActive { get { return movingObjectActive || trackedId != -1; }
        set { moving.SetActive(value); movingObjectActive = value; }
    }

    private GameObject moving;
    private SpriteRenderer rend;

    public BonusElement[] elements;
    public Sprite[] cooldownImages;

	// Use this for initialization
	protected override void Awake ()
	{
	    LoadableObjectManager.Add(this);

	    // One timer per serialized element, so elements must be assigned before Awake.
	    timers = new float[elements.Length];
	}





    public void Inst()
    {
        Instance = this;
    }


    public bool isReady(int id)
    {
        return timers[id] <= 0;
    }

    private float[] timers;

    public static float GetMaterialValue(float percentage)
    {
        // Maps percentage linearly into the 3%–17% band of the y border range: percentage 0 gives
        // yBorders.x + 0.03 of the range, and percentage 1 gives yBorders.x + 0.17 of it.
        return GameValues.yBorders.x + (GameValues.yBorders.y - GameValues.yBorders.x)*
               (ViewportLimits.x + (ViewportLimits.y-ViewportLimits.x) * percentage);
    }

    /// <summary>
    /// Called once per game after the level is over
    /// Unlocks next weapon if needed
    /// </summary>
    /// <param name="completedLevel"></param>
    public static void SetGrade(int completedLevel)
    {
        // For example, at Grade 1, completing level 1 (OpenLevels[1]) raises Grade to 2. At Grade
        // 4 the && stops before OpenLevels[4] is read.
        if (Grade < MaxGrade && completedLevel == OpenLevels[Grade])
        {
            Grade++;
            ShowUnlockInfo = true;
        }
    }


    /*
	 * Called right after CustomLoadManager
	 * Sets 4 active elements
	 */
    private void SetActiveElements()
    {
        // The tutorial shows one slot, world 2 shows none, and otherwise the number of shown slots
        // equals Grade.
        int n = LoadableObjectManager.loadedLevel == (int)LoadableObjectManager.SceneType.Tutorial ? 1 :
            CustomLoadingManager.world == 2 ? 0 :
                Grade;
        
        for (int i = 0; i < OpenOrder.Length; i++)
        {
            // The first n entries of OpenOrder are shown; with n = 2, elements 3 and 2 are active.
            elements[OpenOrder[i]].obj.SetActive(i < n);
        }
    }


	// Use this for initialization
	private void Start ()
	{
	    // A hidden foreground sprite kept across scene loads.
	    moving = new GameObject("bonus", typeof(SpriteRenderer));
	    rend = moving.GetComponent<SpriteRenderer>();
	    rend.sortingLayerName = "Foreground";
	    rend.sortingOrder = 1;
	    DontDestroyOnLoad(moving);
	    moving.SetActive(false);

	    for (int e = 0; e < elements.Length; e++)
	    {
	        elements[e].Init();
	    }
        // Effects are assigned here, before any Action can invoke them.
        BonusActions.Init();
	    SetActiveElements();
	}

    public void OnStart(bool forced = false)
    {
        // forced lets callers reset the slots outside the Game scene.
        if (LoadableObjectManager.loadedLevel == (int)LoadableObjectManager.SceneType.Game || forced)
        {
            Active = true;
            for (int o = 0; o < elements.Length; o++)
            {
                elements[o].reset();
                timers[o] = 0;
            }
        }
    }



    public override void OnGamePaused(bool paused)
    {
        Active = !paused;
    }

    public override void OnLevelCleared()
    {
        Active = false;
    }

    public override void OnGameOver()
    {
        Active = false;
    }

    public bool Active { get; set; }

    public void Action(int id)
    {
        // Tutorial shield step: runs the shield once, starts its cooldown and unpauses. Control
        // then falls through, but the new timer stops a second run below. Any other tutorial call
        // returns.
        if (id == 3 && LoadableObjectManager.loadedLevel == (int)LoadableObjectManager.SceneType.Tutorial &&
            Tutorial.state == Tutorial.TutorialState.Shield)
        {
            Tutorial.state = Tutorial.TutorialState.None;
            elements[id].effect.Invoke(Vector3.zero);
            elements[id].cooldown.color = SpriteManagement.GetAlphaWhite(0.5f);
            timers[id] = elements[id].cooldowns[elements[id].Grade];
            LoadableObjectManager.Pause(false);
        }
        else if (LoadableObjectManager.loadedLevel == (int)LoadableObjectManager.SceneType.Tutorial)
        {
            return;
        }

        // Blocked while bonus input is inactive, this controller is inactive, the game is paused,
        // or a death or level-cleared sequence is running.
        if (!MHControlScript.Instance.bonus.Active || !Active || PauseScript.paused ||
            MHControlScript.DeathSequence || MHControlScript.LevelClearedSequence)
            return;

        // Runs only once the cooldown has expired, then restarts it from the element's grade.
        if (timers[id] <= 0)
        {
            QuestController.magicUsed = true;
            elements[id].effect.Invoke(Vector3.zero);
            elements[id].cooldown.color = SpriteManagement.GetAlphaWhite(0.5f);
            timers[id] = elements[id].cooldowns[elements[id].Grade];
        }
    }

    public override void OnGameStart()
    {
        // Refreshes slot visibility and shows every cooldown bar as full.
        SetActiveElements();
        for (int i = 0; i < timers.Length; i++)
        {
            elements[i].updateCooldown(0);
        }
    }

    private void Update()
    {
        // Timers freeze while inactive, for example when paused.
        if (!Active) return;
        for (int i = 0; i < timers.Length; i++)
        {
            if (timers[i] > 0)
            {
                timers[i] -= Time.deltaTime;
                // On expiry the timer is clamped to 0, the image is restored to full white and
                // pulses, and the updateCooldown call below then fills the bar.
                if (timers[i] <= 0)
                {
                    timers[i] = 0;
                    elements[i].cooldown.color = SpriteManagement.VisibleWhite;
                    elements[i].ScaleEffect();
                }
                elements[i].updateCooldown(timers[i]);
            }
        }


    }
}
