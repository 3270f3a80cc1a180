/*
 * Drives the two kinds of intro scene, chosen by the static first flag: an opening run that ends
 * in the comics scene, and a tutorial run that ends in the main menu. Start builds the matching
 * pooler, destroys the other one and fades a full-screen sprite out. Ending either run fades the
 * sprite back in through Update. In the opening run a timer calls EndLevel, and once the screen is
 * black DelayedEnd loads the comics. In the tutorial run EndLevel starts the cloud scene, which
 * calls EndFinal; when that fade finishes, tutorial completion is saved and the menu loads.
 */
using UnityEngine;
using pelrarix;
using UnityEngine.UI;

public class IntroLevel : MonoBehaviour
{
    public static bool first;
    public static IntroLevel Instance = null;
    public VisualPooler pooler, tutorialPooler;
    public GameObject cloudEvent;
    public GameObject fade;
    private int fading = 0; // 0 - ничего не делаем, 1 - fade in; -1 - fade out
    /// <summary>
    /// Alpha change per second. A full fade from 0 to 1 takes about 1.43 seconds, and the death
    /// sound at 0.7 comes after one second.
    /// </summary>
    private float fadeSpeed = 0.7f;
    private bool shoutFlag = false;
    private SpriteRenderer fadeRend;
    public Animator bookPage;



    public void EndLevel()
    {
        if (first)
        {
            MHControlScript.Instance.Intro = true;
            fading = 1;
            shoutFlag = true;
            // Opening run: darken the screen, play the death sound part-way through, and bring in
            // the book page after 0.75 seconds.
            Invoke("PageEnter",0.75f);
        } else
        {
            ComicsScript.state = 0;
            ControlsScript.Instance.hide();
            // Tutorial run: hide the controls, drop the tutorial pool, and hand the player to the
            // cloud scene with controls off.
            tutorialPooler.Destroy();
            SkyScript.ChangeSkyColor(false, true);
            cloudEvent.SetActive(true);
            MHControlScript.Instance.Intro = true;
            MHControlScript.Instance.SetControlsActive(false, true);
        }
    }

    public void PageEnter() {
        bookPage.gameObject.SetActive(true);
        bookPage.Play("BotPageSwitch");
    }

    public void EndFinal()
    {
        SkyScript.ChangeSkyColor(false, true);
        SwipeHandScript.Instance.ResetModifiers();
        BonusTimers.Instance.Reset();
        MHControlScript.Instance.resetAnims();
        MHControlScript.Instance.sleep();
        MHControlScript.Instance.weapon.SetActive(false);
        WeaponScript.Instance.setWorking(false);
        BackgroundPooler.Instance.Active = false;
        // Starts the fade; the rest of the shutdown happens in Update once alpha reaches 1.
        fading = 1;
        if (!first)
        {
            CanvasScript.Instance.Hide();
            CanvasScript.Instance.gameObject.SetActive(false);
        }
    }
    void Awake()
    {
        BackgroundPooler.Instance.Init();
        fadeRend = fade.GetComponent<SpriteRenderer>();
        // Instance is set in Awake so the cloud scene can reach EndFinal.
        Instance = this;
    }
    void Start()
    {
        if (first)
        {
            pooler.Init();
            Destroy(tutorialPooler.gameObject);
            // The opening run ends on its own after 5.25 seconds.
            new Timer(5.25f, false, EndLevel);
            ControlsScript.Instance.pauseControl.Active = false;
            ControlsScript.Instance.setPauseVisible(false);
        } else
        {
            tutorialPooler.Init();
            MHControlScript.Instance.bonus.gameObject.SetActive(false);
            Destroy(pooler.gameObject);
            ControlsScript.Instance.pauseControl.Active = true;
            ControlsScript.Instance.setPauseVisible(true);
            PauseScript.Instance.OnGameStart();
        }
        // Whatever alpha the fade sprite starts with, the scene opens by fading it out.
        fading = -1;
    }
    void modifyColor(float change)
    {
        Color t = fadeRend.color;
        t.a += change;
        fadeRend.color = t;
    }
    void DelayedEnd()
    {
        MHControlScript.Instance.resetAnims();
        MHControlScript.Instance.sleep();
        MHControlScript.Instance.weapon.SetActive(false);
        WeaponScript.Instance.setWorking(false);
        BackgroundPooler.Instance.Active = false;
        MHControlScript.Instance.Intro = false;
        LoadableObjectManager.LoadLevel((int)LoadableObjectManager.SceneType.Comics);
    }
    void Update()
    {
        switch (fading)
        {
            case -1:
                modifyColor(-fadeSpeed * Time.deltaTime);
                if (fadeRend.color.a <= 0f)
                    fading = 0;
                break;
            case 1:
                modifyColor(fadeSpeed * Time.deltaTime);
                // shoutFlag limits the death sound to one play per opening-run fade.
                if (fadeRend.color.a >= 0.7f && shoutFlag == true)
                {
                    shoutFlag = false;
                    MHControlScript.Instance.playDeathSound();
                }
                if (fadeRend.color.a >= 1)
                {
                    fading = 0;
                    if (first)
                    {
                        // first is cleared here; the tutorial branch sets it back to true before
                        // loading the menu.
                        first = false;
                        pooler.Destroy();
                        new Timer(1, false, DelayedEnd);
                    }
                    else
                    {
                        MHControlScript.Instance.resetAnims();
                        MHControlScript.Instance.sleep();
                        MHControlScript.Instance.weapon.SetActive(false);
                        WeaponScript.Instance.setWorking(false);
                        BackgroundPooler.Instance.Active = false;
                        MHControlScript.Instance.Intro = false;
                        InfoPanel.Clear();
                        SwipeHandScript.Instance.OnGameOver();
                        // Completion is saved only the first time, so later tutorial runs skip the
                        // save.
                        if (!GameState.TutorialFinished)
                        {
                            GameState.TutorialFinished = true;
                            GameState.save();
                        }

                        // Menu state is set to the first world, level, chapter and part, and the
                        // menu opens on the map.
                        CustomLoadingManager.world = 0;
                        CustomLoadingManager.level = 0;
                        NewMenuScript.JumpToMap = true;
                        MenuQuestDisplay.chapter = 0;
                        MenuQuestDisplay.part = 0;
                        // Resets the flag; NewMenuScript.startGame sets it again from TutorialFinished.
                        first = true;
                        ControlsScript.Instance.setPauseVisible(true);
                        ControlsScript.Instance.pauseControl.Active = true;
                        LoadableObjectManager.LoadLevel((int)LoadableObjectManager.SceneType.MainMenu);
                    }
                }
                break;
        }
    }
}
