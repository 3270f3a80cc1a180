/*
 * Drives a chapter's level-select screen. Init wires the button callbacks, AutoSelect places mh
 * when the screen opens, levelPush starts a move to a tapped level, and OnUpdate must be called
 * every frame to advance that move. The transitioning flag, t and the start and target positions
 * are shared by levelPush, SetHandActive, AutoSelect and OnUpdate. Levels below opened are enabled
 * and show a progress sprite, and the rest are locked. Select, or a second tap on the selected
 * level, opens the preview, or asks for 200 coins in chapter 1 past part 0 while world 2 is
 * locked.
 */
using UnityEngine;
using DG.Tweening;

[System.Serializable]
public class NewChapterScript
{
  	public float transitionTime;
  	public GameObject main;
  	public PushControl back, select, shop;
  	public PushControl[] levels;
  	public SpriteRenderer[] lockIcons;
  	public GameObject[] locks;

  	public MovingObject mh;
  	private Vector3 mhTargetPosition, mhStartPosition;
  	private float t;
  	public int selection;
	public int opened;
  	public Animator handAnim;
  	public SpriteRenderer handRend;

  	/// <summary>
  	/// Small negative z offset added to the positions mh is moved to.
  	/// </summary>
  	static private Vector3 mhDelta = new Vector3 (0, 0, -0.05f);
  	// Use this for initialization
  	public void Init ()
	{
	    back.Active = true;
	    back.OnActivate += () => 
	    {
	      NewMenuScript.Instance.play ();
	    };
	    select.Active = true;
	    select.OnActivate += () => 
	    {
	      ToLvPreview ();
	    };
	    for (int i = 0; i < levels.Length; i++) 
	    {
	      // Copies the loop index so each closure keeps its own level number; capturing i would
	      // give every callback the final value.
	      int j = i;
	      levels [i].OnActivate += () => 
	      {
	        levelPush (j);
	      };
	      levels [i].Active = true;
	    }
	}
	public void SetControlsActive(bool value)
	{
		back.Active = value;
		select.Active = value;
		shop.Active = value;
		for (int i = 0; i < opened; i++)
			levels[i].Active = value;
		// Levels from opened up to index 9 stay disabled even when value is true; with opened = 3,
		// indices 3 to 9 are off.
		for (int i = opened; i < 10; i++) 
		{
			levels [i].Active = false;
		}

	}
	public void SetLocked()
	{
		for (int i = 0; i < opened; i++)
		{
			levels [i].Active = true;
			// The sprite index is level i's stored progress in the current world, so that progress
			// must be a valid index into MoustacheSprites.
			lockIcons [i].sprite = SpriteManager.Instance.MoustacheSprites [SpawnerScript.EventInfos [CustomLoadingManager.world] [i].progress];
			locks [i].SetActive (false);
		}
		for (int i = opened; i < 10; i++) 
		{
			levels [i].Active = false;
			lockIcons [i].sprite = null;
			locks [i].SetActive (true);
		}
	}
  	public void ToLvPreview()
	{
		// Presses are ignored while a move is running.
		if (transitioning) 
			return;
		if (MenuQuestDisplay.chapter == 1 && MenuQuestDisplay.part > 0 && !GameState.World2Unlocked)
		{
			SetControlsActive (false);
			if (!GameState.FreeSurvivalGiven) 
			{
				// A DoubleCoins value of -1 is left as it is; otherwise two are added, once,
				// because FreeSurvivalGiven is set and saved.
				if (GameState.DoubleCoins != -1) 
				{
					GameState.DoubleCoins += 2;
				}
				GameState.FreeSurvivalGiven = true;
				GameState.save();
			}
			string t = (GameState.LanguageId == 0) ?
			"Для разблокировки 2 мира требуется 200 монет. Если не хватает денег, попробуйте режим выживания, с бесплатным удвоением на две игры." :
			"To unblock the Second World you need to pay 200 coins. If you don't have enough - try Survival Mode with free Doble Coins perk for 2 games.";
			// The pay button is enabled only when coins >= 200; Pay and Cancel both re-enable the
			// controls disabled above.
			MessageBox.ShowConfirmCancelMessage (t, GameState.coins >= 200,  (GameState.LanguageId == 0) ?"Оплатить":"Pay", new MessageBox.OnOKPress (Pay), new MessageBox.OnOKPress (Cancel), null);
		}
		else 
		{	
			SetControlsActive (false);
			NewMenuScript.Instance.SetControlsActive (false);
			NewMenuScript.Instance.GoToMenu (NewMenuScript.Instance.LvlPreview);
			GameState.challenge = false;
		}
	}
	public void Pay()
	{
		GameState.SpendCoins (200);
		GameState.World2Unlocked = true;
		MenuSounds.PlaySound (MenuSounds.ClipName.Buy);
		GameState.save ();
		SetControlsActive (true);
	}
	public void Cancel()
	{
		SetControlsActive (true);
	}
  	public void levelPush(int level)
	{
		// A tap on a different level starts a move there; a tap on the level already selected
		// opens the preview.
		if (selection != level)
		{
			MenuSounds.PlaySound (MenuSounds.ClipName.Click);

			MenuQuestDisplay.part = level;
			transitioning = true;
			mh.Locked = true;
			mhTargetPosition = levels [level].transform.position;
			mhStartPosition = mh.transform.position;
			t = 0;
			selection = level;
		}
		else
		{
			ToLvPreview ();
		}
	}
	private bool transitioning, handTransition;
	public void OnUpdate()
	{
		if (transitioning) 
		{
			mh.transform.position = Vector3.Lerp (mhStartPosition, mhTargetPosition, t) + mhDelta;
			// The move takes transitionTime seconds, or twice that when LaunchSecret is set; with
			// transitionTime 0.5 at 60 fps, t grows by 1/30 per frame, so about 30 frames.
			t += Time.deltaTime / transitionTime/((LevelClearedScript.LaunchSecret)?2:1);
			if (t >= 1) {
        
				// On arrival mh is unlocked; the hand branch fades and then hides the hand, while
				// the secret branch hides the map entrance and loads the secret level.
				t = 0;
				transitioning = false;
				mh.Locked = false;
				mh.ResetPositions();
				if (handTransition)
				{
					handTransition = false;
					handAnim.Play ("unset");
					handRend.DOFade (0, 1).OnComplete (
						()=>
						{
							handAnim.gameObject.SetActive(false);
						});
				}
				else if (LevelClearedScript.LaunchSecret)
				{
					handAnim.gameObject.SetActive(false);
					LevelClearedScript.LaunchSecret = false;
					NewMenuScript.Instance.MapEntrance.SetActive(false);
					NewMenuScript.Instance.LoadSecretLevel();
				}
			}
		}
	}

