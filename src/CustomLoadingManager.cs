/*
 * Startup scene manager: caps the frame rate at 60, keeps the screen from sleeping (-1 is Unity's
 * SleepTimeout.NeverSleep) and loads the main menu three seconds later.
 */
using UnityEngine;

public class CustomLoadingManager : LoadableObjectManager
{
    public static int world = -1;
    public static int level = -1;

    protected override void Start()
    {
        base.Start();
        Application.targetFrameRate = 60;
        Screen.sleepTimeout = -1;
        Invoke("loadMainMenu", 3);
    }

    private void loadMainMenu()
    {
        LoadableObjectManager.LoadLevel((int)LoadableObjectManager.SceneType.MainMenu);
    }
}
