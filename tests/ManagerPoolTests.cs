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
    static Camera MainCamera()
    {
        var cam = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        cam.transform.position = new Vector3(0, 0, -10);
        return cam.GetComponent<Camera>();
    }

    [Fact]
    public void BootManagerInitsItsObjectsThenLoadsTheMenuAndLaterScenesBeforeTellingThem()
    {
        FadeScript night = null;
        PauseQuestDisplay panel = null;
        Camera menuCamera = null, gameCamera = null;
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
        Host.RegisterScene(1, () => menuCamera = MainCamera());
        Host.RegisterScene(2, () => gameCamera = MainCamera());

        SceneManager.LoadScene(0);
        Host.RunFrame(1f / 30);
        // OnInit (from Start): the night overlay takes its night alpha and hides.
        Assert.False(night.gameObject.activeSelf);
        Assert.Equal(0.6f, night.GetComponent<SpriteRenderer>().color.a);

        Host.Run(2.9f);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Host.Run(0.2f);
        Assert.Equal(1, LoadableObjectManager.loadedLevel);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        // OnLevelLoad comes once the new scene's objects exist: the panel takes the menu's camera.
        Assert.Same(menuCamera, panel.GetComponent<Canvas>().worldCamera);
        Assert.False(night.gameObject.activeSelf);

        LoadableObjectManager.LoadLevel(2);
        Assert.Equal(2, LoadableObjectManager.loadedLevel);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.Same(gameCamera, panel.GetComponent<Canvas>().worldCamera);
        Assert.True(night.gameObject.activeSelf);
        Assert.True(menuCamera == null);
        Assert.Empty(Host.Exceptions);
    }

    static readonly Action[] Ends = { LoadableObjectManager.GameOver, LoadableObjectManager.LevelCleared, LoadableObjectManager.ResetLevel };

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    public void GameStartPauseAndEachEndOfAGameReachTheirHooks(int end)
    {
        TimerManager timers = null;
        var ramp = Build(() =>
        {
            timers = Make("Timers", typeof(TimerManager)).GetComponent<TimerManager>();
            var s = Make("Speed", typeof(ProgressiveSpeedScript)).GetComponent<ProgressiveSpeedScript>();
            s.increaseInterval = 1f;
            s.increaseStep = 0.25f;
            s.maxSpeedBoost = 3f;
            return s;
        });

        LoadableObjectManager.GameStart();
        Host.Run(1.6f, 0.1f);
        Assert.Equal(1.25f, ramp.CurrentSpeed, 4);
        // Paused, the timers stand still; resumed, they go on where they were.
        LoadableObjectManager.Pause(true);
        Assert.False(timers.Active);
        Host.Run(2f, 0.1f);
        Assert.Equal(1.25f, ramp.CurrentSpeed, 4);
        LoadableObjectManager.Pause(false);
        Host.Run(1f, 0.1f);
        Assert.Equal(1.5f, ramp.CurrentSpeed, 4);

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
            pooler.InitializeOnAwake = false;
            pooler.PrefabPools.Add(new PrefabPool { prefab = coin, Name = "coins", PoolSize = size, Spawner = coins });
            pooler.PrefabPools.Add(new PrefabPool { prefab = cloud, Name = "clouds", PoolSize = 1 });
            return pooler;
        });
    }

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

        GameObject a = pool.Spawn(), b = pool.Spawn(), c3 = pool.Spawn();
        Assert.Equal(new[] { made[0].gameObject, made[1].gameObject }, new[] { a, b });
        Assert.True(a.activeSelf && b.activeSelf && c3.activeSelf);
        Assert.Equal(new Vector3(10, 0, 0), b.transform.position);
        Assert.Equal(3, under.GetComponentsInChildren<CoinScript>(true).Length);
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
        Host.RunFrame(1f / 30);
        Assert.False(pool.Inited);
        Assert.Empty(pool.Pooled);
        Assert.Empty(under.GetComponentsInChildren<CoinScript>(true));
        Assert.True(cloud == null);
        pooler.Init();
        Assert.Equal(2, under.GetComponentsInChildren<CoinScript>(true).Count(c => !c.gameObject.activeSelf));
        Assert.True(pool.Inited);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void IntervalSpawnerSpawnsCoinsAtItsIntervalThatFlyLeftAndReturnOffScreen()
    {
        VisualPooler pooler = Pooler(Coins(1f), 3);
        PrefabPool pool = pooler.PrefabPools[0];
        pooler.Init();

        // The first update spawns at once, then one each second (the frame it runs out).
        Host.RunFrame(0.1f);
        Assert.Single(pool.Pooled);
        Assert.Equal(10f, pool.Pooled[0].transform.position.x, 3);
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
        Host.Run(0.8f, 0.1f);
        Assert.Same(first, pool.Pooled.Last());
        Assert.Equal(5, SpawnerScript.Instance.transform.GetComponentsInChildren<CoinScript>(true).Length);
        Assert.Empty(Host.Exceptions);
    }
}