		private void SetHandActive(Vector3 targetPos)
		{
			handAnim.gameObject.SetActive(true);
			handRend.color =  SpriteManagement.VisibleWhite;
			mhTargetPosition = targetPos;
			// The start is 3 units above the target, so mh travels down onto it.
			mhStartPosition = mhTargetPosition + Vector3.up*3;
			mh.transform.position = mhStartPosition;
			mh.Locked = true;
			handAnim.Play ("final");
			transitioning = true;
			handTransition = true;
			t = 0;
		}
  	public void AutoSelect()
	{
    	if (!LevelClearedScript.LaunchSecret) 
		{

			int level;
			if (NewMenuScript.AutoNext)
			{
				// With AutoNext, the level comes from MenuQuestDisplay.part; only part 0 gets the
				// animated hand move, and other parts jump straight there.
				level = MenuQuestDisplay.part;
				if (level == 0)
				{
					
					SetHandActive(levels [level].gameObject.transform.position + mhDelta);
				}
				else
				{
					mh.transform.position = levels [level].gameObject.transform.position + mhDelta;
					mh.ResetPositions();
					handAnim.gameObject.SetActive(false);
				}
				NewMenuScript.AutoNext = false;
			}
			else
			{
				// Otherwise the highest opened level is selected, so opened must be at least 1 or
				// this indexes -1.
				level = opened - 1;
				mh.transform.position = levels [level].gameObject.transform.position + mhDelta;
				mh.ResetPositions();
				handAnim.gameObject.SetActive(false);
			}
			selection = level;
			MenuQuestDisplay.part = level;
			SetLocked();
			if (!MoneyInfo.Instance.Active)
				MoneyInfo.SetActive (true, true);
			// The secret hint is shown once, and the controls stay disabled until it is dismissed.
			if (GameState.SecretInfo)
			{
				GameState.SecretInfo = false;
				SetControlsActive(false);
				MessageBox.Show((GameState.LanguageId == 0)?"Собери все усы и открой тайну параллельного мира!":"Gather ALL the mustache and crack a mystery of the Underworld!", 
					()=>{SetControlsActive(true);});
			}
			else
			{
				SetControlsActive(true);
			}
		}
		else
		{
			SetLocked();
			mh.Locked = true;
			// mh moves toward MapEntrance with handTransition left false, so OnUpdate's
			// LaunchSecret branch loads the secret level when the move ends.
			mhTargetPosition = NewMenuScript.Instance.MapEntrance.transform.position;
			mhStartPosition = mh.transform.position;
			NewMenuScript.Instance.MapEntrance.SetActive(true);
			handAnim.gameObject.SetActive(true);
			handRend.color =  SpriteManagement.VisibleWhite;
			handAnim.Play ("final");
			transitioning = true;
		}
	}
}
