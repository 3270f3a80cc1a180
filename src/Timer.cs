/*
 * A countdown that TimerManager advances every frame. It calls its delegates when time runs out,
 * then either rearms itself or asks to be removed.
 */
using UnityEngine;

public class Timer {

    public delegate void ActivationDelegate();
    public ActivationDelegate OnActivation;

    float initTime;
    float timeLeft;
    bool repeat;

    public bool Active { get; set; }
    public float TimePassed { get; set; }

    public Timer(float time, bool repeat, params ActivationDelegate[] actions)
    {
        initTime = time;
        timeLeft = time;
        this.repeat = repeat;
        foreach (ActivationDelegate action in actions)
        {
            OnActivation += action;
        }
        Active = true;
        // Registration is queued, so the manager picks the timer up on its next active Update, not
        // immediately.
        TimerManager.toAdd.Add(this);
    }

    public void step(float delta)
    {
        if (Active)
        {
            timeLeft -= delta;
            // TimePassed keeps growing across repeats and is never reset by a rearm.
            TimePassed += delta;
            if (timeLeft <= 0)
            {
                OnActivation();
                if (!repeat)
                {
                    TimerManager.toRemove.Add(this);
                }
                else {
                    // Rearming sets the full time again and drops any overshoot: with 1 s and a
                    // last step of 0.02 s past zero, the next firing still comes 1 s later.
                    timeLeft = initTime;
                }
            }
        }
    }

    /// <summary>
    /// Removal is queued and takes effect at the start of the manager's next Update.
    /// </summary>
    public void Destroy()
    {
        TimerManager.toRemove.Add(this);
    }

}
