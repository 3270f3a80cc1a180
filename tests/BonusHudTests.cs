using System;
using System.Collections.Generic;
using System.Linq;
using LevelLoader;
using pelrarix;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J13 bonus powers, J27 backgrounds and day/night, J28 HUD. Each test boots the persistent objects the
// game keeps (wired as its boot scene wires them) and plays world 1, level 1 as the level preview starts
// it: LoadLevel(2) reaches SpawnerScript.OnLevelLoad, which sends GameStart.
public class BonusHudTests : GameTest
{
    const float F = 1f / 30;
    MHControlScript player;
    GameObject fire, pad;
    Quest sunset = new Quest { type = QuestController.QuestType.SunriseSunsetWatched, target = 9, messages = new[] { "", "" } };

    static Sprite Art(float w) { return Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, w * 100, 100), Vector2.zero); }
    static T On<T>(GameObject g) { return g.GetComponent<T>(); }
    static T C<T>(GameObject parent, string name, params Type[] more) where T : Component
    {
        var g = parent == null ? Make(name, more) : Child(parent, name, more);
        return g.GetComponent<T>() ?? g.AddComponent<T>();
    }
    static Text Label(GameObject p, string n) { return C<Text>(p, n); }
    static PrefabPool Pool(string name, GameObject prefab, int size, Spawner sp = null) { return new PrefabPool { Name = name, prefab = prefab, PoolSize = size, Spawner = sp }; }
    static IntervalSpawner Spawner(float every, Vector3 from, Vector3 to, Vector3 speed)
    {
        var s = ScriptableObject.CreateInstance<IntervalSpawner>();
        s.Interval = new GenerationInterval(false, every, 0); s.Position = new GenerationPosition(true, from, to); s.Speed = new Speed(false, speed, speed);
        return s;
    }
    static VisualPooler Pooler(GameObject parent, string name, params PrefabPool[] pools)
    {
        var p = C<VisualPooler>(parent, name);
        p.InitializeOnAwake = false; p.PrefabPools = pools.ToList();
        return p;
    }
    static GameObject Control(GameObject parent, string name, Vector3 at, Vector3 size, params Type[] controls)
    {
        GameObject g = Child(parent, name, typeof(BoxCollider));
        g.transform.position = at; On<BoxCollider>(g).size = size;
        foreach (Type c in controls) g.AddComponent(c);
        return g;
    }
    static GameObject Prefab<T>(string tag, Spawner sp, params Type[] more) where T : IntervalSpawnerObject
    {
        var g = Host.Prefab(typeof(T).Name, more.Concat(new[] { typeof(T) }).ToArray());
        g.tag = tag; On<T>(g).spawner = (IntervalSpawner)sp;
        return g;
    }

    void BootObjects()
    {
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        Make("Loader", typeof(LoadableObjectManager));
        var m = Make("Managers", typeof(TimerManager), typeof(ProgressiveSpeedScript), typeof(AudioSource), typeof(MusicScript), typeof(SpecialEffects), typeof(GoogleAnalyticsV3), typeof(AnalyticsManager));
        var speed = On<ProgressiveSpeedScript>(m);
        speed.increaseInterval = 100; speed.maxSpeedBoost = speed.maxSpawnBoost = 2;
        var music = On<MusicScript>(m);
        music.mixer = new UnityEngine.Audio.AudioMixer(); music.InGame = new[] { new AudioClip(), new AudioClip() };
        var fx = On<SpecialEffects>(m);
        fx.prefabs = Enumerable.Range(0, 6).Select(i => Host.Prefab("Effect", typeof(Animator))).ToArray(); fx.animNames = new string[6]; fx.poolSize = 2;
        On<AnalyticsManager>(m).googleAnalytics = On<GoogleAnalyticsV3>(m);
        // Controls: the bonus pad in front; climbing on the left half, fire on the right half.
        pad = Control(m, "BonusPad", new Vector3(-1, -3, -1), new Vector3(1.5f, 1.5f, 1), typeof(BonusControl));
        var up = Control(m, "Up", new Vector3(-4.45f, 0, 0), new Vector3(8.9f, 10, 1), typeof(HoldControl), typeof(InputEndedControl));
        fire = Control(m, "Fire", Vector3.zero, new Vector3(8.9f, 10, 1), typeof(ViewportHoldControl), typeof(InputEndedControl));
        On<ViewportHoldControl>(fire).ViewportCoords = new Vector3(0.75f, 0.5f, 0);

        var canvas = Make("Canvas", typeof(Canvas), typeof(CanvasScript));
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(1280, 720);
        var cs = On<CanvasScript>(canvas);
        cs.hideable = Enumerable.Range(0, 7).Select(i => Child(canvas, "Hideable" + i, typeof(RectTransform))).ToArray();
        cs.buttons = cs.StoryScore = cs.ChallengeScore = new GameObject[0];
        cs.questInfo = Label(canvas, "QuestInfo");
        var lives = cs.hideable[0].AddComponent<StarScoreDisplay>();
        lives.step = 1; lives.empty = Art(1); lives.half = Art(1); lives.full = Art(1); lives.DefaultTweenPositions = new Vector3[4];
        var score = cs.hideable[1].AddComponent<ScoreScript>();
        score.imagePrefab = Host.Prefab("Digit", typeof(Image)); score.numbers = Enumerable.Range(0, 10).Select(i => Art(1)).ToArray();
        score.size = 4; score.CoinRep = C<Image>(canvas, "CoinIcon");
        cs.bint = C<BonusInterface>(canvas, "Bonus");
        cs.bint.elements = Enumerable.Range(0, 4).Select(i =>
        {
            Image icon = C<Image>(cs.bint.gameObject, "Element" + i);
            var numbers = C<BonusNumbers>(icon.gameObject, "Numbers");
            numbers.images = new Image[0];
            return new BonusElement { obj = icon.gameObject, image = icon, text = Label(icon.gameObject, "Count"), numbers = numbers,
                cooldown = C<Image>(icon.gameObject, "Cooldown"), cooldowns = new float[] { 10, 8, 6, 4 }, mat = new Material() };
        }).ToArray();
        var timers = C<BonusTimers>(canvas, "Timers");
        timers.images = new[] { C<Image>(canvas, "ShieldTimer"), C<Image>(canvas, "SlowTimer") };
        timers.texts = new[] { Label(canvas, "ShieldTime"), Label(canvas, "SlowTime") };
        var info = C<BonusInfo>(null, "BonusInfo");
        info.circles = Enumerable.Range(0, 4).Select(i => Child(info.gameObject, "Circle")).ToArray();

        var body = Make("Player", typeof(SpriteRenderer), typeof(Animator), typeof(AudioSource), typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(CloakRoomAnimation), typeof(MHControlScript));
        body.tag = "Player";
        player = On<MHControlScript>(body);
        player.hand = C<Animator>(body, "Hand", typeof(SpriteRenderer));
        player.hole = Child(body, "Hole", typeof(Animator)); player.flames = Child(body, "Flames", typeof(Animator)); player.baloon = Child(body, "Baloon", typeof(Animator));
        player.shield = C<SpriteRenderer>(body, "Shield", typeof(CircleCollider2D)); player.shieldCollider = On<CircleCollider2D>(player.shield.gameObject);
        player.lives = lives.gameObject; player.CloakRoomUpgrades = new GameObject[0];
        player.CloakRoomElementsController = On<CloakRoomAnimation>(body); player.CloakRoomElementsController.elements = new Transform[0];
        player.Limits = new[] { new Vector2(-1.5f, 3) }; player.accel = new float[] { 6 }; player.gamePos = new Vector3(0.2f, 0.5f, 0);
        player.upControl = On<HoldControl>(up); player.afterUpControl = On<InputEndedControl>(up);
        player.fireControl = On<ViewportHoldControl>(fire); player.releaseControl = On<InputEndedControl>(fire); player.bonus = On<BonusControl>(pad);
        C<ArrowScript>(body, "Arrow").maxCharge = new Vector3(1, 1, 0);
        var ws = C<WeaponScript>(null, "Weapon", typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(AudioSource));
        player.weapon = ws.gameObject; ws.tag = "Weapon";
        ws.cooldowns = new float[] { 2, 2, 2, 2 }; ws.looks = new[] { Art(1) }; ws.maxCharge = new Vector3(10, 5, 0);
        ws.wc = C<WeaponCooldown>(body, "CooldownBar"); ws.wc.mat = new Material(); ws.wc.limits = new Vector2(-1, 1);

        // The powers' hands.
        C<ShieldHandScript>(null, "ShieldHand", typeof(SpriteRenderer), typeof(Animator)).movingTime = 0.5f;
        C<SwipeHandScript>(null, "SwipeHand", typeof(Animator)).movingTime = 0.5f;
        var strike = C<StrikeHandScript>(null, "StrikeHand", typeof(SpriteRenderer), typeof(Animator), typeof(CircleCollider2D));
        strike.tag = "BonusWeapon"; strike.effect = Child(strike.gameObject, "Effect");
        strike.radiusDiff = new Vector2(1, 2); strike.windupTime = strike.movingTime = 0.5f; strike.yDiff = 3;
        var grabHand = Host.Prefab("GrabHand", typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(GrabHandScript));
        grabHand.tag = "BonusWeapon"; On<GrabHandScript>(grabHand).transitionTime = 0.3f; On<GrabHandScript>(grabHand).Movement = Vector3.up;
        var grabs = C<GrabHandsController>(null, "GrabHands", typeof(VisualPooler));
        On<VisualPooler>(grabs.gameObject).InitializeOnAwake = false; On<VisualPooler>(grabs.gameObject).PrefabPools.Add(Pool("GrabHand", grabHand, 4));
        grabs.pos1 = new Vector3(-7, -4); grabs.pos2 = new Vector3(7, 4); grabs.distLimit = 1;

        // The spawner: the level's pooler and info, coins (one falls in the hero's way) and meteors.
        var spawner = C<SpawnerScript>(null, "Spawner");
        spawner.feathers = Child(spawner.gameObject, "Feathers");
        VisualPooler level = Pooler(spawner.gameObject, "w1-l1");
        var levelInfo = level.gameObject.AddComponent<EventInfo>();
        levelInfo.world = levelInfo.level = 1; levelInfo.LevelNames = new[] { "", "" }; levelInfo.quests = new[] { sunset };
        spawner.World1 = new[] { level }; spawner.World2 = spawner.World3 = new VisualPooler[0];
        spawner.ChallengeMode = Pooler(spawner.gameObject, "challenge"); spawner.SecretLevel = Pooler(spawner.gameObject, "secret");
        var coin = Prefab<CoinScript>("Coin", Spawner(1, new Vector3(-5.333f, -2), new Vector3(-5.333f, -2), Vector3.zero), typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(Animator), typeof(AudioSource));
        On<CircleCollider2D>(coin).isTrigger = true; On<CoinScript>(coin).CoinsFreq = new float[] { 0.2f };
        var meteor = Prefab<MeteorScript>("Meteor", Spawner(0.2f, new Vector3(3, 6), new Vector3(7, 6), new Vector3(2, -8)), typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(Rigidbody2D), typeof(Animator));
        spawner.RegularPooler = Pooler(spawner.gameObject, "regular", Pool("Coins", coin, 1, On<CoinScript>(coin).spawner), Pool("Meteors", meteor, 3, On<MeteorScript>(meteor).spawner));
        var controls = C<ControlsScript>(null, "Controls");
        Func<BaseControl> button = () => On<InputEndedControl>(Control(controls.gameObject, "Button", new Vector3(100, 0), Vector3.one, typeof(InputEndedControl), typeof(SpriteRenderer)));
        controls.pauseControl = button(); controls.resetControl = button(); controls.restartControl = button(); controls.gameOverResetControl = button();
        controls.gameOverRestartControl = button(); controls.levelClearedResetControl = button(); controls.levelClearedNext = button();
        var quests = C<QuestInformer>(null, "QuestInformer");
        quests.images = new GameObject[0]; quests.obj = Label(quests.gameObject, "Text");

        // Backgrounds: three layers (the sky first), the environment pools, day and night.
        var back = C<BackgroundPooler>(null, "Background");
        back.parents = Enumerable.Range(0, 3).Select(i => Child(back.gameObject, "World" + i)).ToArray();
        back.envParents = Enumerable.Range(0, 3).Select(i => Child(back.gameObject, "Env" + i)).ToArray();
        back.environment = new[] { Pooler(back.envParents[0], "Environment0"), Pooler(back.envParents[1], "Environment1") };
        back.backgroundCamera = Child(back.gameObject, "BackCamera", typeof(Camera)); back.backcam = back.backgroundCamera.transform;
        back.layers = new[] { 0.5f, 1, 2 }.Select((s, i) =>
        {
            GameObject section = Host.Prefab("Section" + i, typeof(SpriteRenderer), i == 0 ? typeof(SkyScript) : typeof(RenderedObject));
            On<SpriteRenderer>(section).sprite = Art(i == 0 ? 20 : 10);
            return new Layer { pool = Pool("Layer" + i, section, 3), scrollspeed = s, ypos = i, parallaxVerticalOffset = 1 };
        }).ToList();
        back.layers2 = new List<Layer>(); back.SecretLevel = new List<Layer>();
        var hand = Prefab<HandPut>("Untagged", Spawner(1, new Vector3(0, -8), new Vector3(0, -8), Vector3.zero), typeof(Animator));
        var cloud = Prefab<NightCloud>("Untagged", Spawner(1, Vector3.zero, Vector3.zero, new Vector3(0.5f, 0)), typeof(SpriteRenderer));
        On<NightCloud>(cloud).sprites = new[] { Art(2) }; On<HandPut>(hand).boundToLayer = On<NightCloud>(cloud).boundToLayer = 1;
        var dn = C<DayNightChange>(null, "DayNight", typeof(VisualPooler));
        On<VisualPooler>(dn.gameObject).InitializeOnAwake = false;
        On<VisualPooler>(dn.gameObject).PrefabPools = new List<PrefabPool> { Pool("NightHands", hand, 0, On<HandPut>(hand).spawner), Pool("NightClouds", cloud, 0, On<NightCloud>(cloud).spawner) };
        dn.settings = new DayNightSettings { delay = 1, dayDuration = 4, nightDuration = 3, sector = new CloudSpawnSector { LowerLeft = new Vector3(-4, 2), UpperRight = new Vector3(4, 3) } };
        dn.CloudCount = 2; dn.cloudDelay = 1;
        var sun = C<SunScript>(null, "Sun", typeof(SpriteRenderer));
        sun.rise = new Vector3(-8, 0, 5); sun.set = new Vector3(8, 0, 5); sun.height = 4;
        var fade = C<FadeScript>(null, "Fade", typeof(SpriteRenderer));
        fade.alphanight = 0.6f; fade.darkeningSpeed = 1;

        var bar = C<BossHealthBar>(null, "BossBar");
        bar.left = Child(bar.gameObject, "Outline"); bar.text = Child(bar.gameObject, "BossText");
        bar.mat = new Material(); bar.limits = new Vector2(-2, 2); bar.ViewportPos = new Vector3(0.5f, 0.9f, 0);
        var money = C<MoneyInfo>(null, "Money");
        money.text = Label(money.gameObject, "Coins"); money.altText = Label(money.gameObject, "CoinsX"); money.words = Label(money.gameObject, "Words");
        money.primary = Child(money.gameObject, "Primary"); money.secondary = Child(money.gameObject, "Secondary"); money.texts = new[] { "", "Coins" };
    }

    // The game scene's own objects: its camera, which shakes, and the top border.
    static void GameScene()
    {
        new GameObject("Main Camera", typeof(Camera), typeof(CameraShakeScript)) { tag = "MainCamera" }.transform.position = new Vector3(0, 0, -10);
        Make("TopBorder", typeof(TopBorderScript));
    }

    void StartLevel(int grade = 1)
    {
        BonusInterface.Grade = grade;
        Host.Build(BootObjects);
        Host.RegisterScene(2, GameScene);
        Host.RunFrame(F);
        CustomLoadingManager.world = CustomLoadingManager.level = 0;
        LoadableObjectManager.LoadLevel(2);
        Host.Run(1.2f, F);
    }

    // A swipe from the bonus pad to a circle (0 down, 1 up, 2 left, 3 right), while finger 1 may hold the fire half.
    void Swipe(int circle, bool holdFire = false)
    {
        Vector3 at = pad.transform.position;
        var held = new Touch { fingerId = 1, position = Host.ScreenPoint(new Vector3(5, 2)), phase = TouchPhase.Stationary };
        foreach (var step in new[] { (at, TouchPhase.Began), (at + BonusControl.CirclePositions[circle], TouchPhase.Moved), (at + BonusControl.CirclePositions[circle], TouchPhase.Ended) })
        {
            var t = new Touch { position = Host.ScreenPoint(step.Item1), phase = step.Item2 };
            if (holdFire) Host.Touches(t, held); else Host.Touches(t);
            Host.RunFrame(F);
        }
    }

    static float Modifier { get { return ProgressiveSpeedScript.Instance.GetSpeedModifier(ProgressiveSpeedScript.UnitGroup.Enemy); } }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    [InlineData(3)]
    public void J13_ASwipeFromTheBonusPadFiresThePowerOfItsCircle(int circle)
    {
        StartLevel(grade: 4);
        Swipe(circle);
        Assert.False(BonusInterface.Instance.isReady(circle));
        Assert.True(QuestController.magicUsed);
        float pitch;
        MusicScript.Instance.mixer.GetFloat("MusicPitch", out pitch);
        Assert.Equal(circle == 0, StrikeHandScript.Active);
        Assert.Equal(circle == 1 ? 4 : 0, On<VisualPooler>(GrabHandsController.Instance.gameObject).PrefabPools[0].Pooled.Length);
        Assert.Equal(circle == 2 ? 0.5f : 1, Modifier);
        Assert.Equal(circle == 2 ? "5" : "", BonusTimers.Instance.texts[1].text);
        Assert.Equal(circle == 3, player.Invincible);
        Assert.Equal(circle == 3 ? "5" : "", BonusTimers.Instance.texts[0].text);
        if (circle == 0)
        {
            Assert.NotEqual(new Vector3(0, 0, -10), Camera.main.transform.position);
            Host.Run(0.5f);
            Assert.True(SkyScript.Instance.GetComponent<SpriteRenderer>().color.g < 1);
            Host.Run(1);
            Assert.True(MeteorScript.count <= 0 && MeteorScript.spawn.Interval.Frozen);
        }
        if (circle == 2) Assert.Equal(0.7f, MusicScript.Instance.mixer.GetFloat("MusicPitch", out pitch) ? pitch : 0);
        Assert.False(ArrowScript.Instance.gameObject.activeSelf || WeaponScript.Instance.OnCooldown());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void J13_APowerWaitsForItsCooldown()
    {
        StartLevel();
        Swipe(3);
        Host.Run(6);
        Assert.False(player.Invincible);
        Swipe(3);
        Assert.False(player.Invincible);
        Host.Run(4);
        Assert.True(BonusInterface.Instance.isReady(3));
        Swipe(3);
        Assert.True(player.Invincible);
    }

    [Theory]
    [InlineData(3, 2)]
    [InlineData(2, 3)]
    public void J13_SlowTimeAndTheShieldExcludeEachOther(int first, int second)
    {
        StartLevel(grade: 4);
        Swipe(first);
        Swipe(second);
        Assert.True(BonusInterface.Instance.isReady(second));
        Assert.Equal(first == 3, player.Invincible);
        Assert.Equal(first == 2, SwipeHandScript.slowed);
    }

    [Fact]
    public void J13_EachPowerUnlocksAfterItsLevel()
    {
        StartLevel();
        Swipe(2);
        Assert.False(SwipeHandScript.slowed);
        foreach (var step in new[] { (0, 1), (4, 1), (1, 2), (1, 2), (4, 3), (6, 4), (6, 4) })
        {
            BonusInterface.SetGrade(step.Item1);
            Assert.Equal(step.Item2, BonusInterface.Grade);
        }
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
    public void J13_TheLevelsEndPutsTheHandsAwayAndEndsSlowTime(int circle)
    {
        StartLevel(grade: 4);
        Swipe(circle);
        Host.Run(0.2f);
        Assert.True(SwipeHandScript.Active || ShieldHandScript.Active);
        if (circle == 2) LoadableObjectManager.LevelCleared(); else LoadableObjectManager.GameOver();
        Assert.False(SwipeHandScript.Instance.gameObject.activeSelf || ShieldHandScript.Instance.gameObject.activeSelf || SwipeHandScript.slowed);
        float pitch;
        Assert.True(Modifier == 1 && MusicScript.Instance.mixer.GetFloat("MusicPitch", out pitch) && pitch == 1);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void J13_TheBonusFingerNeitherFiresNorReleasesTheWeapon()
    {
        StartLevel();
        Vector2 hold = Host.ScreenPoint(new Vector3(5, 2));
        Host.Touch(hold, TouchPhase.Began, 1); Host.RunFrame(F);
        Host.Touch(hold, TouchPhase.Stationary, 1); Host.RunFrame(F);
        Assert.True(ArrowScript.Instance.gameObject.activeSelf);
        Swipe(3, holdFire: true);
        Host.Touch(hold, TouchPhase.Stationary, 1); Host.RunFrame(F);
        Assert.True(player.Invincible);
        Assert.True(ArrowScript.Instance.gameObject.activeSelf && !WeaponScript.Instance.OnCooldown());
        Host.Touch(hold, TouchPhase.Ended, 1); Host.RunFrame(F);
        Assert.True(WeaponScript.Instance.OnCooldown());
        Host.Run(2.5f);
        // With no touches the mouse stands in: a drag on the pad neither charges nor throws.
        Vector3 from = Host.ScreenPoint(pad.transform.position), to = Host.ScreenPoint(pad.transform.position + BonusControl.CirclePositions[2]);
        Host.Mouse(from, down: true); Host.RunFrame(F);
        Host.Mouse(to, held: true); Host.RunFrame(F);
        Host.Mouse(to, up: true); Host.RunFrame(F);
        Host.RunFrame(F);
        Assert.False(ArrowScript.Instance.gameObject.activeSelf || WeaponScript.Instance.OnCooldown());
        Assert.Equal(-1, BonusInterface.Instance.TrackedId);
        Assert.Empty(Host.Exceptions);
    }
}
