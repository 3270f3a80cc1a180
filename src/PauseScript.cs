/*
 * Drives the in-game pause panel. call toggles it and pauses or resumes through
 * LoadableObjectManager; on opening it moves the panel to a fixed screen point, plays the show
 * animation and fills it through ShowInfo. In the game scene that means the level picture, the
 * standard or challenge elements and the music and sound toggles; other scenes get only the two
 * tutorial elements. Closing hides that content, clears the quest or challenge display, plays the
 * hide animation and calls ToMenu, which leaves for the main menu only when GoingToMenu was set
 * beforehand.
 */
using UnityEngine;

public class PauseScript : LoadableObject
{
    /// <summary>
    /// Base scale; OnGameStart stretches only its x by the screen ratio.
    /// </summary>
    public static UnityEngine.Vector3 defaultScale = new UnityEngine.Vector3(1.39f, 1.39f, 1);
    public static PauseScript Instance;
    /// <summary>
    /// Set at once on pause and cleared 0.1 s after resume, so checks made just after a resume
    /// still read paused.
    /// </summary>
    public static bool paused = false;

    /// <summary>
    /// Point where the panel opens, computed in OnGameStart.
    /// </summary>
    static UnityEngine.Vector3 position;

    public Sprite pause;
    public Sprite play;
    public Vector3 hidden, shown;
    public float z;
    public Vector3 pauseButtonPos;

    public GameObject[] elements;  

    public GameObject[] StandardElements;
    public GameObject[] ChallengeElements;

    /// <summary>
    /// Indexed by the current world number, so it needs an entry for each world that reaches it.
    /// </summary>
    private static Vector3[] positions = new Vector3[]
    {
        new Vector3(2.65f, 0.75f, -0.01f),
        new Vector3(2.65f, 0.75f, -0.01f)
    };

    public SpriteRenderer picture;

    public BaseControl AltContinue;

    public PushControl SwitchMusic; 
    public PushControl SwitchSound; 

    public Sprite[] music;
    public Sprite[] sound;

    bool tutorialShown;

    public bool GoingToMenu
    {
        get;
        set;
    }

    bool isHidden = true;

    /// <summary>
    /// True while the panel is open or while the tutorial pause from tutorialCall is on.
    /// </summary>
    public bool isPaused()
    {
        return !isHidden || tutorialShown;

    }

    /// <summary>
    /// Showing turns on the common elements plus only the group that matches the challenge mode;
    /// hiding turns off all three groups whatever the mode.
    /// </summary>
    void SetElementsVisible(bool value)
    {
        foreach (GameObject t in elements)
        {
            t.SetActive(value);
        }

        if(GameState.challenge || !value)
        foreach (GameObject t in ChallengeElements)
        {
            t.SetActive(value);
        }

        if(!GameState.challenge || !value)
        foreach (GameObject t in StandardElements)
        {
            t.SetActive(value);
        }
    }
        
    public void ShowInfo()
    {
        if (LoadableObjectManager.loadedLevel == (int)LoadableObjectManager.SceneType.Game)
        {
            if (!GameState.challenge)
            {
               // World3 levels keep the existing picture and its position.
               if(CustomLoadingManager.world != (int) CustomLoadingManager.World.world3)
               {
                   switch( CustomLoadingManager.world)
                   {
                       case((int) CustomLoadingManager.World.world1):
                       picture.sprite = SpriteManager.Instance.World1Islands[CustomLoadingManager.level];
                       break;
                       case((int) CustomLoadingManager.World.world2):
                       picture.sprite = SpriteManager.Instance.World2Islands[CustomLoadingManager.level];
                       break;
                   }

                   picture.transform.localPosition = positions[CustomLoadingManager.world];
               }               

           }

           SetElementsVisible(true);
           // Sprite index 1 means on and 0 means off, the same convention MusicControl and
           // SoundControl use.
           SwitchMusic.GetComponent<SpriteRenderer>().sprite = music[MusicScript.MusicVolume > 0f ? 1 : 0];
           SwitchSound.GetComponent<SpriteRenderer>().sprite = sound[MusicScript.SoundVolume > 0f ? 1 : 0];

        } else
        {
            SetTutorialPause(true);
        }
    }

