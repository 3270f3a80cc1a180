/*
 * Converts stepped sound and music settings into volume fractions for the shared MusicScript. The
 * step counts are static, so every instance shares them.
 */
using UnityEngine;

public class SoundControlScript : MonoBehaviour {

    static int maxState = 4;

    public int defState;

    public Sprite on;
    public Sprite off;

    public PushControl[] sound;
    public PushControl[] music;

    public SpriteRenderer[] soundSprites;
    public SpriteRenderer[] musicSprites;

    static int soundState;
    static int musicState;

    static bool inited;

    void Awake() {
        inited = true;
    }

    void SetSoundState(int value)
    {
        soundState = value;
        // A step is divided by maxState, so step 2 of 4 sends 0.5 and step 0 mutes.
        MusicScript.Instance.SetSoundVolume((float)soundState / maxState);
    }

    void SetMusicState(int value)
    {
        musicState = value;
        MusicScript.Instance.SetMusicVolume((float)musicState / maxState);
    }

}
