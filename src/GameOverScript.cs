/*
 * Shows and hides the game-over panel and wires its resume and shop buttons. Each call to call()
 * flips the panel between shown and hidden. Showing it counts game-overs in a cycle of three to
 * pick which button group appears. Hiding it resumes the weapon, the pause button and play. The
 * resume button passes Continue to the rewarded-ad call, and Continue leads through backToGame to
 * restarting the game systems and calling call() again to hide the panel. The shop button flags
 * the shop to open on return and goes back to the menu.
 */
using DG.Tweening;
using UnityEngine;

public class GameOverScript : LoadableObject
{
    /// <summary>
    /// Counts shown game-overs; call() wraps it back to 0 after the third, so it runs 1, 2, 3, 1,
    /// and so on.
    /// </summary>
    public static int DeathCount = 0;
    /// <summary>
    /// Set from the current score when group 1 is shown, and cleared to 0 when the panel hides.
    /// </summary>
    public static int SavedCoins = 0;

    private bool isHidden = true;
    public Sprite[] numbers;
    public GameObject[] numObjs;

    public BaseControl[] controls;
    public BaseControl resume;
    public BaseControl shop;

    public static GameOverScript Instance;

    public Vector3 hidden;
    public Vector3 shown;
    public float z;
    private Vector3 fhidden;
    private Vector3 fshown;

    private string numval;
    private bool transitioning;
    private Animator anim;

    public GameObject[] groups;
    public Vector2[] xPositions;

    /// <summary>
    /// True when any garage grade other than index 2 is below 3 and the coins exceed the bound for
    /// that grade. Example: grade 1 with 50 coins compares against 45 and returns true. Grades of 3
    /// or more are skipped, which also keeps the bounds index within 0..2.
    /// </summary>
    private bool CheckShopCondition()
    {
        int[] bounds = { 35, 45, 55 };
        for (int i = 0; i < GameState.GarageGrades.Length; i++)
        {
            if (i != 2 && GameState.GarageGrades[i] < 3 && GameState.coins > bounds[GameState.GarageGrades[i]])
            {
                return true;
            }
        }
        return false;
    }

    public bool inAction()
    {
        return transitioning;
    }

    protected override void Awake()
    {
        base.Awake();

        Instance = this;

        resume.Active = true;
        // Two handlers run on activation: the ad request, then disabling the pause control, which
        // backToGame turns back on.
        resume.OnActivate += delegate {
            AdManager.ShowRewardedAd(Continue);
        };
        resume.OnActivate += delegate {
            ControlsScript.Instance.pauseControl.Active = false;
        };

        shop.Active = true;
        shop.OnActivate += delegate
        {
            GoToShop();
        };
    }

    public void Continue()
    {
        // Delays the return to play by 0.15 seconds; Unity's Invoke finds backToGame by its name.
        Invoke("backToGame", 0.15f);
    }

    private void GoToShop()
    {
        NewMenuScript.JumpToShop = true;
        ShopManager.ReturnToMap = true;
        ShopManager.WorldIndex = CustomLoadingManager.world;
        ShopManager.fromGame = true;
        ControlsScript.Instance.GameOverToMenu();
    }

    private void backToGame()
    {
        ControlsScript.Instance.pauseControl.Active = true;
        MusicScript.Instance.PlayGameMusic();
        SpawnerScript.Instance.Active = true;
        CanvasScript.Instance.OnGameStart();
        QuestInformer.Instance.OnGameStart();
        // The panel is shown at this point, so call() takes its hiding branch, which also restarts
        // the weapon and the pause display.
        call();
        StarScoreDisplay.Instance.OnLevelReset();
        BackgroundPooler.Instance.Active = true;
        MHControlScript.Instance.OnGameStart();
        MHControlScript.Instance.SetResurrectState();
        MHControlScript.TempProtection(2);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Activates only the group at index id and moves the first two controls to that group's x
    /// positions: xPositions[id].x for controls[0] and .y for controls[1]. id must be a valid index
    /// into xPositions, and controls needs at least two entries.
    /// </summary>
    public void SetGroupActive(int id)
    {
        if (id == 1)
        {
            // Group 1 stores the current score value before it appears.
            SavedCoins = ScoreScript.Instance.getCurrentValue();
        }
        for (int i = 0; i < groups.Length; i++)
        {
            groups[i].SetActive(id == i);
        }
        controls[0].transform.localPosition = new Vector3(
            xPositions[id].x,
            controls[0].transform.localPosition.y,
            -0.01f);
        controls[1].transform.localPosition = new Vector3(
            xPositions[id].y,
            controls[1].transform.localPosition.y,
            -0.01f);
    }

    /// <summary>
    /// Converts the viewport positions to world space at depth z and places the panel at the hidden
    /// one.
    /// </summary>
    void setPosition()
    {
        fhidden = Camera.main.ViewportToWorldPoint(hidden);
        fhidden.z = z;
        fshown = Camera.main.ViewportToWorldPoint(shown);
        fshown.z = z;
        transform.position = fhidden;
    }

    public override void OnInit()
    {
        anim = GetComponent<Animator>();
        gameObject.SetActive(false);
    }

    public override void OnGameOver()
    {
        transitioning = true;
    }

    /// <summary>
    /// Ends the transition and re-enables the controls only while the panel is shown.
    /// </summary>
    public void setCoinInfoVisible()
    {
        if (!isHidden)
        {
            transitioning = false;
            setControlsActive(true);
        }
    }

    public void call()
    {
        isHidden = !isHidden;

        if (!isHidden)
        {
            gameObject.SetActive(true);

            DeathCount++;
            // The second game-over offers the shop group when CheckShopCondition holds, the third
            // shows group 1, and every other count shows group 0.
            switch (DeathCount)
            {
                case 2:
                    if (CheckShopCondition())
                    {
                        SetGroupActive(2);
                    }
                    else
                    {
                        SetGroupActive(0);
                    }
                    break;
                case 3:
                    SetGroupActive(1);
                    break;
                default:
                    SetGroupActive(0);
                    break;
            }
            if (DeathCount >= 3)
                DeathCount = 0;

            anim.Play("GameOverShow");
            // Controls stay disabled until setCoinInfoVisible turns them on.
            setControlsActive(false);

        }
        else
        {
            SavedCoins = 0;
            anim.Play("GameOverHide");
            setControlsActive(false);
            WeaponScript.Instance.setWorking(true);
            ControlsScript.Instance.setPauseVisible(true);
            ControlsScript.play();
            // transitioning stays true through the hide animation, and inAction reports it.
            transitioning = true;
        }
    }

    private void setControlsActive(bool value)
    {
        foreach (BaseControl control in controls)
        {
            control.Active = value;
        }
    }
}
