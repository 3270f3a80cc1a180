/*
 * Shows one panel as either a countdown or a progress count with a fill bar. The timer overload
 * sets a duration that Update reduces each unpaused frame and clears at zero. The progress
 * overload shows "start/max", and AddProgressValue raises the count. Values live in static fields
 * and the UI on the instance. Level clear, game over, reset and loads of level 3 or higher clear
 * it, and pausing stops updates.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoPanel : LoadableObject
{
	public static InfoPanel Instance;

	public enum InfoType {
		Timer,
		Progress
	}
	public static InfoType type;
	private static float timeLeft = -1f;
	private static float maxTime = -1f;
	private static string progressText;
	public float alpha;
	public Text text;
	public GameObject barBase;
	public RectTransform barFill;
	public GameObject left;
	public GameObject right;
	private bool active = true;

	protected override void Awake() {
		Instance = this;
		LoadableObjectManager.Add(this);
	}

	public static void ShowInfo(string text, float time) {
		Instance.active = true;
		Instance.text.text = text;
		Instance.barBase.SetActive(true);
		timeLeft = time;
		maxTime = time;
		type = InfoType.Timer;
	}
	public static void ShowInfo(string text, int start, int max) {
		Instance.active = true;
		progressText = text;
		Instance.text.text = text + start + "/" + max;
		Instance.barBase.SetActive(true);
		timeLeft = start;
		maxTime = max;
		type = InfoType.Progress;
		Instance.barFill.localScale = new Vector3(start / max, 1f, 1f);
		// The right end cap shows once the value is within alpha * max of full, and the left cap
		// once it exceeds alpha * max.
		Instance.right.SetActive(timeLeft >= maxTime - Instance.alpha * maxTime);
		Instance.left.SetActive(timeLeft > Instance.alpha * maxTime);
	}

	public override void OnGamePaused(bool paused) {
		active = !paused;
	}
	public static void AddProgressValue(int value) {
		timeLeft += value;
		Instance.text.text = progressText + timeLeft + "/" + maxTime;
	}
	public static void Clear() {
		Instance.text.text = string.Empty;
		Instance.barBase.SetActive(false);
		timeLeft = 0;
		maxTime = 0;
		Instance.barFill.localScale = Vector3.one;
		Instance.active = false;
	}

	public override void OnGameStart() {
		active = false;
	}

	public override void OnLevelLoad(int level) {
		if(level >= 3) {
			Clear();
		}
	}

	public override void OnLevelCleared() {
		Clear();
	}

	public override void OnGameOver() {
		Clear();
	}
	public override void OnLevelReset() {
		Clear();
	}

	void Update () {
		// A value of zero or less is not drawn, so progress started at 0 stays frozen until it
		// rises.
		if(!active || timeLeft <= 0) {
			return;
		}
		right.SetActive(timeLeft >= maxTime - alpha * maxTime);
		left.SetActive(timeLeft > alpha * maxTime);
		// Maps the value range alpha..1-alpha of max onto 0..1; with alpha 0.1, a ratio of 0.1
		// gives 0, 0.5 gives 0.5 * 1.25 - 0.125 = 0.5, and 0.9 gives 1.
		float s = timeLeft / maxTime * (1 / (1f - 2f * alpha)) - alpha / (1f - 2f * alpha);
		if(s < 0f) {
			s = 0f;
		}
		if(s > 1f) {
			s = 1f;
		}
		barFill.localScale = new Vector3(s, 1f);
		// The countdown also holds while SpawnerScript.paused is set.
		if(type == InfoType.Timer && !SpawnerScript.paused) {
			timeLeft -= Time.deltaTime;
		}
		if(timeLeft <= 0 && type == InfoType.Timer) {
			Clear();
		}
		else if(timeLeft >= maxTime && type == InfoType.Progress) {
			// A progress bar that reaches its maximum is cleared one second later, by one timer: the
			// panel stops updating until shown again.
			new Timer(1f, false, Clear);
			active = false;
		}
	}
}