    /// <summary>
    /// World3 shows no quest or challenge details, but the alternate continue control is enabled in
    /// every case.
    /// </summary>
    public void ShowQuestDetails()
    {
        if(CustomLoadingManager.world != (int)CustomLoadingManager.World.world3)
        {
            if (GameState.challenge)
            {
                ChallengeInfo.SetVisible(true, true, true);            
            }
            else
            {
                PauseQuestDisplay.Instance.ShowTasks(true);
            }
        }

        AltContinue.Active = true;
    }
    
    protected override void Awake()
    {
        base.Awake();

        Instance = this;

        // The panel starts with all content hidden and its object inactive; OnGameStart activates
        // it.
        SetElementsVisible(false);
        gameObject.SetActive(false);
        GoingToMenu = false;

        AltContinue.OnActivate += () => call();

        SwitchMusic.OnActivate += () => MusicControl();
        SwitchMusic.Active = true;

        SwitchSound.OnActivate += () => SoundControl();
        SwitchSound.Active = true;

    }

    /// <summary>
    /// Volume before the last mute. -1 means nothing has been muted yet, so unmuting falls back to
    /// full volume 1.
    /// </summary>
    float savedMusic = -1f;

    void MusicControl()
    {
        if(MusicScript.MusicVolume > 0f)
        {
            savedMusic = MusicScript.MusicVolume;
            MusicScript.Instance.SetMusicVolume(0f);
            SwitchMusic.GetComponent<SpriteRenderer>().sprite = music[0];
        } else
        {
            if(savedMusic != -1f)
            {
                MusicScript.Instance.SetMusicVolume(savedMusic);
            } else
            {
                MusicScript.Instance.SetMusicVolume(1f);
            }
            SwitchMusic.GetComponent<SpriteRenderer>().sprite = music[1];
        }
    }

    float savedSound = -1f;
    /// <summary>
    /// Same toggle as MusicControl, applied to sound effects through PauseSoundChange.
    /// </summary>
    void SoundControl()
    {
        if (MusicScript.SoundVolume > 0f)
        {
            savedSound = MusicScript.SoundVolume;
            MusicScript.Instance.PauseSoundChange(0f);
            SwitchSound.GetComponent<SpriteRenderer>().sprite = sound[0];
        }
        else
        {
            if (savedSound != -1f)
            {
                MusicScript.Instance.PauseSoundChange(savedSound);
            }
            else
            {
                MusicScript.Instance.PauseSoundChange(1f);
            }

            SwitchSound.GetComponent<SpriteRenderer>().sprite = sound[1];
        }

    }

    void setPosition()
    {
        // Converts the viewport hidden and shown points to world space at depth z and places the
        // panel at the hidden point; needs Camera.main.
        fhidden = Camera.main.ViewportToWorldPoint(hidden);
        fhidden.z = z;

        fshown = Camera.main.ViewportToWorldPoint(shown);
        fshown.z = z;

        transform.position = fhidden;
    }

    Vector3 fhidden, fshown;

    Animator anim;

    public override void OnInit()
    {
        anim = GetComponent<Animator>();
    }

    public override void OnGameStart()
    {
        gameObject.SetActive(true);
        // A ratio of 1.2 gives x = 1.39 × 1.2 = 1.668, while y stays 1.39.
        transform.localScale = new Vector3(defaultScale.x * ScreenInfo.relation, defaultScale.y, defaultScale.z);

        
        // Three quarters across and halfway up the viewport, at z -5.1.
        position = Camera.main.ViewportToWorldPoint(new Vector3(.75f, .5f, 0f));
        position.z = -5.1f;
    }

