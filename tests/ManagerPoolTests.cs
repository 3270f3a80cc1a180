/*
 * Exercises the game's level manager, its timers, object pools and the purchase path through a
 * host that loads registered scenes and steps frames by a given delta. Each test builds its
 * objects with Make, Child or Host.Prefab, directly or inside Build or Boot. It then advances time
 * with Host.Run or Host.RunFrame and asserts on static state such as LoadableObjectManager,
 * GameState, SpawnerScript, TimerManager and Storage. The pool tests share one setup made by
 * Pooler and Coins, and the purchase test walks the menu that MenuScene builds. Every test here
 * ends by asserting Host.Exceptions is empty, so an exception thrown in any stepped frame fails
 * it.
 */
using System;
using System.Linq;
using pelrarix;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The game's own classes that the jobs rest on: the LoadableObject manager, the pools and the purchase answer.
public class ManagerPoolTests : GameTest
{
    /// <summary>
    /// Tagged MainCamera, the tag Unity's Camera.main looks for, and set back to z = -10 so that 2D
    /// objects at z 0 lie in front of it.
    /// </summary>
    static Camera MainCamera()
    {
        var cam = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        cam.transform.position = new Vector3(0, 0, -10);
        return cam.GetComponent<Camera>();
    }

    [Fact]
    public void BootManagerInitsItsObjectsThenLoadsTheMenuAndLaterScenesBeforeTellingThem()
    {
        // These are filled by the scene builders registered below, so they stay null until the
        // host loads the matching scene.
        FadeScript night = null;
        PauseQuestDisplay panel = null;
        Camera menuCamera = null, gameCamera = null;
        // Scene 0 is the boot scene: a camera, the CustomLoadingManager, the night overlay with a
        // night alpha of 0.6, and the pause-quests panel with empty task arrays and a name Text.
        Host.RegisterScene(0, () =>
        {
            MainCamera();
            Make("LoadingManager", typeof(CustomLoadingManager));
            night = Make("Night", typeof(SpriteRenderer), typeof(FadeScript)).GetComponent<FadeScript>();
            night.alphanight = 0.6f;
            panel = Make("PauseQuests", typeof(Canvas), typeof(PauseQuestDisplay)).GetComponent<PauseQuestDisplay>();
            panel.tasks = panel.pauseTasks = new Text[0];
            panel.LvName = Child(panel.gameObject, "Name", typeof(Text)).GetComponent<Text>();
        });
        // Scenes 1 and 2 hold only a camera each, captured so the test can tell which camera the
        // persistent panel's Canvas took after each load.
        Host.RegisterScene(1, () => menuCamera = MainCamera());
        Host.RegisterScene(2, () => gameCamera = MainCamera());

        SceneManager.LoadScene(0);
        // One 30 fps frame lets the boot scene's objects run their start-up, which is when the
        // overlay takes its alpha.
        Host.RunFrame(1f / 30);
        // OnInit (from Start): the night overlay takes its night alpha and hides.
        Assert.False(night.gameObject.activeSelf);
        Assert.Equal(0.6f, night.GetComponent<SpriteRenderer>().color.a);

        // Together these checks bound the boot delay: the host is still on scene 0 at 2.9 s and
        // has reached scene 1 by 2.9 + 0.2 = 3.1 s.
        Host.Run(2.9f);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Host.Run(0.2f);
        Assert.Equal(1, LoadableObjectManager.loadedLevel);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        // OnLevelLoad comes once the new scene's objects exist: the panel takes the menu's camera.
        Assert.Same(menuCamera, panel.GetComponent<Canvas>().worldCamera);
        Assert.False(night.gameObject.activeSelf);

        // No frame runs between this call and the asserts, so the scene switch, loadedLevel and
        // the level-load notice must all complete within LoadLevel itself.
        LoadableObjectManager.LoadLevel(2);
        Assert.Equal(2, LoadableObjectManager.loadedLevel);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.Same(gameCamera, panel.GetComponent<Canvas>().worldCamera);
        // The overlay stayed hidden in the menu but is shown once the game scene is loaded.
        Assert.True(night.gameObject.activeSelf);
        // Unity's overloaded == reports a destroyed object as null while the C# reference still
        // exists, so Assert.Null would not catch it. The menu camera went with scene 1, while the
        // boot scene's overlay and panel outlived both loads.
        Assert.True(menuCamera == null);
        Assert.Empty(Host.Exceptions);
    }

