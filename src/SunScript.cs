using UnityEngine;
using LevelLoader;

/// <summary>
/// Sun of the day/night cycle. spawn is sunrise: the overlay clears and the sun crosses from rise
/// to set over duration seconds; the timer then brings the night, its clouds and the sunset quest.
/// </summary>
public class SunScript : MonoBehaviour
{
    public static SunScript Instance;
    public static Timer timer;
    public static float duration;

    public Vector3 rise;
    public Vector3 set;
    public float height;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        Instance = this;
        gameObject.SetActive(false);
    }

    public static void spawn()
    {
        timer = new Timer(duration, false, sunset);
        FadeScript.Instance.IsNight = false;
        Instance.gameObject.SetActive(true);
    }

    static void sunset()
    {
        Instance.gameObject.SetActive(false);
        FadeScript.Instance.IsNight = true;
        DayNightChange.spawnNightClouds();
        if (LoadableObjectManager.loadedLevel == (int)LoadableObjectManager.SceneType.Game)
            QuestController.Sunset();
    }

    public static void despawn()
    {
        if (timer != null)
            timer.Destroy();
        timer = null;
        Instance.gameObject.SetActive(false);
    }

    void Update()
    {
        // TimePassed stops while the timer is paused, so the sun stops with it.
        float t = timer.TimePassed / duration;
        transform.position = Vector3.Lerp(rise, set, t) + Vector3.up * height * Mathf.Sin(Mathf.PI * t);
    }
}
