/*
 * Keeps one persistent marker that shows at a given height, pulses its scale between scaleMin and
 * scaleMax, and hides itself after its second completed grow or on any scene load.
 */
using UnityEngine;

public class RocketTargetScript : MonoBehaviour {
	public static RocketTargetScript Instance;

	public Vector3 scaleMin, scaleMax;
	public float pulseTime;
	int count, dir = 1;
	float t = 0.5f;

	void Awake(){
		DontDestroyOnLoad(gameObject);
		Instance = this;
		gameObject.SetActive(false);
	}

	public void showTarget(float y, bool pilot = false){
		gameObject.SetActive(true);
		Vector3 pos = Camera.main.ViewportToWorldPoint(MHControlScript.Instance.gamePos);
		// Non-pilot heights map linearly: y=2 gives -0.4, and y=3 gives -0.4 + 0.5*4 = 1.6.
		pos.y = pilot? y : -0.4f + (y - 2) / 2 * 4;
		pos.z = 0;
		transform.position = pos;
		count = 0;
	}

	public void hide(){
		gameObject.SetActive(false);
	}

	void OnLevelWasLoaded(int level){
		hide();
	}

	// Update is called once per frame
	void Update () {
		switch (dir){
			case 1:{
			transform.localScale = Vector3.Lerp( scaleMin, scaleMax, t );
			t += Time.deltaTime / pulseTime;
			if (t >= 1){
					dir = -dir;
					t = 0;
					count ++;
					// count is reset only by showTarget.
					if (count >= 2) hide();
			}
			}break;
			case -1:{
			transform.localScale = Vector3.Lerp( scaleMax, scaleMin, t );
			t += Time.deltaTime / pulseTime;
			if (t >= 1){
					dir = -dir;
					t = 0;
			}
			}break;
		}
	}
}
