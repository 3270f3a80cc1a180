using Facebook.Unity;
using UnityEngine;

public static class FacebookManager
{
    public static void Init()
    {
        FB.Init();
    }

    public static void LogIn()
    {
        FB.LogIn();
    }

    /// <summary>
    /// Shares the text with the last screenshot that SpawnerScript.CaptureScreen wrote.
    /// </summary>
    public static void Share(string text)
    {
        FB.Share(text, Application.persistentDataPath + "/" + SpawnerScript.Screenshot);
    }
}
