using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Static registry of the LoadableObjects; sends them the level and game events.
/// </summary>
public class LoadableObjectManager : MonoBehaviour
{
    /// <summary>
    /// Build indices of the scenes.
    /// </summary>
    public enum SceneType
    {
        Boot,
        MainMenu,
        Game,
        Comics,
        Tutorial
    }

    public enum World
    {
        world1,
        world2,
        world3
    }

    public static int loadedLevel;

    private static List<LoadableObject> objects = new List<LoadableObject>();

    public static void Add(LoadableObject obj)
    {
        objects.Add(obj);
    }

    protected virtual void Start()
    {
        Broadcast(o => o.OnInit());
    }

    /// <summary>
    /// loadedLevel is set first, since the new scene's objects read it in Awake; OnLevelLoad
    /// follows once the scene is loaded.
    /// </summary>
    public static void LoadLevel(int n)
    {
        loadedLevel = n;
        SceneManager.LoadScene(n);
        Broadcast(o => o.OnLevelLoad(n));
    }

    public static void Pause(bool paused)
    {
        Broadcast(o => o.OnGamePaused(paused));
    }

    public static void GameStart()
    {
        Broadcast(o => o.OnGameStart());
    }

    public static void GameOver()
    {
        Broadcast(o => o.OnGameOver());
    }

    public static void LevelCleared()
    {
        Broadcast(o => o.OnLevelCleared());
    }

    public static void ResetLevel()
    {
        Broadcast(o => o.OnLevelReset());
    }

    private static void Broadcast(Action<LoadableObject> hook)
    {
        // A copy, since hooks may register more objects; destroyed ones are skipped.
        foreach (LoadableObject obj in objects.ToArray())
        {
            if (obj != null)
            {
                hook(obj);
            }
        }
    }
}
