/*
 * Shows the victory picture for the defeated boss's world, pauses loadable objects and waits for a
 * tap or left click. On input it plays the hide animation, unpauses, sets the player intro flag
 * and, for worlds below 2, closes that boss's quests. Hide is a separate call that deactivates the
 * screen and, for world 2, resets the level and loads the main menu. BossFinishSequence is true
 * from Show until Hide.
 */
using UnityEngine;
using System.Collections;

public class BossVictoryScreen : MonoBehaviour {
	public static BossVictoryScreen Instance = null;
	public static bool BossFinishSequence = false;
	public Sprite[] bossPics;
	public SpriteRenderer rend;
	private Animator anim;

	private string bossTag;		// Tag of boss to close quests
	private int world;
	private void Awake() {
		Instance = this;
		anim = GetComponent<Animator>();
		gameObject.SetActive(false);
	}
	public void Show(string tag, int world) {
		BossFinishSequence = true;
		gameObject.SetActive(true);
		// world indexes bossPics, so bossPics needs an entry for every world passed in.
		rend.sprite = bossPics[world];
		anim.Play("show");
		bossTag = tag;
		this.world = world;
		LoadableObjectManager.Pause(true);
		StartCoroutine("checkForInput");
	}
	public void Hide() {
		gameObject.SetActive(false);
		BossFinishSequence = false;
		if(world == 2) {
			LoadableObjectManager.ResetLevel();
			LoadableObjectManager.LoadLevel((int)LoadableObjectManager.SceneType.MainMenu);
		}
	}
	IEnumerator checkForInput() {
		bool inputSeen = false;
		while(!inputSeen) {
			// Only a touch that ends after a tap counts, and while any finger is down the mouse is
			// not checked.
			if(Input.touchCount > 0) {
				foreach(Touch t in Input.touches) {
					if(t.tapCount >= 1 && t.phase == TouchPhase.Ended) {
						inputSeen = true;
					}
				}
			}
			else if(Input.GetMouseButtonDown(0)) {
				inputSeen = true;
			}
			yield return null;
		}
		anim.Play("hide");
		LoadableObjectManager.Pause(false);
		MHControlScript.Instance.Intro = true;
		if(world < 2) {
			QuestController.BossFinish(bossTag);
		}
	}
}
