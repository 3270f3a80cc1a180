/*
 * Wires the in-game control buttons (pause, pause-menu reset and restart, game-over and
 * level-cleared choices) to game-flow actions and moves the pause button between its in-game and
 * pause-menu spots. OnInit subscribes every handler and hides the object, and OnGameStart shows it
 * again. Pause-menu choices are not run at once: PauseToMenu and PauseRestart only set
 * resetAllowed, and Update carries out the request one frame later. Other handlers act directly
 * through the PauseScript, GameOverScript, LevelClearedScript and LoadableObjectManager
 * singletons.
 */
using UnityEngine;

public class ControlsScript : LoadableObject {
    public static ControlsScript Instance;
    public BaseControl pauseControl;
    public BaseControl resetControl;
    public BaseControl restartControl;
    public BaseControl gameOverResetControl;
    public BaseControl gameOverRestartControl;
    public BaseControl levelClearedResetControl;
    public BaseControl levelClearedNext;
    /// <summary>
    /// Set only at the end of OnInit, so Update does nothing before the handlers are wired.
    /// </summary>
    private bool inited;

    /// <summary>
    /// Pending pause-menu request read by Update: 0 is none, 1 restarts the level, 2 leaves for the
    /// menu.
    /// </summary>
    private int resetAllowed;
    /// <summary>
    /// True once Update has seen a pending request for one frame; the request runs on the next
    /// frame.
    /// </summary>
    private bool frameskipped;

    public static void pause()
    {
    }
    public static void play()
    {
    }
    /// <summary>
    /// The reset and restart buttons start inactive because they belong to the pause menu and are
    /// switched on only by OnGamePaused(true).
    /// </summary>
    public override void OnInit() {
        pauseControl.OnActivate += delegate {
            pauseGame();
        };
        pauseControl.Active = true;
        resetControl.OnActivate += delegate 
        {
            PauseToMenu();
        };
        resetControl.Active = false;
        restartControl.OnActivate += delegate
        {
            PauseRestart();
        };
        restartControl.Active = false;
        gameOverResetControl.OnActivate += delegate
        {
            GameOverToMenu();
        };
        gameOverResetControl.Active = true;
        gameOverRestartControl.OnActivate += delegate
        {
            GameOverRestart();
        };
        gameOverRestartControl.Active = true;
        levelClearedResetControl.OnActivate += delegate
        {
            LevelCleared();
        };
        levelClearedResetControl.Active = true;
        levelClearedNext.OnActivate += delegate
        {
            LoadNext();
        };
        levelClearedNext.Active = true;
        inited = true;
        hide();
    }

