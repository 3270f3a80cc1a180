/*
 * Builds a playable game scene in code and drives a world-1 level through it with simulated
 * touches. LevelSetup holds the tunable quest target, spawn positions, speeds and intervals;
 * GameScene.Persistent turns them into pools, quests, HUD, panels, controls and the hero when the
 * boot scene loads, and GameScene.Build adds the camera, the ceiling, the water and the swipe hand
 * when scene 2 loads. Play writes an optional save file, hooks that scene-load callback, boots,
 * selects world 0 and a level, and loads scene 2. The tests then step frames through Frame, Fly,
 * Tap, Die and Clear and read results from the game's static singletons, which the GameTest
 * constructor resets before each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using pelrarix;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>What a level holds: its main distance quest, and where and how often its barons and coins come.</summary>
public class LevelSetup
{
    /// <summary>
    /// Distance is the main quest's target (the ticker test expects "/60"). The two intervals go to
    /// Pool as both ends of a spawn interval, and coinEvery also sets the coin frequency table.
    /// </summary>
    public float distance = 60, baronEvery = 100, coinEvery = 100;
    /// <summary>
    /// The speeds are never given initial values here, so they default to Vector3.zero and the
    /// units stay where they spawn unless a test sets a speed.
    /// </summary>
    public Vector3 baronAt = new Vector3(11, 8), baronSpeed, coinAt = new Vector3(11, 8), coinSpeed;
}

/// <summary>
/// The game scene (build index 2), Build, and what it plays with, Persistent: called when the boot scene has loaded
/// (before its first frame), it adds what that scene holds besides the example's objects: hero, weapon, controls, the
/// HUD on the boot canvas, the panels, music, timers, background, the regular pools and world 1's barons and quests.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Runs when scene 2 loads. The trigger colliders tagged "Border" sit at y 5 (ceiling) and y -5
    /// (water), which is why the climb test expects the bounce point to be between 3.9 and 4.2.
    /// </summary>
    public static void Build()
    {
        // The tag is set here, before the next line, because Camera.main looks for the camera
        // tagged MainCamera and would return null without it.
        O("Main Camera", null, typeof(Camera), typeof(CameraShakeScript)).tag = "MainCamera";
        Camera.main.transform.position = new Vector3(0, 0, -10);
        // Viewport (.5, 1) is the top centre of the screen.
        Border("Ceiling", 5).AddComponent<TopBorderScript>().DefaultViewportPos = new Vector3(.5f, 1, 0);
        Border("Water", -5);
        O("SwipeHand", null, typeof(Animator), typeof(SwipeHandScript));
    }

    /// <summary>
    /// Play calls this inside Host.Build, so every field set below is already in place when Awake
    /// runs on these components. Later steps look up singletons such as CanvasScript.Instance and
    /// SpawnerScript.Instance, which the boot scene must already have created.
    /// </summary>
    public static void Persistent(LevelSetup s)
    {
        O("ScreenInfo", null, typeof(ScreenInfo));
        O("Timers", null, typeof(TimerManager));
        var snd = C<MenuSounds>("MenuSounds", null);
        // Four AudioSources on the same object, one per array slot.
        snd.sources = Enumerable.Range(0, 4).Select(i => snd.gameObject.AddComponent<AudioSource>()).ToArray();
        C<SpriteManager>("Sprites", null);
        var money = C<MoneyInfo>("Money", null);
        // altText and words point to the same Text, and the two labels in texts fill two language
        // slots.
        money.text = C<Text>("Coins", money.gameObject); money.altText = money.words = C<Text>("Alt", money.gameObject);
        money.texts = new[] { "Монеты", "Coins" };
        var fx = C<SpecialEffects>("Effects", null);
        // Six animated effect prefabs. animNames takes their names (Effect0 to Effect5) in the
        // same order, so each index pairs a prefab with its name.
        fx.prefabs = Enumerable.Range(0, 6).Select(i => Host.Prefab("Effect" + i, typeof(Animator))).ToArray();
        fx.animNames = fx.prefabs.Select(p => p.name).ToArray(); fx.poolSize = 2;
        var music = C<MusicScript>("Music", null, typeof(AudioSource));
        // All three fields are set to newly created objects so that code reading them finds a
        // value.
        music.mixer = new AudioMixer(); music.standard = new AudioMixerSnapshot(); music.effected = new AudioMixerSnapshot();
        var speed = C<ProgressiveSpeedScript>("Speed", null);
        speed.increaseInterval = 5; speed.increaseStep = .05f; speed.maxSpeedBoost = 1.5f; speed.maxSpawnBoost = 2;
        var bg = C<BackgroundPooler>("Background", null);
        bg.parents = new[] { O("Plains", bg.gameObject), O("Mountains", bg.gameObject) };
        bg.envParents = new[] { O("Env1", bg.gameObject), O("Env2", bg.gameObject) };
        // backgroundCamera and backcam refer to the same BackCam object, one as its Camera and one
        // as its Transform.
        bg.backcam = (bg.backgroundCamera = O("BackCam", bg.gameObject, typeof(Camera))).transform;
        bg.environment = new[] { C<VisualPooler>("env-w1", bg.gameObject), C<VisualPooler>("env-w2", bg.gameObject) };
        // Each Layers() call makes its own Section prefab, so layers and layers2 do not share a
        // pool. SecretLevel stays empty.
        bg.layers = Layers(); bg.layers2 = Layers(); bg.SecretLevel = new List<Layer>();

        // The boot canvas: lives, coins, weapon cooldown and bonus timers in its hideable slots.
        CanvasScript cs = CanvasScript.Instance;
        // Both fields share one empty array.
        cs.buttons = cs.ChallengeScore = new GameObject[0];
        cs.StoryScore = new[] { O("StoryScore", cs.gameObject) };
        // Art fills the sprites and clips each bonus element's number display needs, then its
        // image list is left empty.
        foreach (BonusElement e in cs.bint.elements) Art(e.numbers).images = new Image[0];
        // Only slots 0, 1, 5 and 6 are filled, so the boot canvas's hideable array must have at
        // least seven entries.
        GameObject[] slot = cs.hideable;
        slot[0].AddComponent<RectTransform>();
        // The lives display. The tests read StarScoreDisplay.Instance.value and expect 3 at the
        // start.
        var lives = Art(slot[0].AddComponent<StarScoreDisplay>());
        lives.step = 1; lives.DefaultTweenPositions = new Vector3[4];
        slot[1].AddComponent<RectTransform>();
        var score = Art(slot[1].AddComponent<ScoreScript>());
        // size 3 is given to the score display, and CoinRep is an Image child of the same slot.
        score.imagePrefab = Host.Prefab("Digit", typeof(Image)); score.size = 3; score.CoinRep = C<Image>("CoinIcon", slot[1]);
        // The weapon takes this cooldown display below (ws.wc).
        var cooldown = slot[5].AddComponent<WeaponCooldown>();
        cooldown.mat = new Material();
        var timers = slot[6].AddComponent<BonusTimers>();
        timers.images = new[] { C<Image>("Shield", slot[6]), C<Image>("Slow", slot[6]) };
        timers.texts = new[] { C<Text>("ShieldTime", slot[6]), C<Text>("SlowTime", slot[6]) };

        // The spawner's regular pools (coins, parachutes) and each world-1 level's barons and quests.
        SpawnerScript spawner = SpawnerScript.Instance;
        spawner.feathers = O("Feathers", spawner.gameObject);
        GameObject coin = Unit<CoinScript>("Coin", true);
        // Ten equal entries of 10 / (coinEvery + 1.5). With the default 100 each entry is 10 /
        // 101.5, about 0.0985. With coinEvery 2 it is 10 / 3.5, about 2.857.
        coin.GetComponent<CoinScript>().CoinsFreq = Enumerable.Repeat(10 / (s.coinEvery + 1.5f), 10).ToArray();
        // Coins are added first, so tests read RegularPooler.PrefabPools[0] as the coin pool. It
        // holds two coins and spawns at coinAt with coinSpeed.
        spawner.RegularPooler.PrefabPools.Add(Pool("coins", coin, 2, s.coinAt, s.coinSpeed, s.coinEvery));
        // The parachute pool does not depend on LevelSetup. It holds one unit at (-5.33, 6), falls
        // at 1.5 units per second and uses interval 15. The lives test relies on it to heal once.
        spawner.RegularPooler.PrefabPools.Add(Pool("parachutes", Unit<ParachuteManScript>("Parachute", true), 1, new Vector3(-5.33f, 6), new Vector3(0, -1.5f), 15));
        // Each world-1 level gets its own Baron prefab, because Unit makes a new one on every
        // pass. Each pool holds three units.
        for (int i = 0; i < spawner.World1.Length; i++)
        {
            spawner.World1[i].PrefabPools.Add(Pool("barons" + i, Unit<BaronScript>("Baron", false), 3, s.baronAt, s.baronSpeed, s.baronEvery));
            // The order is fixed: index 0 is the main distance quest, 1 is one weapon hit on a
            // Baron, and 2 is two hits in a row. The tests read Quests[0], [1] and [2] by these
            // positions.
            spawner.World1[i].GetComponent<EventInfo>().quests = new[]
            {
                Quest(QuestController.QuestType.DistanceTraveled, s.distance, "", "Fly", true),
                Quest(QuestController.QuestType.WeaponHit, 1, "Baron", "Hit a baron"),
                Quest(QuestController.QuestType.HitsInARow, 2, "Baron", "Two in a row"),
            };
        }

        // Controls: pause, and the halves of the screen (behind the buttons) to climb and to throw.
        var ctl = C<ControlsScript>("Controls", null);
        // Pause sits top right at local (7.5, 4.2), z -1.
        ctl.pauseControl = Button<PushControl>("Pause", ctl.gameObject, 7.5f, 4.2f);
        // Up covers the left half and Fire the right half. Each is 8.9 wide and centred at ±4.45,
        // so together they span x -8.9 to 8.9. Their z of 5 places them behind the buttons, which
        // sit at z -1.
        GameObject up = Area("Up", ctl.gameObject, -4.45f, typeof(HoldControl), typeof(InputEndedControl));
        GameObject fire = Area("Fire", ctl.gameObject, 4.45f, typeof(ViewportHoldControl), typeof(InputEndedControl));
        // Viewport x .75 is the middle of the right half, where the Fire area is.
        fire.GetComponent<ViewportHoldControl>().ViewportCoords = new Vector3(.75f, .5f, 5);

        // Tagged "Weapon" on the next line. Its 0.5 × 0.5 box is what hits barons.
        var weapon = O("Weapon", null, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(AudioSource), typeof(WeaponScript));
        weapon.tag = "Weapon";
        weapon.GetComponent<BoxCollider2D>().size = new Vector2(.5f, .5f);
        weapon.transform.position = new Vector3(1.5f, .3f);
        var ws = Art(weapon.GetComponent<WeaponScript>());
        // One cooldown per garage grade. A save with GarageGrades[1] = 2 gives cooldowns[2] = 1 s,
        // the wait the throw test checks.
        ws.wc = cooldown; ws.cooldowns = new[] { 2f, 1.5f, 1f, .5f }; ws.maxCharge = new Vector3(8, 4, 0);

        // Tagged "Player". Its Rigidbody2D is kinematic, so the gravity engine does not move it.
        var hero = O("MH", null, typeof(SpriteRenderer), typeof(Animator), typeof(AudioSource), typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(CloakRoomAnimation), typeof(MHControlScript));
        hero.tag = "Player";
        hero.GetComponent<Rigidbody2D>().isKinematic = true;
        var mh = hero.GetComponent<MHControlScript>();
        (mh.CloakRoomElementsController = hero.GetComponent<CloakRoomAnimation>()).elements = new Transform[0];
        mh.hand = C<Animator>("Hand", hero, typeof(SpriteRenderer));
        mh.hole = O("Hole", hero, typeof(Animator)); mh.flames = O("Flames", hero, typeof(Animator)); mh.baloon = O("Baloon", hero, typeof(Animator));
        mh.lives = lives.gameObject; mh.weapon = weapon; mh.CloakRoomUpgrades = new GameObject[0];
        mh.shieldCollider = (mh.shield = C<SpriteRenderer>("Shield", hero, typeof(CircleCollider2D))).GetComponent<Collider2D>();
        // Four identical limits of (-1.5, 3) and four accelerations from 6 to 9, one per grade
        // index.
        mh.Limits = Enumerable.Repeat(new Vector2(-1.5f, 3), 4).ToArray(); mh.accel = new[] { 6f, 7f, 8f, 9f };
        mh.repair1 = new[] { "Repair1", "Repair1-2" }; mh.repair2 = new[] { "Repair2", "Repair2-2" };
        mh.gamePos = new Vector3(.2f, .6f, 0);
        mh.upControl = up.GetComponent<HoldControl>(); mh.afterUpControl = up.GetComponent<InputEndedControl>();
        mh.fireControl = fire.GetComponent<ViewportHoldControl>(); mh.releaseControl = fire.GetComponent<InputEndedControl>();
        // Bonus sits top left, opposite Pause.
        mh.bonus = Button<BonusControl>("Bonus", ctl.gameObject, -7.5f, 4.2f);
        // The arrow shares the weapon's maxCharge of (8, 4, 0).
        C<ArrowScript>("Arrow", hero).maxCharge = ws.maxCharge;

        var pause = C<PauseScript>("PausePanel", null, typeof(Animator));
        pause.pauseButtonPos = new Vector3(.95f, .9f, -1);
        pause.picture = C<SpriteRenderer>("Island", pause.gameObject);
        // Restart, ToMenu and Continue sit at x -2, 0 and 2 at y -3. Music and Sound sit at x -1
        // and 1 at y 3.
        PushControl[] row = Row(pause.gameObject, -3, "Restart", "ToMenu", "Continue"), toggles = Row(pause.gameObject, 3, "Music", "Sound");
        // The panel's ToMenu button becomes the controls' resetControl, which the pause test uses
        // to return to scene 1.
        ctl.restartControl = row[0]; ctl.resetControl = row[1]; pause.AltContinue = row[2];
        pause.SwitchMusic = toggles[0]; pause.SwitchSound = toggles[1];
        // Continue (row[2]) is left out of elements.
        pause.elements = new[] { row[0], row[1], toggles[0], toggles[1] }.Select(c => c.gameObject).ToArray();
        pause.StandardElements = pause.ChallengeElements = new GameObject[0];

        var quests = C<PauseQuestDisplay>("QuestPanel", null, typeof(Canvas));
        quests.tasks = Enumerable.Range(0, 3).Select(i => C<Text>("Task" + i, quests.gameObject)).ToArray();
        quests.pauseTasks = Enumerable.Range(0, 3).Select(i => C<Text>("PauseTask" + i, quests.gameObject)).ToArray();
        quests.LvName = C<Text>("LevelName", quests.gameObject);
        quests.moustache = C<SpriteRenderer>("Moustache", quests.gameObject);
        // The argument first creates CoinInfo and stores it in quests.coinInfo, then a Coins text
        // is added under it. The next line does the same for the cleared variant.
        quests.coins = C<Text>("Coins", quests.coinInfo = O("CoinInfo", quests.gameObject));
        quests.coinsCleared = C<Text>("Coins", quests.coinInfoCleared = O("CoinInfoCleared", quests.gameObject));

        var over = C<GameOverScript>("GameOver", null, typeof(Animator));
        over.transform.position = new Vector3(0, 0, -5);
        // Group order matters: the tests expect 0 for a plain game over, 1 for the continue offer
        // and 2 for the shop offer.
        over.groups = new[] { O("Plain", over.gameObject), O("Continue", over.gameObject), O("Garage", over.gameObject) };
        // row is reused. ToMenu goes to x -1 and Again to x 1, becoming the game-over reset and
        // restart controls.
        over.controls = row = Row(over.gameObject, 2.5f, "ToMenu", "Again");
        ctl.gameOverResetControl = row[0]; ctl.gameOverRestartControl = row[1];
        // Resume and Shop are children of groups 1 and 2, so each shows only with its group.
        over.resume = Row(over.groups[1], 2.5f, "Resume")[0]; over.shop = Row(over.groups[2], 2.5f, "Shop")[0];
        over.xPositions = Enumerable.Repeat(new Vector2(-2, 2), 3).ToArray();

        var cleared = C<LevelClearedScript>("LevelCleared", null, typeof(Animator));
        cleared.transform.position = new Vector3(0, 0, -5);
        cleared.defaultScale = Vector3.one;
        // The button order is Replay, Menu, Next, Share. The tests find them by these names under
        // the panel.
        cleared.controls = row = Row(cleared.gameObject, -2.5f, "Replay", "Menu", "Next", "Share");
        cleared.LevelClearedRestart = row[0]; ctl.levelClearedResetControl = row[1]; ctl.levelClearedNext = row[2]; cleared.ShareResult = row[3];
        cleared.textLocals = new[] { O("Ru", cleared.gameObject), O("En", cleared.gameObject) };
        cleared.elements = new GameObject[0];
        cleared.moustache = C<SpriteRenderer>("Moustache", cleared.gameObject);
        cleared.moustacheBase = O("MoustacheBase", cleared.gameObject);
        // Three stamps, each with a SpriteRenderer, a ParticleSystem and two localization sprites.
        cleared.stamps = Enumerable.Range(0, 3).Select(i => O("Stamp" + i, cleared.gameObject, typeof(SpriteRenderer), typeof(ParticleSystem)))
            .Select(g => new Stamp { main = g, rend = g.GetComponent<SpriteRenderer>(), ps = g.GetComponent<ParticleSystem>(), localizations = Ss(2) }).ToArray();
        cleared.picture = C<SpriteRenderer>("Island", cleared.gameObject);
        // The Unlock object is created and stored first, then Power is added under it.
        cleared.bonusPic = C<SpriteRenderer>("Power", cleared.unlockInfo = O("Unlock", cleared.gameObject));
    }

    /// <summary>
    /// SetParent with worldPositionStays false keeps the local position at the origin, so later
    /// localPosition values are relative to the parent.
    /// </summary>
    static GameObject O(string name, GameObject parent, params Type[] components)
    {
        var g = new GameObject(name, components);
        if (parent != null) g.transform.SetParent(parent.transform, false);
        return g;
    }

    /// <summary>
    /// Adds T first and then the extra types, and returns T after Art has filled its empty sprite
    /// and clip fields.
    /// </summary>
    static T C<T>(string name, GameObject parent, params Type[] more) where T : Component
    {
        return Art(O(name, parent, new[] { typeof(T) }.Concat(more).ToArray()).GetComponent<T>());
    }

    // Art is not here: blank sprites and silent clips wherever a component's field wants them.
    static T Art<T>(T c) where T : Component
    {
        // A single clip object is reused for every clip field and array slot.
        var clip = new AudioClip();
        // Only public instance fields of T that are still null are filled. Fields already set keep
        // their values, and any set after this call are not touched.
        foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.GetValue(c) == null))
        {
            // A sprite array gets ten separate sprites, and a clip array gets three references to
            // the same clip.
            if (f.FieldType == typeof(Sprite)) f.SetValue(c, S());
            else if (f.FieldType == typeof(Sprite[])) f.SetValue(c, Ss(10));
            else if (f.FieldType == typeof(AudioClip)) f.SetValue(c, clip);
            else if (f.FieldType == typeof(AudioClip[])) f.SetValue(c, new[] { clip, clip, clip });
        }
        return c;
    }

    /// <summary>
    /// A 100 × 100 texture with the pivot at the bottom-left corner.
    /// </summary>
    static Sprite S() { return Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), Vector2.zero); }
    static Sprite[] Ss(int n) { return Enumerable.Range(0, n).Select(i => S()).ToArray(); }

    static Quest Quest(QuestController.QuestType type, float target, string condition, string message, bool main = false)
    {
        // Main quests also reset their progress. The message fills both text entries.
        return new Quest { main = main, resetProgress = main, type = type, target = target, condition = condition, messages = new[] { message, message } };
    }

    static T Button<T>(string name, GameObject parent, float x, float y) where T : BaseControl
    {
        // A 3D BoxCollider (not a 2D one) plus a renderer, placed at z -1 in front of the z-5
        // touch areas.
        var b = C<T>(name, parent, typeof(BoxCollider), typeof(SpriteRenderer));
        b.transform.localPosition = new Vector3(x, y, -1);
        return b;
    }

    // Buttons side by side, 2 units apart.
    static PushControl[] Row(GameObject parent, float y, params string[] names)
    {
        // x = 2i + 1 - n centres the row on 0. For example, three names give -2, 0 and 2, two give
        // -1 and 1, four give -3, -1, 1 and 3, and one gives 0.
        return names.Select((n, i) => Button<PushControl>(n, parent, 2 * i + 1 - names.Length, y)).ToArray();
    }

    static GameObject Area(string name, GameObject parent, float x, params Type[] controls)
    {
        GameObject g = O(name, parent, new[] { typeof(BoxCollider) }.Concat(controls).ToArray());
        g.transform.localPosition = new Vector3(x, 0, 5);
        // 8.9 × 10 covers half the width and the full height of the play area.
        g.GetComponent<BoxCollider>().size = new Vector3(8.9f, 10, 1);
        return g;
    }

    static GameObject Border(string name, float y)
    {
        GameObject g = O(name, null, typeof(BoxCollider2D));
        g.tag = "Border";
        // A 40-wide trigger centred at x 0, wide enough to span the view.
        g.transform.position = new Vector3(0, y);
        g.GetComponent<BoxCollider2D>().size = new Vector2(40, 1);
        g.GetComponent<BoxCollider2D>().isTrigger = true;
        return g;
    }

    static List<Layer> Layers()
    {
        GameObject section = Host.Prefab("Section", typeof(SpriteRenderer), typeof(RenderedObject));
        section.GetComponent<SpriteRenderer>().sprite = S();
        // Three layers share one Section prefab, each with a pool of one and scroll speed 1.
        return Enumerable.Range(0, 3).Select(i => new Layer { pool = new PrefabPool { prefab = section, PoolSize = 1 }, scrollspeed = 1 }).ToList();
    }

    static GameObject Unit<T>(string tag, bool trigger) where T : Component
    {
        // The tag equals the name. Pool later reads an IntervalSpawnerObject from this prefab, so
        // T must supply one. Coins and parachutes are triggers; barons are not.
        GameObject g = Host.Prefab(tag, typeof(BoxCollider2D), typeof(Animator), typeof(AudioSource), typeof(T));
        g.tag = tag;
        g.GetComponent<BoxCollider2D>().isTrigger = trigger;
        return g;
    }

    static PrefabPool Pool(string name, GameObject prefab, int size, Vector3 at, Vector3 speed, float every)
    {
        // A new IntervalSpawner per pool. Position, speed and interval each get the same value at
        // both ends of their range.
        var spawner = ScriptableObject.CreateInstance<IntervalSpawner>();
        spawner.Position = new GenerationPosition(false, at, at);
        spawner.Speed = new Speed(false, speed, speed);
        spawner.Interval = new GenerationInterval(false, every, every);
        prefab.GetComponent<IntervalSpawnerObject>().spawner = spawner;
        return new PrefabPool { prefab = prefab, Name = name, PoolSize = size, Spawner = spawner };
    }
}

// Playing a world-1 level in scene 2, started as the level preview starts it.
public class LevelPlayTests : GameTest
{
    static MHControlScript Hero { get { return MHControlScript.Instance; } }
    static ControlsScript Controls { get { return ControlsScript.Instance; } }
    /// <summary>
    /// The current level's quests in the order GameScene set them: distance, one hit, two hits in a
    /// row.
    /// </summary>
    static Quest[] Quests { get { return QuestController.cur.quests; } }

    /// <summary>
    /// Order matters. The save file must exist before the game loads it, the load callback must be
    /// hooked before Boot loads scene 0, and scene 2 is registered before Start loads it.
    /// </summary>
    static void Play(LevelSetup setup = null, int level = 0, Action<GameState.SaveData> saved = null)
    {
        if (saved != null) Save(saved);
        // Fires on every scene load but only acts for build index 0. A null setup falls back to
        // the LevelSetup defaults.
        SceneManager.sceneLoaded += (scene, mode) => { if (scene.buildIndex == 0) Host.Build(() => GameScene.Persistent(setup ?? new LevelSetup())); };
        // The menu scene here holds only a camera tagged MainCamera.
        Boot(() => new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" });
        Host.RegisterScene(2, GameScene.Build);
        // One chained assignment sets both the world and the chapter to 0. The next line sets the
        // level and the part to the same index.
        CustomLoadingManager.world = MenuQuestDisplay.chapter = 0;
        CustomLoadingManager.level = MenuQuestDisplay.part = level;
        Start();
    }

    // As the level preview's start button does; the hand then lowers the hero to its start.
    static void Start()
    {
        // Loads scene 2, then runs 1.1 s so the hand can finish lowering the hero before the test
        // acts.
        LoadableObjectManager.LoadLevel(2);
        Host.Run(1.1f);
    }

    // A save file as an earlier session left it.
    static void Save(Action<GameState.SaveData> edit)
    {
        // progress 1 and the array sizes (4, 4, 10, 10, 9) set a starting save. The test's edit is
        // applied after these values, so it overrides them.
        var data = new GameState.SaveData
        {
            version = GameState.Version, progress = 1, GarageGrades = new int[4], LavkaGrades = new int[4], World1Quests = new int[10],
            World2Quests = new int[10], CloakRoomState = new int[9], BonusUnlocked = 1, MusicVolume = 1, SoundVolume = 1,
        };
        edit(data);
        // The file goes into persistentDataPath, which the GameTest constructor empties before
        // each test.
        using (FileStream f = File.Create(Application.persistentDataPath + "/saveData.dat")) new BinaryFormatter().Serialize(f, data);
    }

    // One frame with these controls touched in the phase, a finger each.
    static void Frame(TouchPhase phase, params Component[] controls)
    {
        // One Touch per control, with the finger id set to its index. The position is the
        // control's world position turned into a screen point. tapCount is 1 only on Ended, so a
        // release counts as a tap.
        Host.Touches(controls.Select((c, i) => new Touch
        {
            position = Host.ScreenPoint(c.transform.position), phase = phase, fingerId = i, tapCount = phase == TouchPhase.Ended ? 1 : 0
        }).ToArray());
        Host.RunFrame(1f / 30);
    }

    // Flies as a player keeps the hero level, holding up while below the height, and holds the other controls.
    static void Fly(float seconds, float height = 1, params Component[] held)
    {
        // The 1e-4 margin keeps floating-point sums from adding a frame. Fly(1) should take 30
        // steps of 1/30 s, but the time after 30 steps can land just below the end time, and
        // without the margin the loop would run a 31st step. Up is added on each frame the hero is
        // below height, so a height of 9, above the ceiling, holds up the whole time.
        for (float end = Time.time + seconds - 1e-4f; Time.time < end;)
            Frame(TouchPhase.Stationary, Hero.transform.position.y < height ? held.Concat(new[] { Hero.upControl }).ToArray() : held);
    }

    static void Tap(Component control) { Tap(control.gameObject); }

    // Falls into the water and lies there until the game-over panel has shown its buttons (its clip's event).
    static void Die()
    {
        // With no touches the hero falls into the water and lies there. Seven seconds covers the
        // fall and the panel's opening. The message then does what the panel clip's event would.
        Host.Run(7);
        GameOverScript.Instance.SendMessage("setCoinInfoVisible");
    }

    static void Clear()
    {
        // With distance 2 the main quest ends within these 3.5 s, and the cleared panel appears a
        // second later. Its opening-clip event is then sent by hand.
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
        Assert.True(spawner.RegularPooler.PrefabPools.All(p => p.Inited));
        // Each pool holds one active unit at the start: one coin and one baron.
        Assert.Single(spawner.RegularPooler.PrefabPools[0].Pooled);
        Assert.Single(spawner.World1[0].PrefabPools[0].Pooled);
        Assert.Same(spawner.World1[0].GetComponent<EventInfo>(), QuestController.cur);
        Assert.True(Hero.working);
        Assert.Equal(3f, StarScoreDisplay.Instance.value);
        Assert.True(CanvasScript.Instance.StoryScore[0].activeSelf); // a story level shows its score
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void HoldingClimbsReleasingFallsTheCeilingBouncesAndWaterKills()
    {
        Play();
        float start = Hero.transform.position.y;
        // Height 9 is above the ceiling, so up is held for the whole half second.
        Fly(.5f, 9);
        Assert.True(Hero.transform.position.y > start);
        Frame(TouchPhase.Ended, Hero.afterUpControl);
        Host.Run(1);
        float top = Hero.transform.position.y;
        Host.Run(1);
        Assert.True(Hero.transform.position.y < top);

        // Keeps holding up frame by frame until the up control goes inactive, for at most 150
        // frames (5 s).
        for (int i = 0; i < 150 && Hero.upControl.Active; i++) Fly(1f / 30, 9);
        float ceiling = Hero.transform.position.y;
        Fly(.2f, 9); // still holding, but the bounce leads down
        Assert.InRange(ceiling, 3.9f, 4.2f);
        Assert.True(Hero.transform.position.y < ceiling);

        // With nothing held the hero falls to the water. Lives then drop to 0 and the death
        // sequence starts.
        Host.Run(4);
        Assert.True(MHControlScript.DeathSequence);
        Assert.Equal(0f, StarScoreDisplay.Instance.value);
        Tap(Controls.pauseControl); // no pause while dying
        Assert.False(PauseScript.paused);
        Host.Run(2);
        Assert.True(GameOverScript.Instance.gameObject.activeSelf);
        Assert.Equal(1, GameOverScript.DeathCount);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void WaterAfterTheMainQuestBouncesInsteadOfKilling()
    {
        // With a target of 4 the main quest completes during the fall.
        Play(new LevelSetup { distance = 4 });
        Host.Run(4.3f); // falls and reaches the water within the second the level takes to end
        Assert.False(MHControlScript.DeathSequence);
        Assert.True(LevelClearedScript.Instance.gameObject.activeSelf);
        Assert.True(Hero.transform.position.y > -4);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void HoldChargesReleaseThrowsAndTheCooldownFollowsTheGarageGrade()
    {
        // GarageGrades[1] = 2 selects the 1 s cooldown. The baron waits at (-1.8, 2) with zero
        // speed.
        Play(new LevelSetup { baronAt = new Vector3(-1.8f, 2) }, saved: d => d.GarageGrades[1] = 2);
        GameObject baron = SpawnerScript.Instance.World1[0].PrefabPools[0].Pooled[0].gameObject;
        Fly(1, 1, Hero.fireControl); // a second's charge throws high, at the baron 2 ahead, 1 up
        Frame(TouchPhase.Ended, Hero.releaseControl);
        Fly(.5f);
        Assert.True(Quests[1].completed);
        Assert.Equal(1f, Quests[2].progress);
        // A hit baron is retagged, so its tag shows the hit.
        Assert.Equal("PlayerReacted", baron.tag);

        Fly(.3f, 1, Hero.fireControl); // grade 2 cools down for 1 s: no charge yet
        Assert.False(ArrowScript.Instance.gameObject.activeSelf);
        Fly(.3f);
        Fly(.1f, 1, Hero.fireControl);
        Assert.True(ArrowScript.Instance.gameObject.activeSelf);
        Frame(TouchPhase.Ended, Hero.releaseControl); // a weak throw drops into the water
        Fly(1);
        Assert.Equal(0f, Quests[2].progress);
        // A weak throw falls into the water and the weapon is parked at x -20.
        Assert.Equal(-20f, Hero.weapon.transform.position.x);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void HitsCostLivesTheParachuteHealsAndTheLastLifeEndsTheGame()
    {
        // Barons come from (3, 1) at 5 units per second leftward every 1.5 s, so they keep hitting
        // a hero held at height 1.
        Play(new LevelSetup { baronAt = new Vector3(3, 1), baronSpeed = new Vector3(-5, 0), baronEvery = 1.5f });
        var lives = new List<float> { StarScoreDisplay.Instance.value };
        // Records each change of the lives value until the death sequence starts, for at most 400
        // frames (about 13 s). The parachute heal shows as the step from 1 back to 2.
        for (int i = 0; i < 400 && !MHControlScript.DeathSequence; i++)
        {
            Fly(1f / 30);
            if (StarScoreDisplay.Instance.value != lives.Last()) lives.Add(StarScoreDisplay.Instance.value);
        }
        Assert.Equal(new[] { 3f, 2f, 1f, 2f, 1f, 0f }, lives);
        Host.Run(3);
        Assert.True(GameOverScript.Instance.groups[0].activeInHierarchy);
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
        // Zeroing the coins and reloading proves the banked coin came back from the save file and
        // not from memory.
        GameState.coins = 0;
        GameState.load();
        Assert.Equal(1, GameState.coins);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void EnemiesAndDistanceAdvanceTheQuestsAndTheMainQuestEndsTheLevelASecondLater()
    {
        Play(new LevelSetup { distance = 4, baronAt = new Vector3(3, 1), baronSpeed = new Vector3(-5, 0) });
        Fly(1);
        Assert.True(Quests[1].completed); // the baron crashed into the hero
        // One second of flight gives about 2 units of distance, so the 4-unit target takes about
        // two seconds.
        Assert.InRange(Quests[0].progress, 1.8f, 2.1f);
        while (!Quests[0].completed) Fly(1f / 30);
        Assert.True(MHControlScript.LevelClearedSequence);
        // The cleared panel appears between 0.9 s and 1.1 s after the main quest completes.
        Fly(.9f);
        Assert.False(LevelClearedScript.Instance.gameObject.activeSelf);
        Fly(.2f);
        Assert.True(LevelClearedScript.Instance.gameObject.activeSelf);
        Assert.Empty(Host.Exceptions);
    }

    // The ticker names the level on its first pass, then shows a quest a pass with its progress, the main
    // quest in italics and a completed one half-alpha.
    [Fact]
    public void TheQuestTickerNamesTheLevelThenShowsEachQuestWithItsProgress()
    {
        Play(new LevelSetup { baronAt = new Vector3(3, 1), baronSpeed = new Vector3(-5, 0) });
        Text ticker = QuestInformer.Instance.obj;
        Assert.Equal("Уровень 1-1\nLevel 1", ticker.text);
        Fly(3.2f);
        // The text is rebuilt from the live progress, cast to int.
        Assert.Equal("Fly " + (int)Quests[0].progress + "/60", ticker.text);
        Assert.Equal(FontStyle.Italic, ticker.fontStyle);
        string before = ticker.text;
        Fly(1);
        Assert.NotEqual(before, ticker.text);
        Assert.Equal("Fly " + (int)Quests[0].progress + "/60", ticker.text);
        Fly(3.5f);
        Assert.Equal("Hit a baron 1/1", ticker.text);
        Assert.Equal(FontStyle.Normal, ticker.fontStyle);
        Assert.Equal(SpriteManagement.GetAlphaBlack(0.5f), ticker.color);
        Assert.Empty(Host.Exceptions);
    }

    [Theory]
    [InlineData(1, 0, 2, 20)] // the furthest level: progress advances and the first moustache pays
    [InlineData(3, 1, 3, 0)]  // a replay: nothing advances, and that moustache was paid before
    public void AClearedLevelAdvancesOnlyTheFurthestLevelAndSavesItsMoustaches(int progress, int moustaches, int advanced, int reward)
    {
        // progress is the furthest level reached. World1Quests[0] holds the moustaches level 0
        // already paid for.
        Play(new LevelSetup { distance = 2 }, saved: d => { d.progress = progress; d.World1Quests[0] = moustaches; });
        Clear();
        Assert.True(LevelClearedScript.Instance.controls.All(c => c.Active));
        // Setting -1 first makes sure the values that follow come from the reloaded file.
        GameState.coins = GameState.progress = -1;
        GameState.load();
        Assert.Equal(reward, GameState.coins);
        Assert.Equal(advanced, GameState.progress);
        Assert.Equal(1, SpawnerScript.Instance.World1[0].GetComponent<EventInfo>().progress);
        Assert.Empty(Host.Exceptions);
    }

    [Theory]
    [InlineData("Replay", 0, 2, 0, 0)]
    [InlineData("Menu", 0, 1, 0, 0)]
    [InlineData("Next", 0, 1, 0, 1)]
    [InlineData("Next", 9, 1, 1, 0)] // after world 1's last level comes world 2
    public void TheClearedLevelsButtonsReplayOrLeaveAndTheNextLevelStarts(string button, int level, int scene, int world, int next)
    {
        // The level argument selects the level within world 0, and level 9 is the last one.
        Play(new LevelSetup { distance = 2 }, level);
        Clear();
        Tap(LevelClearedScript.Instance.transform.Find(button));
        LevelClearedScript.Instance.SendMessage("ToMenu"); // the closing clip's event
        Host.Run(.5f);
        Assert.Equal(scene, LoadableObjectManager.loadedLevel);
        Assert.Equal(button == "Next", NewMenuScript.JumpToMap); // only Next asks the menu to open the map
        Assert.Equal(world, CustomLoadingManager.world);
        Assert.Equal(next, CustomLoadingManager.level);
        // Menu and Next go back to scene 1, so the level has to be started again, as the preview
        // would. The start count of 2 then holds for every route.
        if (scene == 1) Start();
        Assert.Equal(2, GameState.GameStartCount);
        // The current quests must belong to the world and level the button picked.
        Assert.Same(SpawnerScript.EventInfos[world][next], QuestController.cur);
        Assert.True(Hero.working);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void PausingStopsTheLevelResumingGoesOnAndRestartAndMenuWork()
    {
        // The baron moves left slowly from (8, 8), so any movement shows in its position.
        Play(new LevelSetup { baronAt = new Vector3(8, 8), baronSpeed = new Vector3(-1, 0) });
        Transform hero = Hero.transform, baron = SpawnerScript.Instance.World1[0].PrefabPools[0].Pooled[0].transform;
        Tap(Controls.pauseControl);
        Assert.True(PauseScript.paused);
        // One summed vector checks the hero and the baron together while paused.
        Vector3 at = hero.position + baron.position;
        float distance = Quests[0].progress;
        Host.Run(1);
        Assert.Equal(at, hero.position + baron.position);
        Assert.Equal(distance, Quests[0].progress);
        PauseScript.Instance.SendMessage("ShowQuestDetails"); // the panel clip's event
        Assert.Equal("Fly " + (int)distance + "/60", PauseQuestDisplay.Instance.pauseTasks[0].text);
        Tap(PauseScript.Instance.AltContinue);
        Host.Run(.5f);
        Assert.False(PauseScript.paused);
        Assert.NotEqual(at, hero.position + baron.position);
        Assert.True(Quests[0].progress > distance);

        Tap(Controls.pauseControl);
        Tap(Controls.restartControl);
        Host.Run(.2f);
        Assert.Equal(2, GameState.GameStartCount);
        Assert.False(PauseScript.paused);
        // A restart resets the main quest's progress to near zero.
        Assert.InRange(Quests[0].progress, 0, .2f);

        Host.Run(1);
        Tap(Controls.pauseControl);
        Tap(Controls.resetControl);
        Host.Run(.2f);
        Assert.Equal(1, LoadableObjectManager.loadedLevel);
        Assert.True(NewMenuScript.JumpToMap);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void AfterAWatchedAdContinueBringsTheHeroBackWithItsCoins()
    {
        // coinEvery 2 makes coins come often enough to catch one within three seconds.
        Play(new LevelSetup { coinAt = new Vector3(3, 1), coinSpeed = new Vector3(-6, 0), coinEvery = 2 });
        GameOverScript over = GameOverScript.Instance;
        Die();
        Tap(Controls.gameOverRestartControl);
        Die();
        Tap(Controls.gameOverRestartControl);
        Fly(3); // catches a coin
        Die();
        Assert.True(over.groups[1].activeSelf); // every third game over offers to continue
        int coins = ScoreScript.Instance.getCurrentValue();
        Assert.True(coins > 0);
        Tap(over.resume);
        Host.Run(.2f);
        // The resume button shows one rewarded ad before the hero returns.
        Assert.Equal(1, Ads.AdService.RewardedShown);
        Assert.Equal(coins, ScoreScript.Instance.getCurrentValue());
        Host.Run(1.3f);
        Assert.False(MHControlScript.DeathSequence);
        Assert.True(Hero.working);
        Assert.Equal(1f, StarScoreDisplay.Instance.value);
        Assert.InRange(Hero.transform.position.y, 0, 2);
        float distance = Quests[0].progress;
        Fly(1);
        Assert.True(Quests[0].progress > distance); // the level goes on

        Die();
        Tap(Controls.gameOverResetControl);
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
        Die();
        Tap(Controls.gameOverRestartControl);
        Die();
        Assert.True(GameOverScript.Instance.groups[group].activeSelf);
        if (group != 2) return;
        Tap(GameOverScript.Instance.shop);
        Host.Run(.2f);
        Assert.Equal(1, LoadableObjectManager.loadedLevel);
        Assert.True(NewMenuScript.JumpToShop && ShopManager.fromGame);
        Assert.Empty(Host.Exceptions);
    }

    [Theory]
    [InlineData(false, 1)]
    [InlineData(true, 0)]
    public void EveryFifthGameStartShowsAnInterstitialUnlessAdsWereRemoved(bool noAds, int shown)
    {
        Play(saved: d => d.NoAds = noAds);
        // Four restarts after the first start bring the start count to 5. Before the fifth start
        // no interstitial may appear.
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal(0, Ads.AdService.InterstitialsShown);
            Tap(Controls.pauseControl);
            Tap(Controls.restartControl);
            Host.Run(1);
        }
        Assert.Equal(5, GameState.GameStartCount);
        Assert.Equal(shown, Ads.AdService.InterstitialsShown);
        Assert.Empty(Host.Exceptions);
    }
}
