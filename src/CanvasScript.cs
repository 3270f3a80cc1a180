/*
 * Drives the in-game UI canvas: hideable panels shown or hidden together, a set of buttons, and
 * separate story and challenge score groups. It follows LoadableObjectManager events: it hides on
 * level clear, game over and reset, and reset also shows the buttons. On game start InitUI resets
 * the score, restores saved coins and chooses which score group and bonus panel stay visible.
 * Indexes 3, 5 and 6 of hideable are treated as the bonus, weapon and second bonus panels.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasScript : LoadableObject {

	public static CanvasScript Instance;
	public GameObject[] hideable;
	public GameObject[] buttons;
	public Text questInfo;
	public BonusInterface bint;
	public GameObject[] StoryScore;
	public GameObject[] ChallengeScore;
	/// <summary>
	/// These indexes require hideable to hold at least seven entries.
	/// </summary>
	private int bonusID = 3;
	private int weaponID = 5;
	private int secondBonusID = 6;
	public void Hide() {
		setObjectsVisible(false);
	}
	public void Show() {
		setObjectsVisible(true);
	}
	void setObjectsVisible(bool value) {
		foreach(GameObject obj in hideable) {
			obj.SetActive(value);
		}
	}
	protected override void Awake () {
		base.Awake();
		Instance = this;
		bint.Inst();
		Hide();
	}

	public override void OnInit() {
		this.gameObject.SetActive(false);
	}

	public override void OnGameStart() {
		gameObject.SetActive(true);
		InitUI();
	}

	/// <summary>
	/// Rebinds the canvas to the current main camera on each enable, and OnLevelLoad calls it
	/// directly so a newly loaded scene's camera is picked up.
	/// </summary>
	void OnEnable() {
		Canvas c = GetComponent<Canvas>();
		c.renderMode = RenderMode.ScreenSpaceCamera;
		c.worldCamera = Camera.main;
	}
	public void HideUnusedScore(bool challenge) {
		// true hides the story group and false hides the challenge group; the group in use is left
		// as it is, not activated.
		if(challenge) {
			for(int i = 0; i < StoryScore.Length; i++) {
				StoryScore[i].SetActive(false);
			}
		}
		else {
			for(int i = 0; i < ChallengeScore.Length; i++) {
				ChallengeScore[i].SetActive(false);
			}
		}
	}
	public void InitUI() {
		Show();
		ScoreScript.Instance.resetScore();
		// Coins kept by GameOverScript are applied once and then zeroed so a later start doesn't
		// restore them again.
		if(GameOverScript.SavedCoins > 0) {
			ScoreScript.Instance.RestoreValue(GameOverScript.SavedCoins);
			GameOverScript.SavedCoins = 0;
		}
		SetButtonsActive(false);
		// The bonus panel stays hidden in the tutorial scene.
		hideable[bonusID].SetActive(LoadableObjectManager.loadedLevel != (int)LoadableObjectManager.SceneType.Tutorial);
		HideUnusedScore(GameState.challenge);
	}

	public void InitCoins() {
		// Starts at 1 and skips the bonus, weapon and second bonus indexes, so those and index 0
		// keep their current state; InitLife turns on 0 and the weapon panel.
		for(int i = 1; i < hideable.Length; i++) {
			if(i != bonusID && i != weaponID && i != secondBonusID) {
				hideable[i].SetActive(true);
			}
		}
		ScoreScript.Instance.resetScore();
		SetButtonsActive(false);
		for(int i = 0; i < ChallengeScore.Length; i++) {
			ChallengeScore[i].SetActive(false);
		}
	}
	public void InitLife() {
		hideable[0].SetActive(true);
		hideable[weaponID].SetActive(true);
		// Grade 3 gives exactly maxValue and Grade 0 gives maxValue - 1.
		StarScoreDisplay.Instance.value = StarScoreDisplay.maxValue - 1f + StarScoreDisplay.Grade/3f;
	}
	public void SetBonusInterfaceActive(bool value) {
		hideable[bonusID].SetActive(value);
		hideable[secondBonusID].SetActive(value);
		BonusInterface.Instance.OnStart(true);
	}

	public void StartGame() {
		SetButtonsActive(false);
	}

	public void SetButtonsActive(bool value) {
		foreach(GameObject go in buttons) {
			go.SetActive(value);
		}
	}

	public override void OnLevelLoad(int level) {
		OnEnable();
		if(level == (int)LoadableObjectManager.SceneType.Game) {
			gameObject.SetActive(true);
		}
		else if (level == (int)LoadableObjectManager.SceneType.Tutorial) {
			gameObject.SetActive(true);
			Hide();
		}
	}

	public override void OnLevelCleared() {
		Hide();
	}

	public override void OnGameOver() {
		Hide();
	}
	public override void OnLevelReset() {
		Hide();
		SetButtonsActive(true);
	}

	public void BackToMenu() {
		Hide();
		MHControlScript.Instance.gameObject.SetActive(false);
		MenuScript.Instance.gameObject.SetActive(false);
		LoadableObjectManager.LoadLevel((int)LoadableObjectManager.SceneType.MainMenu);
	}

}