    private void LoadNext()
    {
        // Moves to the next level in the world, or at its end from world 0 to world 1 level 0. For
        // example, with size 5 and level 4, 5 < 5 fails, so world 0 becomes 1. On the last level
        // of any other world no counter changes, but the map is still shown.
        if (CustomLoadingManager.level + 1 < GameState.size)
        {
            CustomLoadingManager.level++;
            MenuQuestDisplay.part++;
        }
        else if (CustomLoadingManager.world == 0)
        {
            CustomLoadingManager.world++;
            MenuQuestDisplay.chapter++;
            CustomLoadingManager.level = 0;
            MenuQuestDisplay.part = 0;
        }

        NewMenuScript.JumpToMap = true;
        gameOverResets();
        LevelClearedScript.Instance.GoingToMenu = true;
        LevelClearedScript.Instance.call();
    }

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }
    public void hide()
    {
        gameObject.SetActive(false);
    }
    public void show()
    {
        gameObject.SetActive(true);
    }
    public override void OnGameStart()
    {
        gameObject.SetActive(true);
        show();
        pauseControl.Active = true;
    }
    public override void OnLevelCleared()
    {
        setPauseVisible(false);
        pause();
    }
    public override void OnGameOver()
    {
        setPauseVisible(false);
        pause();
    }

    /// <summary>
    /// Where the pause button sat before pausing, so unpausing can put it back.
    /// </summary>
    private Vector3 pausePosition;
    public override void OnGamePaused(bool paused)
    {
        if (paused){
            pause();
            pausePosition = pauseControl.transform.position;
            // During the boss finish the button keeps its sprite and is moved to (0, 8, 0) instead
            // of to the pause-menu spot.
            if (!BossVictoryScreen.BossFinishSequence) {
                pauseControl.GetComponent<SpriteRenderer>().sprite = PauseScript.Instance.play;
                pausePosition = pauseControl.transform.position;
                pauseControl.transform.localScale = PauseScript.Instance.transform.localScale;
                // The pause-menu spot is held in viewport coordinates, so it is turned into a
                // world point; z is then copied over because that conversion gives a z unrelated
                // to the layer wanted.
                Vector3 buttonPos = Camera.main.ViewportToWorldPoint(PauseScript.Instance.pauseButtonPos);
                buttonPos.z = PauseScript.Instance.pauseButtonPos.z;
                pauseControl.transform.position = buttonPos;
            } else {
                pauseControl.transform.position = Vector3.up * 8f;
            }
            resetControl.Active = true;
            restartControl.Active = true;
        }else{
            play();
            resetControl.Active = false;
            restartControl.Active = false;
            pauseControl.GetComponent<SpriteRenderer>().sprite = PauseScript.Instance.pause;
            pauseControl.transform.localScale = Vector3.one;
            pauseControl.transform.position = pausePosition;
        }
    }
    private void pauseGame()
    {
        // Pausing is ignored while the death or level-cleared sequence plays.
        if ((MHControlScript.DeathSequence || MHControlScript.LevelClearedSequence))
            return;
        PauseScript.Instance.call();
    }
    private void gameOverResets()
    {
        QuestInformer.Instance.resetQuests();
        hide();
        LoadableObjectManager.ResetLevel();
    }
    private void pauseResets()
    {
        hide();
        PauseScript.Instance.call();
    }
    private void PauseToMenu()
    {
        // PauseScript is told it is going to the menu now, but it is only called on a later frame
        // from Update's case 2.
        resetAllowed = 2;
        PauseScript.Instance.GoingToMenu = true;
    }
    private void PauseRestart()
    {
        MenuSounds.PlaySound(MenuSounds.ClipName.Click);
        resetAllowed = 1;
    }
    public void GameOverToMenu() {
        QuestInformer.Instance.resetQuests();
        gameOverResets();
        GameOverScript.Instance.call();
        GameOverScript.Instance.gameObject.SetActive(false);
        LoadableObjectManager.LoadLevel((int)LoadableObjectManager.SceneType.MainMenu);
    }
    private void GameOverRestart()
    {
        MenuSounds.PlaySound(MenuSounds.ClipName.Click);
        GameOverScript.Instance.call();
        LoadableObjectManager.ResetLevel();
        LoadableObjectManager.GameStart();
    }
    private void LevelCleared()
    {
        gameOverResets();
        LevelClearedScript.Instance.GoingToMenu = true;
        LevelClearedScript.Instance.call();
    }
    public void setPauseVisible(bool value)
    {
        // Only the sprite's alpha is changed (1 or 0); the control's Active flag is left alone.
        Color alpha = pauseControl.gameObject.GetComponent<SpriteRenderer>().color;
        if (value)
        {
            alpha.a = 1;
        }else
        {
            alpha.a = 0;
        }
        pauseControl.gameObject.GetComponent<SpriteRenderer>().color = alpha;
    }
    public override void OnLevelLoad(int level)
    {
        switch (level)
        {
            // Only loading the main menu hides the controls; any other scene leaves them as they
            // are.
            case (int)LoadableObjectManager.SceneType.MainMenu:
                {
                    gameObject.SetActive(false);
					return;
                }
            default:
                {
					return;
                }
        }
    }

    void Update() {
        if (!inited)
            return;

        if (Input.GetKeyDown("e") == true)
        {
            QuestController.cur.quests[0].AddProgress(1);
        }

        if (resetAllowed == 0)
            return;
        // The first Update after a request only sets frameskipped, so the action runs one frame
        // after the button was pressed.
        if (frameskipped)
        {
            if (resetAllowed == 1)
            {
                resetAllowed = 0;
                frameskipped = false;
                // Both requests call pauseResets, which hides the controls and calls PauseScript;
                // only a restart then also resets and restarts the level.
                pauseResets();
                LoadableObjectManager.ResetLevel();
				LoadableObjectManager.GameStart();
				return;
            }else
            if (resetAllowed == 2)
            {
                resetAllowed = 0;
                frameskipped = false;
                pauseResets();
			}
			return;
		}
		frameskipped = true;
    }
}
