/*
 * Runs the main menu scene as a book whose pages (main, chapter list, shop, garage, maps, exit,
 * authors and others) are swapped by GoToMenu: it plays a flip animation, activates the target
 * page and fades out the current one step by step. Awake binds each index of controls to fixed
 * handlers, so a control's position in the array sets its behaviour, and then disables all
 * controls. The chapter list uses selectChapter with a repeating borderFade to move and fade a
 * highlight, and a second press on the selected chapter calls startGame. Static flags such as
 * JumpToMap and JumpToShop are set before the menu scene is reloaded and are read in Awake and
 * Start to skip the intro. fadeObj (page fading out) and nextObj (page being shown) are shared by
 * most navigation methods.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Advertisements;

public class NewMenuScript : MonoBehaviour
{

	/// <summary>
	/// Page to return to when quitting is canceled; PowerPush stores nextObj here.
	/// </summary>
	static GameObject ExitLocation;
	static GameObject RealMerchReturnLocation;


	public static NewMenuScript Instance;
	/// <summary>
	/// Page currently shown, which the next fade() will fade out.
	/// </summary>
	GameObject fadeObj;
	/// <summary>
	/// Page most recently requested by GoToMenu; after a fade it becomes fadeObj.
	/// </summary>
	GameObject nextObj;
	SpriteRenderer[] fadeRends;
	/// <summary>
	/// Alpha lost per second; at an interval of 0.01 each step removes 0.02, so an opaque page
	/// fades in about 50 steps.
	/// </summary>
	float fadeSpeed = 2f;



	public GameObject exit;
	public GameObject book;
	public GameObject page;
	public GameObject main, chapt, shop, garage, lavka;
	public PointerScript border;
	public GameObject bookBackground;
	public GameObject IAP, CloackRoom, Authors, Contact;
	public GameObject[] AuthorPages;


	public BaseControl[] controls, backControls, AuthorSwitch;
	public PushControl[] RealMerch;
	//Chapters
	public float disabledAlpha;
	/// <summary>
	/// Highest index in chapterObjs that setChaptersAlpha shows as opaque and clickable.
	/// </summary>
	public int openedChapters;
	public GameObject[] chapterObjs;




	public GameObject[] previews;
	public GameObject[] descriptions;
	public GameObject ChallengePreview;
	public Animator Intro;
	public Animator Transition;
	public Purchaser premium;
	float alpha = 0f;
	bool transitioning = false;
	/// <summary>
	/// -1 means none selected; 0 is the tutorial, 1 and 2 map to newChapters[0] and [1], and 3 is
	/// the challenge, per startGame.
	/// </summary>
	int selectedChapter = -1;
	/// <summary>
	/// Chapter whose icon borderFade is currently rescaling.
	/// </summary>
	int prevSelection = -1;
	int[] chapterControls = { 4, 5, 8, 9 };

	float borderx = -5.5f;
	/// <summary>
	/// Highlight y position for each chapter index 0 to 3.
	/// </summary>
	float[] bordery = { 1.47f, 0.67f, -0.05f, -0.85f };
	float borderz = -0.1f;
	Vector3 nextBorderPosition;

	Animator anim;
	Animator bookAnim;
	SpriteRenderer rend;
	SpriteRenderer borderRend;

	float invokeInterval = 0.01f;
	/// <summary>
	/// Sign sets direction: negative fades the highlight out, positive fades it in, 0.03 alpha per
	/// step.
	/// </summary>
	float borderFadeSpeed = -3f;
	Vector3 scaleModifier = new Vector3(0.15f, 0.15f, 0);
	Vector3 borderScaleModifier = new Vector3(1, 1, 0);

	int chapterIndex;
	public NewChapterScript[] newChapters;

	public GameObject LvlPreview;
	//Bag support
	public GameObject[] World1Pics, World2Pics;
	//Map
	public pelrarix.VisualPooler MapObjectPooler;
	public GameObject ChapterEntrance;
	public GameObject MapEntrance;
	bool message = true;
	/// <summary>
	/// Shows only the picture at MenuQuestDisplay.part in the world picked by
	/// MenuQuestDisplay.chapter; other chapter values leave all pictures unchanged.
	/// </summary>
	public void SetActivePic()
	{
		switch (MenuQuestDisplay.chapter)
		{
			case 0:
				for (int i = 0; i < World1Pics.Length; i++)
				{
					World1Pics[i].SetActive(i == MenuQuestDisplay.part);
				}
				for (int i = 0; i < World1Pics.Length; i++)
				{
					World2Pics[i].SetActive(false);
				}
				break;
			case 1:
				for (int i = 0; i < World1Pics.Length; i++)
				{
					World1Pics[i].SetActive(false);
				}
				for (int i = 0; i < World1Pics.Length; i++)
				{
					World2Pics[i].SetActive(i == MenuQuestDisplay.part);
				}
				break;
		}
	}
	/// <summary>
	/// Controls that back() re-enables after returning to the main page.
	/// </summary>
	static int[] MainMenuControls = { 0, 1, 2 };
	/// <summary>
	/// Power button; the two indices after it (18, 19) confirm and cancel quitting.
	/// </summary>
	static int PowerId = 17;
	/// <summary>
	/// Control that unlocks a level in the preview; it is dimmed and its collider disabled once the
	/// level's progress is 3.
	/// </summary>
	static int LevelUnlockId = 34;
	void SetMainMenuControlsActive(bool value)
	{
		foreach (int i in MainMenuControls)
		{
			controls[i].Active = value;
		}
	}
	/// <summary>
	/// Chapter number plus one, stored by ShowMap for StartGameFinal when selectedChapter is not
	/// positive.
	/// </summary>
	static int AltSelection = -1;
	public static bool JumpToMap = false;
	public static bool AutoNext = false;
	public static bool JumpToShop = false;
	/// <summary>
	/// Indices 25 and 26 (shop buttons on the maps) are skipped, so their state is left unchanged
	/// here.
	/// </summary>
	public void SetControlsActive(bool value)
	{
		for (int i = 0; i < controls.Length; i++)
		{
			if (i == 25 || i == 26)
			{
				continue;
			}
			controls[i].Active = value;
		}
		foreach (PushControl p in RealMerch)
		{
			p.Active = value;
		}
		foreach (BaseControl c in backControls)
		{
			c.Active = value;
		}
		foreach (BaseControl c in AuthorSwitch)
		{
			c.Active = value;
		}
	}
	/// <summary>
	/// When JumpToMap is set it is cleared and chapter 1's map opens after 0.3 s; otherwise
	/// controls are enabled.
	/// </summary>
	public void CheckJumpCondition()
	{
		if (JumpToMap)
		{
			JumpToMap = false;
			AutoNext = true;
			Invoke("GoToMap1", 0.3f);
		}
		else
		{
			SetControlsActive(true);
		}
	}
	void GoToMap1()
	{
		selectedChapter = 1;
		startGame();
	}
	/// <summary>
	/// Entries 0 to openedChapters become opaque and clickable; later entries up to but not
	/// including the last are dimmed to disabledAlpha and lose their collider. With 4 entries and
	/// openedChapters 1: 0 and 1 enabled, 2 dimmed, 3 unchanged.
	/// </summary>
	public void setChaptersAlpha()
	{
		for (int i = 0; i <= openedChapters; i++)
		{
			foreach (SpriteRenderer r in chapterObjs[i].GetComponentsInChildren<SpriteRenderer>())
			{
				r.color = SpriteManagement.VisibleWhite;
			}
			chapterObjs[i].GetComponent<BoxCollider>().enabled = true;
		}

		for (int i = openedChapters + 1; i < chapterObjs.Length - 1; i++)
		{
			foreach (SpriteRenderer r in chapterObjs[i].GetComponentsInChildren<SpriteRenderer>())
			{
				r.color = SpriteManagement.GetAlphaWhite(disabledAlpha);
			}
			chapterObjs[i].GetComponent<BoxCollider>().enabled = false;

		}
	}
	/// <summary>
	/// Hides the power button, enables the confirm and cancel controls and remembers the page to
	/// return to on cancel.
	/// </summary>
	public void PowerPush()
	{
		controls[PowerId].gameObject.SetActive(false);
		controls[PowerId + 1].Active = true;
		controls[PowerId + 2].Active = true;
		ExitLocation = nextObj;
		GoToMenu(exit);
	}
	public void ExitCanceled()
	{
		controls[PowerId + 1].Active = false;
		controls[PowerId + 2].Active = false;
		controls[PowerId].gameObject.SetActive(true);
		GoToMenu(ExitLocation);
	}
	public void Exit()
	{
		Application.Quit();
	}
	void endIntro()
	{
		Destroy(GameObject.Find("LoadingScreen"));
	}
	void setFalseAll()
	{
		main.SetActive(false);
		chapt.SetActive(false);
	}

	/// <summary>
	/// Controls stay disabled until fadeStep finishes; the page moves one unit along -z so it draws
	/// over the incoming page, and fadeStep moves it back.
	/// </summary>
	void fade()
	{
		SetControlsActive(false);
		fadeRends = fadeObj.GetComponentsInChildren<SpriteRenderer>();
		InvokeRepeating("fadeStep", invokeInterval, invokeInterval);
		fadeObj.transform.Translate(new Vector3(0, 0, -1));
	}
	/// <summary>
	/// Lowers every renderer's alpha by 0.02 per call; the end of the fade is judged by the alpha
	/// of the last renderer visited.
	/// </summary>
	void fadeStep()
	{
		float alpha = 0.01f;
		foreach (SpriteRenderer rend in fadeRends)
		{
			alpha = rend.color.a - invokeInterval * fadeSpeed;
			rend.color = SpriteManagement.GetAlphaWhite(alpha);
		}
		// Once transparent, the page is hidden, restored to opaque and its old z, and nextObj
		// becomes the page the next fade will act on.
		if (alpha <= 0)
		{
			CancelInvoke("fadeStep");
			fadeObj.SetActive(false);
			fadeObj.transform.Translate(new Vector3(0, 0, 1));
			foreach (SpriteRenderer rend in fadeRends)
			{
				rend.color = SpriteManagement.VisibleWhite;
			}
			fadeObj = nextObj;
			OnFadeEnd();
			SetControlsActive(true);
		}
	}
	public void OnFadeEnd()
	{
		if (nextObj == LvlPreview)
		{
			MenuQuestDisplay.Instance.ShowTasks();
		}
	}
	/// <summary>
	/// Runs every 0.01 s. While fading out, the previous icon shrinks by 0.01×3×0.15 = 0.0045 per
	/// step; at alpha below 0 it either stops (nothing selected) or reverses speed and hands the
	/// icon role to the new selection, which then grows by the same amount until alpha passes 1,
	/// about 33 steps or roughly +0.15 scale.
	/// </summary>
	void borderFade()
	{
		alpha += invokeInterval * borderFadeSpeed;

		if (prevSelection != -1)
		{
			chapterObjs[prevSelection].transform.localScale += invokeInterval * borderFadeSpeed * scaleModifier;
		}
		if (alpha < 0)
		{
			if (selectedChapter == -1)
			{
				alpha = 0;
				CancelInvoke("borderFade");
				transitioning = false;
			}
			else
			{
				borderFadeSpeed = -borderFadeSpeed;
				alpha = 0.01f;
				if (prevSelection != -1)
				{
					// Old icon snaps back to its default 0.8 scale before the new selection takes
					// over.
					chapterObjs[prevSelection].transform.localScale = defaultScale[prevSelection];
				}
				prevSelection = selectedChapter;

			}
		}
		else if (alpha > 1)
		{
			alpha = 1;
			CancelInvoke("borderFade");
			transitioning = false;
		}
	}

	void BackToPlayMenu()
	{
		MenuQuestDisplay.Instance.Clear();
		play();
	}
	/// <summary>
	/// Remembers the current page so RealMerchReturn can come back to it; the coin display is shown
	/// again on return only for garage and lavka.
	/// </summary>
	void RealMerchEnter()
	{
		MoneyInfo.SetActive(false);
		RealMerchReturnLocation = nextObj;
		GoToMenu(IAP);

	}
	void RealMerchReturn()
	{
		if (RealMerchReturnLocation == garage || RealMerchReturnLocation == lavka)
		{
			MoneyInfo.SetActive(true);
		}
		GoToMenu(RealMerchReturnLocation);

	}
	Vector3[] defaultScale;
	/// <summary>
	/// Sets Instance and game progress first; the intro animation plays only when neither jump flag
	/// is set, and world 2 is reset to 0 on entering the menu.
	/// </summary>
	void Awake()
	{
		Instance = this;
		FacebookManager.Init();
		GameState.SetProgress();
		GameOverScript.DeathCount = 0; 
		Invoke("endIntro", 2f);
		anim = GetComponent<Animator>();
		rend = GetComponent<SpriteRenderer>();
		bookAnim = bookBackground.GetComponent<Animator>();
		anim.Play("BookOpened");
		if (!JumpToMap && !JumpToShop)
		{
			Intro.gameObject.SetActive(true);
			Intro.Play("NewOpeningTest");
		}
		if (CustomLoadingManager.world == 2)
		{
			CustomLoadingManager.world = 0;
		}
		WeaponScript.Instance.SetSprite();
		// A control can carry several handlers; they run in the order added.
		controls[0].OnActivate += delegate () { play(); };
		controls[0].OnActivate += delegate () { GameState.challenge = false; };
		controls[10].OnActivate += delegate () { GoToMenu(shop); };
		controls[3].OnActivate += delegate () { back(); };
		controls[4].OnActivate += delegate () { introPush(); };
		controls[5].OnActivate += delegate () { ch1Push(); };
		controls[6].OnActivate += delegate () { startGame(); };
		controls[7].OnActivate += delegate () { StartGameFinal(); };
		controls[8].OnActivate += delegate () { ch2Push(); };
		controls[9].OnActivate += delegate () { ch3Push(); };
		controls[1].OnActivate += delegate () { GoToMenu(ChallengePreview); };
		controls[1].OnActivate += delegate () { ChallengeInfo.SetVisible(true); };
		controls[1].OnActivate += delegate () { GameState.challenge = true; };
		controls[11].OnActivate += delegate () { BackFromShop(); };
		controls[12].OnActivate += delegate () { GoToMenu(garage); };
		controls[12].OnActivate += delegate () { MoneyInfo.SetActive(true); };
		controls[13].OnActivate += delegate () { GoToMenu(lavka); };
		controls[13].OnActivate += delegate () { MoneyInfo.SetActive(true); };
		controls[14].OnActivate += delegate () { GoToMenu(shop); };
		controls[14].OnActivate += delegate () { MoneyInfo.SetActive(false); };
		controls[15].OnActivate += delegate () { GoToMenu(shop); };
		controls[15].OnActivate += delegate () { MoneyInfo.SetActive(false); };
		controls[16].OnActivate += delegate () { ReturnToMap(); };
		controls[17].OnActivate += delegate () { PowerPush(); };
		controls[18].OnActivate += delegate () { Exit(); };
		controls[19].OnActivate += delegate () { ExitCanceled(); };
		controls[20].OnActivate += delegate () { RealMerchReturn(); };
		controls[21].OnActivate += delegate () { RealMerchEnter(); };
		controls[22].OnActivate += delegate () { back(); };
		controls[22].OnActivate += delegate () { ChallengeInfo.SetVisible(false); };
		controls[22].OnActivate += delegate () { GameState.challenge = false; };
		controls[2].OnActivate += delegate () { StartChallengeGame(); };
		controls[23].OnActivate += delegate () { GoToMenu(shop); };
		controls[23].OnActivate += delegate () { MoneyInfo.SetActive(false); };
		controls[24].OnActivate += delegate () { GoToMenu(CloackRoom); };
		controls[24].OnActivate += delegate () { MoneyInfo.SetActive(true); };
		controls[25].OnActivate += delegate () { GoToMenu(shop); };
		// Marks the shop as entered from a map so BackFromShop returns to that map rather than the
		// main page.
		controls[25].OnActivate += delegate () { ShopManager.ReturnToMap = true; ShopManager.WorldIndex = 0; };
		controls[26].OnActivate += delegate () { GoToMenu(shop); };
		controls[26].OnActivate += delegate () { ShopManager.ReturnToMap = true; ShopManager.WorldIndex = 1; };
		controls[27].OnActivate += delegate () { GoToMenu(Authors); };
		controls[28].OnActivate += delegate () { back(); };
		controls[29].OnActivate += delegate () { back(); };
		controls[29].OnActivate += delegate () { ShareText.Instance.Hide(); };
		controls[30].OnActivate += delegate () { GoToMenu(Contact); };
		controls[31].OnActivate += delegate () {
			FacebookManager.LogIn();
		};
		controls[32].OnActivate += delegate () { LoadSecretLevel(); };
		controls[33].OnActivate += delegate () {
            if (GameState.GooglePlayAuth)
            {
                Social.ShowLeaderboardUI();
            }
        };
		// Controls are disabled before the purchase starts.
		controls[34].OnActivate += delegate () { SetControlsActive(false);  };
		controls[34].OnActivate += delegate () {  premium.BuyProductType(4); };

		for (int i = 0; i < RealMerch.Length; i++)
		{
			RealMerch[i].OnActivate += delegate () { RealMerchEnter(); };
		}
		for (int i = 0; i < backControls.Length; i++)
		{
			backControls[i].OnActivate += delegate () { back(); };
		}
		// Each AuthorSwitch[i] opens page i+1, and the last wraps: with 4 pages, i=3 gives 3-4+1 =
		// 0. i is copied to categoryId so each delegate captures its own value instead of the
		// shared loop variable.
		for (int i = 0; i < AuthorSwitch.Length; i++)
		{
			int categoryId = i;
			if (categoryId < AuthorPages.Length - 1)
			{
				AuthorSwitch[i].OnActivate +=
					delegate () { GoToMenu(AuthorPages[categoryId + 1]); };
			}
			else
			{
				AuthorSwitch[i].OnActivate +=
					delegate () { GoToMenu(AuthorPages[categoryId - AuthorPages.Length + 1]); };
			}
		}
		// The switch leading to the last author page schedules the one-time reward message 1 s
		// later.
		AuthorSwitch[AuthorPages.Length - 2].OnActivate += delegate () {
			Invoke("PrepareRewardMessage", 1f);
		};
		borderRend = border.GetComponent<SpriteRenderer>();
		SetControlsActive(false);
		fadeObj = main;
		defaultScale = new Vector3[chapterObjs.Length];
		for (int i = 0; i < chapterObjs.Length; i++)
		{
			defaultScale[i] = new Vector3(.8f, .8f, 1);
		}
		foreach (NewChapterScript c in newChapters)
		{
			c.Init();
		}
		// Stretches the menu horizontally by ScreenInfo.relation.
		transform.localScale = new Vector3(ScreenInfo.relation, 1, 1);
		AnalyticsManager.Instance.LogScreen("MainMenu");
		ChapterEntrance.SetActive(GameState.IsAllGold());
	}
	void CloseAuthorsReward()
	{
		GameState.AddCoins(100);
		SetControlsActive(true);
	}
	/// <summary>
	/// Runs at most once: the flag is saved before the message is shown, and coins are added only
	/// when OK calls CloseAuthorsReward.
	/// </summary>
	void PrepareRewardMessage()
	{
		if (!GameState.AuthorRewardGiven)
		{
			GameState.AuthorRewardGiven = true;
            GameState.save();

            string thanks = GameState.LanguageId == 0 ? "Спасибо за то, что познакомились с нашей командой! В качестве подарка вручаем вам 100 монет." : "We were very glad to meet you! Please take 100 coins as a gift from us.";
            MessageBox.Show(thanks, new MessageBox.OnOKPress(CloseAuthorsReward)); 
			SetControlsActive(false);
		}
	}
	public void LoadSecretLevel()
	{
		// World 2 marks the secret level; Awake resets it to 0 when the menu loads again.
		CustomLoadingManager.world = 2;
		LoadableObjectManager.LoadLevel((int)LoadableObjectManager.SceneType.Game);
	}
	/// <summary>
	/// After a shop visit from a map button, selectedChapter is rebuilt as WorldIndex+1, so
	/// WorldIndex 1 gives selectedChapter 2 and reopens newChapters[1].
	/// </summary>
	void BackFromShop()
	{
		if (ShopManager.ReturnToMap)
		{
			ShopManager.ReturnToMap = false;
			selectedChapter = ShopManager.WorldIndex + 1;
			ReturnToMap();
			if (ShopManager.fromGame)
			{
				newChapters[selectedChapter - 1].AutoSelect();
			}
		}
		else
		{
			back();
		}
	}
	/// <summary>
	/// Replays the book in reverse and stores where ShowMap should land: 0 for a chapter map, 1 for
	/// the shop.
	/// </summary>
	void Start()
	{
		if (JumpToMap)
		{
			anim.Play("BookTransitionReversed");
			JumpToMap = false;
			jumpState = 0;
		}
		else if (JumpToShop)
		{
			anim.Play("BookTransitionReversed");
			JumpToShop = false;
			jumpState = 1;
		}
	}
	int jumpState = -1;
	/// <summary>
	/// Shows the target page directly without a fade, and sets fadeObj so the next GoToMenu fades
	/// it out.
	/// </summary>
	void ShowMap(int chapt)
	{
		if (jumpState == 0)
		{
			main.SetActive(false);
			book.SetActive(true);
			page.SetActive(true);
			SetControlsActive(true);
			fadeObj = newChapters[CustomLoadingManager.world].main;
			AutoNext = true;
			AltSelection = CustomLoadingManager.world + 1;
			newChapters[CustomLoadingManager.world].main.SetActive(true);
			newChapters[CustomLoadingManager.world].AutoSelect();
			selectedChapter = CustomLoadingManager.world + 1;
		}
		else if (jumpState == 1)
		{
			main.SetActive(false);
			book.SetActive(true);
			page.SetActive(true);
			SetControlsActive(true);
			fadeObj = shop;
			shop.SetActive(true);
		}
	}
	public void ReturnToMap()
	{
		MoneyInfo.SetActive(true, true);
		GoToChapterMap(selectedChapter - 1);
		newChapters[selectedChapter - 1].SetControlsActive(true);
	}
	/// <summary>
	/// chapter indexes newChapters, so it equals selectedChapter - 1.
	/// </summary>
	public void GoToChapterMap(int chapter)
	{
		GoToMenu(newChapters[chapter].main);
		MenuQuestDisplay.Instance.Clear();
	}
	void SwitchPage()
	{
		bookBackground.SetActive(false);
		loadIntro();
		Transition.Play("TopPageSwitch");
	}
	/// <summary>
	/// Branches on selectedChapter: 0 fades the chapter list over 0.7 s and then loads the
	/// tutorial, 1 or 2 opens a chapter map, 3 opens the challenge preview.
	/// </summary>
	public void startGame()
	{
		if (selectedChapter == 0)
		{
			CustomLoadingManager.world = -1;
			CustomLoadingManager.level = -1;
			foreach (SpriteRenderer r in chapt.GetComponentsInChildren<SpriteRenderer>())
			{
				r.DOFade(0, 0.7f);
			}
			IntroLevel.first = !GameState.TutorialFinished;
			ComicsScript.state = 0;
			Invoke("SwitchPage", 0.7f);
		}
		else if (selectedChapter > 0)
		{
			// && binds tighter than ||, so chapter 2 opens whatever TutorialFinished holds, while
			// chapter 1 opens only after it is set.
			if (GameState.TutorialFinished && selectedChapter == 1 || selectedChapter == 2)
			{
				CustomLoadingManager.world = selectedChapter - 1;
				anim.Play("BookTransition");
				bookAnim.Play("BookFlip");
				MenuSounds.PlaySound(MenuSounds.ClipName.PageSwitch);
				for (int i = 0; i < newChapters.Length; i++)
				{
					if (i == selectedChapter - 1)
					{
						controls[PowerId].gameObject.SetActive(false);
						newChapters[i].main.SetActive(true);
						newChapters[i].AutoSelect();
						nextObj = newChapters[i].main;
						chapterIndex = i;
					}
				}
				fade();
			}
			else if (!GameState.TutorialFinished && selectedChapter == 1)
			{
				SetControlsActive(false);
				GameState.TutorialFinished = true;
				GameState.save();
				string question = GameState.LanguageId == 0 ? "Вы уверены, что хотите приступить к игре? Если вы ещё не знакомы с Balloonario, рекомендуется пройти обучение." : "Are you sure you want to start with the game? If you are not familiar with Balloonario yet, we recommend the tutorial.";
                MessageBox.Show(question, new MessageBox.OnOKPress(delegate () { SetControlsActive(true); }));
				MoneyInfo.SetActive(false, true);
			}
			else if (selectedChapter == 3)
			{
				GoToMenu(ChallengePreview);
				ChallengeInfo.SetVisible(true);
				GameState.challenge = true;
			}
		}

	}
	public void StartChallengeGame()
	{
		ChallengeInfo.SetVisible(false);
		LoadableObjectManager.LoadLevel((int)LoadableObjectManager.SceneType.Game);
	}
	/// <summary>
	/// The level comes from the selected chapter's selection, or from AltSelection after a direct
	/// jump, which is then cleared.
	/// </summary>
	public void StartGameFinal()
	{
		MenuQuestDisplay.Instance.Clear();
		MoneyInfo.Instance.Active = false;
		if (selectedChapter > 0)
		{
			CustomLoadingManager.level = newChapters[selectedChapter - 1].selection;
		}
		else
		{
			CustomLoadingManager.level = newChapters[AltSelection - 1].selection;
			AltSelection = -1;
		}
		loadGame();
	}
	/// <summary>
	/// The target is activated before the fade so it is already visible beneath the page fading
	/// out.
	/// </summary>
	public void GoToMenu(GameObject target)
	{
		anim.Play("BookTransition");
		bookAnim.Play("BookFlip");
		target.SetActive(true);
		fade();
		nextObj = target;
		if (nextObj == LvlPreview)
		{
			MoneyInfo.SetActive(false, true);
			SetActivePic();
			int chapter = selectedChapter - 1;
			int level = newChapters[chapter].selection;
			// Progress 3 dims the unlock control to half alpha and disables its collider.
			controls[LevelUnlockId].GetComponent<SpriteRenderer>().color = SpriteManagement.GetAlphaWhite(SpawnerScript.EventInfos[chapter][level].progress == 3 ? 0.5f : 1f);
			controls[LevelUnlockId].GetComponent<Collider>().enabled = SpawnerScript.EventInfos[chapter][level].progress == 3 ? false : true;
			controls[PowerId].gameObject.SetActive(false);
		}
		else if (nextObj == main)
		{
			controls[PowerId].gameObject.SetActive(true);
		}
		else if (nextObj == chapt || nextObj == shop)
		{
			MoneyInfo.SetActive(false, true);
			controls[PowerId].gameObject.SetActive(false);
		}
		else
		{
			controls[PowerId].gameObject.SetActive(false);
		}
		MenuSounds.PlaySound(MenuSounds.ClipName.PageSwitch);
	}
	/// <summary>
	/// On first entry the chapter is derived from progress: 0 gives the tutorial, else 1 +
	/// (progress-1)/size, so with size 10 and progress 15 that is 1 + 14/10 = 2.
	/// </summary>
	public void play()
	{
		GoToMenu(chapt);
		if (selectedChapter == -1)
		{
            selectChapter(GameState.progress == 0 ? 0 : 1 + (GameState.progress - 1) / GameState.size);
        }
		else
		{
			previews[selectedChapter].SetActive(true);
			descriptions[selectedChapter].SetActive(true);
			nextBorderPosition = new Vector3(borderx, bordery[selectedChapter], borderz);
			border.changePosition(nextBorderPosition);
			InvokeRepeating("borderFade", invokeInterval, invokeInterval);
			// Set after InvokeRepeating, but still before the first step, which runs 0.01 s later.
			borderFadeSpeed = -Mathf.Abs(borderFadeSpeed);
		}
		Invoke("setChaptersAlpha", 0.2f);
	}
	public void back()
	{
		GoToMenu(main);
		SetMainMenuControlsActive(true);
	}
	public void showStaticMenu()
	{
		Intro.gameObject.SetActive(false);
		book.SetActive(true);
		page.SetActive(true);
		controls[PowerId].gameObject.SetActive(true);
		nextObj = main;
		SetControlsActive(true);
		GooglePlayAuth();
	}
	/// <summary>
	/// Signs in only when not already signed in; the result is stored for the leaderboard control.
	/// </summary>
	void GooglePlayAuth()
	{
        if (!GameState.GooglePlayAuth)
        {
            GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
            GooglePlayGames.PlayGamesPlatform.Activate();
            Social.localUser.Authenticate((bool success) =>
            {
                AuthCallback(success); ;
            });
        }
	}
    void AuthCallback(bool res)
    {
        GameState.GooglePlayAuth = res;
    } 
	/// <summary>
	/// Ignored while a highlight transition runs. A first press selects and fades in, pressing
	/// another chapter swaps previews and fades out then in, and pressing the selected chapter
	/// again calls startGame.
	/// </summary>
	void selectChapter(int id)
	{

		if (transitioning)
			return;
		MenuQuestDisplay.chapter = id - 1;
		AltSelection = -1;
		if (selectedChapter == -1)
		{
			MenuSounds.PlaySound(MenuSounds.ClipName.Click);
			selectedChapter = id;
			prevSelection = selectedChapter;
			nextBorderPosition = new Vector3(borderx, bordery[id], borderz);
			border.changePosition(nextBorderPosition);
			InvokeRepeating("borderFade", invokeInterval, invokeInterval);
			borderFadeSpeed = Mathf.Abs(borderFadeSpeed);
			previews[selectedChapter].SetActive(true);
			descriptions[selectedChapter].SetActive(true);
			transitioning = true;
		}
		else if (id != selectedChapter)
		{
			MenuSounds.PlaySound(MenuSounds.ClipName.Click);
			previews[selectedChapter].SetActive(false);
			descriptions[selectedChapter].SetActive(false);
			selectedChapter = id;
			previews[selectedChapter].SetActive(true);
			descriptions[selectedChapter].SetActive(true);
			nextBorderPosition = new Vector3(borderx, bordery[id], borderz);
			border.changePosition(nextBorderPosition);
			borderFadeSpeed = -Mathf.Abs(borderFadeSpeed);
			transitioning = true;
			InvokeRepeating("borderFade", invokeInterval, invokeInterval);
		}
		else if (id == selectedChapter)
		{
			// The coin display is shown only for the two map chapters.
			if (id != 0 && id != 3)
			{
				MoneyInfo.SetActive(true, true);
			}
			startGame();
		}
	}
	public void introPush()
	{
		selectChapter(0);
	}
	public void ch1Push()
	{
		selectChapter(1);
	}
	public void ch2Push()
	{
		selectChapter(2);
	}
	public void ch3Push()
	{
		selectChapter(3);
	}
	public void loadGame()
	{
		LoadableObjectManager.LoadLevel((int)LoadableObjectManager.SceneType.Game);
	}
	public void loadIntro()
	{
		LoadableObjectManager.LoadLevel((int)LoadableObjectManager.SceneType.Tutorial);
	}
	/// <summary>
	/// Sums MoustacheGains from index progress to the end; with gains 5, 10, 20 and progress 1 the
	/// result is 30.
	/// </summary>
	int GetCoinGain(int progress)
	{
		int res = 0;
		for (int i = progress; i < LevelClearedScript.MoustacheGains.Length; i++)
		{
			res += LevelClearedScript.MoustacheGains[i];
		}
		return res;
	}
	/// <summary>
	/// Sets the level to progress 3 and pays the coins not yet earned. A level never played also
	/// advances game progress and opens the next level; once a chapter is full, chapter 0 opens the
	/// first level of chapter 1, and any other chapter sets SecretInfo.
	/// </summary>
	public void UnlockLevel()
	{
		int chapter = selectedChapter - 1;
		int level = newChapters[chapter].selection;

		int prevProgress = SpawnerScript.EventInfos[chapter][level].progress;

		if (prevProgress < 3)
		{
			SpawnerScript.EventInfos[chapter][level].progress = 3;
			GameState.AddCoins(GetCoinGain(prevProgress));
			if (prevProgress == 0)
			{
				GameState.advance();
				BonusInterface.SetGrade(level);
				if (newChapters[chapter].opened < GameState.size)
				{
					newChapters[chapter].opened++;
				}
				else if (chapter == 0)
				{
					openedChapters++;
					setChaptersAlpha();
					newChapters[chapter + 1].opened = 1;
					newChapters[chapter + 1].SetLocked();
				}
				else {
					GameState.SecretInfo = true;
				}
			}
		}
		// Refreshed even when the level was already at progress 3.
		controls[LevelUnlockId].GetComponent<SpriteRenderer>().color = SpriteManagement.GetAlphaWhite(SpawnerScript.EventInfos[chapter][level].progress == 3 ? 0.5f : 1f);
		controls[LevelUnlockId].GetComponent<Collider>().enabled = SpawnerScript.EventInfos[chapter][level].progress == 3 ? false : true;
		MenuQuestDisplay.Instance.ReassignMoustache();
		newChapters[chapter].SetLocked();
	}
	/// <summary>
	/// When everything is gold, stores a jump to world 1, level 0 and reloads the menu scene, where
	/// Awake and Start read JumpToMap.
	/// </summary>
	public void CheckSecretActivation()
	{
		if (GameState.IsAllGold())
		{
			CustomLoadingManager.world = 1;
			MenuQuestDisplay.chapter = 1;
			CustomLoadingManager.level = 0;
			MenuQuestDisplay.part = 0;
			JumpToMap = true;
			LevelClearedScript.LaunchSecret = true;
			LoadableObjectManager.LoadLevel((int)LoadableObjectManager.SceneType.MainMenu);
		}
	}
	/// <summary>
	/// Escape on the main page asks to quit and on the exit page quits; other pages ignore it. Each
	/// chapter's OnUpdate runs every frame.
	/// </summary>
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (nextObj == main)
			{
				PowerPush();
			}
			else if (nextObj == exit)
			{
				Exit();
			}
		}
		foreach(NewChapterScript c in newChapters)
		{
			c.OnUpdate();
		}
	}
}
