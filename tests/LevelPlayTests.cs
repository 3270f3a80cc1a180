using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using pelrarix;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>What a world-1 level holds: its main distance quest and where its barons and coins come from.</summary>
public class LevelSetup
{
    public float distance = 60, baronEvery = 100;
    public Vector3 baronAt = new Vector3(11, 8), baronSpeed, coinAt = new Vector3(11, 8), coinSpeed;
}

/// <summary>
/// The game scene (build index 2) and the persistent objects it plays with. Persistent(setup) completes the boot
/// scene (call it when scene 0 has loaded, before its first frame): hero, weapon, HUD on the boot canvas, panels,
/// music, timers, background, the regular and world-1 pools and their quests. Build() is scene 2: camera, ceiling,
/// water and the slow-time hand.
/// </summary>
public static class GameScene
{
    public static void Build()
    {
        var cam = O("Main Camera", null, typeof(Camera), typeof(CameraShakeScript));
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        var top = Border("Ceiling", 5).AddComponent<TopBorderScript>();
        top.DefaultViewportPos = new Vector3(.5f, 1, 0);
        top.SecretViewportPos = new Vector3(.5f, 1.2f, 0);
        Border("Water", -5);
        O("SwipeHand", null, typeof(Animator), typeof(SwipeHandScript));
    }

