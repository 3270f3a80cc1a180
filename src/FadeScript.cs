/*
 * Persistent overlay sprite whose alpha fades toward alphanight or alphaday each time IsNight is
 * assigned. It is active only in the Game and Tutorial scenes. Update moves the alpha at
 * darkeningSpeed per second and stops fading on reaching the target.
 */
using UnityEngine;
using pelrarix;
using LevelLoader;

public class FadeScript :LoadableObject{
	public static FadeScript Instance;
    private bool isNight = true;
    public bool IsNight
    {
        get
        {
            return isNight;
        }
        set
        {
            isNight = value;
            // Any assignment, even of the same value, restarts the fade.
            fading = true;
        }
    }
	public float alphanight;
	/// <summary>
	/// Never assigned, so it stays 0 and day fades to fully transparent.
	/// </summary>
	float alphaday;

	public float darkeningSpeed;


	SpriteRenderer rend;
	Color color;

	bool fading;
	float alpha;

	protected override void Awake(){
		DontDestroyOnLoad (gameObject);
		Instance = this;
		LoadableObjectManager.Add (this);
	}

	void setColor(float alpha){
		color = rend.color;
		color.a = alpha;
		rend.color = color;
	}
   
	public override void OnInit (){
		rend = GetComponent<SpriteRenderer> ();
		setColor (alphanight);
		gameObject.SetActive (false);
	}

	public override void OnLevelLoad (int level)
	{
		if ((level == (int)LoadableObjectManager.SceneType.Game)||(level == (int)LoadableObjectManager.SceneType.Tutorial))
			gameObject.SetActive (true);
		else
			gameObject.SetActive (false);
	}

	void Update(){
		if (!fading)
			return;
		alpha = rend.color.a;
		if (isNight) {
			// If it is night and alpha already meets the target, fading stays set but nothing
			// changes.
			if (alpha < alphanight) {
				// With darkeningSpeed 0.5, going from 0 to an alphanight of 0.8 takes 1.6 seconds.
				alpha += darkeningSpeed * Time.deltaTime;
				if (alpha >= alphanight) {
					alpha = alphanight;
					fading = false;
				}
				setColor (alpha);
			}
		}else if (alpha > alphaday) {
			alpha -= darkeningSpeed * Time.deltaTime;
			if (alpha <= alphaday) {
				alpha = alphaday;
				fading = false;
			}
			setColor (alpha);
		}
	}
}
