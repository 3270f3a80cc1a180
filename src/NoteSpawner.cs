using UnityEngine;

/// <summary>
/// Sits on the GuitarHeroEvent object: while the event is shown it spawns the count notes BigBoss
/// asked for, one every interval seconds. NoteScript counts them as passed or missed.
/// </summary>
public class NoteSpawner : MonoBehaviour
{
    public static int count;
    public static int passed;
    public static int missed;

    public float interval = 1f;

    private float timer;

    void OnEnable()
    {
        timer = 0;
    }

    void Update()
    {
        if (SpawnerScript.paused || count <= 0)
            return;
        timer -= Time.deltaTime;
        if (timer <= 0)
        {
            timer = interval;
            count--;
            NoteScript.Spawn();
        }
    }
}
