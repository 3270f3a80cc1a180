/*
 * Builds the three scenes of a survival run by hand: boot objects that live on across scenes
 * (build index 0), the menu book (1) and the game scene with its water and cleared panel (2).
 * BootToMenu registers all three with Host, loads scene 0 and steps frames until the menu is
 * loaded; StartSurvival then taps into a run and RunToCleared steps until the cleared panel shows,
 * so each test calls them in that order. Results are read from the panel's texts via Shown, from
 * static Instance objects and from GameState, whose ChallengeRecord is checked both in memory and
 * after save/load.
 */
using System;
using System.Linq;
using pelrarix;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Survival: the menu's survival button, the run in scene 2, its score, the cleared screen and the record.
public class SurvivalTests : GameTest
{
    // ---- scenes ----

    /// <summary>The boot scene with the objects the game keeps across scenes: hero, weapon, HUD, music, timers, background.</summary>
    internal static void BootWithPlay()
    {
        // The boot scene comes first; the canvas and spawner looked up by name below must already
        // exist in it.
        BootScene.Build();
        Make("ScreenInfo", typeof(ScreenInfo));
        var canvas = GameObject.Find("Canvas").GetComponent<CanvasScript>();
        // Each bonus element gets an empty digit image array, and the canvas gets no buttons.
        foreach (BonusElement e in canvas.bint.elements) e.numbers.images = new Image[0];
        canvas.buttons = new GameObject[0];
        canvas.StoryScore = new[] { Child(canvas.gameObject, "StoryScore") };
        canvas.ChallengeScore = new[] { Child(canvas.gameObject, "ChallengeScore", typeof(Text), typeof(ChallengeScore)) };
        // The coin counter gets a digit prefab and ten empty sprite slots, one per array entry.
        var score = Add<ScoreScript>(canvas.gameObject, "Coins", typeof(Image));
        score.imagePrefab = Host.Prefab("digit", typeof(Image));
        score.numbers = new Sprite[10];
        score.size = 3;
        score.CoinRep = Add<Image>(canvas.gameObject, "CoinRep");
        var timers = Add<BonusTimers>(canvas.gameObject, "BonusTimers");
        timers.images = new[] { Add<Image>(timers.gameObject, "t0") };
        timers.texts = new[] { Add<Text>(timers.gameObject, "n0") };

        var spawner = GameObject.Find("Spawner").GetComponent<SpawnerScript>();
        spawner.feathers = Child(spawner.gameObject, "Feathers");
        // Both poolers are told not to initialize on Awake, and their pools are added after that.
        spawner.RegularPooler.InitializeOnAwake = spawner.ChallengeMode.InitializeOnAwake = false;
        spawner.RegularPooler.PrefabPools.Add(Pool("coins", Vector3.zero, Vector3.zero));
        // The survival coin starts at (-0.5, -1) and moves left at 2.5 units per second; it is the
        // one coin the first run collects.
        spawner.ChallengeMode.PrefabPools.Add(Pool("c-coins", new Vector3(-0.5f, -1, 0), new Vector3(-2.5f, 0, 0)));
        // Barons use BaronScript as the unit, so Pool gives them a non-trigger collider, and the
        // "Baron" tag is what the hit test later sees changed.
        var barons = Pool("c-barons", new Vector3(8, 3, 0), Vector3.zero, typeof(BaronScript));
        barons.prefab.tag = "Baron";
        spawner.ChallengeMode.PrefabPools.Add(barons);
        // A 40-unit-wide trigger tagged Border, with a viewport position of y 1.1, which is just
        // above the top edge of the screen.
        var top = Child(spawner.gameObject, "Top", typeof(BoxCollider2D), typeof(TopBorderScript));
        top.tag = "Border";
        top.GetComponent<BoxCollider2D>().size = new Vector2(40, 1);
        top.GetComponent<BoxCollider2D>().isTrigger = true;
        top.GetComponent<TopBorderScript>().DefaultViewportPos = new Vector3(0.5f, 1.1f);

        // Hero, its weapon and its controls.
        var hero = Make("MH", typeof(AudioSource), typeof(Animator), typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(MHControlScript));
        hero.tag = "Player";
        var mh = hero.GetComponent<MHControlScript>();
        mh.gamePos = new Vector3(0.25f, 0.6f, 10);
        // Four identical limit pairs, matching the four entries in accel and in the weapon's
        // cooldowns.
        mh.Limits = Enumerable.Repeat(new Vector2(-1.5f, 3), 4).ToArray();
        mh.accel = new[] { 6f, 7f, 8f, 9f };
        mh.repair1 = mh.repair2 = new[] { "Repair" };
        mh.hand = Child(hero, "Hand", typeof(Animator), typeof(SpriteRenderer)).GetComponent<Animator>();
        mh.hole = Child(hero, "Hole", typeof(Animator));
        mh.flames = Child(hero, "Flames", typeof(Animator));
        mh.baloon = Child(hero, "Baloon", typeof(Animator));
        // Five upgrade children, the same count as the weapon's five looks.
        mh.CloakRoomUpgrades = Enumerable.Range(0, 5).Select(i => Child(hero, "Upgrade" + i)).ToArray();
        mh.CloakRoomElementsController = Add<CloakRoomAnimation>(hero, "Cloak");
        mh.CloakRoomElementsController.elements = new Transform[0];
        var shield = Child(hero, "Shield", typeof(SpriteRenderer), typeof(CircleCollider2D));
        mh.shield = shield.GetComponent<SpriteRenderer>();
        mh.shieldCollider = shield.GetComponent<CircleCollider2D>();
        var arrow = Add<ArrowScript>(hero, "Arrow");
        arrow.maxCharge = new Vector3(1, 1);
        var weapon = Make("Weapon", typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(AudioSource), typeof(WeaponScript));
        weapon.tag = "Weapon";
        weapon.transform.position = new Vector3(1.5f, 0, 0);
        var ws = weapon.GetComponent<WeaponScript>();
        ws.cooldowns = new[] { 2f, 1.6f, 1.3f, 1f };
        ws.looks = Enumerable.Range(0, 5).Select(i => new Sprite()).ToArray();
        // The weapon sits at x 1.5, in front of the hero, and is handed to the hero below.
        ws.maxCharge = new Vector3(10, 2, 0);
        ws.rainbow = Add<ParticleSystem>(weapon, "Rainbow");
        ws.wc = Add<WeaponCooldown>(weapon, "Cooldown");
        ws.wc.mat = new Material();
        ws.wc.limits = new Vector2(1, 2);
        mh.weapon = weapon;
        var left = Child(canvas.gameObject, "Up", typeof(BoxCollider), typeof(HoldControl), typeof(InputEndedControl));
        // Behind the menu's buttons (the canvas stays on in the menu), so they never block a menu tap.
        left.transform.position = new Vector3(-4.5f, 0, 5);
        left.transform.localScale = new Vector3(9, 10, 1);
        mh.upControl = left.GetComponent<HoldControl>();
        mh.afterUpControl = left.GetComponent<InputEndedControl>();
        // Unlike the Up control, Fire is placed by viewport coordinates (0.75, 0.4), on the right
        // side of the screen; the hit test touches there.
        var right = Child(canvas.gameObject, "Fire", typeof(BoxCollider), typeof(ViewportHoldControl), typeof(InputEndedControl));
        right.transform.localScale = new Vector3(9, 8, 1);
        right.GetComponent<ViewportHoldControl>().ViewportCoords = new Vector3(0.75f, 0.4f, 5);
        mh.fireControl = right.GetComponent<ViewportHoldControl>();
        mh.releaseControl = right.GetComponent<InputEndedControl>();
        var bonus = Child(canvas.gameObject, "Bonus", typeof(BoxCollider), typeof(BonusControl));
        // At y 50, far from the hold controls at y 0.
        bonus.transform.position = new Vector3(0, 50, 5);
        mh.bonus = bonus.GetComponent<BonusControl>();

        // Lives and speed on a HUD canvas of their own.
        var hud = Make("HUD", typeof(Canvas), typeof(ProgressiveSpeedScript));
        var speed = hud.GetComponent<ProgressiveSpeedScript>();
        speed.percentage = Add<Text>(hud, "Speed");
        // The speed test expects speed 1 at 0.4 s, 2 at 2.6 s and "200%" afterwards, so this
        // interval, step and cap are tied to those asserts.
        speed.increaseInterval = 1f;
        speed.increaseStep = 0.5f;
        speed.maxSpeedBoost = 2f;
        speed.maxSpawnBoost = 2f;
        // One-unit steps and four default tween positions for the lives display, which the hero
        // holds as mh.lives.
        var lives = Add<StarScoreDisplay>(hud, "Lives", typeof(Image));
        lives.step = 1;
        lives.DefaultTweenPositions = new Vector3[4];
        mh.lives = lives.gameObject;

        var music = Make("Music", typeof(AudioSource), typeof(MusicScript)).GetComponent<MusicScript>();
        music.mixer = new AudioMixer();
        music.standard = new AudioMixerSnapshot();
        music.effected = new AudioMixerSnapshot();
        // Both in-game playlists share one array with a single clip.
        music.InGame = music.InGame2 = new[] { new AudioClip() };
        Make("Timers", typeof(TimerManager));

        var fx = Make("Effects", typeof(SpecialEffects)).GetComponent<SpecialEffects>();
        // Seven effect prefabs named fx0 to fx6. Instantiated copies get "(Clone)" appended, which
        // is why the hit test looks for "fx6(Clone)".
        fx.prefabs = Enumerable.Range(0, 7).Select(i => Host.Prefab("fx" + i, typeof(Animator))).ToArray();
        fx.animNames = Enumerable.Range(0, 7).Select(i => "fx" + i).ToArray();
        fx.poolSize = 2;
        Child(fx.gameObject, "SwipeHand", typeof(Animator), typeof(SwipeHandScript));

        var controls = Make("Controls", typeof(SpriteRenderer), typeof(ControlsScript)).GetComponent<ControlsScript>();
        // Local helper that puts each key at y 60, two units apart along x, out of the way of the
        // play and menu taps.
        BaseControl Key(string n, float x) { var b = Child(controls.gameObject, n, typeof(SpriteRenderer), typeof(BoxCollider), typeof(PushControl)); b.transform.position = new Vector3(x, 60, 0); return b.GetComponent<PushControl>(); }
        controls.pauseControl = Key("Pause", 0);
        controls.resetControl = Key("Reset", 2);
        controls.restartControl = Key("Restart", 4);
        controls.gameOverResetControl = Key("GOReset", 6);
        controls.gameOverRestartControl = Key("GORestart", 8);
        controls.levelClearedResetControl = Key("LCReset", 10);
        controls.levelClearedNext = Key("LCNext", 12);

        var back = Make("Background", typeof(BackgroundPooler)).GetComponent<BackgroundPooler>();
        back.backcam = Child(back.gameObject, "BackCam").transform;
        back.parents = new[] { Child(back.gameObject, "p0"), Child(back.gameObject, "p1") };
        back.envParents = new[] { Child(back.gameObject, "e0"), Child(back.gameObject, "e1") };
        // Two environment poolers are built, each from its own child object.
        back.environment = new[] { Child(back.gameObject, "env0", typeof(VisualPooler)), Child(back.gameObject, "env1", typeof(VisualPooler)) }.Select(g => g.GetComponent<VisualPooler>()).ToArray();
        var section = Host.Prefab("Section", typeof(SpriteRenderer), typeof(RenderedObject));
        section.GetComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(2000, 1000), new Rect(0, 0, 2000, 1000), Vector2.zero);
        // The first layer list stays empty; the second holds three scrolling layers that share one
        // section prefab, two instances each.
        back.layers = new System.Collections.Generic.List<Layer>();
        back.layers2 = Enumerable.Range(0, 3).Select(i => new Layer { pool = new PrefabPool { prefab = section, Name = "layer" + i, PoolSize = 2 }, scrollspeed = 1 }).ToList();
    }

    static T Add<T>(GameObject parent, string name, params Type[] more) where T : Component
    {
        // Child gets the extra types followed by T, and the T component is read back from the
        // result.
        return Child(parent, name, more.Concat(new[] { typeof(T) }).ToArray()).GetComponent<T>();
    }

    /// <summary>An interval pool of units (coins by default), spawned once from a point at a speed.</summary>
    internal static PrefabPool Pool(string name, Vector3 at, Vector3 speed, Type unit = null)
    {
        // With 100 s between spawns, a spawner sends one unit in a run of at most 600 frames at
        // 1/30 s (20 s).
        float interval = 100f;
        var sp = ScriptableObject.CreateInstance<IntervalSpawner>();
        // Each value is passed twice, so every spawn uses the same point, speed and interval.
        sp.Position = new GenerationPosition(false, at, at);
        sp.Speed = new Speed(false, speed, speed);
        sp.Interval = new GenerationInterval(false, interval, interval);
        var coin = Host.Prefab(name, typeof(CircleCollider2D), typeof(Animator), typeof(AudioSource), unit ?? typeof(CoinScript));
        // Only default coins are triggers; a passed unit type such as BaronScript gets a solid
        // collider.
        coin.GetComponent<CircleCollider2D>().isTrigger = unit == null;
        coin.GetComponent<CircleCollider2D>().radius = 0.3f;
        // The unit component is fetched as IntervalSpawnerObject, so CoinScript and any passed
        // unit type must be one, or this line throws.
        coin.GetComponent<IntervalSpawnerObject>().spawner = sp;
        return new PrefabPool { prefab = coin, Name = name, PoolSize = 2, Spawner = sp };
    }

    static GameObject camera()
    {
        // The MainCamera tag is what lets Camera.main find it; z -10 puts it in front of objects
        // at z 0.
        var cam = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        cam.transform.position = new Vector3(0, 0, -10);
        return cam;
    }

    static GameObject Button(GameObject parent, string name, float x, float y)
    {
        var b = Child(parent, name, typeof(SpriteRenderer), typeof(BoxCollider), typeof(PushControl));
        b.transform.position = new Vector3(x, y, 0);
        return b;
    }

    /// <summary>Scene 1: the menu's book with its survival button and the survival preview page.</summary>
    internal static void Menu()
    {
        camera();
        var sounds = Make("MenuSounds", typeof(MenuSounds)).GetComponent<MenuSounds>();
        sounds.sources = Enumerable.Range(0, 4).Select(i => Add<AudioSource>(sounds.gameObject, "s" + i)).ToArray();
        var book = Make("Menu", typeof(Animator), typeof(SpriteRenderer), typeof(NewMenuScript));
        var menu = book.GetComponent<NewMenuScript>();
        // Page fields are set by reflection from their names. A renamed field makes GetField
        // return null, and SetValue then throws.
        foreach (string page in new[] { "exit", "book", "page", "main", "chapt", "shop", "garage", "lavka", "IAP", "CloackRoom", "Authors", "Contact", "LvlPreview", "ChapterEntrance", "MapEntrance" })
            typeof(NewMenuScript).GetField(page).SetValue(menu, Child(book, page));
        Child(menu.main, "Cover", typeof(SpriteRenderer));
        menu.ChallengePreview = Child(book, "ChallengePreview");
        // The preview stays hidden until the survival page opens.
        menu.ChallengePreview.SetActive(false);
        var tries = Add<ChallengeTriesScript>(menu.ChallengePreview, "Tries");
        // One sprite for each try, up to ChallengeTriesScript.max; the last test expects all of
        // them fully opaque.
        tries.elements = Enumerable.Range(0, ChallengeTriesScript.max).Select(i => Add<SpriteRenderer>(tries.gameObject, "try" + i)).ToArray();
        var info = Add<ChallengeInfo>(book, "ChallengeInfo");
        info.record = Add<Text>(info.gameObject, "Record");
        menu.AuthorPages = new[] { Child(book, "a0"), Child(book, "a1") };
        menu.border = Add<PointerScript>(book, "Border");
        menu.bookBackground = Child(book, "BookBackground", typeof(Animator));
        menu.Intro = Child(book, "Intro", typeof(Animator), typeof(MainMenuActivator)).GetComponent<Animator>();
        menu.Transition = Add<Animator>(book, "Transition");
        // Thirty-five buttons along y 0 at x 100, 103 … 202, off screen, except the ones moved
        // below.
        menu.controls = Enumerable.Range(0, 35).Select(i => Button(book, "control" + i, 100 + 3 * i, 0).GetComponent<PushControl>()).ToArray();
        // Control 1 is the survival button that StartSurvival taps first.
        menu.controls[1].transform.position = new Vector3(-3, -2, 0);
        // Control 2 is the start button. It sits inside the hidden preview, so it only becomes
        // tappable once the preview is shown; the position set next is in world space.
        menu.controls[2].transform.SetParent(menu.ChallengePreview.transform, false);
        menu.controls[2].transform.position = new Vector3(3, -2, 0);
        menu.AuthorSwitch = new[] { menu.controls[0] };
        menu.backControls = new BaseControl[0];
        menu.RealMerch = new PushControl[0];
        menu.chapterObjs = new GameObject[0];
        menu.previews = menu.descriptions = new GameObject[0];
        menu.World1Pics = menu.World2Pics = new GameObject[0];
        // One map chapter whose back, select and shop buttons sit at x 60, 63 and 66.
        menu.newChapters = new[] { new NewChapterScript { main = Child(book, "Map1"), back = Button(book, "mapBack", 60, 0).GetComponent<PushControl>(), select = Button(book, "mapSelect", 63, 0).GetComponent<PushControl>(), shop = Button(book, "mapShop", 66, 0).GetComponent<PushControl>(), levels = new PushControl[0] } };
    }

    /// <summary>Scene 2: camera, water, and the survival cleared panel.</summary>
    static void Game()
    {
        camera().AddComponent<CameraShakeScript>();
        // A water trigger 40 units wide, tagged Border and placed at y -4.5; RunToCleared relies
        // on the untouched hero sinking into it.
        var water = Make("Water", typeof(BoxCollider2D));
        water.tag = "Border";
        water.transform.position = new Vector3(0, -4.5f, 0);
        water.GetComponent<BoxCollider2D>().size = new Vector2(40, 1);
        water.GetComponent<BoxCollider2D>().isTrigger = true;
        var panel = Make("ChallengeCleared", typeof(ChallengeClearedScript));
        var cleared = panel.GetComponent<ChallengeClearedScript>();
        // Each text field is filled by reflection and named after its field, which is how Shown
        // finds it with transform.Find.
        foreach (string t in new[] { "timeScore", "hitBonus", "survivalBonus", "coinBonus", "score", "record" })
            typeof(ChallengeClearedScript).GetField(t).SetValue(cleared, Child(panel, t, typeof(Text)).GetComponent<Text>());
        cleared.menu = Button(panel, "Menu", 0, -2).GetComponent<PushControl>();
        // Vector3.back moves the menu button one unit nearer the camera.
        cleared.menu.transform.position += Vector3.back;
    }

    static void BootToMenu()
    {
        Host.RegisterScene(0, BootWithPlay);
        Host.RegisterScene(1, Menu);
        Host.RegisterScene(2, Game);
        SceneManager.LoadScene(0);
        // Steps at most 200 frames (about 6.7 s) until loadedLevel reaches 1. Nothing is asserted
        // here, so a stalled boot only shows up in the calls that follow.
        for (int i = 0; i < 200 && LoadableObjectManager.loadedLevel != 1; i++) Host.RunFrame(1f / 30);
    }

    /// <summary>Shows the static menu (the intro clip's event), opens the survival page and taps its start button.</summary>
    static void StartSurvival()
    {
        // The message reaches the MainMenuActivator on the Intro object.
        NewMenuScript.Instance.Intro.gameObject.SendMessage("Transition");
        Tap(NewMenuScript.Instance.controls[1].gameObject);
        // Two seconds let the preview page open before its start button is tapped.
        Host.Run(2f);
        Tap(NewMenuScript.Instance.controls[2].gameObject);
    }

    /// <summary>Without a touch the hero sinks into the water; runs until the cleared panel opens after the death fall.</summary>
    static void RunToCleared()
    {
        // At most 600 frames, 20 s at 1/30 s, and then the panel must be showing.
        for (int i = 0; i < 600 && !ChallengeClearedScript.Instance.gameObject.activeSelf; i++) Host.RunFrame(1f / 30);
        Assert.True(ChallengeClearedScript.Instance.gameObject.activeSelf);
    }

    /// <summary>
    /// Looks up a child text by name, so it returns meaningful values only once the cleared panel
    /// has been filled.
    /// </summary>
    static string Shown(string name) { return ChallengeClearedScript.Instance.transform.Find(name).GetComponent<Text>().text; }

    // ---- the job ----

    [Fact]
    public void SurvivalRunFromTheMenuScoresTheRunKeepsTheRecordAndReturnsToTheMenu()
    {
        BootToMenu();
        StartSurvival();
        // A tap on the start button sets challenge mode and loads the game scene, build index 2.
        Assert.True(GameState.challenge);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);

        RunToCleared();
        // Time by speed, no hit, one coin taken on the way down.
        Assert.Equal(ChallengeScore.GetTimeScore().ToString(), Shown("timeScore"));
        Assert.Equal("0", Shown("hitBonus"));
        Assert.Equal("1", Shown("coinBonus"));
        int total = int.Parse(Shown("score"));
        // The total is checked as time score plus the one coin; hit bonus is 0 in this run.
        Assert.Equal(ChallengeScore.GetTimeScore() + 1, total);
        Assert.Equal(total, GameState.ChallengeRecord);
        Assert.Equal(total.ToString(), Shown("record"));
        // Clearing the value in memory and reloading shows that the record was saved, not just
        // held.
        GameState.ChallengeRecord = 0;
        GameState.load();
        Assert.Equal(total, GameState.ChallengeRecord);

        // The panel's menu button leads back to scene 1.
        Tap(ChallengeClearedScript.Instance.menu.gameObject);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        // Any exception logged during the frames fails the test.
        Assert.Empty(Host.Exceptions);
    }

    // ---- the rules it rests on ----

    [Fact]
    public void ARecordIsOnlyRaisedWhenBeaten()
    {
        BootToMenu();
        // The record is saved before the run, so the reload at the end reads it from storage.
        GameState.ChallengeRecord = 1000;
        GameState.save();
        StartSurvival();
        RunToCleared();
        Assert.True(int.Parse(Shown("score")) < 1000);
        // The record stays 1000 on the panel, in memory and after reload, because the score fell
        // short.
        Assert.Equal("1000", Shown("record"));
        Assert.Equal(1000, GameState.ChallengeRecord);
        GameState.load();
        Assert.Equal(1000, GameState.ChallengeRecord);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TheTimeScoreGrowsWithTheSpeed()
    {
        BootToMenu();
        StartSurvival();
        // After 0.4 s the speed is still at its starting value of 1.
        Host.Run(0.4f);
        Assert.Equal(1f, ProgressiveSpeedScript.Instance.CurrentSpeed);
        float before = ChallengeScore.GetTimeScore();
        Host.Run(2.2f);
        Assert.Equal(2f, ProgressiveSpeedScript.Instance.CurrentSpeed);
        float at2 = ChallengeScore.GetTimeScore();
        Host.Run(1f);
        // One second at speed 2 should add about 2 to the time score.
        Assert.InRange(ChallengeScore.GetTimeScore() - at2, 1.9f, 2.1f);
        // If the speed rises by 0.5 each second, 0.4 s to 2.6 s gives 0.6×1 + 1×1.5 + 0.6×2 = 3.3,
        // inside the 2.9 to 3.9 window.
        Assert.InRange(at2 - before, 2.9f, 3.9f);
        Assert.Equal("200%", ProgressiveSpeedScript.Instance.percentage.text);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void AWeaponHitInSurvivalAddsTheHitBonusWithItsPopupAtTheHit()
    {
        BootToMenu();
        StartSurvival();
        // Charge on the right half of the screen and let go; the baron is put in the weapon's way.
        Vector2 at = Host.ScreenPoint(new Vector3(4, 0, 0));
        Host.Touch(at, TouchPhase.Began);
        Host.RunFrame(1f / 30);
        // About ten frames of holding charge the shot before Ended releases it.
        for (int i = 0; i < 10; i++) { Host.Touch(at, TouchPhase.Stationary); Host.RunFrame(1f / 30); }
        Host.Touch(at, TouchPhase.Ended);
        Host.RunFrame(1f / 30);
        var weapon = WeaponScript.Instance;
        // Waits up to ten frames for the weapon's collider to turn on, that is, for the shot to be
        // in flight.
        for (int i = 0; i < 10 && !weapon.GetComponent<Collider2D>().enabled; i++) Host.RunFrame(1f / 30);
        // Single throws unless the baron pool holds exactly one unit.
        var baron = SpawnerScript.Instance.ChallengeMode.PrefabPools[1].Pooled.Single();
        // The baron is put 0.3 units ahead of the weapon, and the hit point is taken before the
        // frame that resolves the contact.
        baron.transform.position = weapon.transform.position + new Vector3(0.3f, 0, 0);
        Vector3 hit = weapon.transform.position;
        Host.RunFrame(1f / 30);

        Assert.Equal("PlayerReacted", baron.tag);
        // The score minus the time score leaves only the hit bonus, 10.
        Assert.Equal(10, ChallengeScore.GetScore() - ChallengeScore.GetTimeScore());
        // The hit popup, effect fx6, must appear within 0.5 units of the hit point.
        Assert.Contains(SpecialEffects.Instance.GetComponentsInChildren<Animator>(), a => a.name == "fx6(Clone)" && (a.transform.position - hit).magnitude < 0.5f);
        RunToCleared();
        Assert.Equal("10", Shown("hitBonus"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void EachRunCountsOnlyItsOwnCoinsAndNoTryIsUsedUp()
    {
        BootToMenu();
        // Two runs in a row without rebooting, each ending with a tap back to the menu.
        for (int run = 0; run < 2; run++)
        {
            StartSurvival();
            // Same wait as RunToCleared, at most 20 s for the panel to show.
            for (int i = 0; i < 600 && !ChallengeClearedScript.Instance.gameObject.activeSelf; i++) Host.RunFrame(1f / 30);
            Assert.True(ChallengeClearedScript.Instance.gameObject.activeSelf);
            // The coin pool sends its one coin in the first run only.
            Assert.Equal(run == 0 ? "1" : "0", Shown("coinBonus"));
            // The tap back to the menu reloads scene 1 before the next StartSurvival.
            Tap(ChallengeClearedScript.Instance.menu.gameObject);
        }
        NewMenuScript.Instance.Intro.gameObject.SendMessage("Transition");
        // Reopens the survival page so the tries display can be read.
        Tap(NewMenuScript.Instance.controls[1].gameObject);
        var tries = NewMenuScript.Instance.ChallengePreview.GetComponentInChildren<ChallengeTriesScript>();
        // Every try sprite still has alpha 1, so neither run used one up.
        Assert.All(tries.elements, e => Assert.Equal(1f, e.color.a));
        Assert.Empty(Host.Exceptions);
    }
}
