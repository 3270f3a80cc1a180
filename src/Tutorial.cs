/*
 * Runs the scripted tutorial as a chain of lessons: movement, flying past climbers, parachutes,
 * coins, target practice and the shield. Each step either schedules the next through the single
 * stepTimer, polls a counter in a coroutine, or pauses the game and waits in checkForInput for a
 * tap, which then branches on the static state. Counters and flags such as state,
 * TargetPracticeState and MovingTutotialState are static, so they keep their values between scene
 * loads unless a method here sets them again.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;

public class Tutorial : MonoBehaviour 
{
    public enum TutorialState
    { Movement, Attack, None, Life, Parachute, Shield, Bonus }

    /// <summary>
    /// Shared lesson marker that EnableControls, OnTutorialEnd and checkForInput branch on;
    /// checkForInput treats None as the end of the parachute hint and starts the parachute phase.
    /// </summary>
    public static TutorialState state = TutorialState.None;
    /// <summary>
    /// This class only resets and reads these counters; TargetPractice waits for the first to reach
    /// 2 and FlightTutorial for the second to reach 5.
    /// </summary>
    public static int TargetPracticeState = 0;
    public static int MovingTutotialState = 0;
    private static Vector3 StartPos = new Vector3(14, 2, 0);
    private static Vector3 EndPos = new Vector3(-14, 2, 0);

    private static Vector3 attackStart = new Vector3(14, 3f, 0);
    private static Vector3 attackEnd = new Vector3(-14, 3, 0);
    public static Tutorial Instance;
    public float MovementTutorialInterval;
    public float AttackTutorialInterval;
    public float EventInterval;

    public Text movement;
    public Text attack;
    public Text life;
    public Text coin;
    public Text parachute;
    public Text hint;
    public TutorialHand hand;
    private SpriteRenderer rend;
    public static bool movementPressed = false;

    private static string coinText = "Постарайтесь собрать несколько монет!";

    private Timer stepTimer;
    private bool handRepeating;
    private bool handResetFlag;

    public Image BonusPointer;

    public static bool SpawnBarons = false;

    /// <summary>
    /// STInvoked guards the end of the parachute lesson so its hand and control changes run once;
    /// MovementTutorial clears it.
    /// </summary>
    private bool STInvoked;
    private bool attackAllowed;
    /// <summary>
    /// Set by PlayerMissed during target practice; a miss withholds the achievement report.
    /// </summary>
    private bool missed;

    private static float textTransitionTime = 2f;

    private void Awake()
    {
        Instance = this;
        rend = GetComponent<SpriteRenderer>();
        // Reset here because as a static it would otherwise carry a button pause over from an
        // earlier scene.
        pausedByButton = false;
        int fontSize = ScreenInfo.fontSize;
        movement.fontSize = fontSize;
        attack.fontSize = fontSize;
        life.fontSize = fontSize;
        hint.fontSize = fontSize;
        coin.fontSize = fontSize;
        parachute.fontSize = fontSize;
        BonusPointer.gameObject.SetActive(false);

        GameValues.Recalculate();
    }

    private void Start()
    {
        // The first step is only scheduled when IntroLevel.first is false; otherwise no lesson
        // timer is created here.
        if (!IntroLevel.first)
        {
            gameObject.SetActive(true);

            // stepTimer is reused for every pending step, so assigning a new Timer here and
            // elsewhere replaces whichever step was scheduled before.
            stepTimer = new Timer(MovementTutorialInterval, false, MovementTutorial);
            ControlsScript.Instance.gameObject.SetActive(true);
            MHControlScript.Instance.SetControlsActive(false, true);
            MHControlScript.Instance.Intro = true;
            movementPressed = false;
            attackAllowed = false;
        }
    }

    public static void DisableRestrictedControls()
    {
        // Fire and release stay off until AttackTutorial sets attackAllowed; ClimbersSpawn calls
        // this right after switching all controls on.
        if (!Instance.attackAllowed)
        {
            MHControlScript.Instance.fireControl.Active = false;
            MHControlScript.Instance.releaseControl.Active = false;
        }
    }

    public void ClimbersSpawn()
    {
        MHControlScript.Instance.Intro = false;
        MHControlScript.Instance.SetControlsActive(true, false);
        MHControlScript.Instance.bonus.Active = false;
        IntroLevel.Instance.tutorialPooler.Active = true;
        DisableRestrictedControls();
        StartCoroutine("FlightTutorial");
    }

    public void OnTutorialEnd()
    {
        // Only Movement and Attack have end handling; any other state just drops to None.
        switch (state)
        {
            case TutorialState.Movement:
                TutorialTap.Instance.Hide();
                TutorialMask.Instance.Hide();
                TutorialText.Instance.Hide();
                // Read before stepTimer is replaced below, so the reported time is that of the
                // movement lesson's timer.
                float time = stepTimer.TimePassed;
                AnalyticsManager.Instance.TutorialLessonPassed(1, time);
                Debug.Log("1 passed " + time);
                stepTimer = new Timer(EventInterval, false, ClimbersSpawn);
                break;

            case TutorialState.Attack:
                stepTimer = new Timer(1f, false, ShieldTutorial);
                hand.state++;
                MHControlScript.Instance.Intro = false;
                MHControlScript.Instance.upControl.Active = true;
                MHControlScript.Instance.afterUpControl.Active = true;
                break;
        }
        state = TutorialState.None;
    }

    public void OnMovementPress()
    {
        movementPressed = true;
        MHControlScript.Instance.Intro = false;
    }

    public void OnAttackPress()
    {
        LoadableObjectManager.Pause(false);
        rend.sprite = null;
        // The attack text is switched off only after its fade completes, while the game runs again
        // at once.
        attack.DOFade(0, textTransitionTime).OnComplete(() => attack.enabled = false);
    }

    public void EnableControls()
    {
        // Only the current lesson's buttons are turned on: up controls for Movement, fire and
        // release for Attack; other states change nothing.
        switch (state)
        {
            case TutorialState.Movement:
                MHControlScript.Instance.upControl.Active = true;
                MHControlScript.Instance.afterUpControl.Active = true;
                break;

            case TutorialState.Attack:
                MHControlScript.Instance.fireControl.Active = true;
                MHControlScript.Instance.releaseControl.Active = true;
                break;
        }
    }

    public void MovementTutorial()
    {
        STInvoked = false;
        state = TutorialState.Movement;
        TutorialTap.Instance.Show(new Vector3(-4f, -3.7f, 0), false);
        TutorialMask.Instance.Set(new Vector3(-4, -3f, 0));
        TutorialText.Instance.Set(0, new Vector3(-1, .5f, 0), 0f);
        EnableControls();
    }

    public void AttackTutorial()
    {
        TargetPracticeState = 0;
        StartCoroutine("TargetPractice");
        attackAllowed = true;
        state = TutorialState.Attack;
        EnableControls();
    }

    public void ShowLifeTutorial()
    {
        CanvasScript.Instance.InitLife();
    }

    public void ShowCoinTutorial()
    {
        coin.enabled = true;
        // The Life state is what routes the coming tap in checkForInput to StartTutorialGame.
        state = TutorialState.Life;
        CanvasScript.Instance.InitCoins();
        // The game stays paused while the text types out, and checkForInput starts only once
        // typing completes, so earlier taps are ignored.
        LoadableObjectManager.Pause (true);
        coin.DOText (coinText, textTransitionTime).OnComplete (() => StartCoroutine (checkForInput ()));
    }

    public void StartTutorialGame()
    {
        LoadableObjectManager.Pause(false);
        MHControlScript.Instance.Intro = false;
        MHControlScript.Instance.SetControlsActive(true, false);
        MHControlScript.Instance.bonus.Active = false;
        IntroLevel.Instance.tutorialPooler.Active = true;
        // CheckCoins is the callback; it destroys this timer once the score reaches 3 and
        // otherwise spawns from pool 0.
        stepTimer = new Timer(5f, true, CheckCoins);
        // The 3 is the same coin goal that CheckCoins and checkCoins test.
        InfoPanel.ShowInfo("Монет собрано ", 0, 3);
        StartCoroutine("checkCoins");
    }

    public void CheckCoins()
    {
        // Example: with 2 coins a pass spawns another object from pool 0; at 3 or more the timer
        // is destroyed, the coin text fades, the hand appears and the up controls go off.
        if (ScoreScript.Instance.getCurrentValue() >= 3)
        {
            stepTimer.Destroy();
            coin.DOFade(0, textTransitionTime);
            MHControlScript.Instance.Intro = true;
            hand.Spawn();
            MHControlScript.Instance.upControl.Active = false;
            MHControlScript.Instance.afterUpControl.Active = false;
        }
        else
            IntroLevel.Instance.tutorialPooler.PrefabPools[0].Spawn();
    }
    public void ParachuteTutorial()
    {state = TutorialState.Parachute;}

    public void ContinueGame()
    {
        LoadableObjectManager.Pause(false);
        IntroLevel.Instance.tutorialPooler.Active = true;
    }

    public void ParachuteHint()
    {
        LoadableObjectManager.Pause(true);
        TutorialText.Instance.Set(2, ParachuteManScript.Instance.transform.position + new Vector3(-2.3f, .85f, 0), 0f);
        // Input checking starts only after 1.5 seconds, so an earlier tap does not dismiss the
        // hint; the None state set below sends the later tap to StartParachutePhase.
        Invoke("StartInputCheck", 1.5f);

        state = TutorialState.None;
    }

    private void StartInputCheck()
    {
        StartCoroutine(checkForInput());
    }

    public void StartParachutePhase()
    {
        LoadableObjectManager.Pause(false);
        stepTimer = new Timer(7f, true, ParachuteCheck);
    }

    public void ParachuteCheck()
    {
        // The lesson finishes once the lives are full (a parachute caught unhurt heals above it);
        // otherwise pool 1 spawns again every 7 seconds.
        if (StarScoreDisplay.Instance.value >= StarScoreDisplay.maxValue - 1f + StarScoreDisplay.Grade / 3f)
        {
            if (!STInvoked)
            {
                STInvoked = true;
                stepTimer.Destroy();
                MHControlScript.Instance.Intro = true;
                hand.Spawn();
                MHControlScript.Instance.upControl.Active = false;
                MHControlScript.Instance.afterUpControl.Active = false;
            }
        }
        else
            IntroLevel.Instance.tutorialPooler.PrefabPools[1].Spawn();
    }

    public void ShieldTutorial()
    {
        TargetPracticeState = 0;
        MHControlScript.Instance.bonus.Active = true;
        MHControlScript.Instance.bonus.gameObject.SetActive(true);
        SpawnBarons = true;
        CanvasScript.Instance.SetBonusInterfaceActive(true);
        IntroBaron.Spawn();
        // Two seconds after the baron spawns, ShieldTutorialPause pauses the game for the shield
        // prompt.
        stepTimer = new Timer(2f, false, ShieldTutorialPause);
        BonusInterface.Instance.OnGameStart();
    }

    public void ShieldTutorialPause()
    {
        LoadableObjectManager.Pause(true);
        // The pause turns the controls off; the shield gesture (BonusInterface.Action) ends it.
        MHControlScript.Instance.bonus.Active = true;
        TutorialText.Instance.Set(4, new Vector3(4.2f, -2.2f, 0), 0f);
        TutorialMask.Instance.Set(new Vector3(1.8f, -4.2f, 0));
        state = TutorialState.Shield;
    }

    public void EndShieldTutorial()
    {
        rend.sprite = null;
        // After 10 seconds IntroLevel ends the level; a second callback playing Idle2 is handed to
        // the same timer.
        stepTimer = new Timer(10f, false, IntroLevel.Instance.EndLevel, () => MHControlScript.Instance.Anim.Play("Idle2"));
        TutorialText.Instance.Hide();
        TutorialMask.Instance.Hide();
    }

    public void PlayerMissed()
    {
        // Misses while the counter is 3 or more are ignored; TargetPractice clears the flag each
        // time it starts.
        if (TargetPracticeState < 3)
            missed = true;
    }

    private IEnumerator FlightTutorial()
    {
        MovingTutotialState = 0;
        IntroClimberScript.WarningShown = false;
        // Language 0 takes the first string and any other the English one; the 5 matches the
        // loop's goal below.
        InfoPanel.ShowInfo(GameState.LanguageId == 0 ? "Препятствий пройдено " : "Obstacles passed ", 0, 5);
        ShowLifeTutorial();
        IntroClimberScript.damagePlayer = false;
        IntroClimberScript.Spawn();

        // Example: one climber spawns at once and then one every 4 seconds of frame time until
        // five obstacles are passed; a 3-second timer then leads to EndFlightTutorial.
        float timeout = 4f;
        while (MovingTutotialState < 5)
        {
            timeout -= Time.deltaTime;
            if (timeout <= 0f)
            {
                IntroClimberScript.Spawn();
                timeout = 4f;
            }

            yield return null;
        }

        stepTimer = new Timer(3f, false, EndFlightTutorial);
        yield return null;
    }

    public void EndFlightTutorial()
    {
        InfoPanel.Clear();
        // From here climbers hurt the player, and the count is reset before two spawn together.
        IntroClimberScript.damagePlayer = true;
        IntroClimberScript.count = 0;
        IntroClimberScript.Spawn();
        IntroClimberScript.Spawn();
        ParachuteTutorial();
        ParachuteManScript.Instance.startGen();
    }

    private IEnumerator TargetPractice()
    {
        TargetPracticeState = 0;
        int id = TargetPracticeState;
        missed = false;
        IntroBaron.SpawnTraining();
        TutorialTap.Instance.Show(new Vector3(8, -3.7f, 0), true);
        TutorialMask.Instance.Set(new Vector3(4f, -3f, 0));
        // Example: the counter moving from 0 to 1 makes id 1 and spawns a second target; reaching
        // 2 ends the loop, so two targets appear in all.
        while (TargetPracticeState < 2)
        {
            if (TargetPracticeState > id)
            {
                id++;
                IntroBaron.SpawnTraining();
            }
            yield return null;
        }
        // The achievement is reported only when no target was missed and GameState.GooglePlayAuth
        // is true.
        if (!missed && GameState.GooglePlayAuth)
            Social.ReportProgress("ACHIEVEMENT_ID_PLACEHOLDER", 100, success => Callback(success));
        OnTutorialEnd();
        yield return null;
    }

    private void Callback(bool res)
    {

    }

    private IEnumerator checkCoins()
    {
        // Polls the score each frame and forwards only the increase; from 1 coin, a jump to 3 adds
        // 2 and ends the loop, and at 3 or more on entry nothing is added.
        int value = ScoreScript.Instance.getCurrentValue();
        while (value < 3)
        {
            if (ScoreScript.Instance.getCurrentValue() > value)
            {
                InfoPanel.AddProgressValue (ScoreScript.Instance.getCurrentValue () - value);
                value = ScoreScript.Instance.getCurrentValue();
            }
            yield return null;
        }
        yield return null;
    }

    private IEnumerator checkForInput()
    {
        bool condition = false;
        while (!condition)
        {
            // The else belongs to the touch-count test, so the mouse button is only checked on
            // frames with no touches.
            if (Input.touchCount > 0)
                foreach (Touch t in Input.touches)
                {
                    if (t.tapCount >= 1)
                        condition = true;
                }
            else if (Input.GetMouseButtonDown(0))
                condition = true;

            yield return null;
        }

        // The state at tap time picks the follow-up; Movement, Attack and Bonus do nothing here.
        switch (state)
        {
            case TutorialState.Life:
                StartTutorialGame();
                break;

            case TutorialState.Parachute:
                ContinueGame();
                break;

            case TutorialState.Shield:
                LoadableObjectManager.Pause(false);
                break;

            case TutorialState.None:
                StartParachutePhase();
                TutorialText.Instance.Hide();
                break;
        }

        yield return null;
    }

    public static bool pausedByButton = false;

    public void PauseTutorial()
    {
        // A press pauses only if the pause menu has not already paused; a second press lifts just
        // the pause this button set.
        if (!pausedByButton && !PauseScript.paused)
        {
            pausedByButton = true;
            LoadableObjectManager.Pause (pausedByButton);
        }
        else if (pausedByButton)
        {
            pausedByButton = false;
            LoadableObjectManager.Pause (pausedByButton);
        }
    }

    public Button pauseButton;

    public void ReturnToMenu()
    {
        // Teardown for leaving mid-tutorial: the weapon, which persists across loads, is switched
        // off and shared helpers are reset before the main menu loads.
        SwipeHandScript.Instance.ResetModifiers ();
        BonusTimers.Instance.Reset ();
        SkyScript.ChangeSkyColor (false, true);
        // Destroying stepTimer and stopping coroutines keeps any scheduled step or polling loop of
        // this object from carrying on.
        stepTimer.Destroy ();
        StopAllCoroutines ();
        CanvasScript.Instance.Hide ();
        IntroLevel.Instance.tutorialPooler.DestroyPools ();
        MHControlScript.Instance.resetAnims ();
        MHControlScript.Instance.sleep ();
        MHControlScript.Instance.weapon.SetActive (false);
        WeaponScript.Instance.setWorking (false);
        BackgroundPooler.Instance.Active = false;
        MHControlScript.Instance.Intro = false;
        InfoPanel.Clear ();
        ControlsScript.Instance.pauseControl.Active = true;
        LoadableObjectManager.LoadLevel ((int)LoadableObjectManager.SceneType.MainMenu);
    }
}
