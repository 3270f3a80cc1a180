/*
 * Scrolls a quest ticker. Broadcast stores an EventInfo, shares it with QuestController and starts
 * the text at xLimits.y. Each active frame, Update advances QuestController's time, moves the text
 * by speed, and when it passes xLimits.x steps id and restarts from the right. Game start sets id
 * to 0 and activates, except in challenge mode. Pause, game over, clear and non-game loads
 * deactivate, and reset also clears quests flagged resetProgress.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestInformer : LoadableObject {
	public static QuestInformer Instance;
	
	public Vector2 xLimits;
	public float y;
	public Vector3 speed;
	public GameObject[] images;
	public Text obj;

	private bool moving;
	private bool active;
	private int id;
	private EventInfo cur;
	protected override void Awake () {
		base.Awake();
		DontDestroyOnLoad(gameObject);
		Instance = this;
	}
	public void SetImagesActive(bool value) {
		for(int i = 0; i < images.Length; i++) {
			images[i].SetActive(value);
		}
	}
	public void SetInfoStyleAsMain(bool value) {
		if(value) {
			obj.fontStyle = FontStyle.Italic;
		}
		else {
			obj.fontStyle = FontStyle.Normal;
		}
	}
	/// <summary>
	/// Refreshes only when the given quest is on screen, since the shown quest index is id - 1.
	/// </summary>
	public void SetText(int id) {
		if(this.id == id + 1) {
			SetText();
		}
	}
	
	public void resetQuests() {
		// Quest progress is kept in challenge mode and in world 2.
		if(GameState.challenge || CustomLoadingManager.world == 2) {
			return;
		}
		obj.text = string.Empty;
		foreach(Quest q in cur.quests) {
			if(q.resetProgress) {
				q.completed = false;
				q.SetProgress(0f);
			}
		}
	}

	public void SetText() {
		// The first pass (id 0) names the level; pass n shows quest n - 1, the main quest in italics.
		if(id == 0) {
			SetInfoStyleAsMain(false);
			obj.color = SpriteManagement.VisibleBlack;
			obj.text = cur.FormLevel();
		}
		else {
			SetInfoStyleAsMain(cur.quests[id - 1].main);
			obj.text = cur.quests[id - 1].FormMessage();
		}
	}
	public void Broadcast(EventInfo info) {
		obj.fontSize = ScreenInfo.fontSize;
		cur = info;
		QuestController.cur = info;
		SetText();
		obj.transform.position = new Vector3(xLimits.y, y, 0f);
		moving = true;
	}
	public override void OnGameStart() {
		if(GameState.challenge) {
			return;		//No quests in challenge mode
		}
		base.OnGameStart();
		active = true;
		id = 0;
	}
	
	public override void OnGamePaused(bool paused) {
		active = !paused;
	}
	public override void OnGameOver() {
		active = false;
	}
	public override void OnLevelCleared() {
		active = false;
	}
	public override void OnLevelReset() {
		active = false;
		resetQuests();
	}
	public override void OnLevelLoad(int level) {
		if(level != (int)LoadableObjectManager.SceneType.Game) {
			active = false;
		}
	}

	// Update is called once per frame
	void Update () {
		if(!active || !moving || GameState.challenge) {
			return;
		}
		// Called only while the ticker moves, so QuestController's time stops with it.
		QuestController.TimeStep();
		obj.transform.position += speed * Time.deltaTime;
		if(obj.transform.position.x < xLimits.x) {
			// With 3 quests id runs 0, 1, 2, 3, 1, 2, 3, so the level name shows once per game
			// start.
			if(id < cur.quests.Length) {
				id++;
			}
			else {
				id = 1;
			}
			SetText();
			obj.transform.position = new Vector3(xLimits.y, y, 0f);
		}
	}
}