    public static void Persistent(LevelSetup s)
    {
        O("ScreenInfo", null, typeof(ScreenInfo));
        O("Timers", null, typeof(TimerManager));
        var snd = O("MenuSounds", null, typeof(AudioSource), typeof(AudioSource), typeof(AudioSource), typeof(AudioSource), typeof(MenuSounds));
        snd.GetComponent<MenuSounds>().sources = snd.GetComponents<AudioSource>();
        var sprites = C<SpriteManager>("Sprites", null);
        sprites.World1Islands = Ss(10); sprites.World2Islands = Ss(10); sprites.MoustacheSprites = Ss(4);
        var money = C<MoneyInfo>("Money", null);
        money.text = C<Text>("Coins", money.gameObject); money.altText = C<Text>("Alt", money.gameObject);
        money.words = C<Text>("Words", money.gameObject); money.texts = new[] { "Монеты", "Coins" };
        var fx = C<SpecialEffects>("Effects", null);
        fx.prefabs = Enumerable.Range(0, 6).Select(i => Host.Prefab("Effect" + i, typeof(Animator))).ToArray();
        fx.animNames = fx.prefabs.Select(p => p.name).ToArray();
        fx.poolSize = 2;
        var music = C<MusicScript>("Music", null, typeof(AudioSource));
        music.InGame = music.InGame2 = new[] { new AudioClip(), new AudioClip() };
        music.BossMusic = new[] { new AudioClip(), new AudioClip(), new AudioClip() };
        music.menu = new AudioClip(); music.win = new AudioClip(); music.lose = new AudioClip();
        music.mixer = new AudioMixer(); music.standard = new AudioMixerSnapshot(); music.effected = new AudioMixerSnapshot();
        var speed = C<ProgressiveSpeedScript>("Speed", null);
        speed.percentage = C<Text>("Percent", speed.gameObject);
        speed.increaseInterval = 5; speed.increaseStep = .05f; speed.maxSpeedBoost = 1.5f; speed.maxSpawnBoost = 2;

        var bg = C<BackgroundPooler>("Background", null);
        bg.parents = new[] { O("Plains", bg.gameObject), O("Mountains", bg.gameObject) };
        bg.envParents = new[] { O("Env1", bg.gameObject), O("Env2", bg.gameObject) };
        bg.backgroundCamera = O("BackCam", bg.gameObject, typeof(Camera));
        bg.backcam = bg.backgroundCamera.transform;
        bg.environment = new[] { C<VisualPooler>("env-w1", bg.gameObject), C<VisualPooler>("env-w2", bg.gameObject) };
        GameObject section = Host.Prefab("Section", typeof(SpriteRenderer), typeof(RenderedObject));
        section.GetComponent<SpriteRenderer>().sprite = S();
        bg.layers = Enumerable.Range(0, 3).Select(i => new Layer { pool = new PrefabPool { prefab = section, Name = "layer" + i, PoolSize = 1 }, scrollspeed = 1 }).ToList();
        bg.layers2 = new System.Collections.Generic.List<Layer>(); bg.SecretLevel = new System.Collections.Generic.List<Layer>();

        // The boot canvas: lives, coins, weapon cooldown and bonus timers in its hideable slots, the quest ticker.
        CanvasScript cs = CanvasScript.Instance;
        cs.buttons = new GameObject[0]; cs.StoryScore = new GameObject[0]; cs.ChallengeScore = new GameObject[0];
        foreach (BonusElement e in cs.bint.elements) { e.numbers.images = new Image[0]; e.numbers.sprites = Ss(10); }
        cs.hideable[0].AddComponent<RectTransform>();
        var lives = cs.hideable[0].AddComponent<StarScoreDisplay>();
        lives.step = 1; lives.DefaultTweenPositions = new Vector3[4]; lives.empty = lives.half = lives.full = S(); lives.tweenDuration = .5f;
        cs.hideable[1].AddComponent<RectTransform>();
        var score = cs.hideable[1].AddComponent<ScoreScript>();
        score.imagePrefab = Host.Prefab("Digit", typeof(Image)); score.numbers = Ss(10); score.size = 3;
        score.CoinRep = C<Image>("CoinIcon", cs.hideable[1]);
        var cooldown = cs.hideable[5].AddComponent<WeaponCooldown>();
        cooldown.mat = new Material(); cooldown.limits = new Vector2(-1, 1);
        var timers = cs.hideable[6].AddComponent<BonusTimers>();
        timers.images = new[] { C<Image>("Shield", cs.hideable[6]), C<Image>("Slow", cs.hideable[6]) };
        timers.texts = new[] { C<Text>("ShieldTime", cs.hideable[6]), C<Text>("SlowTime", cs.hideable[6]) };
        var ticker = C<QuestInformer>("QuestInfo", cs.gameObject, typeof(Text));
        ticker.obj = cs.questInfo = ticker.GetComponent<Text>();
        ticker.images = new GameObject[0]; ticker.xLimits = new Vector2(-12, 12); ticker.y = 4; ticker.speed = new Vector3(-6, 0, 0);

        // The spawner's regular pools (coins, then parachutes) and each world-1 level's barons and quests.
        SpawnerScript spawner = SpawnerScript.Instance;
        spawner.feathers = O("Feathers", spawner.gameObject);
        GameObject coin = Unit<CoinScript>("Coin", true);
        coin.GetComponent<CoinScript>().CoinsFreq = Enumerable.Repeat(1f, 10).ToArray();
        spawner.RegularPooler.PrefabPools.Add(Pool("coins", coin, 2, s.coinAt, s.coinSpeed, 100));
        spawner.RegularPooler.PrefabPools.Add(Pool("parachutes", Unit<ParachuteManScript>("Parachute", true), 1, new Vector3(-5.33f, 6), new Vector3(0, -1.5f), 15));
        for (int i = 0; i < spawner.World1.Length; i++)
        {
            spawner.World1[i].PrefabPools.Add(Pool("barons" + i, Unit<BaronScript>("Baron", false), 3, s.baronAt, s.baronSpeed, s.baronEvery));
            spawner.World1[i].GetComponent<EventInfo>().quests = new[]
            {
                new Quest { main = true, resetProgress = true, type = QuestController.QuestType.DistanceTraveled, target = s.distance, condition = "", messages = new[] { "Лети", "Fly" } },
                new Quest { type = QuestController.QuestType.WeaponHit, target = 1, condition = "Baron", messages = new[] { "Собей барона", "Hit a baron" } },
                new Quest { type = QuestController.QuestType.HitsInARow, target = 2, condition = "Baron", messages = new[] { "Два подряд", "Two in a row" } },
            };
        }

        var ctl = C<ControlsScript>("Controls", null);
        ctl.pauseControl = Button<PushControl>("Pause", ctl.gameObject, 7.5f, 4.2f);
        GameObject up = Area("Up", ctl.gameObject, -4.45f, typeof(HoldControl), typeof(InputEndedControl));
        GameObject fire = Area("Fire", ctl.gameObject, 4.45f, typeof(ViewportHoldControl), typeof(InputEndedControl));
        fire.GetComponent<ViewportHoldControl>().ViewportCoords = new Vector3(.75f, .5f, 5);

        var weapon = O("Weapon", null, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(AudioSource), typeof(WeaponScript));
        weapon.tag = "Weapon";
        weapon.GetComponent<BoxCollider2D>().size = new Vector2(.5f, .5f);
        var ws = weapon.GetComponent<WeaponScript>();
        ws.wc = cooldown; ws.cooldowns = new[] { 2f, 1.5f, 1f, .5f }; ws.looks = Ss(5); ws.maxCharge = new Vector3(8, 4, 0);
        ws.rainbow = C<ParticleSystem>("Rainbow", weapon);

        var hero = O("MH", null, typeof(SpriteRenderer), typeof(Animator), typeof(AudioSource), typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(CloakRoomAnimation), typeof(MHControlScript));
        hero.tag = "Player";
        hero.GetComponent<Rigidbody2D>().isKinematic = true;
        hero.GetComponent<CloakRoomAnimation>().elements = new Transform[0];
        weapon.transform.position = hero.transform.position + new Vector3(1.5f, .3f);
        var mh = hero.GetComponent<MHControlScript>();
        mh.hand = C<Animator>("Hand", hero, typeof(SpriteRenderer));
        mh.hole = O("Hole", hero, typeof(Animator)); mh.flames = O("Flames", hero, typeof(Animator)); mh.baloon = O("Baloon", hero, typeof(Animator));
        mh.lives = lives.gameObject; mh.weapon = weapon;
        mh.shield = C<SpriteRenderer>("Shield", hero, typeof(CircleCollider2D));
        mh.shieldCollider = mh.shield.GetComponent<Collider2D>();
        mh.CloakRoomElementsController = hero.GetComponent<CloakRoomAnimation>();
        mh.CloakRoomUpgrades = new GameObject[0];
        mh.Limits = Enumerable.Repeat(new Vector2(-1.5f, 3), 4).ToArray(); mh.accel = new[] { 6f, 7f, 8f, 9f };
        mh.repair1 = new[] { "Repair1", "Repair1-2" }; mh.repair2 = new[] { "Repair2", "Repair2-2" };
        mh.gamePos = new Vector3(.2f, .6f, 0); mh.menuPos = new Vector3(.5f, .5f, 0);
        mh.upControl = up.GetComponent<HoldControl>(); mh.afterUpControl = up.GetComponent<InputEndedControl>();
        mh.fireControl = fire.GetComponent<ViewportHoldControl>(); mh.releaseControl = fire.GetComponent<InputEndedControl>();
        mh.bonus = Button<BonusControl>("Bonus", ctl.gameObject, -7.5f, 4.2f);
        C<ArrowScript>("Arrow", hero).maxCharge = ws.maxCharge;

        var pause = C<PauseScript>("PausePanel", null, typeof(Animator));
        pause.pause = S(); pause.play = S(); pause.pauseButtonPos = new Vector3(.95f, .9f, -1);
        pause.picture = C<SpriteRenderer>("Island", pause.gameObject);
        ctl.restartControl = Button<PushControl>("Restart", pause.gameObject, -1.5f, -3);
        ctl.resetControl = Button<PushControl>("ToMenu", pause.gameObject, 0, -3);
        pause.AltContinue = Button<PushControl>("Continue", pause.gameObject, 1.5f, -3);
        pause.SwitchMusic = Button<PushControl>("Music", pause.gameObject, -1.5f, 3);
        pause.SwitchSound = Button<PushControl>("Sound", pause.gameObject, 0, 3);
        pause.music = Ss(2); pause.sound = Ss(2);
        pause.elements = new[] { ctl.restartControl.gameObject, ctl.resetControl.gameObject, pause.SwitchMusic.gameObject, pause.SwitchSound.gameObject };
        pause.StandardElements = new GameObject[0]; pause.ChallengeElements = new GameObject[0];

        var quests = C<PauseQuestDisplay>("QuestPanel", null, typeof(Canvas));
        quests.tasks = Enumerable.Range(0, 3).Select(i => C<Text>("Task" + i, quests.gameObject)).ToArray();
        quests.pauseTasks = Enumerable.Range(0, 3).Select(i => C<Text>("PauseTask" + i, quests.gameObject)).ToArray();
        quests.LvName = C<Text>("LevelName", quests.gameObject);
        quests.moustache = C<SpriteRenderer>("Moustache", quests.gameObject); quests.moustacheSprites = Ss(4);
        quests.coinInfo = O("CoinInfo", quests.gameObject); quests.coins = C<Text>("Coins", quests.coinInfo);
        quests.coinInfoCleared = O("CoinInfoCleared", quests.gameObject); quests.coinsCleared = C<Text>("Coins", quests.coinInfoCleared);

        var over = C<GameOverScript>("GameOver", null, typeof(Animator));
        over.transform.position = new Vector3(0, 0, -5);
        over.groups = new[] { O("Plain", over.gameObject), O("Continue", over.gameObject), O("Garage", over.gameObject) };
        ctl.gameOverResetControl = Button<PushControl>("ToMenu", over.gameObject, -2, 2.5f);
        ctl.gameOverRestartControl = Button<PushControl>("Again", over.gameObject, 2, 2.5f);
        over.controls = new[] { ctl.gameOverResetControl, ctl.gameOverRestartControl };
        over.resume = Button<PushControl>("Resume", over.groups[1], 0, 2.5f);
        over.shop = Button<PushControl>("Shop", over.groups[2], 0, 2.5f);
        over.xPositions = Enumerable.Repeat(new Vector2(-2, 2), 3).ToArray();
        over.numbers = Ss(10); over.numObjs = new GameObject[0];

        var cleared = C<LevelClearedScript>("LevelCleared", null, typeof(Animator));
        cleared.transform.position = new Vector3(0, 0, -5);
        cleared.defaultScale = Vector3.one;
        cleared.LevelClearedRestart = Button<PushControl>("Replay", cleared.gameObject, -3, -2.5f);
        ctl.levelClearedResetControl = Button<PushControl>("Map", cleared.gameObject, -1, -2.5f);
        ctl.levelClearedNext = Button<PushControl>("Next", cleared.gameObject, 1, -2.5f);
        cleared.ShareResult = Button<PushControl>("Share", cleared.gameObject, 3, -2.5f);
        cleared.controls = new[] { cleared.LevelClearedRestart, ctl.levelClearedResetControl, ctl.levelClearedNext, cleared.ShareResult };
        cleared.elements = new GameObject[0];
        cleared.moustache = C<SpriteRenderer>("Moustache", cleared.gameObject); cleared.moustacheSprites = Ss(4);
        cleared.moustacheBase = O("MoustacheBase", cleared.gameObject); cleared.text = O("Text", cleared.gameObject);
        cleared.stamps = Enumerable.Range(0, 3).Select(i => O("Stamp" + i, cleared.gameObject, typeof(SpriteRenderer), typeof(ParticleSystem)))
            .Select(g => new Stamp { main = g, rend = g.GetComponent<SpriteRenderer>(), ps = g.GetComponent<ParticleSystem>(), localizations = Ss(2) }).ToArray();
        cleared.picture = C<SpriteRenderer>("Island", cleared.gameObject);
        cleared.unlockInfo = O("Unlock", cleared.gameObject);
        cleared.bonusPic = C<SpriteRenderer>("Power", cleared.unlockInfo); cleared.bonusSprites = Ss(4);
        cleared.textLocals = new[] { O("Ru", cleared.gameObject), O("En", cleared.gameObject) };
    }

