using System;
using System.Collections.Generic;
using System.Linq;
using pelrarix;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// J10-J12: enemy spawning, enemies and bosses. The boot scene holds the example's objects plus the persistent
// ones these jobs reach; the menu opens after 3 s, then the level loads in scene 2 as StartGameFinal loads it.
public class EnemyTests : GameTest
{
    static SpawnerScript sp;
    static MHControlScript mh;
    static GameObject weapon;

    static GameObject O(string n, GameObject p, params Type[] t)
    {
        var g = new GameObject(n, t);
        if (p) g.transform.SetParent(p.transform, false);
        return g;
    }
    static T C<T>(string n, GameObject p, params Type[] t) where T : Component { return O(n, p, t.Append(typeof(T)).ToArray()).GetComponent<T>(); }
    static GameObject Cam() { var c = O("Main Camera", null, typeof(Camera)); c.tag = "MainCamera"; return c; }
    static GameObject[] Many(int n, GameObject p) { return Enumerable.Range(0, n).Select(i => O("e" + i, p)).ToArray(); }

    static IntervalSpawner Every(float min, float max, Vector3 pos, Vector3 speed)
    {
        var s = ScriptableObject.CreateInstance<IntervalSpawner>();
        s.Interval = new GenerationInterval(min != max, min, max);
        s.Position = new GenerationPosition(false, pos, pos);
        s.Speed = new Speed(false, speed, speed);
        return s;
    }

    // A pool of a prefab wired as the prefab would be: sprite, animator, sound, colliders, the unit's script and spawner.
    static T Pool<T>(VisualPooler v, string tag, Spawner s, int size = 2, bool trigger = false, params Type[] t) where T : PoolableObject
    {
        var types = new[] { typeof(SpriteRenderer), typeof(Animator), typeof(AudioSource) }.Concat(t.Length > 0 ? t : new[] { typeof(BoxCollider2D) });
        GameObject prefab = Host.Prefab(tag, types.Append(typeof(T)).ToArray());
        prefab.tag = tag;
        foreach (var c in prefab.GetComponents<Collider2D>()) c.isTrigger = trigger;
        T unit = prefab.GetComponent<T>();
        if (unit is IntervalSpawnerObject) ((IntervalSpawnerObject)(object)unit).spawner = (IntervalSpawner)s;
        if (unit is PatternSpawnerObject) ((PatternSpawnerObject)(object)unit).spawner = (PatternSpawner)s;
        v.PrefabPools.Add(new PrefabPool { prefab = prefab, Name = v.name + tag + v.PrefabPools.Count, PoolSize = size, Spawner = s });
        return unit;
    }

    static Quest Q(QuestController.QuestType type, string condition = "", float target = 1)
    {
        return new Quest { type = type, condition = condition, target = target, messages = new[] { "", "" } };
    }

    /// <summary>Boots, opens the menu and starts the level (world, level) in scene 2.</summary>
    static void Play(int world, int level, Action scene0 = null, Action scene2 = null, params Quest[] quests)
    {
        UnityEngine.Random.InitState(7);
        Host.RegisterScene(0, () => Boot(world, level, scene0, quests));
        Host.RegisterScene(1, () => Cam());
        Host.RegisterScene(2, () =>
        {
            Cam().AddComponent<CameraShakeScript>();
            C<TopBorderScript>("TopBorder", null);
            var timers = C<BonusTimers>("BonusTimers", null);
            timers.images = new[] { C<Image>("i0", null), C<Image>("i1", null) };
            timers.texts = new[] { C<Text>("t0", null), C<Text>("t1", null) };
            C<SwipeHandScript>("SwipeHand", null, typeof(Animator));
            var victory = C<BossVictoryScreen>("BossVictory", null, typeof(Animator), typeof(SpriteRenderer));
            victory.rend = victory.GetComponent<SpriteRenderer>();
            victory.bossPics = new Sprite[3];
            if (scene2 != null) scene2();
        });
        SceneManager.LoadScene(0);
        Host.Run(3.1f, 0.5f);
        CustomLoadingManager.world = world;
        CustomLoadingManager.level = level;
        LoadableObjectManager.LoadLevel(2);
        Host.Run(1.2f, 0.1f);
    }

