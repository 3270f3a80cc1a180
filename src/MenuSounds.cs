/*
 * Keeps a single sound-player object alive across scenes and plays menu clips through static
 * calls. A ClipName value is used directly as an index into sources, and StopSound stops only the
 * source that was played last.
 */
using UnityEngine;

public class MenuSounds : MonoBehaviour {

    public enum ClipName {
        Buy,
        Click,
        PageSwitch,
        Error,
    }

    private static bool inited = false;
    private static MenuSounds Instance = null;

    public AudioSource[] sources;

    void Awake()
    {
        // The first instance becomes the shared one, and any later copy, for example from
        // reloading the menu scene, destroys itself.
        if (!inited) {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            inited = true;
        }
        else {
            Destroy(gameObject);
        }
    }

    public static void PlaySound(ClipName name)
    {
        // The enum order must match the order of the sources array, since Click (1) plays
        // sources[1].
        playing = (int)name;
        Instance.sources[playing].Play();
    }

    private static int playing = 0;

    public static void StopSound()
    {
        if (Instance.sources[playing].isPlaying)
            Instance.sources[playing].Stop();
    }

}