    /// <summary>
    /// The theory's index picks which of these three endings is used: 0 is GameOver, 1 is
    /// LevelCleared, 2 is ResetLevel.
    /// </summary>
    static readonly Action[] Ends = { LoadableObjectManager.GameOver, LoadableObjectManager.LevelCleared, LoadableObjectManager.ResetLevel };

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    public void GameStartPauseAndEachEndOfAGameReachTheirHooks(int end)
    {
        TimerManager timers = null;
        // Build returns whatever its callback returns, here the speed ramp; the TimerManager is
        // captured on the side.
        var ramp = Build(() =>
        {
            timers = Make("Timers", typeof(TimerManager)).GetComponent<TimerManager>();
            var s = Make("Speed", typeof(ProgressiveSpeedScript)).GetComponent<ProgressiveSpeedScript>();
            // With these values the asserts below expect a CurrentSpeed of 1 at the start and a
            // 0.25 step for each 1 s interval the timers run.
            s.increaseInterval = 1f;
            s.increaseStep = 0.25f;
            s.maxSpeedBoost = 3f;
            return s;
        });

        // An end within half a second of the start comes before the ramp's timer, and leaves none to come.
        LoadableObjectManager.GameStart();
        // Two 0.1 s frames put the end at 0.2 s, well before the first 1 s tick, and the 2 s that
        // follow show that the tick never arrives.
        Host.Run(0.2f, 0.1f);
        Ends[end]();
        Host.Run(2f, 0.1f);
        Assert.Equal(1f, ramp.CurrentSpeed);

        LoadableObjectManager.GameStart();
        Host.Run(1.6f, 0.1f);
        // At 1.6 s one tick has passed, giving 1 + 0.25 = 1.25. The comparison uses 4 decimals
        // because time is summed from 0.1 s steps.
        Assert.Equal(1.25f, ramp.CurrentSpeed, 4);
        // Paused, the timers stand still; resumed, they go on where they were.
        LoadableObjectManager.Pause(true);
        Assert.False(timers.Active);
        Host.Run(2f, 0.1f);
        Assert.Equal(1.25f, ramp.CurrentSpeed, 4);
        LoadableObjectManager.Pause(false);
        Host.Run(1f, 0.1f);
        Assert.Equal(1.5f, ramp.CurrentSpeed, 4);

        // The ending drops the speed back to 1 immediately, and the static timers list ends up
        // empty, so no tick remains to come.
        Ends[end]();
        Assert.Equal(1f, ramp.CurrentSpeed);
        Host.Run(2f, 0.1f);
        Assert.Equal(1f, ramp.CurrentSpeed);
        Assert.Empty(TimerManager.timers);
        Assert.Empty(Host.Exceptions);
    }

