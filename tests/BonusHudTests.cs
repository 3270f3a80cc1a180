/*
 * Drives the game's bonus powers, background scrolling, day/night cycle and HUD through whole
 * frames, then checks what each one shows. Every test but the money test begins with StartLevel.
 * StartLevel calls BootToMenu, whose sceneLoaded handler runs Persistent when scene 0 loads; it
 * then registers GameScene for scene 2, loads it and runs 1.2 s of 1/30 s frames. Input goes in
 * one frame at a time through Host.Touches and Host.Mouse, using the shared gestures Swipe, Held
 * and Hit. The static probes Slowing, Pitch, Throwing and Stars read the state back, and many
 * tests finish by asserting that Host.Exceptions is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LevelLoader;
using pelrarix;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Bonus powers, backgrounds and day/night, and the HUD. Each test boots through the example's boot scene, adding
// the persistent objects these jobs reach, opens the menu, then plays world 1, level 1 as the level preview starts
// it: LoadLevel(2) reaches SpawnerScript.OnLevelLoad, which sends GameStart.
public class BonusHudTests : GameTest
{
    /// <summary>
    /// One frame step of 1/30 s. Swipes, touches and Run use it, so a three-frame swipe lasts 0.1
    /// s.
    /// </summary>
    const float F = 1f / 30;
    static readonly Type SR = typeof(SpriteRenderer), AN = typeof(Animator), AU = typeof(AudioSource), CC = typeof(CircleCollider2D), RB = typeof(Rigidbody2D), BC = typeof(BoxCollider2D);
    MHControlScript player;
    GameObject pad;
    /// <summary>
    /// The quest that the boot spawner gives world 1, level 1. Its target is 9, and the day/night
    /// test expects progress 1 after a single sunset.
    /// </summary>
    Quest sunset = new Quest { type = QuestController.QuestType.SunriseSunsetWatched, target = 9, messages = new[] { "", "Sunsets" } };

    static Vector3 V(float x, float y, float z = 0) { return new Vector3(x, y, z); }
    /// <summary>
    /// Sprite on a 1×1 texture whose rect is w hundred pixels wide and 100 tall, so Art(10) gives a
    /// 1000×100 rect.
    /// </summary>
    static Sprite Art(float w) { return Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, w * 100, 100), Vector2.zero); }
    static T On<T>(GameObject g) { return g.GetComponent<T>(); }
    static T C<T>(GameObject parent, string name = "", params Type[] more) where T : Component
    {
        var g = parent == null ? Make(name, more) : Child(parent, name, more);
        // Reuses the component if Make or Child already added it through more, and adds it
        // otherwise, so C<BoxCollider>(m, "Control", controls) gives one collider.
        return g.GetComponent<T>() ?? g.AddComponent<T>();
    }
    static VisualPooler Pooler(GameObject parent, string name, params PrefabPool[] pools)
    {
        var p = C<VisualPooler>(parent, name);
        // Initialization on Awake is turned off and the pools are set after creation, so the
        // pooler starts from exactly these pools.
        p.InitializeOnAwake = false; p.PrefabPools = pools.ToList();
        return p;
    }
    static PrefabPool Pool(GameObject prefab, int size, Spawner sp = null) { return new PrefabPool { Name = prefab.name, prefab = prefab, PoolSize = size, Spawner = sp }; }
    /// <summary>
    /// The pool carries the unit's own spawner, so units added to the spawner's pooler keep their
    /// intervals.
    /// </summary>
    static PrefabPool Pool(IntervalSpawnerObject unit, int size) { return Pool(unit.gameObject, size, unit.spawner); }
    // A pooled unit's prefab with its spawner (every seconds, at a point between from and to, at a speed).
    static T Unit<T>(string tag, float every, Vector3 from, Vector3 to, Vector3 speed, params Type[] more) where T : IntervalSpawnerObject
    {
        // The prefab gets the extra types plus T itself, and On<T> picks the T component out.
        var u = On<T>(Host.Prefab(typeof(T).Name, more.Concat(new[] { typeof(T) }).ToArray()));
        u.tag = tag;
        u.spawner = ScriptableObject.CreateInstance<IntervalSpawner>();
        // The interval is fixed at every seconds, and the minimum and maximum speed are equal, so
        // every unit of this pool moves alike.
        u.spawner.Interval = new GenerationInterval(false, every, 0); u.spawner.Position = new GenerationPosition(true, from, to); u.spawner.Speed = new Speed(false, speed, speed);
        return u;
    }
    static GameObject Control(GameObject parent, Vector3 at, Vector3 size, params Type[] controls)
    {
        var box = C<BoxCollider>(parent, "Control", controls);
        box.transform.position = at; box.size = size;
        return box.gameObject;
    }

    // What the boot scene holds besides the example's objects (BootScene.Build), added once it has loaded: managers,
    // controls, the HUD in the canvas's slots, the hero, the powers' hands, the level's units, backgrounds, day and
    // night, the boss bar and the money display.
    void Persistent()
    {
        var m = Make("Managers", typeof(TimerManager), typeof(ProgressiveSpeedScript), AU, typeof(MusicScript), typeof(SpecialEffects));
        var speed = On<ProgressiveSpeedScript>(m);
        // Speed rises only every 100 s, and both boosts are capped at 2.
        speed.increaseInterval = 100; speed.maxSpeedBoost = speed.maxSpawnBoost = 2;
        var music = On<MusicScript>(m);
        music.mixer = new UnityEngine.Audio.AudioMixer(); music.InGame = new[] { new AudioClip(), new AudioClip() };
        music.standard = music.effected = new UnityEngine.Audio.AudioMixerSnapshot();
        var fx = On<SpecialEffects>(m);
        // Six animated effect prefabs with six null animation names, and two pooled copies of
        // each.
        fx.prefabs = Enumerable.Range(0, 6).Select(i => Host.Prefab("Effect", AN)).ToArray(); fx.animNames = new string[6]; fx.poolSize = 2;
        // Controls: the bonus pad in front; climbing on the left half, fire on the right half.
        pad = Control(m, V(-1, -3, -1), V(1.5f, 1.5f, 1), typeof(BonusControl));
        // The climbing box is 8.9 wide and centred at x −4.45, so it covers x −8.9 to 0.
        var up = Control(m, V(-4.45f, 0), V(8.9f, 10, 1), typeof(HoldControl), typeof(InputEndedControl));
        var fire = Control(m, V(0, 0), V(8.9f, 10, 1), typeof(ViewportHoldControl), typeof(InputEndedControl));
        On<ViewportHoldControl>(fire).ViewportCoords = V(0.75f, 0.5f);

        // The boot canvas: lives, score, weapon cooldown and bonus timers in its slots; its bonus interface.
        var cs = CanvasScript.Instance;
        ((RectTransform)cs.transform).sizeDelta = new Vector2(1280, 720);
        GameObject[] slot = cs.hideable;
        // Empty arrays, so the canvas has no buttons or score panels to handle.
        cs.buttons = cs.StoryScore = cs.ChallengeScore = new GameObject[0];
        foreach (BonusElement e in cs.bint.elements) e.numbers.images = new Image[0];
        slot[0].AddComponent<RectTransform>(); slot[1].AddComponent<RectTransform>();
        // The lives panel sits at the top left and the score panel at the top right. The HUD test
        // asserts positions of child images relative to these panels.
        slot[0].transform.localPosition = V(-500, 300); slot[1].transform.localPosition = V(500, 300);
        var lives = slot[0].AddComponent<StarScoreDisplay>();
        lives.step = 1; lives.empty = Art(1); lives.half = Art(1); lives.full = Art(1); lives.DefaultTweenPositions = new Vector3[4];
        var score = slot[1].AddComponent<ScoreScript>();
        score.imagePrefab = Host.Prefab("Digit", typeof(Image)); score.numbers = Enumerable.Range(0, 10).Select(i => Art(1)).ToArray();
        score.size = 4; score.CoinRep = C<Image>(cs.gameObject);
        var timers = C<BonusTimers>(slot[6]);
        timers.images = new[] { C<Image>(slot[6]), C<Image>(slot[6]) }; timers.texts = new[] { C<Text>(slot[6]), C<Text>(slot[6]) };
        var info = C<BonusInfo>(null);
        info.circles = Enumerable.Range(0, 4).Select(i => Child(info.gameObject, "Circle")).ToArray();

        var body = Make("Player", SR, AN, AU, BC, RB, typeof(CloakRoomAnimation), typeof(MHControlScript));
        body.tag = "Player";
        player = On<MHControlScript>(body);
        player.hand = C<Animator>(body, "", SR);
        player.hole = C<Animator>(body).gameObject; player.flames = C<Animator>(body).gameObject; player.baloon = C<Animator>(body).gameObject;
        player.shield = C<SpriteRenderer>(body, "", CC); player.shieldCollider = On<CircleCollider2D>(player.shield.gameObject);
        player.lives = lives.gameObject; player.CloakRoomUpgrades = new GameObject[0];
        player.CloakRoomElementsController = On<CloakRoomAnimation>(body); player.CloakRoomElementsController.elements = new Transform[0];
        // One limit and one acceleration entry; the hero plays at viewport point (0.2, 0.5).
        player.Limits = new[] { new Vector2(-1.5f, 3) }; player.accel = new float[] { 6 }; player.gamePos = V(0.2f, 0.5f);
        player.upControl = On<HoldControl>(up); player.afterUpControl = On<InputEndedControl>(up);
        player.fireControl = On<ViewportHoldControl>(fire); player.releaseControl = On<InputEndedControl>(fire); player.bonus = On<BonusControl>(pad);
        C<ArrowScript>(body).maxCharge = V(1, 1);
        var ws = C<WeaponScript>(null, "Weapon", SR, RB, BC, AU);
        player.weapon = ws.gameObject; ws.tag = "Weapon";
        // Every weapon cooldown is 2 s. The HUD test's cooldown bar and the 2.5 s waits after a
        // throw rely on this.
        ws.cooldowns = new float[] { 2, 2, 2, 2 }; ws.looks = new[] { Art(1) }; ws.maxCharge = V(10, 5);
        // The bar spans −1 to 1. At 0.5 s into a 2 s cooldown, 0.75 of it is left, and 0.75 × 2 =
        // 1.5 above the hero's height − 1.
        ws.wc = slot[5].AddComponent<WeaponCooldown>(); ws.wc.mat = new Material(); ws.wc.limits = new Vector2(-1, 1);

        // The powers' hands.
        C<ShieldHandScript>(null, "", SR, AN).movingTime = 0.5f;
        C<SwipeHandScript>(null, "", AN).movingTime = 0.5f;
        var strike = C<StrikeHandScript>(null, "", SR, AN, CC);
        strike.tag = "BonusWeapon"; strike.effect = Child(strike.gameObject, "");
        strike.radiusDiff = new Vector2(1, 2); strike.windupTime = strike.movingTime = 0.5f; strike.yDiff = 3;
        var grabHand = On<GrabHandScript>(Host.Prefab("GrabHand", SR, BC, typeof(GrabHandScript)));
        grabHand.tag = "BonusWeapon"; grabHand.transitionTime = 0.3f; grabHand.Movement = Vector3.up;
        // Four grab hands are pooled. The swipe test expects all four taken out by circle 1.
        var grabs = Pooler(null, "Grab", Pool(grabHand.gameObject, 4)).gameObject.AddComponent<GrabHandsController>();
        grabs.pos1 = V(-7, -4); grabs.pos2 = V(7, 4); grabs.distLimit = 1;

        // The boot spawner: world 1, level 1 counts sunsets; a coin lies below the hero; meteors; parachutes far off.
        var spawner = SpawnerScript.Instance;
        spawner.feathers = Child(spawner.gameObject, "");
        spawner.World1[0].GetComponent<EventInfo>().quests = new[] { sunset };
        // A coin every second at (−5.333, −2), with zero speed and a coin frequency of 0.2. The
        // HUD test reads a score of 0001 after 2 s.
        var coin = Unit<CoinScript>("Coin", 1, V(-5.333f, -2), V(-5.333f, -2), Vector3.zero, SR, CC, AN, AU);
        On<CircleCollider2D>(coin.gameObject).isTrigger = true; coin.CoinsFreq = new float[] { 0.2f };
        // Meteors every 0.2 s, from x 3 to 7 at height 6, moving by (2, −8), in a pool of 3 that
        // the strike test expects full.
        var meteor = Unit<MeteorScript>("Meteor", 0.2f, V(3, 6), V(7, 6), V(2, -8), SR, CC, RB, AN);
        // Parachutists appear at x 30 and do not move.
        var chute = Unit<ParachuteManScript>("Parachute", 1, V(30, 0), V(30, 0), Vector3.zero, CC, AN, AU);
        spawner.RegularPooler.PrefabPools.AddRange(new[] { Pool(coin, 1), Pool(meteor, 3), Pool(chute, 1) });
        var controls = C<ControlsScript>(null);
        // Each public BaseControl field of ControlsScript gets its own ending control at x 100,
        // away from the touch areas the tests use.
        foreach (var f in typeof(ControlsScript).GetFields().Where(f => f.FieldType == typeof(BaseControl)))
            f.SetValue(controls, On<InputEndedControl>(Control(controls.gameObject, V(100, 0), Vector3.one, typeof(InputEndedControl), SR)));

        // Backgrounds: three layers (the sky first) and the environment pools; day and night.
        var back = C<BackgroundPooler>(null);
        back.parents = Enumerable.Range(0, 3).Select(i => Child(back.gameObject, "")).ToArray();
        back.envParents = Enumerable.Range(0, 3).Select(i => Child(back.gameObject, "")).ToArray();
        back.environment = new[] { Pooler(back.envParents[0], "Env0"), Pooler(back.envParents[1], "Env1") };
        back.backgroundCamera = C<Camera>(back.gameObject).gameObject; back.backcam = back.backgroundCamera.transform;
        // Scroll speeds 0.5, 1 and 2. Layer 0 is the sky, with SkyScript and a 20-wide sprite; the
        // others use 10-wide sprites. Each layer has three pooled sections.
        back.layers = new[] { 0.5f, 1, 2 }.Select((s, i) =>
        {
            GameObject section = Host.Prefab("Layer" + i, SR, i == 0 ? typeof(SkyScript) : typeof(RenderedObject));
            On<SpriteRenderer>(section).sprite = Art(i == 0 ? 20 : 10);
            return new Layer { pool = Pool(section, 3), scrollspeed = s, ypos = i, parallaxVerticalOffset = 1 };
        }).ToList();
        back.layers2 = new List<Layer>(); back.SecretLevel = new List<Layer>();
        var hand = Unit<HandPut>("Untagged", 1, V(0, -8), V(0, -8), Vector3.zero, AN);
        var cloud = Unit<NightCloud>("Untagged", 1, Vector3.zero, Vector3.zero, V(0.5f, 0), SR);
        cloud.sprites = new[] { Art(2) }; hand.boundToLayer = cloud.boundToLayer = 1;
        // Both day/night pools start at size 0.
        var dn = Pooler(null, "DayNight", Pool(hand, 0), Pool(cloud, 0)).gameObject.AddComponent<DayNightChange>();
        // Day and night timing: a 1 s delay, 4 s of day and 3 s of night. Clouds appear in the box
        // from (−4, 2) to (4, 3).
        dn.settings = new DayNightSettings { delay = 1, dayDuration = 4, nightDuration = 3, sector = new CloudSpawnSector { LowerLeft = V(-4, 2), UpperRight = V(4, 3) } };
        dn.CloudCount = 2; dn.cloudDelay = 1;
        var sun = C<SunScript>(null, "", SR);
        // The sun travels from x −8 to x 8 at depth 5 and climbs up to height 4 in between.
        sun.rise = V(-8, 0, 5); sun.set = V(8, 0, 5); sun.height = 4;
        var fade = C<FadeScript>(null, "", SR);
        // Night darkens the fade sprite to alpha 0.6, which the day/night test reads back.
        fade.alphanight = 0.6f; fade.darkeningSpeed = 1;

        var bar = C<BossHealthBar>(null);
        bar.left = Child(bar.gameObject, ""); bar.text = Child(bar.gameObject, "");
        // The bar's right limit runs from −2 to 2. Health 10 of 10 gives 2, and 4 of 10 gives −2 +
        // 0.4 × 4 = −0.4.
        bar.mat = new Material(); bar.limits = new Vector2(-2, 2); bar.ViewportPos = V(0.5f, 0.9f);
        var money = C<MoneyInfo>(null);
        money.text = C<Text>(money.gameObject); money.altText = C<Text>(money.gameObject); money.words = C<Text>(money.gameObject);
        // The second word is "Coins", which makes the money test's "2 Coins".
        money.primary = Child(money.gameObject, ""); money.secondary = Child(money.gameObject, ""); money.texts = new[] { "", "Coins" };
    }

    // The game scene's own objects: its camera, which shakes, and the top border.
    static void GameScene()
    {
        // The rest position (0, 0, −10) is what the shake and swipe tests compare against.
        new GameObject("Main Camera", typeof(Camera), typeof(CameraShakeScript)) { tag = "MainCamera" }.transform.position = V(0, 0, -10);
        Make("TopBorder", typeof(TopBorderScript));
    }

    // Boots through the example's boot scene, with the persistent objects added as it loads, until the menu is open.
    void BootToMenu()
    {
        // Registered before Boot, so the first load of scene 0 already builds the persistent
        // objects; loads of other scenes are ignored.
        SceneManager.sceneLoaded += (scene, mode) => { if (scene.buildIndex == 0) Host.Build(Persistent); };
        // The boot scene's camera has no CameraShakeScript; only the game scene's camera shakes.
        Boot(() => new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" });
    }

    // Then the level preview's start: world 1, level 1 in scene 2.
    void StartLevel(int grade = 1)
    {
        BootToMenu();
        // Set before the level starts. Grade 1 shows the shield alone, so the tests that swipe
        // other circles pass 4.
        BonusInterface.Grade = grade;
        Host.RegisterScene(2, GameScene);
        // World and level are zero-based, so 0 and 0 mean world 1, level 1.
        CustomLoadingManager.world = CustomLoadingManager.level = 0;
        LoadableObjectManager.LoadLevel(2);
        // 1.2 s of frames lets the level load and GameStart run before the test acts.
        Host.Run(1.2f, F);
    }

    // A swipe from the bonus pad to a circle (0 down, 1 up, 2 left, 3 right); finger 1 may hold the fire half.
    void Swipe(int circle, bool holdFire = false)
    {
        Vector3 at = pad.transform.position, to = at + BonusControl.CirclePositions[circle];
        // Each step gets one frame: Began on the pad, Moved to the circle, Ended there.
        foreach (var step in new[] { (at, TouchPhase.Began), (to, TouchPhase.Moved), (to, TouchPhase.Ended) })
        {
            var t = new Touch { position = Host.ScreenPoint(step.Item1), phase = step.Item2 };
            // With holdFire, finger 1 stays still on the fire side beside the swipe's finger 0,
            // whose fingerId is left at 0.
            if (holdFire) Host.Touches(t, Held(TouchPhase.Stationary)); else Host.Touches(t);
            Host.RunFrame(F);
        }
    }
    /// <summary>
    /// Finger 1 at world point (5, 2), on the right of the screen, away from the pad at (−1, −3).
    /// </summary>
    static Touch Held(TouchPhase phase) { return new Touch { fingerId = 1, position = Host.ScreenPoint(V(5, 2)), phase = phase }; }

    // A rock runs into the hero.
    void Hit()
    {
        var rock = Make("Rock", typeof(BoxCollider2D));
        // Placed on the hero for one frame and then removed, so each call is one collision.
        rock.tag = "Rock"; rock.transform.position = player.transform.position;
        Host.RunFrame(F);
        UnityEngine.Object.Destroy(rock);
    }

    /// <summary>
    /// 1 when nothing slows enemies; slow time, from circle 2, makes it 0.5.
    /// </summary>
    static float Slowing { get { return ProgressiveSpeedScript.Instance.GetSpeedModifier(ProgressiveSpeedScript.UnitGroup.Enemy); } }
    /// <summary>
    /// 1 while MusicPitch was never set on the mixer; slow time sets it to 0.7.
    /// </summary>
    static float Pitch { get { float p; return MusicScript.Instance.mixer.GetFloat("MusicPitch", out p) ? p : 1; } }
    /// <summary>
    /// True while the charge arrow is shown or the weapon is cooling down, that is, while a throw
    /// is charging or has just happened.
    /// </summary>
    static bool Throwing { get { return ArrowScript.Instance.gameObject.activeSelf || WeaponScript.Instance.OnCooldown(); } }
    static string Stars()
    {
        var s = StarScoreDisplay.Instance;
        // One letter per star image in child order: F for full, H for half, E for empty.
        return string.Concat(s.GetComponentsInChildren<Image>().Select(i => i.sprite == s.full ? 'F' : i.sprite == s.half ? 'H' : 'E'));
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    [InlineData(3)]
    public void ASwipeFromTheBonusPadFiresThePowerOfItsCircle(int circle)
    {
        StartLevel(grade: 4);
        Swipe(circle);
        // The fired power is no longer ready, and the swipe's own touch has not thrown the weapon.
        Assert.False(BonusInterface.Instance.isReady(circle) || Throwing);
        Assert.True(QuestController.magicUsed);
        Assert.Equal(circle == 0, StrikeHandScript.Active);
        // Only the strike, from circle 0, moves the camera from its rest position.
        Assert.Equal(circle == 0, Camera.main.transform.position != V(0, 0, -10));
        Assert.Equal(circle == 1 ? 4 : 0, On<VisualPooler>(GrabHandsController.Instance.gameObject).PrefabPools[0].Pooled.Length);
        Assert.Equal(circle == 2 ? 0.5f : 1, Slowing);
        Assert.Equal(circle == 2 ? 0.7f : 1, Pitch);
        Assert.Equal(circle == 3, player.Invincible);
        // Text 0 is the shield's timer (circle 3) and text 1 is slow time's (circle 2). Each shows
        // "5" just after firing.
        Assert.Equal(new[] { circle == 3 ? "5" : "", circle == 2 ? "5" : "" }, BonusTimers.Instance.texts.Select(t => t.text));
        Host.Run(0.5f);
        Assert.Equal(circle == 0, SkyScript.Instance.GetComponent<SpriteRenderer>().color.g < 1);
        // Pool 1 is the meteor pool; after 0.5 s it holds all three meteors only after a strike.
        Assert.Equal(circle == 0 ? 3 : 0, SpawnerScript.Instance.RegularPooler.PrefabPools[1].Pooled.Length);
        Assert.True(MeteorScript.spawn.Interval.Frozen);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void APowerWaitsForItsCooldown()
    {
        StartLevel();
        Swipe(3);
        // The test expects the shield to be refused 20 s after firing and accepted again 10 s
        // later.
        Host.Run(20);
        Swipe(3);
        Assert.False(player.Invincible);
        Host.Run(10);
        Swipe(3);
        Assert.True(player.Invincible);
    }

    // A meteor cast right after a restart, while the last strike's hand still fades out, keeps its own hand.
    [Fact]
    public void AStrikeRightAfterARestartKeepsItsHand()
    {
        StartLevel(grade: 4);
        Swipe(0);
        Host.Run(1.1f);
        LoadableObjectManager.ResetLevel();
        LoadableObjectManager.GameStart();
        Host.Run(0.3f);
        Swipe(0);
        Host.Run(0.8f);
        Assert.True(StrikeHandScript.Active && StrikeHandScript.Instance.gameObject.activeSelf);
        Assert.Empty(Host.Exceptions);
    }

    // Slow time and the shield run together; with cooldowns shorter than the effects, a power is
    // refused while its own effect still runs.
    [Theory]
    [InlineData(3, 2)]
    [InlineData(2, 3)]
    public void APowerIsRefusedWhileItsOwnEffectRuns(int first, int second)
    {
        StartLevel(grade: 4);
        // Every cooldown becomes 1 s, shorter than the effects, so after 1.5 s only the running
        // effect can block a swipe.
        foreach (var e in BonusInterface.Instance.elements) e.cooldowns = e.cooldowns.Select(c => 1f).ToArray();
        Swipe(first);
        Swipe(second);
        Assert.True(player.Invincible && SwipeHandScript.slowed);
        Host.Run(1.5f);
        Swipe(first);
        // The refused swipe leaves the power ready.
        Assert.True(BonusInterface.Instance.isReady(first));
    }

    [Fact]
    public void EachPowerUnlocksAfterItsLevel()
    {
        StartLevel();
        // Grade 1 shows the shield's icon alone.
        Assert.Equal(new[] { false, false, false, true }, BonusInterface.Instance.elements.Select(e => e.obj.activeSelf).ToArray());
        // Each pair is the value passed to SetGrade and the grade expected after it. The expected
        // grades, 1, 1, 2, 2, 3, 4, 4, never fall.
        foreach (var step in new[] { (0, 1), (4, 1), (1, 2), (1, 2), (4, 3), (6, 4), (6, 4) })
        {
            BonusInterface.SetGrade(step.Item1);
            Assert.Equal(step.Item2, BonusInterface.Grade);
        }
        // The next start (as a restart) shows every power, and the swipe fires it.
        LoadableObjectManager.ResetLevel();
        LoadableObjectManager.GameStart();
        Host.Run(1.2f);
        Assert.True(BonusInterface.Instance.elements.All(e => e.obj.activeSelf));
        Swipe(2);
        Assert.True(SwipeHandScript.slowed);
        Assert.Empty(Host.Exceptions);
    }

    [Theory]
    [InlineData(2)]
    [InlineData(3)]
    public void TheLevelsEndPutsTheHandsAwayAndEndsSlowTime(int circle)
    {
        StartLevel(grade: 4);
        Swipe(circle);
        Host.Run(0.2f);
        // Circle 2 ends by clearing the level and circle 3 by game over, so both endings are
        // checked.
        if (circle == 2) LoadableObjectManager.LevelCleared(); else LoadableObjectManager.GameOver();
        Assert.False(SwipeHandScript.Instance.gameObject.activeSelf || ShieldHandScript.Instance.gameObject.activeSelf || SwipeHandScript.slowed);
        Assert.True(Slowing == 1 && Pitch == 1);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TheBonusFingerNeitherFiresNorReleasesTheWeapon()
    {
        StartLevel();
        Host.Touches(Held(TouchPhase.Began)); Host.RunFrame(F);
        // Finger 1 starts holding fire before the swipe begins.
        Host.Touches(Held(TouchPhase.Stationary)); Host.RunFrame(F);
        Swipe(3, holdFire: true);
        Host.Touches(Held(TouchPhase.Stationary)); Host.RunFrame(F);
        Assert.True(player.Invincible);
        // The charge is still shown and nothing was thrown, so the swipe's end did not count as a
        // release.
        Assert.True(ArrowScript.Instance.gameObject.activeSelf && !WeaponScript.Instance.OnCooldown());
        Host.Touches(Held(TouchPhase.Ended)); Host.RunFrame(F);
        // Lifting finger 1 throws, which starts the 2 s cooldown.
        Assert.True(WeaponScript.Instance.OnCooldown());
        // Outlasts the 2 s cooldown before the mouse is tried.
        Host.Run(2.5f);
        // With no touches the mouse stands in: a drag from the pad neither charges nor throws.
        Vector3 from = Host.ScreenPoint(pad.transform.position), to = Host.ScreenPoint(pad.transform.position + BonusControl.CirclePositions[2]);
        Host.Mouse(from, down: true); Host.RunFrame(F);
        Host.Mouse(to, held: true); Host.RunFrame(F);
        Host.Mouse(to, up: true); Host.Run(2 * F);
        Assert.False(Throwing);
        Assert.Equal(-1, BonusInterface.Instance.TrackedId);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TheBackgroundScrollsAndDayTurnsToNightAndBack()
    {
        StartLevel();
        Layer front = BackgroundPooler.Instance.layers[2];
        PoolableObject first = front.pool.Pooled[0];
        float x = front.QuadHolder.transform.position.x;
        Transform sun = SunScript.Instance.transform;
        Vector3 risen = sun.position;
        Assert.True(sun.gameObject.activeSelf && !FadeScript.Instance.IsNight);
        Host.Run(1);
        // The front layer scrolls at speed 2, so one second moves its holder 2 to the left.
        Assert.Equal(x - 2, front.QuadHolder.transform.position.x, 3);
        Assert.True(sun.position.x > risen.x && sun.position.y > risen.y);
        Host.Run(3.3f);
        // Sunset: the sun is gone, night falls and the quest counts it; the first section went round to the end.
        Assert.False(sun.gameObject.activeSelf || !FadeScript.Instance.IsNight);
        Assert.Equal(1, sunset.progress);
        Assert.Same(first, front.pool.Pooled.Last());
        float[] xs = front.pool.Pooled.Select(p => p.transform.position.x).ToArray();
        // The sections' x positions differ by 10 each, one 10-wide sprite after the next.
        Assert.Equal(new[] { 10f, 10f }, xs.Skip(1).Zip(xs, (b, a) => (float)Math.Round(b - a, 3)));
        Host.Run(2.5f);
        Assert.Equal(0.6f, FadeScript.Instance.GetComponent<SpriteRenderer>().color.a, 3);
        // Both clouds of CloudCount are out at night.
        Assert.Equal(2, DayNightChange.clouds.Pooled.Length);
        Host.Run(0.6f);
        Assert.True(sun.gameObject.activeSelf && !FadeScript.Instance.IsNight);
        Assert.True(DayNightChange.clouds.Pooled.All(c => c.GetComponent<SpriteRenderer>().color.a < 1));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TheCameraShakesSettlesAndShakesAgainAfterAReset()
    {
        StartLevel();
        Transform cam = Camera.main.transform;
        Hit();
        Assert.NotEqual(V(0, 0, -10), cam.position);
        // The background camera follows the main camera, kept 20 units above it.
        Assert.Equal(cam.position + V(0, 20), BackgroundPooler.Instance.backcam.position);
        Host.Run(1.5f);
        Assert.Equal(0, (cam.position - V(0, 0, -10)).magnitude, 2);
        Hit();
        LoadableObjectManager.LevelCleared();
        // Clearing the level puts the camera straight back at rest, even mid-shake.
        Assert.Equal(V(0, 0, -10), cam.position);
        LoadableObjectManager.ResetLevel();
        LoadableObjectManager.GameStart();
        Host.Run(2);
        Hit();
        Assert.NotEqual(V(0, 0, -10), cam.position);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TheHudFollowsLivesScoreBonusTimersAndTheWeaponCooldown()
    {
        StartLevel();
        var score = ScoreScript.Instance;
        Func<string> digits = () => string.Concat(score.GetComponentsInChildren<Image>().Select(i => Array.IndexOf(score.numbers, i.sprite)));
        // Four stars, three full, and the four score digits (size 4) all reading 0.
        Assert.Equal("FFFE0000", Stars() + digits());
        // Stars and digits are laid out from their own panel's edge, wherever the panel sits.
        Assert.Equal(4.875f, StarScoreDisplay.Instance.GetComponentsInChildren<Image>()[0].transform.localPosition.x, 3);
        Assert.Equal(-8.125f, score.GetComponentsInChildren<Image>()[0].transform.localPosition.x, 3);
        Hit();
        // One hit empties one full star.
        Assert.Equal("FFEE", Stars());
        Host.Run(2);
        Assert.Equal("0001", digits());
        Swipe(3);
        Assert.Equal("5", BonusTimers.Instance.texts[0].text);
        Host.Run(2);
        // The shield timer counts down from 5 to 3 over 2 s.
        Assert.Equal("3", BonusTimers.Instance.texts[0].text);
        Assert.Equal(0.6f, BonusTimers.Instance.images[0].color.a, 1);
        Host.Run(3);
        Assert.Equal("", BonusTimers.Instance.texts[0].text);
        foreach (var phase in new[] { TouchPhase.Began, TouchPhase.Stationary, TouchPhase.Ended }) { Host.Touches(Held(phase)); Host.RunFrame(F); }
        // The fire finger's Began, Stationary and Ended throw at once; 0.5 s then passes into the
        // 2 s cooldown.
        Host.Run(0.5f);
        // The bar tops at the hero's height + limits.x, plus the share left of the 2 s cooldown times the limits' span.
        Assert.Equal(player.transform.position.y - 1 + 1.5f, WeaponScript.Instance.wc.mat.GetFloat("_TopLimit"), 1);
        Assert.Empty(Host.Exceptions);
    }

    [Theory]
    [InlineData(1, "FFFH", "FFHE")]
    [InlineData(3, "FFFF", "FFFE")]
    public void LivesShowTheGarageGradeInHalfStars(int grade, string start, string hit)
    {
        // Set before the start, because the lives display takes the grade as the level begins.
        // Grade 1 shows three and a half stars; grade 3 shows four.
        StarScoreDisplay.Grade = grade;
        StartLevel();
        Assert.Equal(start, Stars());
        Hit();
        Assert.Equal(hit, Stars());
    }

    [Fact]
    public void TheBossBarFillsToTheBossHealth()
    {
        StartLevel();
        var bar = BossHealthBar.Instance;
        bar.SetBossHealth(10, 10, true);
        Assert.True(bar.gameObject.activeSelf && bar.text.activeSelf);
        Host.Run(3);
        // Full health fills the bar to its upper limit, 2.
        Assert.Equal(2, bar.mat.GetFloat("_RightLimit"), 3);
        bar.SetBossHealth(4, 10);
        Host.Run(3);
        Assert.Equal(-0.4f, bar.mat.GetFloat("_RightLimit"), 3);
        // A new start hides the bar and its text.
        LoadableObjectManager.GameStart();
        Assert.False(bar.gameObject.activeSelf || bar.text.activeSelf);
    }

    [Fact]
    public void TheMoneyDisplayShowsTheCoins()
    {
        BootToMenu();
        var money = MoneyInfo.Instance;
        Assert.False(money.gameObject.activeSelf);
        GameState.coins = 7;
        money.Active = true;
        Assert.True(money.gameObject.activeSelf);
        Assert.Equal("x 7", money.altText.text);
        // Spending 8 of 7 coins fails; spending 5 then leaves 2.
        Assert.False(GameState.SpendCoins(8));
        Assert.True(GameState.SpendCoins(5));
        Assert.Equal("2 Coins", money.text.text + " " + money.words.text);
    }
}
