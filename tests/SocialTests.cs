/*
 * Boots the game with its play objects and a hand-built main menu, then exercises several
 * features: Play Games sign-in, Facebook login and comment sharing, the level-cleared share card,
 * the god mode toggle, the debug save buttons and the account screen. BootPlay hooks the load of
 * scene 0 before booting, so PlayObjects adds the objects the play scripts look for whenever that
 * scene loads. Menu supplies scene 1 and is also used by TutorialTests. C and Btn are the small
 * factories both builders share, and Place moves a control onto a page so it is active only while
 * that page is. Tests tap controls, drive the OnGUI form through Host.Gui and run frames, then
 * check GameState and the logged exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook.Unity;
using GooglePlayGames;
using pelrarix;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static TutorialTests;

// Play Games, Facebook and sharing; the debug tools. Also the boot scene's play objects and the menu
// (scene 1) with what NewMenuScript's Awake and the jobs reach, which TutorialTests uses too.
public class SocialTests : GameTest
{
    /// <summary>
    /// Adds T after the extra component types. The object is a root when parent is null and a child
    /// of parent otherwise; the method returns the object's T.
    /// </summary>
    internal static T C<T>(GameObject parent, string name, params Type[] more) where T : Component
    {
        var types = more.Concat(new[] { typeof(T) }).ToArray();
        return (parent == null ? Make(name, types) : Child(parent, name, types)).GetComponent<T>();
    }

    /// <summary>
    /// Every menu and play button is a PushControl with a box collider and a sprite, placed at a
    /// world point of its own.
    /// </summary>
    internal static PushControl Btn(GameObject parent, string name, Vector3 at)
    {
        var b = C<PushControl>(parent, name, typeof(BoxCollider), typeof(SpriteRenderer));
        b.transform.position = at;
        return b;
    }

    /// <summary>Boots with the game's persistent play objects in scene 0 beside the example's.</summary>
    internal static void BootPlay(Action menu)
    {
        // Subscribed before Boot so the first load of scene 0 is caught; the handler also runs on
        // every later load of scene 0. The build-index check is needed because sceneLoaded fires
        // for every scene, including the menu.
        SceneManager.sceneLoaded += (s, m) => { if (s.buildIndex == 0) Host.Build(PlayObjects); };
        Boot(menu);
        // Scenes 3 and 4 are the comic and the tutorial built by TutorialTests. Loading the intro
        // chapter goes through them.
        Host.RegisterScene(3, TutorialTests.Comics);
        Host.RegisterScene(4, TutorialTests.TutorialScene);
    }

    static void PlayObjects()
    {
        Make("ScreenInfo", typeof(ScreenInfo));
        // Relies on CanvasScript.Instance, so the canvas in scene 0 must already be set up when
        // the load event fires. Lives, the hand hints, the bonus timers and the info panel are all
        // parented to it.
        GameObject canvas = CanvasScript.Instance.gameObject;
        // Gives each bonus element's number display a single Digit image.
        foreach (BonusElement e in CanvasScript.Instance.bint.elements) e.numbers.images = new[] { C<Image>(e.numbers.gameObject, "Digit") };
        Make("Timers", typeof(TimerManager));
        var music = C<MusicScript>(null, "Music", typeof(AudioSource));
        music.mixer = new AudioMixer(); music.standard = new AudioMixerSnapshot(); music.effected = new AudioMixerSnapshot();
        var speed = C<ProgressiveSpeedScript>(null, "Speed");
        speed.maxSpeedBoost = 2; speed.maxSpawnBoost = 1; speed.increaseInterval = 10;
        var fx = C<SpecialEffects>(null, "Effects");
        fx.poolSize = 1; fx.animNames = new string[6];
        // Six effect prefabs, one for each entry of animNames, each pooled once.
        fx.prefabs = Enumerable.Range(0, 6).Select(i => Host.Prefab("fx" + i, typeof(Animator))).ToArray();
        var money = C<MoneyInfo>(null, "Money");
        money.text = C<Text>(money.gameObject, "Coins"); money.altText = C<Text>(money.gameObject, "AltCoins");
        money.words = C<Text>(money.gameObject, "Words"); money.texts = new[] { "Монеты", "Coins" };
        money.primary = Child(money.gameObject, "Primary"); money.secondary = Child(money.gameObject, "Secondary");
        var bg = C<BackgroundPooler>(null, "Background");
        bg.environment = new[] { C<VisualPooler>(bg.gameObject, "Environment") };
        bg.backcam = Child(bg.gameObject, "BackCam").transform;
        // Every collection given to the background pooler is empty rather than null.
        bg.parents = bg.envParents = new GameObject[0];
        bg.layers = new List<Layer>(); bg.layers2 = new List<Layer>(); bg.SecretLevel = new List<Layer>();

        // The MHControlScript object is tagged Player and carries its own CloakRoomAnimation, with
        // no animated elements and no cloakroom upgrades.
        var mh = C<MHControlScript>(null, "MH", typeof(SpriteRenderer), typeof(Animator), typeof(AudioSource), typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(CloakRoomAnimation));
        mh.tag = "Player";
        mh.CloakRoomElementsController = mh.GetComponent<CloakRoomAnimation>();
        mh.CloakRoomElementsController.elements = new Transform[0];
        mh.CloakRoomUpgrades = new GameObject[0];
        mh.hand = C<Animator>(mh.gameObject, "Hand", typeof(SpriteRenderer));
        mh.hole = Child(mh.gameObject, "Hole", typeof(Animator));
        mh.flames = Child(mh.gameObject, "Flames", typeof(Animator));
        mh.baloon = Child(mh.gameObject, "Baloon", typeof(Animator));
        mh.shield = C<SpriteRenderer>(mh.gameObject, "Shield", typeof(BoxCollider2D));
        mh.shieldCollider = mh.shield.GetComponent<BoxCollider2D>();
        // Lives is a RectTransform under the canvas. Its StarScoreDisplay holds the value the god
        // mode test reads: 3, or 2 after a hit.
        mh.lives = Child(canvas, "Lives", typeof(RectTransform), typeof(StarScoreDisplay));
        var stars = mh.lives.GetComponent<StarScoreDisplay>();
        stars.step = 1; stars.DefaultTweenPositions = new Vector3[4];
        mh.Limits = new[] { new Vector2(-1.5f, 3) }; mh.accel = new[] { 6f };
        mh.repair1 = mh.repair2 = new[] { "Repair" };
        mh.gamePos = new Vector3(0.3f, 0.5f, 0);
        C<ArrowScript>(mh.gameObject, "Arrow").maxCharge = Vector3.one;
        // The weapon is a separate root object tagged Weapon, one unit right of the origin. It has
        // a 0.5 x 0.5 collider, one look and one cooldown.
        var weapon = C<WeaponScript>(null, "Weapon", typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(AudioSource));
        weapon.tag = "Weapon";
        weapon.transform.position = Vector3.right;
        weapon.GetComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
        weapon.cooldowns = new[] { 0.5f }; weapon.looks = new Sprite[1]; weapon.maxCharge = new Vector3(20, 3, 0);
        weapon.wc = C<WeaponCooldown>(weapon.gameObject, "Cooldown");
        weapon.wc.mat = new Material();
        weapon.rainbow = C<ParticleSystem>(weapon.gameObject, "Rainbow");
        mh.weapon = weapon.gameObject;

        var controls = C<ControlsScript>(null, "Controls");
        // Pause sits at the top right. The other panel buttons run up the y axis from 30 to 40,
        // two units apart, well outside the play area and clear of each other.
        controls.pauseControl = Btn(controls.gameObject, "Pause", new Vector3(7.5f, 4.3f, 0));
        controls.resetControl = Btn(controls.gameObject, "Reset", new Vector3(0, 30, 0));
        controls.restartControl = Btn(controls.gameObject, "Restart", new Vector3(0, 32, 0));
        controls.gameOverResetControl = Btn(controls.gameObject, "GameOverReset", new Vector3(0, 34, 0));
        controls.gameOverRestartControl = Btn(controls.gameObject, "GameOverRestart", new Vector3(0, 36, 0));
        controls.levelClearedResetControl = Btn(controls.gameObject, "ClearedReset", new Vector3(0, 38, 0));
        controls.levelClearedNext = Btn(controls.gameObject, "ClearedNext", new Vector3(0, 40, 0));
        // The in-game controls: climb on the left half, throw on the right, the bonus gesture below.
        var up = Child(controls.gameObject, "Up", typeof(BoxCollider), typeof(HoldControl), typeof(InputEndedControl));
        // A box collider's default unit size, scaled 8 x 6 around (-4.4, -2), makes the climb area
        // span x -8.4 to -0.4 and y -5 to 1.
        up.transform.position = new Vector3(-4.4f, -2, 0);
        up.transform.localScale = new Vector3(8, 6, 1);
        mh.upControl = up.GetComponent<HoldControl>(); mh.afterUpControl = up.GetComponent<InputEndedControl>();
        var fire = Child(controls.gameObject, "Fire", typeof(BoxCollider), typeof(ViewportHoldControl), typeof(InputEndedControl));
        fire.transform.localScale = new Vector3(8, 6, 1);
        mh.fireControl = fire.GetComponent<ViewportHoldControl>(); mh.releaseControl = fire.GetComponent<InputEndedControl>();
        mh.fireControl.ViewportCoords = new Vector3(0.75f, 0.3f, 0);
        mh.bonus = C<BonusControl>(controls.gameObject, "BonusControl", typeof(BoxCollider));
        // At z -1 the bonus control is one unit nearer the camera (at z -10) than the other
        // controls at z 0.
        mh.bonus.transform.position = new Vector3(1.8f, -4.2f, -1);
        mh.bonus.transform.localScale = new Vector3(1.5f, 1.5f, 1);
        var info = C<BonusInfo>(null, "BonusInfo");
        info.circles = Enumerable.Range(0, 4).Select(i => Child(info.gameObject, "Circle" + i)).ToArray();

        var pause = C<PauseScript>(null, "PausePanel", typeof(Animator));
        pause.elements = new[] { Child(pause.gameObject, "Paused"), Child(pause.gameObject, "Continue") };
        pause.StandardElements = pause.ChallengeElements = new GameObject[0];
        // The pause panel's buttons continue the column at y 42, 44 and 46.
        pause.AltContinue = Btn(pause.gameObject, "AltContinue", new Vector3(0, 42, 0));
        pause.SwitchMusic = Btn(pause.gameObject, "Music", new Vector3(0, 44, 0));
        pause.SwitchSound = Btn(pause.gameObject, "Sound", new Vector3(0, 46, 0));
        // Music and sound share one two-sprite array.
        pause.music = pause.sound = new Sprite[2];

        var cleared = C<LevelClearedScript>(null, "LevelCleared", typeof(Animator));
        cleared.elements = cleared.textLocals = new GameObject[0];
        cleared.defaultScale = Vector3.one;
        cleared.unlockInfo = Child(cleared.gameObject, "UnlockInfo");
        // Restart and Share sit on either side at y -3. Share is the button the share-card test
        // taps.
        cleared.LevelClearedRestart = Btn(cleared.gameObject, "Restart", new Vector3(-5, -3, 0));
        cleared.ShareResult = Btn(cleared.gameObject, "Share", new Vector3(5, -3, 0));
        var card = C<ShareScreen>(cleared.gameObject, "ShareScreen");
        card.moustache = C<SpriteRenderer>(card.gameObject, "Moustache");
        // The sprites are named by index, so the test can read which moustache count the card
        // shows from the sprite's name.
        card.moustacheSprites = Enumerable.Range(0, 4).Select(i => new Sprite { name = "moustache" + i }).ToArray();

        C<SwipeHandScript>(canvas, "SwipeHand", typeof(Animator));
        C<ShieldHandScript>(canvas, "ShieldHand", typeof(Animator), typeof(SpriteRenderer)).movingTime = 0.5f;
        var timers = C<BonusTimers>(canvas, "BonusTimers");
        timers.images = new[] { C<Image>(timers.gameObject, "I0"), C<Image>(timers.gameObject, "I1") };
        timers.texts = new[] { C<Text>(timers.gameObject, "T0"), C<Text>(timers.gameObject, "T1") };
        var panel = C<InfoPanel>(canvas, "InfoPanel");
        panel.alpha = 0.1f;
        panel.text = C<Text>(panel.gameObject, "Text");
        panel.barBase = Child(panel.gameObject, "Bar");
        panel.barFill = C<RectTransform>(panel.barBase, "Fill");
        panel.left = Child(panel.barBase, "Left"); panel.right = Child(panel.barBase, "Right");
    }

    /// <summary>The main menu as scene 1: the book's pages and their controls.</summary>
    internal static void Menu()
    {
        var cam = C<Camera>(null, "Main Camera");
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        // Four menu sound sources, made here as root objects.
        C<MenuSounds>(null, "MenuSounds").sources = Enumerable.Range(0, 4).Select(i => Make("Sound" + i, typeof(AudioSource)).GetComponent<AudioSource>()).ToArray();
        var menu = C<NewMenuScript>(null, "Menu", typeof(Animator), typeof(SpriteRenderer));
        // Each page is a root object with a sprite, and only Main starts active. Controls placed
        // on any other page stay inactive until that page is shown.
        GameObject Page(string name) { var p = Make(name, typeof(SpriteRenderer)); p.SetActive(name == "Main"); return p; }
        menu.main = Page("Main"); menu.chapt = Page("Chapters"); menu.shop = Page("Shop"); menu.garage = Page("Garage");
        menu.lavka = Page("Lavka"); menu.exit = Page("Exit"); menu.IAP = Page("IAP"); menu.CloackRoom = Page("CloakRoom");
        menu.Authors = Page("Authors"); menu.Contact = Page("Contact"); menu.LvlPreview = Page("Preview");
        menu.ChallengePreview = Page("ChallengePreview"); menu.AuthorPages = new[] { Page("Author0"), Page("Author1") };
        menu.book = Page("Book"); menu.page = Page("Page");
        // 35 controls, each first set at x 0 and y 20 + i (20 to 54), away from the pages. Only
        // the ones Place moves sit where a tap on a page reaches them.
        menu.controls = new BaseControl[35];
        for (int i = 0; i < 35; i++) menu.controls[i] = Btn(null, "Control" + i, new Vector3(0, 20 + i, 0));
        // Play, Contact and the leaderboard on the main page; the chapters; the Contact page's controls.
        Place(menu.controls[0], menu.main, -4, 0);
        Place(menu.controls[30], menu.main, 0, 0);
        Place(menu.controls[33], menu.main, 4, 0);
        // Indices 4, 5, 8 and 9 are the chapter controls. They are stacked at x -5 from y 1.5 down
        // to -1.5, in the same order chapterObjs lists them.
        int[] chapters = { 4, 5, 8, 9 };
        for (int i = 0; i < 4; i++) Place(menu.controls[chapters[i]], menu.chapt, -5, 1.5f - i);
        menu.chapterObjs = chapters.Select(i => menu.controls[i].gameObject).ToArray();
        menu.previews = Enumerable.Range(0, 4).Select(i => Child(menu.chapt, "Preview" + i)).ToArray();
        menu.descriptions = Enumerable.Range(0, 4).Select(i => Child(menu.chapt, "Description" + i)).ToArray();
        // Control 31 shares the point (-4, 0) with control 0, but they belong to different pages,
        // so only one is active at a time. The test uses 31 to sign in to Facebook and 29 to go
        // back.
        Place(menu.controls[31], menu.Contact, -4, 0);
        Place(menu.controls[29], menu.Contact, 4, -4);
        menu.backControls = new BaseControl[0]; menu.RealMerch = new PushControl[0];
        menu.AuthorSwitch = new BaseControl[] { Btn(menu.Authors, "AuthorSwitch", new Vector3(0, 60, 0)) };
        menu.border = C<PointerScript>(menu.chapt, "Border", typeof(SpriteRenderer));
        menu.bookBackground = Make("BookBackground", typeof(Animator));
        // The opening animator also carries MainMenuActivator, which is what OpenMenu's Transition
        // message reaches.
        menu.Intro = C<Animator>(null, "Opening", typeof(MainMenuActivator));
        menu.Transition = C<Animator>(null, "Transition");
        // Two chapter maps, each an inactive page with no level controls and with back and select
        // buttons at y 70 and 72.
        menu.newChapters = Enumerable.Range(0, 2).Select(i => new NewChapterScript { main = Page("Map" + i), levels = new PushControl[0] }).ToArray();
        foreach (var map in menu.newChapters) { map.back = Btn(map.main, "Back", new Vector3(0, 70, 0)); map.select = Btn(map.main, "Select", new Vector3(0, 72, 0)); }
        menu.World1Pics = menu.World2Pics = new GameObject[0];
        menu.ChapterEntrance = Make("ChapterEntrance");
        menu.disabledAlpha = 0.3f;

        var share = C<ShareText>(null, "ShareText", typeof(Text));
        share.text = share.GetComponent<Text>();
        // Russian and English share one array, so the captions do not depend on the language. The
        // test expects entry 3 normally and entry 4 once the secret level is completed.
        share.russian = share.english = new[] { "", "", "", "Share Balloonario", "Share the Underworld" };
        // Named sprites let the test tell the book picture from the secret one.
        C<ShareElement>(menu.Contact, "ShareElement", typeof(SpriteRenderer)).sprites = new[] { new Sprite { name = "book" }, new Sprite { name = "secret" } };
        C<FacebookForm>(menu.Contact, "FacebookForm");
        // GodModeScript is added to a finished button at (7, 4), a root object the test finds by
        // name and taps.
        Btn(null, "GodMode", new Vector3(7, 4, 0)).gameObject.AddComponent<GodModeScript>();
        var tools = C<TestButtonsScript>(null, "TestButtons");
        tools.buttons = new[] { C<Button>(tools.gameObject, "ClearSave").gameObject, C<Button>(tools.gameObject, "UnlockAll").gameObject };
        // The listeners are wired by hand because the test calls onClick.Invoke rather than
        // tapping these UI buttons.
        tools.buttons[0].GetComponent<Button>().onClick.AddListener(tools.ClearSave);
        tools.buttons[1].GetComponent<Button>().onClick.AddListener(tools.UnlockAll);
    }

    static void Place(BaseControl control, GameObject page, float x, float y)
    {
        control.transform.SetParent(page.transform, false);
        control.transform.position = new Vector3(x, y, 0);
    }

    /// <summary>The menu's opening clip ends: its animation event shows the static menu.</summary>
    internal static void OpenMenu()
    {
        // SendMessage calls every Transition method on the opening object's components, as its
        // animation event would. Half a second of frames then lets the menu settle.
        NewMenuScript.Instance.Intro.gameObject.SendMessage("Transition");
        Host.Run(0.5f);
    }

    [Theory, InlineData(true), InlineData(false)]
    public void MenuSignsInToPlayGamesAndTheLeaderboardOpensOnlyWhenSignedIn(bool answer)
    {
        // This decides whether the Play Games sign-in made at menu start succeeds.
        Host.SignInAnswer = answer;
        BootPlay(Menu);
        OpenMenu();
        Assert.Equal(answer, GameState.GooglePlayAuth);
        // Counting from the value after sign-in isolates the leaderboard tap, which should add one
        // only when signed in.
        int shown = PlayGamesPlatform.Instance.LeaderboardsShown;
        Tap(NewMenuScript.Instance.controls[33].gameObject);
        Assert.Equal(shown + (answer ? 1 : 0), PlayGamesPlatform.Instance.LeaderboardsShown);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ContactPageSignsInToFacebookAndItsCommentFormSharesWhatIsTyped()
    {
        BootPlay(Menu);
        OpenMenu();
        Assert.True(FB.IsInitialized);
        var menu = NewMenuScript.Instance;
        // Control 30 opens the Contact page, and two seconds cover the page change before the
        // caption is checked.
        Tap(menu.controls[30].gameObject);
        Host.Run(2);
        Assert.True(ShareText.Instance.text.enabled);
        Assert.Equal("Share Balloonario", ShareText.Instance.text.text);
        Tap(menu.controls[31].gameObject);
        Assert.True(FB.IsLoggedIn);

        // An empty comment is not sent and the form stays; a typed one is shared and the form closes.
        string send = GameState.LanguageId == 0 ? "Поделиться через Facebook" : "Share to Facebook";
        Host.Gui(send); Host.RunFrame(1f / 30);
        Assert.Empty(FB.Shared);
        // Host.Gui with a null label and text supplies the comment that the next send press
        // shares.
        Host.Gui(null, "Great game!"); Host.RunFrame(1f / 30);
        Host.Gui(send); Host.RunFrame(1f / 30);
        Assert.Equal(new[] { "Great game!" }, FB.Shared);
        // socialAskMessage being off means the form has closed.
        Assert.False(menu.Contact.GetComponentInChildren<FacebookForm>().socialAskMessage);

        // Back hides the caption; after the secret level the page shows the secret's picture and text.
        Tap(menu.controls[29].gameObject);
        Assert.False(ShareText.Instance.text.enabled);
        // The page is reopened after two seconds with SecretCompleted set. Both its caption and
        // its picture should switch to the secret's.
        Host.Run(2);
        GameState.SecretCompleted = true;
        Tap(menu.controls[30].gameObject);
        Assert.Equal("Share the Underworld", ShareText.Instance.text.text);
        Assert.Equal("secret", menu.Contact.GetComponentInChildren<ShareElement>().GetComponent<SpriteRenderer>().sprite.name);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ClearedLevelsShareButtonShowsTheMoustachesWon()
    {
        BootPlay(Menu);
        // Set before the tap, so the card picks moustache sprite 2.
        ShareScreen.LastCleared = 2;
        LevelClearedScript.Instance.gameObject.SetActive(true);
        Tap(LevelClearedScript.Instance.ShareResult.gameObject);
        Assert.True(ShareScreen.Instance.gameObject.activeSelf);
        Assert.Equal("moustache2", ShareScreen.Instance.moustache.sprite.name);
        Assert.Empty(Host.Exceptions);
    }

    [Theory, InlineData(1), InlineData(2)]
    public void GodModeToggleStopsDamage(int taps)
    {
        BootPlay(Menu);
        GameObject god = GameObject.Find("GodMode");
        for (int i = 0; i < taps; i++) Tap(god);
        Assert.Equal(taps == 1, GodModeScript.GodMode);
        // The button's sprite is hidden while god mode is on and shown again when the second tap
        // turns it off.
        Assert.Equal(taps == 2, god.GetComponent<SpriteRenderer>().enabled);

        // In play (the intro chapter after the tutorial), a laser touches the hero.
        CustomLoadingManager.world = -1;
        NewMenuScript.Instance.loadIntro();
        Host.Run(1);
        // Places a trigger collider tagged Laser on the hero, so the next frame reports the
        // contact.
        var laser = Make("Laser", typeof(BoxCollider2D));
        laser.tag = "Laser";
        laser.GetComponent<BoxCollider2D>().isTrigger = true;
        laser.transform.position = Hero.transform.position;
        Host.RunFrame(1f / 30);
        // With god mode on the lives stay at 3; without it one is lost, leaving 2.
        Assert.Equal(taps == 1 ? 3 : 2, StarScoreDisplay.Instance.value);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TestButtonsUnlockEveryLevelAndClearTheSave()
    {
        BootPlay(Menu);
        var tools = GameObject.Find("TestButtons").GetComponent<TestButtonsScript>();
        // Both debug buttons start active in this build.
        Assert.True(tools.buttons.All(b => b.activeSelf));
        // Unlock all runs first. The fields are then overwritten in memory and reloaded, so the
        // values checked must come from the save it wrote.
        tools.buttons[1].GetComponent<Button>().onClick.Invoke();

        GameState.progress = 1; GameState.coins = 0;
        foreach (EventInfo level in SpawnerScript.EventInfos[0]) level.progress = 0;
        GameState.load();
        Assert.Equal(20, GameState.progress);
        Assert.Equal(3000, GameState.coins);
        // The first level of world 0 is expected at progress 2, and every later one at 3.
        Assert.Equal(2, SpawnerScript.EventInfos[0][0].progress);
        Assert.All(SpawnerScript.EventInfos[0].Skip(1), level => Assert.Equal(3, level.progress));

        // Clear save must remove saveData.dat from the persistent data path.
        tools.buttons[0].GetComponent<Button>().onClick.Invoke();
        Assert.False(File.Exists(Application.persistentDataPath + "/saveData.dat"));
        Assert.Empty(Host.Exceptions);
    }

    // The account debug screen lists the device's Google accounts as "count:name,name,".
    [Theory]
    [InlineData("2:first,second,", "com.google", "first", "com.facebook.auth.login", "other", "com.google", "second")]
    [InlineData("0:")]
    public void TheAccountScreenListsTheDevicesGoogleAccounts(string shown, params string[] accounts)
    {
        // accounts holds pairs of account type and name. Only the com.google pairs should be
        // counted and listed, in their given order.
        for (int i = 0; i < accounts.Length; i += 2) Host.Accounts.Add((accounts[i], accounts[i + 1]));
        var screen = Make("Accounts", typeof(Text), typeof(AccountTest)).GetComponent<AccountTest>();
        screen.text = screen.GetComponent<Text>();
        // One frame lets AccountTest fill in its text.
        Host.RunFrame(1f / 30);
        Assert.Equal(shown, screen.text.text);
        Assert.Empty(Host.Exceptions);
    }
}