    // The regular pooler as the boot scene holds it: coins (CoinScript units on an IntervalSpawner) parented
    // under the spawner, with the speed script that scales them, and a background pool of RenderedObjects.
    static VisualPooler Pooler(IntervalSpawner coins, int size)
    {
        // The pooler is built under the SpawnerScript with empty world arrays. The coin pool takes
        // the given size and is tied to the coins spawner, and the cloud pool has one copy and no
        // spawner. The pooler object is named "regular", the key the pool test reads from
        // Storage.PoolManager.
        return Build(() =>
        {
            var spawner = Make("Spawner", typeof(SpawnerScript)).GetComponent<SpawnerScript>();
            spawner.World1 = spawner.World2 = spawner.World3 = new VisualPooler[0];
            var speed = Make("Speed", typeof(ProgressiveSpeedScript)).GetComponent<ProgressiveSpeedScript>();
            speed.maxSpeedBoost = speed.maxSpawnBoost = 2f;
            GameObject coin = Host.Prefab("Coin", typeof(CircleCollider2D), typeof(Animator), typeof(AudioSource), typeof(CoinScript));
            coin.GetComponent<CoinScript>().spawner = coins;
            GameObject cloud = Host.Prefab("Cloud", typeof(SpriteRenderer), typeof(RenderedObject));
            var pooler = Child(spawner.gameObject, "regular", typeof(VisualPooler)).GetComponent<VisualPooler>();
            // With this off, Awake builds nothing, so each test calls Init itself at the point
            // where SpawnerScript would.
            pooler.InitializeOnAwake = false;
            pooler.PrefabPools.Add(new PrefabPool { prefab = coin, Name = "coins", PoolSize = size, Spawner = coins });
            pooler.PrefabPools.Add(new PrefabPool { prefab = cloud, Name = "clouds", PoolSize = 1 });
            return pooler;
        });
    }

    /// <summary>
    /// Each setting is built with false as its first argument and a zero second vector. With these
    /// values the interval test expects coins to appear at x 10 and move left 5 units a second.
    /// </summary>
    static IntervalSpawner Coins(float every)
    {
        var s = ScriptableObject.CreateInstance<IntervalSpawner>();
        s.Position = new GenerationPosition(false, new Vector3(10, 0, 0), Vector3.zero);
        s.Interval = new GenerationInterval(false, every, 0);
        s.Speed = new Speed(false, new Vector3(-5, 0, 0), Vector3.zero);
        return s;
    }

