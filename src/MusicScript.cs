/*
 * Keeps one music player alive across scenes, picks the track for each scene or game event, and
 * drives music pitch and the music and sound volumes through exposed mixer parameters. Scene loads
 * and the LoadableObjectManager callbacks (start, pause, game over, level cleared) choose the
 * clip. During play Update rotates to a new random track every timeout seconds. A stored volume
 * lets pause silence sounds and unpause restore the level set before.
 */
using UnityEngine;
using UnityEngine.Audio;
using Random = UnityEngine.Random;

public class MusicScript : LoadableObject
{
    public static MusicScript Instance;
    AudioSource source;

    public AudioClip[] InGame;
    public AudioClip[] InGame2;
    public AudioClip[] BossMusic;
    public AudioClip menu;

    public AudioClip win;
    public AudioClip lose;
    
    public AudioMixer mixer;
    public AudioMixerSnapshot standard;
    public AudioMixerSnapshot effected;

    /// <summary>
    /// Seconds a game track plays before Update switches to another one.
    /// </summary>
    static float timeout = 90;

    public static Vector2 VolumeLimits = new Vector2(-40, 0);

    public static float MusicVolume { get; set; }
    public static float SoundVolume { get; set; }

    private float timer;
    private float baseVolume = 0.8F;
    private float soundVolume = 0.8F;
    
    private static float volume = 1;
    /// <summary>
    /// Index of the current game track; -1 marks menu, win, lose or boss music, and stops Update
    /// from rotating tracks.
    /// </summary>
    private int id = -1;

    protected override void Awake()
    {
        source = GetComponent<AudioSource>();
        Instance = this;
        DontDestroyOnLoad(gameObject);
        LoadableObjectManager.Add(this);
    }

    void Start()
    {
        SetMusicVolume(MusicVolume);
        SetSoundVolume(SoundVolume);
    }

    /// <summary>
    /// Game and Tutorial change nothing here; game music begins when OnGameStart calls
    /// PlayGameMusic.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        switch (level) {
            case (int)LoadableObjectManager.SceneType.MainMenu: {
                    SetPitch(1f);
                    PlayMenuMusic();
                    break;
                }
            case (int)LoadableObjectManager.SceneType.Game: {
                    break;
                }
            case (int)LoadableObjectManager.SceneType.Comics: {
                    PlayMenuMusic();
                    break;
                }
            case (int)LoadableObjectManager.SceneType.Tutorial: {
                    break;
                }
        }
    }

    public void PlayMenuMusic()
    {
        id = -1;
        source.clip = menu;
        source.Play();
    }

    public void PlayWinMusic()
    {
        id = -1;
        source.clip = win;
        SetPitch(1f);
        source.Play();
    }

    public void PlayDeathMusic()
    {
        id = -1;
        source.clip = lose;
        source.Play();
    }

    public void PlayGameMusic()
    {
        // Levels below 9, and every level of world 2, get regular tracks; other levels play the
        // boss clip at index world.
        if (CustomLoadingManager.level < 9 || CustomLoadingManager.world == 2)
        {
            // World 0 uses InGame and every other world uses InGame2.
            AudioClip[] tracks = CustomLoadingManager.world == 0 ? InGame : InGame2;
            if (id == -1)
            {
                id = Random.Range(0, tracks.Length);
            }
            else
            {
                // Picks from one fewer slot and skips over the current index, so the new track
                // always differs from the last: with 4 tracks and id 2, j is 0 to 2, and j = 2
                // becomes 3.
                int j = Random.Range(0, tracks.Length - 1);
                id = j < id ? j : j + 1;
            }
            source.clip = tracks[id];
            timer = timeout;
            source.Play();
        }
        else
        {
            source.clip = BossMusic[CustomLoadingManager.world];
            timer = timeout;
            source.Play();
        }
    }

    public void SetPitch(float value)
    {
        mixer.SetFloat("MusicPitch", value);
    }

    public override void OnGamePaused(bool paused)
    {
        SetSoundVolume(paused ? 0 : volume, true);
        if (paused)
            effected.TransitionTo(0.5f);
        else
            standard.TransitionTo(0.5f);
    }

    public override void OnGameStart()
    {
        PlayGameMusic();
        SetSoundVolume(volume);
    }

    public void SetMusicVolume(float value)
    {
        // Maps 0..1 linearly onto VolumeLimits in decibels, so 0.5 gives -20, while 0 goes to -80
        // to mute fully.
        mixer.SetFloat("MusicVolume", value == 0 ? -80 : VolumeLimits.x + value * (VolumeLimits.y - VolumeLimits.x));
        MusicVolume = value;
    }

    public void PauseSoundChange(float value)
    {
        volume = value;
        SoundVolume = value;
    }

    public void SetSoundVolume(float value, bool PauseEvent = false)
    {
        // Sound effects are scaled by baseVolume, so a value of 1 becomes 0.8, which maps to -8
        // dB.
        soundVolume = baseVolume * value;
        // A pause call sets the mixer to silence but keeps the stored volume, so unpausing in
        // OnGamePaused restores the earlier level.
        if (!PauseEvent)
        {
            volume = value;
            SoundVolume = value;
        }
        mixer.SetFloat("SoundVolume", soundVolume == 0 ? -80 : VolumeLimits.x + soundVolume * (VolumeLimits.y - VolumeLimits.x));
    }

    public override void OnGameOver()
    {
        PlayDeathMusic();
    }

    public override void OnLevelCleared()
    {
        PlayWinMusic();
    }

    private void Update()
    {
        // Time only runs down while a game track is playing, so menu, win and lose music never get
        // replaced.
        if (source.isPlaying && id != -1)
        {
            timer -= Time.deltaTime;
            if (timer <= 0)
            {
                PlayGameMusic();
                timer = timeout;
            }
        }
        
    }
}