    static GameObject O(string name, GameObject parent, params Type[] components)
    {
        var g = new GameObject(name, components);
        if (parent != null) g.transform.SetParent(parent.transform, false);
        return g;
    }

    static T C<T>(string name, GameObject parent, params Type[] more) where T : Component
    {
        return O(name, parent, new[] { typeof(T) }.Concat(more).ToArray()).GetComponent<T>();
    }

    static Sprite S() { return Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), Vector2.zero); }
    static Sprite[] Ss(int n) { return Enumerable.Range(0, n).Select(i => S()).ToArray(); }

    static T Button<T>(string name, GameObject parent, float x, float y) where T : BaseControl
    {
        var b = C<T>(name, parent, typeof(BoxCollider), typeof(SpriteRenderer));
        b.transform.localPosition = new Vector3(x, y, -1);
        return b;
    }

    // A half of the screen that the hero's controls take, behind the buttons.
    static GameObject Area(string name, GameObject parent, float x, params Type[] controls)
    {
        GameObject g = O(name, parent, new[] { typeof(BoxCollider) }.Concat(controls).ToArray());
        g.transform.localPosition = new Vector3(x, 0, 5);
        g.GetComponent<BoxCollider>().size = new Vector3(8.9f, 10, 1);
        return g;
    }

    static GameObject Border(string name, float y)
    {
        GameObject g = O(name, null, typeof(BoxCollider2D));
        g.tag = "Border";
        g.transform.position = new Vector3(0, y);
        g.GetComponent<BoxCollider2D>().size = new Vector2(40, 1);
        g.GetComponent<BoxCollider2D>().isTrigger = true;
        return g;
    }

    static GameObject Unit<T>(string tag, bool trigger) where T : Component
    {
        GameObject g = Host.Prefab(tag, typeof(BoxCollider2D), typeof(Animator), typeof(AudioSource), typeof(T));
        g.tag = tag;
        g.GetComponent<BoxCollider2D>().isTrigger = trigger;
        return g;
    }

    static PrefabPool Pool(string name, GameObject prefab, int size, Vector3 at, Vector3 speed, float every)
    {
        var spawner = ScriptableObject.CreateInstance<IntervalSpawner>();
        spawner.Position = new GenerationPosition(false, at, at);
        spawner.Speed = new Speed(false, speed, speed);
        spawner.Interval = new GenerationInterval(false, every, every);
        prefab.GetComponent<IntervalSpawnerObject>().spawner = spawner;
        return new PrefabPool { prefab = prefab, Name = name, PoolSize = size, Spawner = spawner };
    }
}