    static void Boot(int world, int level, Action scene0, Quest[] quests)
    {
        // Started before the canvas hides, as its Start builds the stars that OnGameStart moves.
        var lives = C<StarScoreDisplay>("Lives", null, typeof(RectTransform));
        lives.step = 1;
        lives.DefaultTweenPositions = new Vector3[4];
        BootScene.Build();
        GameObject canvas = GameObject.Find("Canvas");
        lives.transform.SetParent(canvas.transform, false);
        var cs = canvas.GetComponent<CanvasScript>();
        cs.questInfo = C<Text>("QuestInfo", canvas);
        cs.buttons = cs.StoryScore = cs.ChallengeScore = new GameObject[0];
        foreach (BonusElement e in cs.bint.elements) e.numbers.images = new Image[0];
        var score = C<ScoreScript>("Score", canvas, typeof(RectTransform));
        score.imagePrefab = Host.Prefab("Digit", typeof(Image));
        score.numbers = new Sprite[10];
        score.size = 3;
        score.CoinRep = C<Image>("CoinRep", canvas);

        sp = GameObject.Find("Spawner").GetComponent<SpawnerScript>();
        sp.feathers = O("Feathers", sp.gameObject);
        foreach (VisualPooler v in sp.World1.Concat(sp.World2).Concat(new[] { sp.ChallengeMode, sp.SecretLevel, sp.RegularPooler }))
            v.InitializeOnAwake = false;
        Pool<CoinScript>(sp.RegularPooler, "Coin", Every(4, 6, new Vector3(11, 4.5f), new Vector3(-2.5f, 0)), 1, true).CoinsFreq = Enumerable.Repeat(1f, 10).ToArray();
        Pool<ParachuteManScript>(sp.RegularPooler, "Parachute", Every(15, 15, new Vector3(-4.4f, 6), new Vector3(0, -1)), 1, true);
        var levels = world == 2 ? null : (world == 0 ? sp.World1 : sp.World2);
        if (levels != null) levels[level].GetComponent<EventInfo>().quests = quests;

        var hero = O("Hero", null, typeof(SpriteRenderer), typeof(Animator), typeof(AudioSource), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(MHControlScript));
        hero.tag = "Player";
        mh = hero.GetComponent<MHControlScript>();
        mh.hand = C<Animator>("Hand", hero, typeof(SpriteRenderer));
        mh.hole = O("Hole", hero, typeof(Animator));
        mh.flames = O("Flames", hero, typeof(Animator));
        mh.baloon = O("Baloon", hero, typeof(Animator));
        mh.lives = lives.gameObject;
        mh.CloakRoomUpgrades = new GameObject[0];
        mh.CloakRoomElementsController = C<CloakRoomAnimation>("Cloak", hero);
        mh.CloakRoomElementsController.elements = new Transform[0];
        mh.shield = C<SpriteRenderer>("Shield", hero, typeof(CircleCollider2D));
        mh.shieldCollider = mh.shield.GetComponent<Collider2D>();
        mh.Limits = new[] { new Vector2(-1.5f, 3) };
        mh.accel = new[] { 6f };
        mh.repair1 = mh.repair2 = new[] { "Repair", "Repair", "Repair" };
        mh.gamePos = new Vector3(0.25f, 0.5f);
        C<ArrowScript>("Arrow", hero).maxCharge = Vector3.one;
        var controls = O("Controls", hero);
        mh.upControl = C<HoldControl>("Up", controls, typeof(BoxCollider));
        mh.afterUpControl = C<InputEndedControl>("AfterUp", controls, typeof(BoxCollider));
        mh.fireControl = C<ViewportHoldControl>("Fire", controls, typeof(BoxCollider));
        mh.releaseControl = C<InputEndedControl>("Release", controls, typeof(BoxCollider));
        mh.bonus = C<BonusControl>("Bonus", controls, typeof(BoxCollider));
        weapon = O("Weapon", null, typeof(SpriteRenderer), typeof(AudioSource), typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(WeaponScript));
        weapon.tag = "Weapon";
        mh.weapon = weapon;
        var ws = weapon.GetComponent<WeaponScript>();
        ws.cooldowns = new[] { 1f, 1f, 1f, 1f };
        ws.looks = new Sprite[1];
        ws.wc = C<WeaponCooldown>("Cooldown", weapon);
        ws.wc.mat = new Material();

        var cc = C<ControlsScript>("Controls", null);
        BaseControl[] b = Enumerable.Range(0, 7).Select(i => (BaseControl)C<PushControl>("c" + i, cc.gameObject, typeof(BoxCollider), typeof(SpriteRenderer))).ToArray();
        cc.pauseControl = b[0]; cc.resetControl = b[1]; cc.restartControl = b[2]; cc.gameOverResetControl = b[3];
        cc.gameOverRestartControl = b[4]; cc.levelClearedResetControl = b[5]; cc.levelClearedNext = b[6];
        var pause = C<PauseScript>("Pause", null, typeof(Animator));
        pause.elements = pause.StandardElements = pause.ChallengeElements = new GameObject[0];
        pause.AltContinue = pause.SwitchMusic = C<PushControl>("Music", pause.gameObject, typeof(BoxCollider));
        pause.SwitchSound = C<PushControl>("Sound", pause.gameObject, typeof(BoxCollider));
        var music = C<MusicScript>("Music", null, typeof(AudioSource));
        music.mixer = new UnityEngine.Audio.AudioMixer();
        music.standard = new UnityEngine.Audio.AudioMixerSnapshot();
        music.effected = new UnityEngine.Audio.AudioMixerSnapshot();
        music.InGame = music.InGame2 = new AudioClip[2];
        music.BossMusic = new AudioClip[3];
        C<TimerManager>("Timers", null);
        var speed = C<ProgressiveSpeedScript>("Speed", null);
        speed.percentage = C<Text>("Percent", speed.gameObject);
        speed.increaseInterval = 3; speed.increaseStep = 0.5f; speed.maxSpeedBoost = 2; speed.maxSpawnBoost = 3;
        var informer = C<QuestInformer>("Informer", null);
        informer.obj = C<Text>("Ticker", informer.gameObject);
        informer.images = new GameObject[0];
        informer.xLimits = new Vector2(-10, 10);
        informer.speed = Vector3.left;
        var fx = C<SpecialEffects>("Effects", null);
        fx.prefabs = Enumerable.Range(0, 7).Select(i => Host.Prefab("fx" + i, typeof(Animator))).ToArray();
        fx.animNames = fx.prefabs.Select(p => p.name).ToArray();
        fx.poolSize = 2;
        var bg = C<BackgroundPooler>("Backgrounds", null);
        bg.backcam = O("BackCam", bg.gameObject).transform;
        bg.parents = Many(3, bg.gameObject);
        bg.envParents = Many(3, bg.gameObject);
        bg.environment = Enumerable.Range(0, 3).Select(i => C<VisualPooler>("env" + i, bg.gameObject)).ToArray();
        Func<List<Layer>> layers = () => Enumerable.Range(0, 3).Select(i => new Layer
        {
            pool = new PrefabPool { prefab = Host.Prefab("Section", typeof(SpriteRenderer), typeof(RenderedObject)), PoolSize = 1 }
        }).ToList();
        bg.layers = layers();
        bg.layers2 = layers();
        bg.SecretLevel = new List<Layer>();
        var bar = C<BossHealthBar>("BossBar", null);
        bar.left = O("Outline", bar.gameObject);
        bar.text = O("BossName", bar.gameObject);
        bar.mat = new Material();
        if (scene0 != null) scene0();
    }

