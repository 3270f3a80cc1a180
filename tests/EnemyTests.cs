using System;
using System.Collections.Generic;
using System.Linq;
using pelrarix;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using QT = QuestController.QuestType;

// Enemy spawning, enemies and bosses in scene 2: the boot scene holds the example's objects and the persistent
// ones these jobs reach, the menu opens after 3 s, then the level loads as StartGameFinal loads it. Units come
// from PrefabPools of the level's VisualPooler; their contacts come from the 2D physics.
public class EnemyTests : GameTest
{
    static SpawnerScript sp;
    static MHControlScript mh;
    static GameObject weapon;

    static GameObject O(GameObject p, params Type[] t)
    {
        var g = new GameObject(t.Length > 0 ? t.Last().Name : "Child", t);
        if (p) g.transform.SetParent(p.transform, false);
        return g;
    }
    static T C<T>(GameObject p, params Type[] t) where T : Component => O(p, t.Append(typeof(T)).ToArray()).GetComponent<T>();
    static T[] Cs<T>(int n, GameObject p, params Type[] t) where T : Component => Enumerable.Range(0, n).Select(i => C<T>(p, t)).ToArray();
    static GameObject Cam() { var c = O(null, typeof(Camera)); c.tag = "MainCamera"; return c; }

    static IntervalSpawner Every(float t, float x, float y, Vector3? v = null)
    {
        var s = ScriptableObject.CreateInstance<IntervalSpawner>();
        s.Interval = new GenerationInterval(false, t, 0);
        s.Position = new GenerationPosition(false, new Vector3(x, y), Vector3.zero);
        s.Speed = new Speed(false, v ?? new Vector3(-3, 0), Vector3.zero);
        return s;
    }
    static PatternSpawner Pattern(int n, float x, float y, float step, float vx, StepModifier mod = null)
    {
        var p = ScriptableObject.CreateInstance<PatternSpawner>();
        p.Delay = new GenerationInterval(false, 0.5f, 0);
        p.Step = new GenerationInterval(false, step, 0);
        p.Position = new GenerationPosition(false, new Vector3(x, y), Vector3.zero);
        p.Offset = new GenerationPosition(false, Vector3.up, Vector3.zero);
        p.Quantity = Count(n);
        p.Speed = new Speed(false, new Vector3(vx, 0), Vector3.zero);
        p.Modifier = mod ?? new StepModifier();
        return p;
    }
    static ObjectQuantity Count(int n)
    {
        var q = (ObjectQuantity)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(ObjectQuantity));
        q.min = n;
        return q;
    }

    // A pool of the pooler, its prefab wired as a unit's prefab: sprite, animator, sound, colliders, script, spawner.
    static T Pool<T>(VisualPooler v, string tag, Spawner s, int size = 2, bool trigger = false, params Type[] t) where T : PoolableObject
    {
        GameObject prefab = Host.Prefab(tag, new[] { typeof(SpriteRenderer), typeof(Animator), typeof(AudioSource) }
            .Concat(t.Length > 0 ? t : new[] { typeof(BoxCollider2D) }).Append(typeof(T)).ToArray());
        prefab.tag = tag;
        foreach (var c in prefab.GetComponents<Collider2D>()) c.isTrigger = trigger;
        T u = prefab.GetComponent<T>();
        if (u is IntervalSpawnerObject) (u as IntervalSpawnerObject).spawner = (IntervalSpawner)s;
        else (u as PatternSpawnerObject).spawner = (PatternSpawner)s;
        v.PrefabPools.Add(new PrefabPool { prefab = prefab, Name = v.name + tag + v.PrefabPools.Count, PoolSize = size, Spawner = s });
        return u;
    }
    static Quest Q(QT type, string condition = "") => new Quest { type = type, condition = condition, target = 1, messages = new[] { condition, condition } };

    /// <summary>Boots, opens the menu and starts the level (world, level) in scene 2.</summary>
    static void Play(int world, int level, Action scene0 = null, Action scene2 = null, params Quest[] quests)
    {
        UnityEngine.Random.InitState(7);
        Host.RegisterScene(0, () => Boot(world, level, scene0, quests));
        Host.RegisterScene(1, () => Cam());
        Host.RegisterScene(2, () =>
        {
            Cam().AddComponent<CameraShakeScript>();
            C<TopBorderScript>(null);
            var bt = C<BonusTimers>(null);
            bt.images = Cs<Image>(2, null);
            bt.texts = Cs<Text>(2, null);
            C<SwipeHandScript>(null, typeof(Animator));
            var vs = C<BossVictoryScreen>(null, typeof(Animator), typeof(SpriteRenderer));
            vs.rend = vs.GetComponent<SpriteRenderer>();
            vs.bossPics = new Sprite[3];
            scene2?.Invoke();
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
        // Started before OnInit hides the canvas, as its Start builds the stars that OnGameStart moves.
        var lives = C<StarScoreDisplay>(null, typeof(RectTransform));
        lives.step = 1; lives.DefaultTweenPositions = new Vector3[4];
        BootScene.Build();
        GameObject canvas = GameObject.Find("Canvas");
        lives.transform.SetParent(canvas.transform, false);
        var cs = canvas.GetComponent<CanvasScript>();
        cs.buttons = cs.StoryScore = cs.ChallengeScore = new GameObject[0];
        foreach (BonusElement e in cs.bint.elements) e.numbers.images = new Image[0];
        C<ScoreScript>(canvas, typeof(RectTransform)).CoinRep = C<Image>(canvas);

        sp = GameObject.Find("Spawner").GetComponent<SpawnerScript>();
        sp.feathers = O(sp.gameObject);
        foreach (VisualPooler v in sp.GetComponentsInChildren<VisualPooler>()) v.InitializeOnAwake = false;
        Pool<CoinScript>(sp.RegularPooler, "Coin", Every(5, 11, 4.5f), 1, true).CoinsFreq = Enumerable.Repeat(1f, 10).ToArray();
        Pool<ParachuteManScript>(sp.RegularPooler, "Parachute", Every(15, -4.4f, 6, Vector3.down), 1, true);
        if (world < 2) (world == 0 ? sp.World1 : sp.World2)[level].GetComponent<EventInfo>().quests = quests.Length > 0 ? quests : new[] { Q(QT.FrogHit) }; // a level holds a quest

        var hero = O(null, typeof(SpriteRenderer), typeof(Animator), typeof(AudioSource), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(MHControlScript));
        hero.tag = "Player";
        mh = hero.GetComponent<MHControlScript>();
        mh.hand = C<Animator>(hero, typeof(SpriteRenderer));
        mh.hole = O(hero, typeof(Animator)); mh.flames = O(hero, typeof(Animator)); mh.baloon = O(hero, typeof(Animator));
        mh.lives = lives.gameObject;
        mh.CloakRoomUpgrades = new GameObject[0];
        mh.CloakRoomElementsController = C<CloakRoomAnimation>(hero);
        mh.CloakRoomElementsController.elements = new Transform[0];
        mh.shield = C<SpriteRenderer>(hero);
        mh.Limits = new[] { new Vector2(-1.5f, 3) }; mh.accel = new[] { 6f };
        mh.repair1 = mh.repair2 = new[] { "Repair1", "Repair2", "Repair3" };
        mh.gamePos = new Vector3(0.25f, 0.5f);
        C<ArrowScript>(hero);
        var controls = O(hero);
        mh.upControl = C<HoldControl>(controls, typeof(BoxCollider));
        mh.afterUpControl = C<InputEndedControl>(controls, typeof(BoxCollider));
        mh.fireControl = C<ViewportHoldControl>(controls, typeof(BoxCollider));
        mh.releaseControl = C<InputEndedControl>(controls, typeof(BoxCollider));
        mh.bonus = C<BonusControl>(controls, typeof(BoxCollider));
        mh.weapon = weapon = O(null, typeof(SpriteRenderer), typeof(AudioSource), typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(WeaponScript));
        weapon.tag = "Weapon";
        var ws = weapon.GetComponent<WeaponScript>();
        ws.cooldowns = new[] { 1f };
        (ws.wc = C<WeaponCooldown>(weapon)).mat = new Material();

        var cc = C<ControlsScript>(null);
        var b = Cs<PushControl>(7, cc.gameObject, typeof(BoxCollider), typeof(SpriteRenderer));
        cc.pauseControl = b[0]; cc.resetControl = b[1]; cc.restartControl = b[2]; cc.gameOverResetControl = b[3];
        cc.gameOverRestartControl = b[4]; cc.levelClearedResetControl = b[5]; cc.levelClearedNext = b[6];
        var pause = C<PauseScript>(null, typeof(Animator));
        pause.elements = pause.StandardElements = pause.ChallengeElements = new GameObject[0];
        pause.AltContinue = pause.SwitchMusic = pause.SwitchSound = C<PushControl>(pause.gameObject, typeof(BoxCollider));
        var music = C<MusicScript>(null, typeof(AudioSource));
        music.mixer = new UnityEngine.Audio.AudioMixer();
        music.standard = music.effected = new UnityEngine.Audio.AudioMixerSnapshot();
        music.InGame = music.InGame2 = new AudioClip[2]; music.BossMusic = new AudioClip[3];
        C<TimerManager>(null);
        var speed = C<ProgressiveSpeedScript>(null);
        speed.percentage = C<Text>(null);
        speed.increaseInterval = 3; speed.increaseStep = 0.5f; speed.maxSpeedBoost = 2; speed.maxSpawnBoost = 3;
        var fx = C<SpecialEffects>(null);
        fx.prefabs = Enumerable.Range(0, 7).Select(i => Host.Prefab("fx" + i, typeof(Animator))).ToArray();
        fx.animNames = fx.prefabs.Select(p => p.name).ToArray();
        fx.poolSize = 2;
        var bg = C<BackgroundPooler>(null);
        bg.backcam = O(bg.gameObject).transform;
        bg.parents = Enumerable.Range(0, 3).Select(i => O(bg.gameObject)).ToArray();
        bg.envParents = Enumerable.Range(0, 3).Select(i => O(bg.gameObject)).ToArray();
        bg.environment = Cs<VisualPooler>(3, bg.gameObject);
        Func<List<Layer>> layers = () => Enumerable.Range(0, 3).Select(i => new Layer
        {
            pool = new PrefabPool { prefab = Host.Prefab("Section", typeof(SpriteRenderer), typeof(RenderedObject)), PoolSize = 1 }
        }).ToList();
        bg.layers = layers();
        bg.layers2 = layers();
        bg.SecretLevel = new List<Layer>();
        var bar = C<BossHealthBar>(null);
        bar.text = O(bar.gameObject); bar.mat = new Material();
        scene0?.Invoke();
    }

    // The hero flies as a player holds up: held while he would not rise to the given height by himself (rising at
    // v, he climbs v²/6 more as his lift decays at 3/s²), for the given time or until done.
    static void Fly(float seconds, Func<float> height = null, Func<bool> done = null)
    {
        float y = mh.transform.position.y, v = 0;
        for (float end = Time.time + seconds - 1e-4f; Time.time < end && (done == null || !done());)
        {
            if (y + Mathf.Max(v, 0) * v / 6 < (height == null ? 0 : height())) Host.Key(KeyCode.W);
            Host.RunFrame(0.1f);
            v = (mh.transform.position.y - y) / 0.1f;
            y = mh.transform.position.y;
        }
    }
    static void FlyUntil(Func<bool> done, float limit = 30) => Fly(limit, null, done);

    // The hero's weapon, launched, reaches the target; the contact comes from the physics in the next frame.
    static void Hit(Component target, int times = 1)
    {
        for (int i = 0; i < times; i++)
        {
            mh.weaponSet();
            weapon.transform.position = target.transform.position;
            Host.Run(0.06f);
        }
    }
    static void Tap() { Host.Touch(new Vector2(600, 600), TouchPhase.Ended); Host.Run(0.1f); }
    static bool Plays(Component c, string clip) => c.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(clip);
    static T First<T>(VisualPooler v, int pool = 0) where T : PoolableObject => (T)v.PrefabPools[pool].Pooled.First();
    static void Touch(Component unit, Component other, Vector3 offset) { unit.transform.position = other.transform.position + offset; Host.RunFrame(0.1f); }
    static bool Done(int quest) => QuestController.cur.quests[quest].completed;
    static float Lives => StarScoreDisplay.Instance.value;

    // The sizes of the waves a pool puts on its spawn line (x 11) in the given time.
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

    static void Climber(VisualPooler v, IntervalSpawner s, bool upsideDown = false)
    {
        var c = Pool<climberScript>(v, "Climber", s);
        c.top = C<BoxCollider2D>(c.gameObject); c.bot = C<BoxCollider2D>(c.gameObject); c.up = C<BoxCollider2D>(c.gameObject);
        c.upsideDown = upsideDown;
    }

    // Interval spawners spawn the level's units, faster as the speed ramps up; a baron keeps apart from the
    // climber; a reset despawns them and the next start spawns again, and a restart right after it leaves one
    // speed ramp, not also the one the start had pending.
    [Fact]
    public void LevelPoolsSpawnOnTheirIntervalsFasterAsTheSpeedRampsAndAgainAfterAReset()
    {
        Play(0, 0, () =>
        {
            Climber(sp.World1[0], Every(3, 11, -2.5f, new Vector3(-2.5f, 0)));
            Pool<BaronScript>(sp.World1[0], "Baron", Every(1, 11, -1), 3);
        });
        PrefabPool barons = sp.World1[0].PrefabPools[1];
        Assert.NotEmpty(sp.World1[0].PrefabPools[0].Pooled);
        Assert.All(barons.Pooled, u => Assert.InRange(u.transform.position.y, 0.9f, 2.6f));
        Assert.InRange(Waves(barons, 2).Sum(), 1, 3);
        Host.Run(3.4f, 0.1f);
        Assert.Equal(2f, ProgressiveSpeedScript.Instance.CurrentSpeed);
        Assert.InRange(Waves(barons, 2).Sum(), 5, 7);

        PoolableObject baron = barons.Pooled[0];
        LoadableObjectManager.ResetLevel();
        Host.RunFrame(0.1f);
        Assert.False(baron);
        Assert.Empty(barons.Pooled);
        for (int i = 0; i < 2; i++)
        {
            LoadableObjectManager.GameStart();
            Host.Run(0.2f, 0.1f);
            if (i == 0) LoadableObjectManager.ResetLevel();
        }
        Host.Run(3.5f, 0.1f);
        Assert.NotEmpty(barons.Pooled);
        Assert.Equal(1.5f, ProgressiveSpeedScript.Instance.CurrentSpeed);
        Assert.Empty(Host.Exceptions);
    }

    // A pattern spawns rows of its quantity centred on its position; its modifier changes the next wave,
    // mirrored back at its limits.
    [Fact]
    public void PatternWavesComeInCentredRowsThatChangeEachWave()
    {
        var mod = new StepModifier { QuantityModified = true, QModifier = new QuantityModifier { QuantityChange = Count(1), QuantityLimited = true, QuantityLimits = new Vector2(1, 4), InvertOnLimitReach = true } };
        Play(0, 1, () => Pool<PatternHeliScript>(sp.World1[1], "Heli", Pattern(3, 11, 0, 1, -4, mod), 4));
        PrefabPool helis = sp.World1[1].PrefabPools[0];
        Assert.Equal(new[] { -1f, 0f, 1f }, helis.Pooled.Select(h => (float)Math.Round(h.transform.position.y, 2)).OrderBy(y => y));
        Assert.Equal(new[] { 4, 3, 2, 1, 2 }, Waves(helis, 4).Take(5));
        Assert.Empty(Host.Exceptions);
    }

    // A weapon hit knocks a baron down; it drowns, and the hit and the kill are credited to their quests.
    [Fact]
    public void AWeaponHitKillsABaronAndCreditsItsQuests()
    {
        Play(0, 2, () => Pool<BaronScript>(sp.World1[2], "Baron", Every(5, 11, 1)), null, Q(QT.WeaponHit, "Baron"), Q(QT.BaronDestruction));
        var baron = First<BaronScript>(sp.World1[2]);
        Hit(baron);
        Assert.True(Plays(baron, "Destroy") && Done(0) && !Done(1));
        Fly(2.5f);
        Assert.True(Done(1));
        Assert.DoesNotContain(baron, sp.World1[2].PrefabPools[0].Pooled);
        Assert.Empty(Host.Exceptions);
    }

    // A baron knocked down and spawned again by its pool is a baron again, so the next hit is credited too.
    [Fact]
    public void ARespawnedBaronIsCreditedAgain()
    {
        Quest hits = Q(QT.WeaponHit, "Baron");
        hits.target = 2;
        Play(0, 2, () => Pool<BaronScript>(sp.World1[2], "Baron", Every(5, 11, 1), 1), null, hits);
        PrefabPool barons = sp.World1[2].PrefabPools[0];
        Hit(barons.Pooled.First());
        FlyUntil(() => barons.Pooled.Count() == 0);
        FlyUntil(() => barons.Pooled.Count() == 1);
        Hit(barons.Pooled.First());
        Assert.True(Done(0));
        Assert.Empty(Host.Exceptions);
    }

    // A delta touching the hero costs a life (one for touches within half a second), turns "PlayerReacted"
    // and starts the parachutes.
    [Fact]
    public void ADeltaTouchingTheHeroCostsALife()
    {
        Play(0, 3, () => Pool<DeltaScript>(sp.World1[3], "Delta", Every(0.5f, 11, 1), 2, false, typeof(BoxCollider2D), typeof(Rigidbody2D)));
        var delta = First<DeltaScript>(sp.World1[3]);
        Assert.Equal(3f, Lives);
        Touch(delta, mh, Vector3.right * 0.8f);
        Assert.Equal(2f, Lives);
        Touch(First<DeltaScript>(sp.World1[3]), mh, Vector3.zero);
        Assert.Equal(2f, Lives);
        Assert.Equal("PlayerReacted", delta.tag);
        Assert.False((sp.RegularPooler.PrefabPools[1].Spawner as IntervalSpawner).Interval.Frozen);
        Assert.Empty(Host.Exceptions);
    }

    // A seagull that grabs the hero drags him down for five seconds and is counted.
    [Fact]
    public void ASeagullDragsTheHeroDownUntilItLetsGo()
    {
        Play(0, 4, () => Pool<SeagullScript>(sp.World1[4], "Seagull", Every(9, 11, 3), 1, true), null, Q(QT.SeagullsCollected), Q(QT.TotalSeagullsCollected));
        var gull = First<SeagullScript>(sp.World1[4]);
        Touch(gull, mh, Vector3.zero);
        Assert.True(mh.SeagullCount == 1 && gull.transform.parent == mh.transform && Done(0) && Done(1));
        float y = mh.transform.position.y;
        Host.Run(1, 0.1f);
        Assert.InRange(y - mh.transform.position.y, 2.3f, 2.6f);
        Fly(4.1f);
        Assert.Equal(0, mh.SeagullCount);
        Assert.Empty(Host.Exceptions);
    }

    // A main seagull-count quest, reached as a seagull grabs the hero, clears the level a second later.
    [Fact]
    public void AMainSeagullQuestClearsTheLevel()
    {
        Quest gulls = Q(QT.SeagullsCollected);
        gulls.main = true;
        Play(0, 4, () => { Pool<SeagullScript>(sp.World1[4], "Seagull", Every(9, 11, 3), 1, true); Cleared(); }, null, gulls);
        Touch(First<SeagullScript>(sp.World1[4]), mh, Vector3.zero);
        Assert.True(Done(0) && MHControlScript.LevelClearedSequence);
        Host.Run(1.1f, 0.1f);
        Assert.True(LevelClearedScript.Instance.gameObject.activeSelf);
        Assert.Empty(Host.Exceptions);
    }

    // The level-cleared panel, with the money display it shows.
    static void Cleared()
    {
        var lc = C<LevelClearedScript>(null, typeof(Animator));
        lc.elements = lc.textLocals = new GameObject[0];
        lc.controls = new BaseControl[0];
        lc.LevelClearedRestart = lc.ShareResult = C<PushControl>(lc.gameObject, typeof(BoxCollider));
        lc.unlockInfo = O(lc.gameObject);
        var money = C<MoneyInfo>(null);
        money.text = money.altText = money.words = C<Text>(money.gameObject);
        money.texts = new[] { "", "" };
    }

    // A weapon hit on an upside-down climber drops its rock, which falls onto the hero and costs a life.
    [Fact]
    public void AClimbersRockFallsOntoTheHero()
    {
        Play(0, 5, () =>
        {
            Climber(sp.World1[5], Every(20, 11, -2.5f, new Vector3(-2.5f, 0)), true);
            C<FallingRock>(null, typeof(BoxCollider2D)).tag = "Rock";
        });
        var climber = First<climberScript>(sp.World1[5]);
        FlyUntil(() => climber.transform.position.x <= mh.transform.position.x);
        Hit(climber);
        Assert.True(FallingRock.Instance.gameObject.activeSelf);
        Fly(2);
        Assert.False(FallingRock.Instance.gameObject.activeSelf);
        Assert.Equal(2f, Lives);
        Assert.Empty(Host.Exceptions);
    }

    // In survival the hero knocks a delta, which turns "PlayerReacted" and strikes a pterix; that one turns
    // "PlayerReacted" too and, falling, downs a bird and a seagull: the bird is the combo's second bonus.
    [Fact]
    public void AComboChainsThroughPlayerReactedUnits()
    {
        GameState.challenge = true;
        Play(0, 0, () =>
        {
            Pool<DeltaScript>(sp.ChallengeMode, "Delta", Every(20, 11, -2), 1, false, typeof(BoxCollider2D), typeof(Rigidbody2D));
            Pool<PterixScript>(sp.ChallengeMode, "Pterix", Every(20, 11, 3), 1, false, typeof(CircleCollider2D), typeof(BoxCollider2D), typeof(Rigidbody2D));
            Pool<BirdScript>(sp.ChallengeMode, "Bird", Every(20, 11, 5), 1, true);
            Pool<SeagullScript>(sp.ChallengeMode, "Seagull", Every(20, 11, 1.5f), 1, true);
        }, () => C<ChallengeScore>(null, typeof(Text)));
        PoolableObject[] u = sp.ChallengeMode.PrefabPools.Select(p => p.Pooled[0]).ToArray();
        Touch(u[0], mh, Vector3.right * 0.8f);
        Touch(u[1], u[0], Vector3.right * 0.8f);
        Assert.True(u[0].tag == "PlayerReacted" && u[1].tag == "PlayerReacted");
        Touch(u[2], u[1], Vector3.down * 0.8f);
        Touch(u[3], u[1], Vector3.down * 0.8f);
        Assert.True(u.Skip(2).All(g => !g.GetComponent<Collider2D>().enabled));
        Assert.Equal(20, ChallengeScore.GetScore() - ChallengeScore.GetTimeScore());
        Assert.Empty(Host.Exceptions);
    }

    // The level's boss in pool 1 of its pooler, spawned once by its pattern; pool 0 holds a unit it may drop.
    static T Boss<T>(int world, int level, bool trigger, Action<T> wire = null, Action scene2 = null, Spawner s = null, Quest quest = null) where T : PoolableObject
    {
        string tag = typeof(T).Name.Replace("Script", "");
        VisualPooler v = null;
        Play(world, level, () =>
        {
            v = world == 2 ? sp.SecretLevel : (world == 0 ? sp.World1 : sp.World2)[level];
            Pool<BaronScript>(v, "Baron", Every(60, 11, -3), 1);
            T boss = Pool<T>(v, tag, s ?? Pattern(1, 7, 1, 1000, -1), 1, trigger);
            wire?.Invoke(boss);
        }, scene2, quest ?? Q(QT.BossFinalHit, tag));
        return First<T>(v, 1);
    }

    // Boss1 pulls a helper in on its clip's Spawn event, takes the weapon's hits, falls into the sea, and the
    // victory screen holds the game until a tap, which closes its quests.
    [Fact]
    public void Boss1SpawnsHelpersOnItsClipFallsAndShowsTheVictoryScreen()
    {
        Play(0, 9, () =>
        {
            var b = Pool<Boss1Script>(sp.World1[9], "Boss1", Pattern(1, 7, 1, 1000, 0), 1);
            b.LayerObjects = Cs<Animator>(3, b.gameObject).Select(a => a.gameObject).ToArray();
            b.laser = C<Animator>(b.gameObject);
            b.LayerObjects[2].AddComponent<AnimSyncScript>().boss = b;
            b.MaxHealth = 4; b.startPos = new Vector3(7, 1); b.interval = 2; b.SpawnInterval = 2; b.DeathAcc = Vector3.down * 8;
            for (int i = 0; i < 2; i++) Pool<BaronScript>(sp.World1[9], "Baron", Every(9, 11, 0));
        }, null, Q(QT.BossFinalHit, "Boss1"), Q(QT.BossTimer, "60"));
        var b1 = First<Boss1Script>(sp.World1[9]);
        FlyUntil(() => Plays(b1.LayerObjects[2].transform, "pull3"));
        b1.LayerObjects[2].SendMessage("Spawn");
        Assert.Single(sp.World1[9].PrefabPools[2].Pooled);
        Hit(b1, 2);
        FlyUntil(() => BossVictoryScreen.BossFinishSequence);
        Assert.True(PauseScript.paused && !Done(0));
        Tap();
        Assert.True(Done(0) && Done(1) && mh.Intro);
        Assert.Empty(Host.Exceptions);
    }

    // BigSeagull, Pterotron and DipeBoss take the weapon's hits, end as their code says (hidden, or gone back
    // to the pool) and close the final-hit quest.
    [Theory]
    [InlineData("BigSeagull", 5)]
    [InlineData("Pterotron", 7)]
    [InlineData("DipeBoss", 10)]
    public void ABossTakesItsHitsAndClosesTheFinalHitQuest(string name, int hits)
    {
        PoolableObject boss = name == "BigSeagull" ? Boss<BigSeagullScript>(0, 6, false, b => C<ParticleSystem>(b.gameObject))
            : name == "Pterotron" ? Boss<PterotronScript>(0, 7, true, b => b.laser = C<Animator>(b.gameObject))
            : (PoolableObject)Boss<DipeBossScript>(1, 4, true);
        Fly(0.5f);
        Assert.True(BossHealthBar.Instance.Active);
        Hit(boss, hits - 1);
        Assert.False(Done(0));
        Hit(boss);
        FlyUntil(() => Done(0), 10);
        Assert.True(Done(0) && !BossHealthBar.Instance.gameObject.activeSelf);
        Assert.False(boss.gameObject.activeSelf && boss.GetComponent<SpriteRenderer>().enabled);
        Assert.Empty(Host.Exceptions);
    }

    // Flash Gordon takes the weapon's hits, closes its quest at death, drifts off and clears the level.
    [Fact]
    public void FlashGordonDiesDriftsOffAndClearsTheLevel()
    {
        var gordon = Boss<FlashGordonScript>(1, 2, false, g => Cleared(), null, null, Q(QT.BossFinalHit, "Gordon"));
        FlyUntil(() => gordon.GetComponent<Collider2D>().enabled);
        Hit(gordon, 8);
        Assert.True(Done(0));
        FlyUntil(() => LevelClearedScript.Instance.gameObject.activeSelf);
        Assert.False(sp.World2[2].PrefabPools[1].Inited);
        Assert.Empty(Host.Exceptions);
    }

    // Flash Gordon as a trigger takes the weapon's hits before his first grab.
    [Fact]
    public void FlashGordonTakesTriggerHitsBeforeHisFirstGrab()
    {
        var gordon = Boss<FlashGordonScript>(1, 2, true, quest: Q(QT.BossFinalHit, "Gordon"));
        FlyUntil(() => gordon.GetComponent<Collider2D>().enabled);
        Hit(gordon, 8);
        Assert.True(gordon.Attached == null && Done(0));
        Assert.Empty(Host.Exceptions);
    }

    // SabreSeagull holds its spawner while alive, dies on five hits, is counted and frees the spawner.
    [Fact]
    public void SabreSeagullFreezesItsSpawnerUntilItDies()
    {
        var sabre = Boss<SabreSeagull>(0, 8, true, b => C<ParticleSystem>(b.gameObject), null, Every(30, 7, 1, Vector3.left), Q(QT.EnemyKill, "SabreSeagull"));
        Assert.True(sabre.spawner.Interval.Frozen);
        Hit(sabre, 5);
        Assert.True(Done(0) && QuestController.sabreSeagullKilled);
        Fly(1.1f);
        Assert.False(sabre.spawner.Interval.Frozen);
        Assert.DoesNotContain(sabre, sp.World1[8].PrefabPools[1].Pooled);
        Assert.Empty(Host.Exceptions);
    }

    // A hit on BigSeagull or SabreSeagull in the moment after its death is not credited again.
    [Theory]
    [InlineData("BigSeagull")]
    [InlineData("SabreSeagull")]
    public void AHitAfterABossDiedIsNotCreditedAgain(string name)
    {
        Quest q = name == "BigSeagull" ? Q(QT.BossFinalHit, name) : Q(QT.EnemyKill, name);
        q.target = 2;
        PoolableObject boss = name == "BigSeagull" ? Boss<BigSeagullScript>(0, 6, false, b => C<ParticleSystem>(b.gameObject), quest: q)
            : (PoolableObject)Boss<SabreSeagull>(0, 8, true, b => C<ParticleSystem>(b.gameObject), null, Every(30, 7, 1, Vector3.left), q);
        Fly(0.5f);
        Hit(boss, 6);
        Fly(2.5f);
        Assert.Equal(1, QuestController.cur.quests[0].progress);
        Assert.Empty(Host.Exceptions);
    }

    // DipeBoss killed shortly before its next attack drifts off without attacking.
    [Fact]
    public void ADyingDipeBossDoesNotAttack()
    {
        var dipe = Boss<DipeBossScript>(1, 4, true);
        FlyUntil(() => Plays(dipe, "attack"));
        Hit(dipe, 9);
        Fly(6);
        Hit(dipe);
        FlyUntil(() => Plays(dipe, "attack") || !dipe.gameObject.activeSelf, 10);
        Assert.False(Plays(dipe, "attack"));
        Assert.Empty(Host.Exceptions);
    }

    // A Pterotron spawned again by its pattern after its fall fights again.
    [Fact]
    public void APterotronSpawnedAgainFightsAgain()
    {
        var p = Boss<PterotronScript>(0, 7, true, b => b.laser = C<Animator>(b.gameObject), null, Pattern(1, 7, 1, 20, -1));
        Fly(0.5f);
        Hit(p, 7);
        FlyUntil(() => !p.gameObject.activeSelf, 10);
        FlyUntil(() => p.gameObject.activeSelf);
        Fly(2);
        Assert.True(p.gameObject.activeSelf && p.transform.position.y > -2);
        Assert.Empty(Host.Exceptions);
    }

    // The secret boss turns to its flying phase at half health, dies on thirteen more hits, saves the secret as
    // completed, and its victory screen leads back to the menu.
    [Fact]
    public void TheSecretBossSavesItsCompletionAndReturnsToTheMenu()
    {
        var boss = Boss<SecretBoss>(2, 0, true, b =>
        {
            b.body = O(b.gameObject).transform;
            b.laserAnim = C<Animator>(b.gameObject);
            b.phase2 = O(b.gameObject);
            b.effect = O(b.gameObject);
            b.handAnims = Cs<Animator>(2, b.gameObject, typeof(SpriteRenderer));
            b.handObjs = b.handAnims.Select(h => h.transform).ToArray();
            b.handRends = b.handAnims.Select(h => h.GetComponent<SpriteRenderer>()).ToArray();
            b.eye = C<SecretBossEye>(b.gameObject);
            b.eye.boss = b;
            Pool<StopHandScript>(sp.SecretLevel, "StopHand", Every(60, 0, 0, Vector3.left), 1, true);
        });
        Fly(0.5f);
        Hit(boss, 13);
        Assert.True(boss.phase2.activeSelf && StopHandScript.source.Interval.Frozen);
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

    // BigBoss turns to its second phase at half health; its rhythm event spawns notes through NoteSpawner, the
    // hero flies into each, which hurts the boss, or misses the last one, which still ends the event; its
    // projectors fire (a projectile costs a life); more hits kill it and its victory screen closes its quest.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void BigBossTakesHitsAndTheRhythmNotesAndShowsTheVictoryScreen(bool missLast)
    {
        var boss = Boss<BigBoss>(1, 9, true, b =>
        {
            b.stage = C<Animator>(b.gameObject); b.dino = C<Animator>(b.gameObject);
            b.laser = C<Animator>(b.gameObject); b.effect = C<Animator>(b.gameObject);
            b.fireEffects = new GameObject[0];
            VisualPooler v = sp.World2[9];
            Pool<BigBossStone>(v, "Stone", Every(60, 11, -3), 1, false, typeof(BoxCollider2D), typeof(CircleCollider2D));
            Pool<NoteScript>(v, "Note", Pattern(0, 0, 0, 1, 0), 3, true).pressed = O(null);
            Pool<Projectile>(v, "Projectile", Pattern(0, 0, 0, 1, 0), 2, true).sprites = new Sprite[1];
        }, () =>
        {
            C<NoteSpawner>(null, typeof(GuitarHeroEvent));
            var pr = C<Projectors>(null);
            pr.top = C<Animator>(pr.gameObject);
            pr.bot = C<Animator>(pr.gameObject);
            C<BotBorderScript>(null);
        });
        Hit(boss, 8);
        Assert.True(BigBossStone.source.Interval.Frozen);
        FlyUntil(() => GuitarHeroEvent.Instance.gameObject.activeSelf, 60);
        // The player keeps within reach of the next note's lane and, if he can, of the one after.
        Fly(40, () =>
        {
            var lanes = NoteScript.source.Pooled.Where(p => p.transform.position.x > mh.transform.position.x - 0.5f)
                .OrderBy(p => p.transform.position.x).Select(p => p.transform.position.y).ToList();
            if (missLast && NoteSpawner.count == 0 && lanes.Count == 1) return lanes[0] > 0 ? -1.7f : 1.7f;
            return lanes.Count == 0 ? 0 : lanes[0] + (lanes.Count > 1 ? Mathf.Clamp((lanes[1] - lanes[0]) / 2, -0.8f, 0.8f) : 0);
        }, () => !GuitarHeroEvent.Instance.gameObject.activeSelf);
        Assert.Equal(missLast ? 6 : 7, NoteSpawner.passed);
        Assert.False(GuitarHeroEvent.Instance.gameObject.activeSelf);
        // A projector's projectile flies in and, meeting the hero, costs a life.
        FlyUntil(() => Projectile.source.Pooled.Length > 0, 10);
        float lives = Lives;
        Touch(Projectile.source.Pooled[0], mh, Vector3.zero);
        Assert.Equal(lives - 1, Lives);
        Assert.Empty(Projectile.source.Pooled);
        Hit(boss, missLast ? 7 : 6);
        FlyUntil(() => BossVictoryScreen.BossFinishSequence, 10);
        Tap();
        Assert.True(Done(0));
        Assert.Empty(Host.Exceptions);
    }
}