    [Fact]
    public void PoolMakesInactiveCopiesSpawnsOldestFirstDespawnsAndInitsAgainAfterDestroy()
    {
        IntervalSpawner coins = Coins(1f);
        VisualPooler pooler = Pooler(coins, 2);
        // The interval test leaves the pooler on and gets a spawn on the first update; here it is
        // off, so only the test's own Spawn calls take copies.
        pooler.Active = false;
        PrefabPool pool = pooler.PrefabPools[0];
        Transform under = SpawnerScript.Instance.transform;

        // As SpawnerScript.InitAllPools does at game start.
        pooler.Init();
        Assert.True(pool.Inited);
        Assert.Same(pool, coins.Pool);
        Assert.Same(pooler, Storage.PoolManager["regular"]);
        // CoinScript.OnCreate (UnitBaseScript) puts each copy under the spawner.
        CoinScript[] made = under.GetComponentsInChildren<CoinScript>(true);
        Assert.Equal(2, made.Length);
        Assert.All(made, c => { Assert.False(c.gameObject.activeSelf); Assert.Same(pool, c.pool); });
        Assert.Empty(pool.Pooled);

        // A pool of two is asked for three: the first two spawns take the premade copies in order,
        // and the third adds a new copy, which brings the count under the spawner to 3.
        GameObject a = pool.Spawn(), b = pool.Spawn(), c3 = pool.Spawn();
        Assert.Equal(new[] { made[0].gameObject, made[1].gameObject }, new[] { a, b });
        Assert.True(a.activeSelf && b.activeSelf && c3.activeSelf);
        // The spawned copy is placed at the spawner's generation position, (10, 0, 0).
        Assert.Equal(new Vector3(10, 0, 0), b.transform.position);
        Assert.Equal(3, under.GetComponentsInChildren<CoinScript>(true).Length);
        // A returned copy is deactivated and removed from Pooled. Being the only inactive copy, it
        // is the one the next Spawn takes, and it is appended at the end, so Pooled keeps spawn
        // order: b, c3, a.
        a.GetComponent<CoinScript>().returnToPool();
        Assert.False(a.activeSelf);
        Assert.Equal(new[] { b, c3 }, pool.Pooled.Select(p => p.gameObject));
        Assert.Same(a, pool.Spawn());
        Assert.Equal(new[] { b, c3, a }, pool.Pooled.Select(p => p.gameObject));

        // Spawn(position) places the copy; RenderedObject.OnCreate took its renderer.
        PoolableObject cloud = pooler.PrefabPools[1].Spawn(new Vector3(3, 1, 0));
        Assert.Equal(new Vector3(3, 1, 0), cloud.transform.position);
        Assert.NotNull(((RenderedObject)cloud).ObjectRenderer);

        // As SpawnerScript.destroyAllPools does on a reset, then the next game start.
        pooler.DestroyPools();
        // Unity's Destroy takes effect at the end of a frame, so one frame runs before the copies
        // are checked as gone; the cloud then compares equal to null through Unity's ==.
        Host.RunFrame(1f / 30);
        Assert.False(pool.Inited);
        Assert.Empty(pool.Pooled);
        Assert.Empty(under.GetComponentsInChildren<CoinScript>(true));
        Assert.True(cloud == null);
        // A second Init after DestroyPools rebuilds the two inactive coins and marks the pool
        // inited again.
        pooler.Init();
        Assert.Equal(2, under.GetComponentsInChildren<CoinScript>(true).Count(c => !c.gameObject.activeSelf));
        Assert.True(pool.Inited);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void IntervalSpawnerSpawnsCoinsAtItsIntervalThatFlyLeftAndReturnOffScreen()
    {
        // A pool of three copies, with the pooler left active so that the IntervalSpawner spawns
        // by itself on each update.
        VisualPooler pooler = Pooler(Coins(1f), 3);
        PrefabPool pool = pooler.PrefabPools[0];
        pooler.Init();

        // The first update spawns at once, then one each second (the frame it runs out).
        Host.RunFrame(0.1f);
        Assert.Single(pool.Pooled);
        Assert.Equal(10f, pool.Pooled[0].transform.position.x, 3);
        // Times here are whole 0.1 s frames: the first coin came in the frame ending at 0.1 s,
        // there is still one at 1.0 s, and the second appears by 1.2 s.
        Host.Run(0.9f, 0.1f);
        Assert.Single(pool.Pooled);
        Host.Run(0.2f, 0.1f);
        Assert.Equal(2, pool.Pooled.Length);
        // Oldest first: the first coin has flown 5 units a second since it came.
        Assert.Equal(10f - 5 * 1.1f, pool.Pooled[0].transform.position.x, 3);
        Assert.Equal(10f - 5 * 0.1f, pool.Pooled[1].transform.position.x, 3);

        // At x <= -11 (4.2 s after it came) CoinScript sends a coin back, and the next spawn takes it again.
        Host.Run(3f, 0.1f);
        PoolableObject first = pool.Pooled[0];
        Assert.Equal(-10.5f, first.transform.position.x, 3);
        Assert.Equal(5, pool.Pooled.Length);
        Host.Run(0.2f, 0.1f);
        Assert.False(first.gameObject.activeSelf);
        Assert.DoesNotContain(first, pool.Pooled);
        // The spawn at 5.1 s reuses the returned coin instead of making a sixth copy, and that
        // coin goes to the end of Pooled.
        Host.Run(0.8f, 0.1f);
        Assert.Same(first, pool.Pooled.Last());
        Assert.Equal(5, SpawnerScript.Instance.transform.GetComponentsInChildren<CoinScript>(true).Length);
        Assert.Empty(Host.Exceptions);
    }

    // The menu scene (build index 1) as far as the way to the level-unlock purchase reaches it. Each control
    // has its own spot; the map's controls sit on the map page and the unlock control on the level preview.
    sealed class Menu { public NewMenuScript script; public NewChapterScript map; }

    /// <summary>
    /// Builds the menu scene that the purchase test boots into: pages, 35 controls plus one author
    /// switch, the coin panel, the quest display and a single chapter map. Each control takes its
    /// own grid spot: the counter is read for x, then read and incremented for y, since C#
    /// evaluates left to right. For example, spot 15 gives x = -8 + 1 × 1.2 = -6.8 and y = 4 - 1 ×
    /// 1.2 = 2.8.
    /// </summary>
    static Menu MenuScene()
    {
        int spot = 0;
        Func<GameObject, PushControl> control = on =>
        {
            var g = Make("Control" + spot, typeof(BoxCollider), typeof(SpriteRenderer), typeof(PushControl));
            // Passing false to SetParent keeps the local values, but the world position is then
            // set outright, so the spot holds under any parent.
            if (on != null) g.transform.SetParent(on.transform, false);
            g.transform.position = new Vector3(-8 + spot % 14 * 1.2f, 4 - spot++ / 14 * 1.2f, 0);
            return g.GetComponent<PushControl>();
        };
        // Each page object starts active or inactive as asked; only Main starts shown.
        Func<string, bool, GameObject> page = (name, on) =>
        {
            var g = Make(name, typeof(SpriteRenderer));
            g.SetActive(on);
            return g;
        };
        Func<GameObject, string, Text> text = (on, name) => Child(on, name, typeof(Text)).GetComponent<Text>();
        MainCamera();
        // The player's weapon (persistent); its Update needs the game's player, so it idles here.
        var weapon = Make("Weapon", typeof(SpriteRenderer), typeof(AudioSource), typeof(WeaponScript)).GetComponent<WeaponScript>();
        weapon.looks = new Sprite[1];
        weapon.enabled = false;
        var sounds = Make("MenuSounds", typeof(MenuSounds));
        sounds.GetComponent<MenuSounds>().sources = Enumerable.Range(0, 4).Select(i => Child(sounds, "Clip" + i, typeof(AudioSource)).GetComponent<AudioSource>()).ToArray();
        Make("Sprites", typeof(SpriteManager)).GetComponent<SpriteManager>().MoustacheSprites = new Sprite[4];
        var money = Make("Money", typeof(MoneyInfo)).GetComponent<MoneyInfo>();
        money.text = text(money.gameObject, "Coins");
        money.altText = text(money.gameObject, "AltCoins");
        money.words = text(money.gameObject, "Words");
        money.texts = new[] { "", "" };
        money.primary = Child(money.gameObject, "Primary");
        money.secondary = Child(money.gameObject, "Secondary");
        var quests = Make("Quests", typeof(MenuQuestDisplay)).GetComponent<MenuQuestDisplay>();
        quests.tasks = new Text[0];
        quests.LvName = text(quests.gameObject, "Name");
        quests.moustache = Child(quests.gameObject, "Moustache", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        quests.moustacheSprites = new Sprite[4];

        var menu = Make("Menu", typeof(Animator), typeof(SpriteRenderer), typeof(NewMenuScript)).GetComponent<NewMenuScript>();
        menu.main = page("Main", true);
        menu.chapt = page("Chapters", false);
        menu.LvlPreview = page("LevelPreview", false);
        menu.book = page("Book", false);
        menu.page = page("Page", false);
        menu.ChapterEntrance = page("Entrance", false);
        menu.AuthorPages = new[] { page("Authors1", false), page("Authors2", false) };
        menu.previews = Enumerable.Range(0, 4).Select(i => page("Preview" + i, false)).ToArray();
        menu.descriptions = Enumerable.Range(0, 4).Select(i => page("Description" + i, false)).ToArray();
        menu.World1Pics = menu.World2Pics = new GameObject[0];
        menu.bookBackground = Make("BookBackground", typeof(Animator));
        menu.Intro = Make("Intro", typeof(Animator), typeof(MainMenuActivator)).GetComponent<Animator>();
        menu.border = Make("Border", typeof(SpriteRenderer), typeof(PointerScript)).GetComponent<PointerScript>();
        // Only control 34 is parented, under the level preview page, so it becomes shown and
        // tappable only while the preview is open. The rest sit at the scene root.
        menu.controls = Enumerable.Range(0, 35).Select(i => control(i == 34 ? menu.LvlPreview : null)).ToArray();
        // The chapter buttons are the chapter objects whose colliders lock them.
        menu.chapterObjs = new[] { 4, 5, 8, 9 }.Select(i => menu.controls[i].gameObject).ToArray();
        menu.RealMerch = new PushControl[0];
        menu.backControls = new BaseControl[0];
        menu.AuthorSwitch = new BaseControl[] { control(null) };
        menu.premium = Make("Purchaser", typeof(Purchaser)).GetComponent<Purchaser>();
        GameObject map = page("Map1", false), hand = Child(map, "Hand", typeof(Animator), typeof(SpriteRenderer));
        // The chapter is built with new rather than added as a component. Its back, select, shop
        // and ten level controls all sit under the inactive Map1 page, so they show only with the
        // map.
        var chapter = new NewChapterScript
        {
            main = map, back = control(map), select = control(map), shop = control(map), transitionTime = 0.5f,
            levels = Enumerable.Range(0, 10).Select(i => control(map)).ToArray(),
            lockIcons = Enumerable.Range(0, 10).Select(i => Child(map, "Icon" + i, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>()).ToArray(),
            locks = Enumerable.Range(0, 10).Select(i => Child(map, "Lock" + i)).ToArray(),
            mh = Child(map, "Marker", typeof(MovingObject)).GetComponent<MovingObject>(),
            handAnim = hand.GetComponent<Animator>(), handRend = hand.GetComponent<SpriteRenderer>(),
        };
        menu.newChapters = new[] { chapter };
        return new Menu { script = menu, map = chapter };
    }

    [Fact]
    public void LevelUnlockPurchaseLeavesAllAsItWasUnpaidAndUnlocksTheSelectedLevelWhenPaid()
    {
        Menu menu = null;
        Boot(() => menu = MenuScene());
        // With this false the first chapter tap stops on a tutorial question, as MenuTests'
        // locked-chapter test shows, and the walk below would not reach the map.
        GameState.TutorialFinished = true;
        NewMenuScript script = menu.script;
        script.Intro.SendMessage("Transition");
        // Control 0 opens the chapters, control 5 the chapter's map, and the map's select opens
        // the preview. Each tap is followed by 2 s so the page change can finish.
        Tap(script.controls[0].gameObject);
        Host.Run(2f);
        Tap(script.controls[5].gameObject);
        Host.Run(2f);
        Tap(menu.map.select.gameObject);
        Host.Run(2f);
        Assert.True(script.LvlPreview.activeSelf);
        // World 0, level 0: the level that the preview opened through select shows.
        EventInfo level = SpawnerScript.EventInfos[0][0];
        BaseControl unlock = script.controls[34];

        // With no paid answer set, the tap leaves the level's progress, the coins and the game
        // progress as they were, and the controls end up active again.
        Tap(unlock.gameObject);
        Assert.Equal(0, level.progress);
        Assert.Equal(0, GameState.coins);
        Assert.Equal(1, GameState.progress);
        Assert.True(script.controls[0].Active && unlock.Active);

        // The billing side now answers that the payment went through, so the next tap completes
        // the unlock.
        Billing.AppStore.AnswerPaid(true);
        Tap(unlock.gameObject);
        Assert.Equal(3, level.progress);
        // The coins of the three moustaches not yet won: 20 + 25 + 30; the next level opens.
        Assert.Equal(75, GameState.coins);
        Assert.Equal(2, GameState.progress);
        // The map's opened count follows the new progress of 2, and the unlock control's collider
        // is turned off so it cannot be tapped again.
        Assert.Equal(2, menu.map.opened);
        Assert.False(unlock.GetComponent<Collider>().enabled);
        Assert.True(script.controls[0].Active);
        // The in-memory values are cleared and then reloaded, so they can only come back as 3 and
        // 75 if the purchase was saved.
        level.progress = GameState.coins = 0;
        GameState.load();
        Assert.Equal(3, level.progress);
        Assert.Equal(75, GameState.coins);
        Assert.Empty(Host.Exceptions);
    }
}
