/*
 * Steps every registered Timer once per frame on a persistent object, and applies registrations
 * and removals through static queues. Removals are applied first, even while paused. Additions and
 * stepping happen only while Active, which pause turns off. Every list is cleared on level reset,
 * on level clear, and on loading any scene other than Game.
 */
using UnityEngine;
using System.Collections.Generic;

public class TimerManager : LoadableObject {

    public static List<Timer> toAdd = new List<Timer>();
    public static List<Timer> timers = new List<Timer>();
    public static List<Timer> toRemove = new List<Timer>();
    public bool Active { get; set; }

    protected override void Awake()
    {
        DontDestroyOnLoad(gameObject);
        Active = true;
        LoadableObjectManager.Add(this);
    }

    public override void OnGamePaused(bool paused)
    {
        Active = !paused;
    }

    private void Reset()
    {
        toRemove.Clear();
        toAdd.Clear();
        timers.Clear();
    }

    public override void OnLevelLoad(int level)
    {
        if (level != (int)LoadableObjectManager.SceneType.Game)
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

    void Update()
    {
        // Removal runs first, so a one-shot timer that fired last frame is taken out before it can
        // be stepped again.
        if (toRemove.Count > 0)
        {
            foreach (Timer timer in toRemove)
            {
                timers.Remove(timer);
            }
            toRemove.Clear();
        }
        
        if (Active)
        {
            // New timers join only when not paused, so a timer created during a pause starts
            // counting after unpausing.
            if (toAdd.Count > 0)
            {
                foreach (Timer timer in toAdd)
                {
                    timers.Add(timer);
                }
                toAdd.Clear();
            }

            // By index: a timer's action can clear the list, as the level-end timer does through
            // OnLevelCleared.
            for (int i = 0; i < timers.Count; i++)
            {
                timers[i].step(Time.deltaTime);
            }
        }
    }
}