    static VisualPooler LevelPooler { get { return CustomLoadingManager.world == 2 ? sp.SecretLevel : (CustomLoadingManager.world == 0 ? sp.World1 : sp.World2)[CustomLoadingManager.level]; } }
    static List<PoolableObject> Live(string tag) { return sp.GetComponentsInChildren<PoolableObject>().Where(u => u.tag == tag || u.name.StartsWith(tag)).ToList(); }

    static PatternSpawner Pattern(int n, Vector3 pos, Vector3 offset, float step, Vector3 speed, StepModifier mod = null)
    {
        var p = ScriptableObject.CreateInstance<PatternSpawner>();
        p.Delay = new GenerationInterval(false, 0.5f, 0);
        p.Step = new GenerationInterval(false, step, 0);
        p.Position = new GenerationPosition(false, pos, pos);
        p.Offset = new GenerationPosition(false, offset, offset);
        p.Quantity = Count(n);
        p.Speed = new Speed(false, speed, speed);
        p.Modifier = mod ?? new StepModifier();
        return p;
    }
    static ObjectQuantity Count(int n)
    {
        var q = (ObjectQuantity)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(ObjectQuantity));
        q.min = n;
        return q;
    }

    // Runs frames for the given time; the sizes of the waves (units a pool has just put at its spawn line, x 11).
    static List<int> Waves(PrefabPool pool, float seconds)
    {
        var waves = new List<int>();
        for (float end = Time.time + seconds; Time.time < end;)
        {
            Host.RunFrame(0.1f);
            int n = pool.Pooled.Count(u => u.transform.position.x > 10.99f);
            if (n > 0) waves.Add(n);
        }
        return waves;
    }

    static climberScript Climber(VisualPooler v, IntervalSpawner s, bool upsideDown = false)
    {
        var c = Pool<climberScript>(v, "Climber", s, 2);
        c.top = C<BoxCollider2D>("top", c.gameObject);
        c.bot = C<BoxCollider2D>("bot", c.gameObject);
        c.up = C<BoxCollider2D>("up", c.gameObject);
        c.upsideDown = upsideDown;
        return c;
    }

    // J10: the level's pools spawn through their interval spawners, faster as the speed ramps up; units keep
    // apart; a reset despawns them and the next start spawns again.
    [Fact]
    public void LevelPoolsSpawnOnTheirIntervalsFasterAsTheSpeedRampsAndAgainAfterAReset()
    {
        Play(0, 0, () =>
        {
            Climber(sp.World1[0], Every(3, 3, new Vector3(11, -2.5f), new Vector3(-2.5f, 0)));
            Pool<BaronScript>(sp.World1[0], "Baron", Every(1, 1, new Vector3(11, -1), new Vector3(-3, 0)), 3);
        });
        PrefabPool barons = sp.World1[0].PrefabPools[1];
        Assert.NotEmpty(Live("Climber"));
        // A climber spawned at the bottom, so every baron comes at the safe height above it.
        Assert.All(barons.Pooled, b => Assert.InRange(b.transform.position.y, 0.9f, 2.6f));
        int slow = Waves(barons, 2).Sum();
        Host.Run(3.4f, 0.1f);
        Assert.Equal(2f, ProgressiveSpeedScript.Instance.CurrentSpeed);
        int fast = Waves(barons, 2).Sum();
        Assert.InRange(slow, 1, 3);
        Assert.InRange(fast, 5, 7);

        LoadableObjectManager.ResetLevel();
        Host.RunFrame(1f / 30);
        Assert.Empty(Live("Baron"));
        Assert.Empty(Live("Climber"));
        LoadableObjectManager.GameStart();
        Host.Run(1.1f, 0.1f);
        Assert.NotEmpty(Live("Baron"));
        Assert.Empty(Host.Exceptions);
    }

    // J10: a pattern spawns rows of its quantity centred on its position, and its modifier changes the next
    // wave, mirrored back at its limits.
    [Fact]
    public void PatternWavesComeInCentredRowsThatChangeEachWave()
    {
        var mod = new StepModifier { QuantityModified = true, QModifier = new QuantityModifier { QuantityChange = Count(1), QuantityLimited = true, QuantityLimits = new Vector2(1, 4), InvertOnLimitReach = true } };
        Play(0, 1, () => Pool<PatternHeliScript>(sp.World1[1], "Heli", Pattern(3, new Vector3(11, 0), Vector3.up, 1, new Vector3(-4, 0), mod), 4));
        PrefabPool helis = sp.World1[1].PrefabPools[0];
        Assert.Equal(new[] { -1f, 0f, 1f }, helis.Pooled.Select(h => (float)Math.Round(h.transform.position.y, 2)).OrderBy(y => y));
        Assert.Equal(new[] { 4, 3, 2, 1, 2 }, Waves(helis, 4).Take(5));
        Assert.Empty(Host.Exceptions);
    }

    // The hero flies as a player holds up: held while below the middle of the screen.
    static void Fly(float seconds, Func<float> height = null)
    {
        for (float end = Time.time + seconds - 1e-4f; Time.time < end;)
        {
            if (mh.transform.position.y < (height == null ? 0 : height())) Host.Key(KeyCode.W);
            Host.RunFrame(0.1f);
        }
    }

    // The hero's weapon, launched, reaches the target: the contact comes from the 2D physics in the next frame.
    static void Hit(Component target, int times = 1)
    {
        for (int i = 0; i < times; i++)
        {
            mh.weaponSet();
            weapon.transform.position = target.transform.position;
            Host.RunFrame(1f / 30);
            Host.RunFrame(1f / 30);
        }
    }
    static void Tap() { Host.Touch(new Vector2(600, 600), TouchPhase.Ended); Host.Run(0.1f); }
    static bool Plays(Component c, string clip) { return c.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(clip); }
    static void FlyUntil(Func<bool> done, float limit = 30) { for (float end = Time.time + limit; !done() && Time.time < end;) Fly(0.1f); }

    static T First<T>(VisualPooler v, int pool = 0) where T : PoolableObject { return (T)v.PrefabPools[pool].Pooled.First(); }
    static bool Done(int quest) { return QuestController.cur.quests[quest].completed; }
    static float Lives { get { return StarScoreDisplay.Instance.value; } }

    // J11: a weapon hit knocks a baron down; it drowns and the kill and the hit are credited to their quests.
    [Fact]
    public void AWeaponHitKillsABaronAndCreditsItsQuests()
    {
        Play(0, 2, () => Pool<BaronScript>(sp.World1[2], "Baron", Every(5, 5, new Vector3(11, 1), new Vector3(-3, 0))),
            null, Q(QuestController.QuestType.WeaponHit, "Baron"), Q(QuestController.QuestType.BaronDestruction));
        var baron = First<BaronScript>(sp.World1[2]);
        Hit(baron);
        Assert.Equal("Destroy", baron.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Destroy") ? "Destroy" : "");
        Assert.True(Done(0));
        Assert.False(Done(1));
        Fly(2.5f);
        Assert.True(Done(1));
        Assert.DoesNotContain(baron, sp.World1[2].PrefabPools[0].Pooled);
        Assert.Empty(Host.Exceptions);
    }

    // J11: a delta that touches the hero costs a life, turns "PlayerReacted" and the parachutes start coming.
    [Fact]
    public void ADeltaTouchingTheHeroCostsALife()
    {
        Play(0, 3, () => Pool<DeltaScript>(sp.World1[3], "Delta", Every(0.5f, 0.5f, new Vector3(11, 1), new Vector3(-3, 0)), 2, false, typeof(BoxCollider2D), typeof(Rigidbody2D)),
            null, Q(QuestController.QuestType.FinishedUnharmed));
        var delta = First<DeltaScript>(sp.World1[3]);
        Assert.Equal(3f, Lives);
        delta.transform.position = mh.transform.position + Vector3.right * 0.8f;
        Fly(0.2f);
        Assert.Equal(2f, Lives);
        // A second touch within half a second of the first costs nothing.
        First<DeltaScript>(sp.World1[3]).transform.position = mh.transform.position;
        Host.RunFrame(0.1f);
        Assert.Equal(2f, Lives);
        Assert.Equal("PlayerReacted", delta.tag);
        Assert.False((sp.RegularPooler.PrefabPools[1].Spawner as IntervalSpawner).Interval.Frozen);
        Assert.True(QuestController.damageTaken);
        Assert.Empty(Host.Exceptions);
    }

    // J11: a seagull that grabs the hero drags him down for five seconds and is counted.
    [Fact]
    public void ASeagullDragsTheHeroDownUntilItLetsGo()
    {
        Play(0, 4, () => Pool<SeagullScript>(sp.World1[4], "Seagull", Every(9, 9, new Vector3(11, 3), new Vector3(-3, 0)), 1, true),
            null, Q(QuestController.QuestType.SeagullsCollected), Q(QuestController.QuestType.TotalSeagullsCollected));
        var gull = First<SeagullScript>(sp.World1[4]);
        gull.transform.position = mh.transform.position;
        Host.RunFrame(0.1f);
        Assert.Equal(1, mh.SeagullCount);
        Assert.Equal(mh.transform, gull.transform.parent);
        Assert.True(Done(0) && Done(1));
        float y = mh.transform.position.y;
        Host.Run(1, 0.1f);
        Assert.InRange(y - mh.transform.position.y, 2.3f, 2.6f);
        Fly(4.1f);
        Assert.Equal(0, mh.SeagullCount);
        Assert.Empty(Host.Exceptions);
    }

    // J11: a weapon hit on an upside-down climber drops its rock, which falls onto the hero and costs a life.
    [Fact]
    public void AClimbersRockFallsOntoTheHero()
    {
        Play(0, 5, () =>
        {
            Climber(sp.World1[5], Every(20, 20, new Vector3(11, -2.5f), new Vector3(-2.5f, 0)), true);
            C<FallingRock>("Rock", null, typeof(BoxCollider2D)).tag = "Rock";
        });
        var climber = First<climberScript>(sp.World1[5]);
        while (climber.transform.position.x > mh.transform.position.x) Fly(0.1f);
        Hit(climber);
        Assert.True(FallingRock.Instance.gameObject.activeSelf);
        Fly(2);
        Assert.False(FallingRock.Instance.gameObject.activeSelf);
        Assert.Equal(2f, Lives);
        Assert.Empty(Host.Exceptions);
    }

    // J11: in survival the hero knocks a delta, which turns "PlayerReacted" and strikes a pterix; that one turns
    // "PlayerReacted" too and, falling, downs a bird: both links of the chain pay their bonus.
    [Fact]
    public void AComboChainsThroughPlayerReactedUnits()
    {
        GameState.challenge = true;
        Play(0, 0, () =>
        {
            Func<float, IntervalSpawner> far = y => Every(20, 20, new Vector3(11, y), new Vector3(-3, 0));
            Pool<DeltaScript>(sp.ChallengeMode, "Delta", far(-2), 1, false, typeof(BoxCollider2D), typeof(Rigidbody2D));
            Pool<PterixScript>(sp.ChallengeMode, "Pterix", far(3), 1, false, typeof(CircleCollider2D), typeof(BoxCollider2D), typeof(Rigidbody2D));
            Pool<BirdScript>(sp.ChallengeMode, "Bird", far(5), 1, true);
        }, () => C<ChallengeScore>("ChallengeScore", null, typeof(Text)));
        var delta = First<DeltaScript>(sp.ChallengeMode);
        var pterix = First<PterixScript>(sp.ChallengeMode, 1);
        var bird = First<BirdScript>(sp.ChallengeMode, 2);
        delta.transform.position = mh.transform.position + Vector3.right * 0.8f;
        Host.RunFrame(0.1f);
        Assert.Equal("PlayerReacted", delta.tag);
        pterix.transform.position = delta.transform.position + Vector3.right * 0.8f;
        Host.RunFrame(0.1f);
        Assert.Equal("PlayerReacted", pterix.tag);
        bird.transform.position = pterix.transform.position + Vector3.down * 0.8f;
        Host.RunFrame(0.1f);
        Assert.False(bird.GetComponent<Collider2D>().enabled);
        Assert.Equal(20, ChallengeScore.GetScore() - ChallengeScore.GetTimeScore());
        Assert.Empty(Host.Exceptions);
    }

    // J12: Boss1 pulls a helper in on its clip's Spawn event, takes the weapon's hits, falls into the sea and the
    // victory screen holds the game until a tap, which closes its quests.
    [Fact]
    public void Boss1SpawnsHelpersOnItsClipFallsAndShowsTheVictoryScreen()
    {
        Play(0, 9, () =>
        {
            VisualPooler v = sp.World1[9];
            var boss = Pool<Boss1Script>(v, "Boss1", Pattern(1, new Vector3(6, 1), Vector3.zero, 1000, Vector3.zero), 1);
            boss.LayerObjects = Many(3, boss.gameObject).Select(g => { g.AddComponent<Animator>(); return g; }).ToArray();
            boss.laser = C<Animator>("Laser", boss.gameObject);
            boss.LayerObjects[2].AddComponent<AnimSyncScript>().boss = boss;
            boss.MaxHealth = 4; boss.startPos = new Vector3(6, 1); boss.interval = 2; boss.SpawnInterval = 2;
            boss.speedMin = boss.speedMax = new Vector3(0.1f, 0.1f); boss.DeathAcc = new Vector3(0, -8);
            Pool<BaronScript>(v, "Baron", Every(9, 9, new Vector3(11, 0), new Vector3(-3, 0)));
            Pool<BaronScript>(v, "Baron", Every(9, 9, new Vector3(11, 0), new Vector3(-3, 0)));
        }, null, Q(QuestController.QuestType.BossFinalHit, "Boss1"), Q(QuestController.QuestType.BossTimer, "60"));
        var b1 = First<Boss1Script>(sp.World1[9]);
        FlyUntil(() => Plays(b1.LayerObjects[2].transform, "pull3"));
        b1.LayerObjects[2].SendMessage("Spawn");
        Assert.Single(sp.World1[9].PrefabPools[2].Pooled);
        Hit(b1, 2);
        FlyUntil(() => BossVictoryScreen.BossFinishSequence);
        Assert.True(PauseScript.paused);
        Assert.False(Done(0));
        Tap();
        Assert.True(Done(0) && Done(1));
        Assert.True(mh.Intro);
        Assert.Empty(Host.Exceptions);
    }

    // The level's boss in pool 1 of its pooler, spawned once by its pattern; pool 0 holds the unit it drops.
    static T Boss<T>(int world, int level, bool trigger, Action<T> wire = null, Action scene0 = null, Action scene2 = null, Spawner s = null, Quest quest = null) where T : PoolableObject
    {
        string tag = typeof(T).Name.Replace("Script", "");
        Play(world, level, () =>
        {
            VisualPooler v = world == 2 ? sp.SecretLevel : (world == 0 ? sp.World1 : sp.World2)[level];
            Pool<BaronScript>(v, "Baron", Every(60, 60, new Vector3(11, -3), new Vector3(-3, 0)), 1);
            T boss = Pool<T>(v, tag, s ?? Pattern(1, new Vector3(7, 1), Vector3.zero, 1000, new Vector3(-1, 0)), 1, trigger);
            if (wire != null) wire(boss);
            if (scene0 != null) scene0();
        }, scene2, quest ?? Q(QuestController.QuestType.BossFinalHit, tag));
        return First<T>(LevelPooler, 1);
    }

    // J12: BigSeagull, Pterotron and DipeBoss take the weapon's hits, leave as their code says and close the
    // level's final-hit quest.
    [Theory]
    [InlineData("BigSeagull", 5)]
    [InlineData("Pterotron", 7)]
    [InlineData("DipeBoss", 10)]
    public void ABossTakesItsHitsAndClosesTheFinalHitQuest(string name, int hits)
    {
        PoolableObject boss = name == "BigSeagull" ? Boss<BigSeagullScript>(0, 6, false, b => C<ParticleSystem>("Feathers", b.gameObject))
            : name == "Pterotron" ? Boss<PterotronScript>(0, 7, true, b => b.laser = C<Animator>("Laser", b.gameObject))
            : (PoolableObject)Boss<DipeBossScript>(1, 4, true);
        Fly(0.5f);
        Assert.True(BossHealthBar.Instance.Active);
        Hit(boss, hits - 1);
        Assert.False(Done(0));
        Hit(boss);
        FlyUntil(() => Done(0), 10);
        Assert.True(Done(0));
        Assert.False(BossHealthBar.Instance.gameObject.activeSelf);
        Assert.Empty(Host.Exceptions);
    }

    // J12: Flash Gordon takes the weapon's hits, closes its quest at death, drifts off and clears the level.
    [Fact]
    public void FlashGordonDiesDriftsOffAndClearsTheLevel()
    {
        var gordon = Boss<FlashGordonScript>(1, 2, false, b => b.holdTimeout = 1, () =>
        {
            var lc = C<LevelClearedScript>("LevelCleared", null, typeof(Animator));
            lc.elements = lc.textLocals = new GameObject[0];
            lc.controls = new BaseControl[0];
            lc.LevelClearedRestart = lc.ShareResult = C<PushControl>("Restart", lc.gameObject, typeof(BoxCollider));
            lc.unlockInfo = O("Unlock", lc.gameObject);
            var money = C<MoneyInfo>("Money", null);
            money.text = money.altText = money.words = C<Text>("Coins", money.gameObject);
            money.texts = new[] { "", "" };
        }, null, null, Q(QuestController.QuestType.BossFinalHit, "Gordon"));
        FlyUntil(() => gordon.GetComponent<Collider2D>().enabled);
        Hit(gordon, 8);
        Assert.True(Done(0));
        FlyUntil(() => LevelClearedScript.Instance.gameObject.activeSelf);
        Assert.False(sp.World2[2].PrefabPools[1].Inited);
        Assert.Empty(Host.Exceptions);
    }

    // J12: SabreSeagull holds its spawner while alive, dies on five hits, is counted and frees the spawner.
    [Fact]
    public void SabreSeagullFreezesItsSpawnerUntilItDies()
    {
        var sabre = Boss<SabreSeagull>(0, 8, true, b => C<ParticleSystem>("Feathers", b.gameObject), null, null,
            Every(30, 30, new Vector3(7, 1), new Vector3(-1, 0)), Q(QuestController.QuestType.EnemyKill, "SabreSeagull"));
        Assert.True(sabre.spawner.Interval.Frozen);
        Hit(sabre, 5);
        Assert.True(Done(0) && QuestController.sabreSeagullKilled);
        Fly(1.1f);
        Assert.False(sabre.spawner.Interval.Frozen);
        Assert.DoesNotContain(sabre, sp.World1[8].PrefabPools[1].Pooled);
        Assert.Empty(Host.Exceptions);
    }

    // J12: the secret boss turns to its flying phase at half health, dies on the next thirteen hits, saves the
    // secret as completed, and its victory screen leads back to the menu.
    [Fact]
    public void TheSecretBossSavesItsCompletionAndReturnsToTheMenu()
    {
        var boss = Boss<SecretBoss>(2, 0, true, b =>
        {
            b.body = O("Body", b.gameObject).transform;
            b.laserAnim = C<Animator>("Laser", b.gameObject);
            b.phase2 = O("Phase2", b.gameObject);
            b.effect = O("Effect", b.gameObject);
            b.handAnims = new[] { C<Animator>("Hand0", b.gameObject, typeof(SpriteRenderer)), C<Animator>("Hand1", b.gameObject, typeof(SpriteRenderer)) };
            b.handObjs = b.handAnims.Select(h => h.transform).ToArray();
            b.handRends = b.handAnims.Select(h => h.GetComponent<SpriteRenderer>()).ToArray();
            b.eye = C<SecretBossEye>("Eye", b.gameObject);
            b.eye.boss = b;
        }, () => Pool<StopHandScript>(sp.SecretLevel, "StopHand", Every(60, 60, Vector3.zero, new Vector3(-2, 0)), 1, true));
        Fly(0.5f);
        Hit(boss, 13);
        Assert.True(boss.phase2.activeSelf);
        Assert.True(StopHandScript.source.Interval.Frozen);
        Hit(boss, 13);
        FlyUntil(() => BossVictoryScreen.BossFinishSequence, 5);
        Tap();
        BossVictoryScreen.Instance.SendMessage("Hide");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        GameState.SecretCompleted = false;
        GameState.load();
        Assert.True(GameState.SecretCompleted);
        Assert.Empty(Host.Exceptions);
    }

    // J12: BigBoss turns to its second phase at half health; its rhythm event spawns notes through NoteSpawner,
    // the hero flies into each, which hurts the boss; more hits kill it and its victory screen closes its quest.
    [Fact]
    public void BigBossTakesHitsAndTheRhythmNotesAndShowsTheVictoryScreen()
    {
        var boss = Boss<BigBoss>(1, 9, true, b =>
        {
            b.stage = C<Animator>("Stage", b.gameObject); b.dino = C<Animator>("Dino", b.gameObject);
            b.laser = C<Animator>("Laser", b.gameObject); b.effect = C<Animator>("Effect", b.gameObject);
            b.fireEffects = new GameObject[0];
        }, () =>
        {
            VisualPooler v = sp.World2[9];
            Pool<BigBossStone>(v, "Stone", Every(60, 60, new Vector3(11, -3), new Vector3(-2, 0)), 1, false, typeof(BoxCollider2D), typeof(CircleCollider2D));
            Pool<NoteScript>(v, "Note", Pattern(0, Vector3.zero, Vector3.zero, 1, Vector3.zero), 3, true).pressed = O("Pressed", null);
            Pool<Projectile>(v, "Projectile", Pattern(0, Vector3.zero, Vector3.zero, 1, Vector3.zero), 2, true).sprites = new Sprite[1];
        }, () =>
        {
            C<NoteSpawner>("GuitarHero", null, typeof(GuitarHeroEvent)).interval = 2.5f;
            var pr = C<Projectors>("Projectors", null);
            pr.top = C<Animator>("Top", pr.gameObject); pr.bot = C<Animator>("Bot", pr.gameObject);
            C<BotBorderScript>("BotBorder", null);
        }, null, Q(QuestController.QuestType.BossFinalHit, "BigBoss"));
        Hit(boss, 8);
        Assert.True(BigBossStone.source.Interval.Frozen);
        FlyUntil(() => GuitarHeroEvent.Instance.gameObject.activeSelf, 60);
        Func<float> nextNote = () =>
        {
            var n = NoteScript.source.Pooled.Where(p => p.transform.position.x > mh.transform.position.x - 0.5f).OrderBy(p => p.transform.position.x).FirstOrDefault();
            return n ? n.transform.position.y : 0;
        };
        for (float end = Time.time + 40; GuitarHeroEvent.Instance.gameObject.activeSelf && Time.time < end;) Fly(0.1f, nextNote);
        Assert.Equal(7, NoteSpawner.passed);
        Hit(boss, 6);
        FlyUntil(() => BossVictoryScreen.BossFinishSequence, 10);
        Tap();
        Assert.True(Done(0));
        Assert.Empty(Host.Exceptions);
    }

    // J10: a restart right after a start leaves one speed ramp, not the pending one of the start as well.
    [Fact]
    public void ARestartRightAfterAStartRampsTheSpeedOnlyOnce()
    {
        Play(0, 0, () => Pool<BaronScript>(sp.World1[0], "Baron", Every(1, 1, new Vector3(11, -1), new Vector3(-3, 0))));
        for (int i = 0; i < 2; i++)
        {
            LoadableObjectManager.ResetLevel();
            LoadableObjectManager.GameStart();
            Host.Run(0.2f, 0.1f);
        }
        Host.Run(3.4f, 0.1f);
        Assert.Equal(1.5f, ProgressiveSpeedScript.Instance.CurrentSpeed);
        Assert.NotEmpty(Live("Baron"));
        Assert.Empty(Host.Exceptions);
    }

    // J11: a pterix the weapon turned "PlayerReacted" downs the seagull it falls on, as it downs a bird.
    [Fact]
    public void AFallingPterixDownsASeagull()
    {
        Play(0, 1, () =>
        {
            Pool<PterixScript>(sp.World1[1], "Pterix", Every(20, 20, new Vector3(11, 3), new Vector3(-3, 0)), 1, false, typeof(CircleCollider2D), typeof(BoxCollider2D), typeof(Rigidbody2D));
            Pool<SeagullScript>(sp.World1[1], "Seagull", Every(20, 20, new Vector3(11, -2), new Vector3(-3, 0)), 1, true);
        }, null, Q(QuestController.QuestType.CrocoHit, "Seagull"));
        var pterix = First<PterixScript>(sp.World1[1]);
        var gull = First<SeagullScript>(sp.World1[1], 1);
        Hit(pterix);
        Assert.Equal("PlayerReacted", pterix.tag);
        gull.transform.position = pterix.transform.position + Vector3.down * 0.8f;
        Host.RunFrame(0.1f);
        Assert.True(Done(0));
        Assert.False(gull.GetComponent<Collider2D>().enabled);
        Assert.Empty(Host.Exceptions);
    }
}
