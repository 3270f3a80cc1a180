/*
 * Shows the game version in a persistent UI text that is visible only in the main menu, and lets
 * other code overwrite that text through Log.
 */
using UnityEngine;
using UnityEngine.UI;

public class VersionInfo : MonoBehaviour {

    public static VersionInfo Instance;
    public Text text;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        text.text = "v. " + GameState.Version;
        Instance = this;
    }

    public static void Log(string log)
    {
        Instance.text.text = log;
    }

    void OnLevelWasLoaded(int level)
    {
        // The canvas is rebound to the new scene's main camera after each load, because the object
        // outlives the scene that held its old camera.
        GetComponent<Canvas>().worldCamera = Camera.main;
        if (level != (int)LoadableObjectManager.SceneType.MainMenu)
        {
            text.enabled = false;
        }
        else
        {
            text.enabled = true;
        }
    }

}