// J6-J9, J14-J18, J34: playing a world-1 level in scene 2, started as the level preview starts it.
public class LevelPlayTests : GameTest
{
    static MHControlScript Hero { get { return MHControlScript.Instance; } }

    static void Play(LevelSetup setup = null, int level = 0, Action<GameState.SaveData> saved = null)
    {
        if (saved != null) Save(saved);
        setup = setup ?? new LevelSetup();
        SceneManager.sceneLoaded += (scene, mode) => { if (scene.buildIndex == 0) Host.Build(() => GameScene.Persistent(setup)); };
        Boot(() => new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" });
        Host.RegisterScene(2, GameScene.Build);
        CustomLoadingManager.world = MenuQuestDisplay.chapter = 0;
        CustomLoadingManager.level = MenuQuestDisplay.part = level;
        LoadableObjectManager.LoadLevel(2);
        Host.Run(1.1f); // the hand lowers the hero to its start
    }

    // A save file as an earlier session left it.
    static void Save(Action<GameState.SaveData> edit)
    {
        var data = new GameState.SaveData
        {
            version = GameState.Version, progress = 1, GarageGrades = new int[4], LavkaGrades = new int[4],
            World1Quests = new int[10], World2Quests = new int[10], CloakRoomState = new int[9], BonusUnlocked = 1, MusicVolume = 1, SoundVolume = 1,
        };
        edit(data);
        using (FileStream f = File.Create(Application.persistentDataPath + "/saveData.dat")) new BinaryFormatter().Serialize(f, data);
    }

    // One frame with these controls touched in the phase, a finger each.
    static void Frame(TouchPhase phase, params Component[] controls)
    {
        Host.Touches(controls.Select((c, i) => new Touch
        {
            position = Host.ScreenPoint(c.transform.position), phase = phase, fingerId = i, tapCount = phase == TouchPhase.Ended ? 1 : 0
        }).ToArray());
        Host.RunFrame(1f / 30);
    }

    // Flies as a player keeps the hero level, holding up while below the height, and holds the other controls.
    static void Fly(float seconds, float height = 1, params Component[] held)
    {
        for (float end = Time.time + seconds - 1e-4f; Time.time < end;)
            Frame(TouchPhase.Stationary, Hero.transform.position.y < height ? held.Concat(new[] { Hero.upControl }).ToArray() : held);
    }

    static void Hold(Component control, float seconds) { Fly(seconds, float.MinValue, control); }

    // Falls into the water and lies there until the game-over panel has shown its buttons (its clip's event).
    static void Die()
    {
        Host.Run(7);
        GameOverScript.Instance.SendMessage("setCoinInfoVisible");
    }

    static void Clear()
    {
        Fly(3.5f);
        LevelClearedScript.Instance.SendMessage("setTextVisible"); // the opening clip's event
        Host.Run(2.5f);
    }

    [Fact]
    public void LoadingTheGameSceneStartsTheLevel()
    {
        Play();

        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        SpawnerScript spawner = SpawnerScript.Instance;
        Assert.True(spawner.RegularPooler.PrefabPools[0].Inited);
        Assert.Single(spawner.RegularPooler.PrefabPools[0].Pooled);
        Assert.Single(spawner.World1[0].PrefabPools[0].Pooled);
        Assert.Same(spawner.World1[0].GetComponent<EventInfo>(), QuestController.cur);
        Assert.True(Hero.gameObject.activeSelf);
        Assert.Equal(3f, StarScoreDisplay.Instance.value);
        Assert.Equal(1, GameState.GameStartCount);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void HoldingClimbsReleasingFallsTheCeilingBouncesAndWaterKills()
    {
        Play();
        float start = Hero.transform.position.y;
        Hold(Hero.upControl, .5f);
        Assert.True(Hero.transform.position.y > start);
        Frame(TouchPhase.Ended, Hero.afterUpControl);
        Host.Run(1);
        float top = Hero.transform.position.y;
        Host.Run(1);
        Assert.True(Hero.transform.position.y < top);

        for (int i = 0; i < 150 && Hero.upControl.Active; i++) Frame(TouchPhase.Stationary, Hero.upControl);
        float ceiling = Hero.transform.position.y;
        Hold(Hero.upControl, .2f);
        Assert.InRange(ceiling, 3.9f, 4.2f);
        Assert.True(Hero.transform.position.y < ceiling);

        Host.Run(4);
        Assert.True(MHControlScript.DeathSequence);
        Assert.Equal(0f, StarScoreDisplay.Instance.value);
        Host.Run(2);
        Assert.True(GameOverScript.Instance.gameObject.activeSelf);
        Assert.Equal(1, GameOverScript.DeathCount);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void HoldChargesReleaseThrowsAndTheCooldownFollowsTheGarageGrade()
    {
        Play(new LevelSetup { baronAt = new Vector3(-1.8f, 2) }, saved: d => d.GarageGrades[1] = 2);
        Quest[] quests = QuestController.cur.quests;
        GameObject baron = SpawnerScript.Instance.World1[0].PrefabPools[0].Pooled[0].gameObject;
        Fly(1, 1, Hero.fireControl);
        Assert.True(ArrowScript.Instance.gameObject.activeSelf);
        Frame(TouchPhase.Ended, Hero.releaseControl);
        Fly(.5f);
        Assert.True(quests[1].completed);
        Assert.Equal(1f, quests[2].progress);
        Assert.Equal("PlayerReacted", baron.tag);

        Fly(.3f, 1, Hero.fireControl); // grade 2 cools down for 1 s: no charge yet
        Assert.False(ArrowScript.Instance.gameObject.activeSelf);
        Fly(.3f);
        Fly(.1f, 1, Hero.fireControl);
        Assert.True(ArrowScript.Instance.gameObject.activeSelf);
        Frame(TouchPhase.Ended, Hero.releaseControl); // a weak throw drops into the water
        Fly(1);
        Assert.Equal(0f, quests[2].progress);
        Assert.Equal(-20f, Hero.weapon.transform.position.x);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void HitsCostLivesTheParachuteHealsAndTheLastLifeEndsTheGame()
    {
        Play(new LevelSetup { baronAt = new Vector3(3, 1), baronSpeed = new Vector3(-5, 0), baronEvery = 1.5f });
        var lives = new System.Collections.Generic.List<float> { StarScoreDisplay.Instance.value };
        for (int i = 0; i < 400 && !MHControlScript.DeathSequence; i++)
        {
            Fly(1f / 30);
            if (StarScoreDisplay.Instance.value != lives.Last()) lives.Add(StarScoreDisplay.Instance.value);
        }
        Assert.Equal(new[] { 3f, 2f, 1f, 2f, 1f, 0f }, lives);
        Host.Run(3);
        Assert.True(GameOverScript.Instance.gameObject.activeSelf);
        Assert.True(GameOverScript.Instance.groups[0].activeSelf);
        Assert.True(QuestController.parachuteUsed);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void CollectedCoinsCountAndAClearedLevelBanksAndSavesThem()
    {
        Play(new LevelSetup { distance = 3, coinAt = new Vector3(3, 1), coinSpeed = new Vector3(-6, 0) });
        Fly(1);
        Assert.Equal(1, ScoreScript.Instance.getCurrentValue());
        Fly(2.5f);
        Assert.True(LevelClearedScript.Instance.gameObject.activeSelf);
        Assert.Equal(1, GameState.coins);
        GameState.coins = 0;
        GameState.load();
        Assert.Equal(1, GameState.coins);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void EnemiesAndDistanceAdvanceTheQuestsAndTheMainQuestEndsTheLevelASecondLater()
    {
        Play(new LevelSetup { distance = 4, baronAt = new Vector3(3, 1), baronSpeed = new Vector3(-5, 0) });
        Quest[] quests = QuestController.cur.quests;
        Fly(1);
        Assert.True(quests[1].completed); // the baron crashed into the hero
        Assert.InRange(quests[0].progress, 1.8f, 2.1f);
        while (!quests[0].completed) Fly(1f / 30);
        Assert.True(MHControlScript.LevelClearedSequence);
        Fly(.9f);
        Assert.False(LevelClearedScript.Instance.gameObject.activeSelf);
        Fly(.2f);
        Assert.True(LevelClearedScript.Instance.gameObject.activeSelf);
        Assert.Empty(Host.Exceptions);
    }

    [Theory]
    [InlineData(1, 0, 2, 20)] // the furthest level: progress advances and the first moustache pays
    [InlineData(3, 1, 3, 0)]  // a replay: nothing advances, and that moustache was paid before
    public void AClearedLevelAdvancesOnlyTheFurthestLevelAndSavesItsMoustaches(int progress, int moustaches, int advanced, int reward)
    {
        Play(new LevelSetup { distance = 2 }, saved: d => { d.progress = progress; d.World1Quests[0] = moustaches; });
        Clear();
        Assert.Equal(advanced, GameState.progress);
        Assert.Equal(reward, GameState.coins);
        GameState.coins = -1;
        GameState.progress = 0;
        GameState.load();
        Assert.Equal(reward, GameState.coins);
        Assert.Equal(advanced, GameState.progress);
        Assert.Equal(1, SpawnerScript.Instance.World1[0].GetComponent<EventInfo>().progress);
        Assert.True(LevelClearedScript.Instance.controls.All(c => c.Active));
        Assert.Empty(Host.Exceptions);
    }

    [Theory]
    [InlineData("Replay", 0, 2, 0, 0)]
    [InlineData("Map", 0, 1, 0, 0)] // to the menu's main page: only Next asks for the map
    [InlineData("Next", 0, 1, 0, 1)]
    [InlineData("Next", 9, 1, 1, 0)] // after world 1's last level comes world 2
    public void TheClearedLevelsButtonsReplayOrGoToTheMap(string button, int level, int scene, int nextWorld, int nextLevel)
    {
        Play(new LevelSetup { distance = 2 }, level);
        Clear();
        Tap(LevelClearedScript.Instance.transform.Find(button).gameObject);
        LevelClearedScript.Instance.SendMessage("ToMenu"); // the closing clip's event
        Host.Run(.5f);
        Assert.Equal(scene, LoadableObjectManager.loadedLevel);
        Assert.Equal(nextWorld, CustomLoadingManager.world);
        Assert.Equal(nextLevel, CustomLoadingManager.level);
        Assert.Equal(button == "Next", NewMenuScript.JumpToMap);
        Assert.Equal(scene == 2 ? 2 : 1, GameState.GameStartCount);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void PausingStopsTheLevelResumingGoesOnAndRestartAndMenuWork()
    {
        Play();
        GameObject pause = ControlsScript.Instance.pauseControl.gameObject;
        Quest main = QuestController.cur.quests[0];
        Tap(pause);
        Assert.True(PauseScript.paused);
        float y = Hero.transform.position.y, distance = main.progress;
        Host.Run(1);
        Assert.Equal(y, Hero.transform.position.y);
        Assert.Equal(distance, main.progress);
        Tap(pause);
        Host.Run(.5f);
        Assert.False(PauseScript.paused);
        Assert.True(Hero.transform.position.y < y);
        Assert.True(main.progress > distance);

        Tap(pause);
        Tap(ControlsScript.Instance.restartControl.gameObject);
        Host.Run(.2f);
        Assert.Equal(2, GameState.GameStartCount);
        Assert.False(PauseScript.paused);
        Assert.InRange(main.progress, 0, .2f);

        Host.Run(1);
        Tap(pause);
        Tap(ControlsScript.Instance.resetControl.gameObject);
        Host.Run(.2f);
        Assert.Equal(1, LoadableObjectManager.loadedLevel);
        Assert.True(NewMenuScript.JumpToMap);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void AfterAWatchedAdContinueBringsTheHeroBackAndTheMenuButtonLeaves()
    {
        Play();
        GameOverScript over = GameOverScript.Instance;
        Die();
        Tap(ControlsScript.Instance.gameOverRestartControl.gameObject);
        Die();
        Tap(ControlsScript.Instance.gameOverRestartControl.gameObject);
        Die();
        Assert.True(over.groups[1].activeSelf); // every third game over offers to continue
        Tap(over.resume.gameObject);
        Host.Run(1.5f);
        Assert.Equal(1, Ads.AdService.RewardedShown);
        Assert.False(MHControlScript.DeathSequence);
        Assert.True(Hero.working);
        Assert.Equal(1f, StarScoreDisplay.Instance.value);
        Assert.InRange(Hero.transform.position.y, 0, 2);

        Die();
        Tap(ControlsScript.Instance.gameOverResetControl.gameObject);
        Host.Run(.2f);
        Assert.Equal(1, LoadableObjectManager.loadedLevel);
        Assert.Empty(Host.Exceptions);
    }

    [Theory]
    [InlineData(40, 2)] // enough coins for a garage upgrade: the shop is offered
    [InlineData(30, 0)]
    public void TheSecondGameOverOffersTheShopWhenCoinsAllowAnUpgrade(int coins, int group)
    {
        Play(saved: d => d.coins = coins);
        GameOverScript over = GameOverScript.Instance;
        Die();
        Tap(ControlsScript.Instance.gameOverRestartControl.gameObject);
        Die();
        Assert.True(over.groups[group].activeSelf);
        if (group != 2) return;
        Tap(over.shop.gameObject);
        Host.Run(.2f);
        Assert.Equal(1, LoadableObjectManager.loadedLevel);
        Assert.True(NewMenuScript.JumpToShop);
        Assert.True(ShopManager.fromGame);
        Assert.Empty(Host.Exceptions);
    }

    [Theory]
    [InlineData(false, 1)]
    [InlineData(true, 0)]
    public void EveryFifthGameStartShowsAnInterstitialUnlessAdsWereRemoved(bool noAds, int shown)
    {
        Play(saved: d => d.NoAds = noAds);
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal(0, Ads.AdService.InterstitialsShown);
            Tap(ControlsScript.Instance.pauseControl.gameObject);
            Tap(ControlsScript.Instance.restartControl.gameObject);
            Host.Run(1);
        }
        Assert.Equal(5, GameState.GameStartCount);
        Assert.Equal(shown, Ads.AdService.InterstitialsShown);
        Assert.Empty(Host.Exceptions);
    }
}
