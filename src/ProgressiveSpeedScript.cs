/*
 * Runs a game-wide speed multiplier that starts at 1 each game and rises by increaseStep up to
 * maxSpeedBoost. OnGameStart schedules SetTimer half a second later, which creates a Timer with
 * increaseInterval and increaseSpeed as its callback. Level reset, clear and game over set the
 * speed back to 1 and destroy the timer. Other code reads GetSpeedModifier per unit group, and
 * GenerationInterval uses GetSpawnModifier to shorten spawn waits.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressiveSpeedScript : LoadableObject
{
    public enum UnitGroup
    {
        Player = 0,
        Enemy = 1,
        Background = 2,
        Environment = 3
    }

    public static ProgressiveSpeedScript Instance;
    public Text percentage;
    public float increaseInterval;
    public float increaseStep;
    public float maxSpeedBoost;
    public float maxSpawnBoost;

    Timer timer;
    /// <summary>
    /// Number of UnitGroup values, 4; modifiers gets one slot per group.
    /// </summary>
    private int size = (int)UnitGroup.Environment - (int)UnitGroup.Player + 1;

    float[] modifiers;
    private float currentSpeed = 1;

    public float CurrentSpeed
    {
        get
        {
            return currentSpeed;
        }
    }

    public float GetSpawnModifier()
    {
        // Maps speed linearly onto spawn rate, from 1 at speed 1 to maxSpawnBoost at
        // maxSpeedBoost; with maxima 2 and 1.5, speed 1.4 gives 1.2.
        return 1 + (maxSpawnBoost - 1) * ((currentSpeed - 1) / (maxSpeedBoost - 1));
    }

    public float GetSpeedModifier(UnitGroup group)
    {
        // Per-group factors set through SetModifier are reset to 1 only in Awake, so they carry
        // over from one game to the next.
        return Instance.CurrentSpeed * modifiers[(int)group];
    }

    public void SetModifier(UnitGroup group, float modifier)
    {
        modifiers[(int)group] = modifier;
    }

    void resetModifiers()
    {
        for(int i = 0; i < modifiers.Length; i++)
        { modifiers[i] = 1; }
    }

    void SetText()
    {
        if(GameState.challenge)
        {
            // Shown only in challenge mode and rounded down: speed 1.257 shows 125%.
            percentage.text = Mathf.FloorToInt(currentSpeed * 100).ToString() + "%";
        }
    }

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
        modifiers = new float[size];
        resetModifiers();
    }

    public override void OnGameStart()
    {
        currentSpeed = 1;
        SetText();
        Invoke("SetTimer", 0.5f);
    }

    private void SetTimer()
    {
        timer = new Timer(increaseInterval, true, new Timer.ActivationDelegate[] { increaseSpeed });
        return;
    }
    
    void increaseSpeed()
    {
        if (currentSpeed < maxSpeedBoost)
        {
            currentSpeed += increaseStep;
            // Clamps the last step: with step 0.1 and maximum 1.25, speed 1.2 goes to 1.25, not
            // 1.3.
            if (currentSpeed > maxSpeedBoost) currentSpeed = maxSpeedBoost;
            SetText();
        }
    }
    
    public override void OnLevelReset()
    {
        currentSpeed = 1;
        // An end within 0.5 s of start comes before SetTimer: its call is dropped, and the first
        // game has no timer yet. Clear and game over do the same.
        CancelInvoke("SetTimer");
        if (timer != null) timer.Destroy();
    }
    
    public override void OnLevelCleared()
    {
        currentSpeed = 1;
        CancelInvoke("SetTimer");
        if (timer != null) timer.Destroy();
    }
    
    public override void OnGameOver()
    {
        currentSpeed = 1;
        CancelInvoke("SetTimer");
        if (timer != null) timer.Destroy();
    }
}
