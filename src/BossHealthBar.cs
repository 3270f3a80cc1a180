/*
 * Shows a boss health bar as a persistent singleton that LoadableObjectManager hides on level
 * reset, game start and level clear. The first SetBossHealth call while hidden places the bar at a
 * viewport point converted to world space, shows it and starts the fill from zero. Later calls
 * only move the target. The Transition coroutine eases the fill toward the target and writes the
 * bar's right edge into the material's _RightLimit. It restarts on every new value.
 */
using UnityEngine;
using System.Collections;

public class BossHealthBar : LoadableObject {
	public GameObject left; //Outline object
	public GameObject text; //Boss text object
	public static BossHealthBar Instance;

	private static float eps = 0.005f; //Input-target minimum
	public bool Active {
		get { return active; }
		set {
			active = value;
			if(!value) {
				text.SetActive(false);
			}
			this.gameObject.SetActive(value);
		}
	}
	public Vector3 ViewportPos;
	public Vector3 SecretPos;
	private bool active;
	private Vector3 position;
	public Material mat;
	public Vector2 limits;
	
	protected override void Awake() {
		DontDestroyOnLoad(this.gameObject);
		Instance = this;
		Active = false;
		LoadableObjectManager.Add(this);
	}
	
	public override void OnGameOver() {
	}
	public override void OnLevelReset() {
		Active = false;
	}
	public override void OnGameStart() {
		Active = false;
	}
	public override void OnLevelCleared() {
		Active = false;
	}

	public void SetBossHealth(int cur, int max, bool main = false) {
		if(!active) {
			// World 2 uses SecretPos instead of ViewportPos, and z is forced to -1 after the
			// conversion.
			position = Camera.main.ViewportToWorldPoint( CustomLoadingManager.world == 2 ? SecretPos : ViewportPos );
			position.z = -1f;
			transform.position = position;
			Active = true;
			if(main) {
				text.SetActive(true);
			}
			// For example, cur 30 and max 120 give a target of 0.25, and resetting current to 0
			// makes the bar fill from empty.
			target = (float)cur / max;
			current = 0f;
		}
		else {
			target = (float)cur / max;
		}
		if(running) {
			StopCoroutine("Transition");
		}
		StartCoroutine("Transition");
	}
	
	private float current;
	private float target;
	private bool running;
	IEnumerator Transition() {
		running = true;
		while(Mathf.Abs(target - current) > eps) {
			// Each step is the remaining distance plus a fixed 0.1 toward the target, times 2 per
			// second, so it slows near the target without stalling: with target 1 and current 0.5
			// the rate is (0.5 + 0.1) * 2 = 1.2 per second.
			current += (target - current + Mathf.Sign(target - current) * 0.1f) * Time.deltaTime * 2f;
			// Maps current 0..1 linearly onto position.x + limits.x up to position.x + limits.y.
			mat.SetFloat("_RightLimit", position.x + limits.x + (limits.y - limits.x) * current); //Hard-coded values
			yield return null;
		}
		// Snaps to the exact target, since the loop stops within eps of it.
		current = target;
		mat.SetFloat("_RightLimit", position.x + limits.x + (limits.y - limits.x) * current);
		running = false;
		yield return null;
	}
}
