/*
 * Keeps the challenge-mode score in one instance reached through static methods. Time score grows
 * each frame by speed times deltaTime while Active, and callers add bonus, combo and coins. The
 * on-screen number is the floor of score + bonus + combo, while GetScore returns only score +
 * bonus.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallengeScore : MonoBehaviour {
	public static int GetScore() {
		return Mathf.FloorToInt(Instance.score + Instance.bonus);
	}
	public static int GetTimeScore() {
		return Mathf.FloorToInt(Instance.score);
	}
	public static int GetSurvivalBonus() {
		return Mathf.FloorToInt(Instance.combo);
	}
	public static int GetCoinBonus() {
		return Mathf.FloorToInt(Instance.coins);
	}
	public static ChallengeScore Instance;
	public static bool Active = false;

	static float[] SurvivalBonusLimits = new float[] {100f, 500f, 1000f};
	static float[] SurvivalBonus = new float[] {0f, 0.2f, 0.3f, 0.5f};

	private float score;
	private float bonus;
	private float combo;
	private float coins;
	private Text ScoreText;
	private void Awake() {
		Instance = this;
		ScoreText = GetComponent<Text>();
	}

	/// <summary>
	/// Does nothing before Awake sets Instance, though Start still sets Active.
	/// </summary>
	public static void Reset() {
		if(Instance != null) {
		Instance.score = 0f;
		Instance.bonus = 0f;
		Instance.combo = 0f;
		Instance.coins = 0f;
		}
	}
	public static void Start() {
		Active = true;
		Reset();
	}

	public static void Add(float value) {
		Instance.bonus += value;
	}
	public static void AddCombo(float value) {
		Instance.combo += value;
	}
	public static void AddCoin(float value = 1) {
		Instance.coins += value;
	}

	private void Update() {
		if(Active) {
			// For example, speed 10 held for 2 seconds adds 20 to the time score.
			score += Time.deltaTime * ProgressiveSpeedScript.Instance.CurrentSpeed;
			ScoreText.text = Mathf.FloorToInt(score + bonus + combo).ToString();
		}
	}
}
