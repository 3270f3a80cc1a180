/*
 * Runs the level-cleared panel, which call() toggles open or closed. setTextVisible fills in the
 * island picture, the quest list and the moustache. MarkStamped then walks the quest stamps one at
 * a time. Each stamp that improves advances the moustache sprite and delays the next stamp by a
 * second. After the last stamp it either sends the player to world 1 through the menu, shows a
 * bonus unlock, or enables the panel's controls. Restart closes the panel and starts the level
 * over.
 */
using UnityEngine;
using DG.Tweening;

public class LevelClearedScript : LoadableObject {
    public static LevelClearedScript Instance;

    public static bool LaunchSecret = false;

    public Vector3 defaultScale;
    private Animator anim;
    public GameObject[] elements;
    private bool isHidden = true;
    public SpriteRenderer moustache;
    public Sprite[] moustacheSprites;
    private int StampId;
    public BaseControl LevelClearedRestart;
    public BaseControl ShareResult;
    public GameObject moustacheBase;
    public static int[] MoustacheGains = { 20, 25, 30 };
    public BaseControl[] controls;
    public GameObject text;
    public Stamp[] stamps;
    public Sprite stampSprite;
    private int spriteId;
    public SpriteRenderer picture;
    public GameObject unlockInfo;
    public SpriteRenderer bonusPic;
    public Sprite[] bonusSprites;

    public GameObject[] textLocals;

    public bool GoingToMenu { get; set; }

    /// <summary>
    /// Shared easing for the moustache's first appearance, giving it an elastic overshoot.
    /// </summary>
    private static DG.Tweening.TweenParams tpars = new TweenParams().SetEase(Ease.OutElastic);

