// Does the engine's part at start: registers the boot scene (build index 0) with the objects that the
// scene holds, wired as the scene wires them, loads it and runs frames until the main menu is loaded.
using System;
using pelrarix;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class BootScene
{
    /// <summary>Builds the boot scene's objects; Awake runs once all are built, in this order.</summary>
    public static void Build()
    {
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        new GameObject("LoadingManager", typeof(CustomLoadingManager));

        // Both analytics components sit on one object, so the manager's googleAnalytics field can
        // point at its neighbour.
        var analytics = new GameObject("Analytics", typeof(GoogleAnalyticsV3), typeof(AnalyticsManager));
        analytics.GetComponent<AnalyticsManager>().googleAnalytics = analytics.GetComponent<GoogleAnalyticsV3>();

        var canvas = new GameObject("Canvas", typeof(Canvas), typeof(CanvasScript));
        var canvasScript = canvas.GetComponent<CanvasScript>();
        canvasScript.hideable = new GameObject[7];
        // Seven children, Hideable0 to Hideable6, all parented under the canvas.
        for (int i = 0; i < canvasScript.hideable.Length; i++) canvasScript.hideable[i] = Child(canvas, "Hideable" + i);
        canvasScript.bint = Child(canvas, "Bonus", typeof(BonusInterface)).GetComponent<BonusInterface>();
        canvasScript.bint.elements = new BonusElement[4];
        // The bonus interface gets four elements, Element0 to Element3, each built under the Bonus
        // child.
        for (int i = 0; i < 4; i++) canvasScript.bint.elements[i] = Element(canvasScript.bint.gameObject, i);
        var informer = Child(canvas, "QuestInfo", typeof(Text), typeof(QuestInformer)).GetComponent<QuestInformer>();
        // The chained assignment makes the informer's obj and the canvas script's questInfo the
        // same Text component.
        informer.obj = canvasScript.questInfo = informer.GetComponent<Text>();
        // An empty array rather than null, so code that loops over images finds nothing to do.
        informer.images = new GameObject[0];
        informer.xLimits = new Vector2(-12, 12);
        informer.y = 4;
        informer.speed = new Vector3(-6, 0, 0);

        var spawner = new GameObject("Spawner", typeof(SpawnerScript)).GetComponent<SpawnerScript>();
        spawner.World1 = World(spawner.gameObject, 1);
        spawner.World2 = World(spawner.gameObject, 2);
        // World 3 gets an empty array, while worlds 1 and 2 get one pooler per level.
        spawner.World3 = new VisualPooler[0];
        spawner.ChallengeMode = Child(spawner.gameObject, "challenge", typeof(VisualPooler)).GetComponent<VisualPooler>();
        spawner.SecretLevel = Child(spawner.gameObject, "secret", typeof(VisualPooler)).GetComponent<VisualPooler>();
        spawner.RegularPooler = Child(spawner.gameObject, "regular", typeof(VisualPooler)).GetComponent<VisualPooler>();

        new GameObject("GameState", typeof(GameStateManager)).GetComponent<GameStateManager>().LoadData = true;
    }

    /// <summary>
    /// Creates a named object with the given components and parents it without keeping its world
    /// position, so its local position stays at zero and it sits at its parent's origin.
    /// </summary>
    static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        var g = new GameObject(name, components);
        g.transform.SetParent(parent.transform, false);
        return g;
    }

    /// <summary>
    /// Builds an element around an Image child named "Element" plus the id, with Count, Cooldown
    /// and Numbers children; all four elements get the same cooldowns of 30, 25, 20 and 15.
    /// </summary>
    static BonusElement Element(GameObject parent, int id)
    {
        GameObject obj = Child(parent, "Element" + id, typeof(Image));
        return new BonusElement
        {
            obj = obj,
            image = obj.GetComponent<Image>(),
            text = Child(obj, "Count", typeof(Text)).GetComponent<Text>(),
            cooldown = Child(obj, "Cooldown", typeof(Image)).GetComponent<Image>(),
            numbers = Child(obj, "Numbers", typeof(BonusNumbers)).GetComponent<BonusNumbers>(),
            cooldowns = new float[] { 30f, 25f, 20f, 15f },
            mat = new Material(),
        };
    }

    // A world's ten levels: a pooler each, named as the pool manager keys them ("1-3" is world 1, level 3, as
    // BigSeagullScript and SabreSeagull look them up), with the level's EventInfo.
    static VisualPooler[] World(GameObject parent, int world)
    {
        // GameState.size sets how many levels each world has.
        var levels = new VisualPooler[GameState.size];
        for (int i = 0; i < levels.Length; i++)
        {
            // Levels are numbered from 1, so index 0 of world 2 is named "2-1" and gets level 1.
            GameObject level = Child(parent, world + "-" + (i + 1), typeof(VisualPooler), typeof(EventInfo));
            EventInfo info = level.GetComponent<EventInfo>();
            info.world = world;
            info.level = i + 1;
            // Russian comes first and English second, the order in which ShareText and
            // TutorialText read a language id of 0 as Russian.
            info.LevelNames = new[] { "Уровень " + (i + 1), "Level " + (i + 1) };
            info.quests = new Quest[0];
            levels[i] = level.GetComponent<VisualPooler>();
        }
        return levels;
    }
}

public static class Program
{
    public static void Main()
    {
        // The handler is added before the first load, so the boot scene's own load is printed too.
        SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("scene loaded: " + scene.buildIndex);
        // The builder is registered under build index 0 before that scene is loaded.
        Host.RegisterScene(0, BootScene.Build);
        string save = Application.persistentDataPath + "/saveData.dat";
        // The save file is checked before the boot scene loads, so the line shows what was on disk
        // at start.
        Console.WriteLine("save file: " + save + (System.IO.File.Exists(save) ? "" : " (not there)"));
        SceneManager.LoadScene(0);
        // At most 600 frames of 1/60 s, ten simulated seconds, stopping early once loadedLevel is
        // 1, the MainMenu scene, which LoadLevel sets before it loads.
        for (int frame = 0; frame < 600 && LoadableObjectManager.loadedLevel != 1; frame++) Host.RunFrame(1f / 60);
        Console.WriteLine("coins: " + GameState.coins + ", progress: " + GameState.progress);
    }
}