    public void ToMenu()
    {
        // The flag is cleared first so one request leads to one scene load.
        if(GoingToMenu)
        {
            GoingToMenu = false;

            if (LoadableObjectManager.loadedLevel == (int)LoadableObjectManager.SceneType.Game)
            {
                LoadableObjectManager.ResetLevel();

                // Non-challenge levels outside world3 return to the map.
                if (!GameState.challenge && CustomLoadingManager.world != (int) CustomLoadingManager.World.world3)
                {
                    NewMenuScript.JumpToMap = true;
                }
            }
            else
            {
                IntroLevel.Instance.tutorialPooler.Destroy();
                IntroLevel.Instance.EndFinal();
            }

            LoadableObjectManager.LoadLevel((int)LoadableObjectManager.SceneType.MainMenu);
        }
    }

    public void tutorialCall()
    {
        // Pausing stops spawning, the weapon and background scrolling and shows the pause button.
        // Resuming restarts the three but leaves the button as it is.
        tutorialShown = !tutorialShown;

        if(tutorialShown)
        {
            SpawnerScript.Instance.Active = false;
            WeaponScript.Instance.setWorking(false);
            BackgroundPooler.Instance.Active = false;
            ControlsScript.Instance.setPauseVisible(true);
        } else
        {
            SpawnerScript.Instance.Active = true;
            WeaponScript.Instance.setWorking(true);
            BackgroundPooler.Instance.Active = true;            
        }
    }

    void WakeButtonUp()
    {        
        ControlsScript.Instance.pauseControl.Active = true;
        ControlsScript.Instance.setPauseVisible(true);
    }

    void SetPausedFalse()
    {
        paused = false;
    }

    public override void OnGamePaused(bool paused)
    {
        if(paused)
        {
            // Cancelling a pending clear keeps a quick resume-then-pause from leaving the flag
            // false while the game is paused.
            CancelInvoke("SetPausedFalse");
            PauseScript.paused = paused;
        }  
        else
        {
            Invoke("SetPausedFalse", .1f);
        }

        if (LoadableObjectManager.loadedLevel == (int)LoadableObjectManager.SceneType.Tutorial)
        {
            if (paused)
            {
                // A tutorial pause not made by the pause button hides and disables that button;
                // after the resume, WakeButtonUp brings it back 0.3 s later.
                if(!Tutorial.pausedByButton)
                {

                    ControlsScript.Instance.setPauseVisible(false);
                    ControlsScript.Instance.pauseControl.Active = false;
                }
            } else
            {
                Invoke("WakeButtonUp", .3f);
            }
        }
    }

    /// <summary>
    /// Needs at least two entries in elements; these two form the whole tutorial panel.
    /// </summary>
    public void SetTutorialPause(bool value)
    {
        elements[0].SetActive(value);
        elements[1].SetActive(value);
    }

    public void call()
    {
        isHidden = !isHidden;

        if (LoadableObjectManager.loadedLevel == (int)LoadableObjectManager.SceneType.Tutorial) 
        {
            // Records whether the tutorial pause came from this button; OnGamePaused reads it.
            Tutorial.pausedByButton = !isHidden;
        }

        LoadableObjectManager.Pause(!isHidden);

        if(!isHidden)
        {
            transform.position = position;
            anim.Play("NewPauseShow");

            ShowInfo();
            
        } else
        {
            if(LoadableObjectManager.loadedLevel == (int)LoadableObjectManager.SceneType.Game)
            {
                SetElementsVisible(false);

                if (GameState.challenge)
                {
                    ChallengeInfo.SetVisible(false, true, false);
                }
                else
                {
                    PauseQuestDisplay.Instance.Clear(true);
                }
            } else
            {
                SetTutorialPause(false);
            }

            AltContinue.Active = false;

            anim.Play("NewPauseHide");
            // Leaving for the menu happens only on close, and only if GoingToMenu was set while
            // the panel was open.
            ToMenu();

            
        }
    }
}