    private void SetControlsActive(bool value)
    {
        foreach (BaseControl control in controls)
        {
            control.Active = value;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
        anim = GetComponent<Animator>();
        SetElementsVisible(false);

        LevelClearedRestart.Active = true;
        LevelClearedRestart.OnActivate += delegate
        {
            Restart();
        };

        // Stretches the panel horizontally by the screen ratio, once, at Awake.
        transform.localScale = new Vector3(defaultScale.x * ScreenInfo.relation, defaultScale.y, defaultScale.z);

        ShareResult.Active = true;
        ShareResult.OnActivate += delegate
        {
            ShareScreen.Instance.Active = true;
        };

    }

    /// <summary>
    /// call() runs first so the panel takes its closing branch before the level is reset and
    /// started again.
    /// </summary>
    public void Restart()
    {
        MenuSounds.PlaySound(MenuSounds.ClipName.Click);
        call();
        LoadableObjectManager.ResetLevel();
        LoadableObjectManager.GameStart();
    }

    private int progress = -1;

    /// <summary>
    /// Sets stamp StampId from the matching quest's completed flag, and Set reports whether it
    /// improved. StampId must be reset to 0 by ResetStamps before a new run. Example with three
    /// stamps where only the first improves: stamp 0 pulses the moustache and waits 1 second, then
    /// stamps 1 and 2 are handled in one call chain.
    /// </summary>
    public void MarkStamped()
    {
        bool improved = stamps[StampId].Set(PauseQuestDisplay.Instance.Target.quests[StampId].completed);
        if (improved)
        {
            MoustacheEffect();
        }
        StampId++;
        if (StampId < stamps.Length)
        {
            if (improved)
            {
                Invoke("MarkStamped", 1f);
            }
            else
            {
                MarkStamped();
            }
        }
        else
        {
            // Reached once, after the last stamp.
            QuestInformer.Instance.resetQuests();
            if (LaunchSecret)
            {
                Invoke("BackToSecret", 1.5f);
            }
            else
            {
                if (BonusInterface.ShowUnlockInfo)
                {
                    ShowUnlockInfo();
                    // Clearing the flag makes the unlock info show once; the controls are then
                    // enabled by EndAnimation when the pop-in finishes.
                    BonusInterface.ShowUnlockInfo = false;
                }
                else
                {
                    SetControlsActive(true);
                }
            }
            
        }
    }

    /// <summary>
    /// Points the loader and menu at world 1, level 0 and the map, and marks GoingToMenu so ToMenu
    /// loads the main menu. call() here closes the panel.
    /// </summary>
    private void BackToSecret()
    {
        CustomLoadingManager.world = 1;
        MenuQuestDisplay.chapter = 1;
        CustomLoadingManager.level = 0;
        MenuQuestDisplay.part = 0;
        NewMenuScript.JumpToMap = true;
        QuestInformer.Instance.resetQuests();
        ControlsScript.Instance.hide();
        LoadableObjectManager.ResetLevel();
        GoingToMenu = true;
        call();
    }

    private void MoustacheEffect()
    {
        // spriteId counts the improved stamps since setTextVisible set it to 0, so the sprite
        // index equals that count.
        spriteId++;
        moustache.sprite = moustacheSprites[spriteId];
        ScaleMoustache();
    }

    public void ScaleMoustache()
    {
        // Pulses the moustache up to scale 1 and back to 0.75, taking 0.3 seconds each way.
        moustache.transform.DOScale(1.0f, 0.3f).OnComplete(delegate
        {
            moustache.transform.DOScale(0.75f, 0.3f);
        });
    }

    public void ShowMoustache()
    {
        moustacheBase.transform.DOScale(1.5f, 1.5f);
        moustache.transform.DOScale(0.75f, 1.0f).SetAs(tpars);
    }

    public void ResetStamps()
    {
        for (int i = 0; i < stamps.Length; i++)
        {
            stamps[i].Reset();
        }
        StampId = 0;
    }

    public void SetElementsVisible(bool value)
    {
        foreach (GameObject element in elements)
        {
            element.SetActive(value);
        }
    }

    public void ShowUnlockInfo()
    {
        // Grade is 1-based here, so grade 1 uses bonusSprites[0].
        bonusPic.sprite = bonusSprites[BonusInterface.Grade - 1];
        unlockInfo.SetActive(true);
        unlockInfo.transform.localScale = Vector3.zero;
        unlockInfo.transform.DOScale(1.0f, 0.7f).OnComplete(delegate
        {
            EndAnimation();
        });
    }

    public void EndAnimation()
    {
        SetControlsActive(true);
    }

    /// <summary>
    /// Island picture positions, indexed by world.
    /// </summary>
    private static Vector3[] positions = new Vector3[] {
        new Vector3(3, 1.5f, -0.01f),
        new Vector3(3, 1.6f, -0.01f)
    };

    public void setTextVisible()
    {

        // Only worlds 0 and 1 get an island sprite, and other worlds keep the current one. The
        // level number indexes the island array.
        switch (CustomLoadingManager.world)
        {
            case 0:
                picture.sprite = SpriteManager.Instance.World1Islands[CustomLoadingManager.level];
                break;
            case 1:
                picture.sprite = SpriteManager.Instance.World2Islands[CustomLoadingManager.level];
                break;
            default:
                break;
        }
        picture.transform.localPosition = positions[CustomLoadingManager.world];
        
        BonusInterface.SetGrade(CustomLoadingManager.level);
        SetElementsVisible(true);
        progress = PauseQuestDisplay.Instance.ShowTasks(false);
        moustache.sprite = moustacheSprites[0];
        moustacheBase.transform.localScale = Vector3.zero;
        moustache.transform.localScale = Vector3.zero;
        ShowMoustache();
        SetControlsActive(false);
        spriteId = 0;
        // Stamping starts one second after the panel contents appear.
        Invoke("MarkStamped", 1);
    }

    public override void OnInit()
    {
        GoingToMenu = false;
        for (int i = 0; i < textLocals.Length; i++)
        {
            // Only the text object for the current language stays active.
            textLocals[i].SetActive(i == GameState.LanguageId);
        }
        unlockInfo.SetActive(false);
        gameObject.SetActive(false);
    }

    public void call()
    {
        isHidden = !isHidden;

        if (!isHidden)
        {
            // Opening runs the quest checks before the loadable objects are told that the level
            // was cleared.
            QuestController.LevelClearedChecks();
            anim.Play("OpenStandard");
            LoadableObjectManager.LevelCleared();
        }
        else
        {
            ResetStamps();
            SetElementsVisible(false);
            unlockInfo.SetActive(false);
            PauseQuestDisplay.Instance.Clear(false);
            anim.Play("CloseStandard");
            WeaponScript.Instance.setWorking(true);
            ControlsScript.Instance.setPauseVisible(true);
            ControlsScript.play();
        }
    }

    
    /// <summary>
    /// Does nothing unless BackToSecret set GoingToMenu; the flag is cleared before the scene
    /// loads.
    /// </summary>
    public void ToMenu()
    {
        if (GoingToMenu)
        {
            GoingToMenu = false;
            gameObject.SetActive(false);
            LoadableObjectManager.LoadLevel((int)LoadableObjectManager.SceneType.MainMenu);
        }
    }

}
