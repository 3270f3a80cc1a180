/*
 * Tests the tutorial scene and the comics scene by wiring their objects, prefabs, spawners and
 * poolers by hand in TutorialScene and Comics, then running them through the Host frame by frame
 * with simulated touches. Each test reaches a scene, either from the menu (OpenTheIntroChapter),
 * by loading level 4 or by Host.Build. It then steps the game with RunUntil until a state flag
 * changes, such as Tutorial.state, ComicsScript.state, IntroLevel.first or
 * LoadableObjectManager.loadedLevel. Fly and Throw act as the player's hand on the climb and fire
 * controls. Static game state is set before a scene is opened or built, so those lines must come
 * first.
 */
using System;
using System.Linq;
using pelrarix;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static SocialTests;

// Tutorial (scene 4) and intro cut-scene and comics (scenes 4 and 3).
public class TutorialTests : GameTest
{
    /// <summary>
    /// Order matters: tests compare Hints[0], Hints[2] and Hints[4] with the text shown in the
    /// movement, parachute and shield lessons.
    /// </summary>
    static readonly string[] Hints = { "Hold to fly up", "Dodge the climbers", "Catch the parachute", "Hit the baron", "Swipe right: shield" };

    /// <summary>
    /// Makes a spawner whose position and speed each get the same vector as both bounds, so each
    /// spawn starts at the same place with the same velocity.
    /// </summary>
    static IntervalSpawner Interval(Vector3 at, Vector3 speed)
    {
        var s = ScriptableObject.CreateInstance<IntervalSpawner>();
        s.Position = new GenerationPosition(false, at, at);
        s.Interval = new GenerationInterval(false, 1000, 0);
        s.Speed = new Speed(false, speed, speed);
        return s;
    }

    static VisualPooler Pooler(string name, params PrefabPool[] pools)
    {
        var p = C<VisualPooler>(null, name);
        p.InitializeOnAwake = false; p.DestroyOnLoad = true; p.AddToManager = false;
        p.PrefabPools = pools.ToList();
        return p;
    }

    internal static void TutorialScene()
    {
        var cam = C<Camera>(null, "Main Camera", typeof(CameraShakeScript));
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        // Two trigger strips, 40 wide and tagged Border, at y 5.5 and -5.5. The movement lesson
        // waits for the hero to hit the upper one.
        foreach (float y in new[] { 5.5f, -5.5f })
        {
            var border = C<BoxCollider2D>(null, y > 0 ? "Ceiling" : "Water");
            border.tag = "Border"; border.isTrigger = true; border.size = new Vector2(40, 1);
            border.transform.position = new Vector3(0, y, 0);
        }

        var parachute = Host.Prefab("Parachute", typeof(Animator), typeof(AudioSource), typeof(BoxCollider2D), typeof(ParachuteManScript));
        parachute.GetComponent<BoxCollider2D>().isTrigger = true;
        // The same spawner is later handed to the "parachutes" pool, so the prefab and the pool
        // share one instance.
        parachute.GetComponent<ParachuteManScript>().spawner = Interval(new Vector3(-3.5f, 6, 0), new Vector3(0, -2, 0));
        var climber = Host.Prefab("Climber", typeof(Animator), typeof(BoxCollider2D), typeof(IntroClimberScript));
        climber.GetComponent<BoxCollider2D>().size = new Vector2(1, 1.5f);
        var climbers = ScriptableObject.CreateInstance<PatternSpawner>();
        // Climbers start from IntroClimberScript.SpawnPosition and move left at 6 units per
        // second.
        climbers.Position = new GenerationPosition(false, IntroClimberScript.SpawnPosition, Vector3.zero);
        climbers.Delay = new GenerationInterval(false, 1000, 0);
        climbers.Speed = new Speed(false, new Vector3(-6, 0, 0), Vector3.zero);
        var c = climber.GetComponent<IntroClimberScript>();
        c.spawner = climbers;
        c.top = C<BoxCollider2D>(climber, "Top"); c.bot = C<BoxCollider2D>(climber, "Bot"); c.up = C<BoxCollider2D>(climber, "Up");
        // The three child colliders are 0.1 by 0.1, each raised 0.7 on the climber.
        foreach (BoxCollider2D part in new[] { c.top, c.bot, c.up }) { part.size = new Vector2(0.1f, 0.1f); part.offset = new Vector2(0, 0.7f); }
        var baron = Host.Prefab("Baron", typeof(Animator), typeof(BoxCollider2D), typeof(IntroBaron));
        baron.GetComponent<BoxCollider2D>().size = new Vector2(2.5f, 3);
        // Barons enter at x 11 and move left at 5 units per second.
        baron.GetComponent<IntroBaron>().spawner = Interval(new Vector3(11, 0, 0), new Vector3(-5, 0, 0));
        baron.GetComponent<IntroBaron>().shield = Child(baron, "Shield");

        var level = C<IntroLevel>(null, "IntroLevel");
        level.pooler = Pooler("IntroPooler");
        // The pool names, sizes and spawners must match those of the prefabs and spawners built
        // above. The coins pool has no prefab.
        level.tutorialPooler = Pooler("TutorialPooler", new PrefabPool { Name = "coins" },
            new PrefabPool { Name = "parachutes", prefab = parachute, PoolSize = 2, Spawner = parachute.GetComponent<ParachuteManScript>().spawner },
            new PrefabPool { Name = "climbers", prefab = climber, PoolSize = 4, Spawner = climbers },
            new PrefabPool { Name = "barons", prefab = baron, PoolSize = 5, Spawner = baron.GetComponent<IntroBaron>().spawner });
        level.fade = Make("Fade", typeof(SpriteRenderer));
        level.bookPage = C<Animator>(null, "BookPage");
        // The book page, cloud hand and cloud event start inactive. The cut-scene test waits for
        // the book page to become active.
        level.bookPage.gameObject.SetActive(false);
        var cloud = C<CloudEvent>(null, "CloudEvent");
        cloud.hand = Make("CloudHand", typeof(Animator));
        cloud.hand.SetActive(false);
        cloud.handDelay = 1; cloud.handTransitionTime = 0.5f;
        cloud.targetMHpos = new Vector3(-2, 1, 0); cloud.diff = Vector3.up; cloud.start = new Vector3(10, 3, 0); cloud.pos = new Vector3(-2, 3, 0);
        level.cloudEvent = cloud.gameObject;
        cloud.gameObject.SetActive(false);

        var tutorial = C<Tutorial>(null, "Tutorial", typeof(SpriteRenderer));
        tutorial.MovementTutorialInterval = 1; tutorial.EventInterval = 1;
        // Local helper that adds a named Text under the tutorial object.
        Text T(string n) { return C<Text>(tutorial.gameObject, n); }
        tutorial.movement = T("Movement"); tutorial.attack = T("Attack"); tutorial.life = T("Life");
        tutorial.coin = T("Coin"); tutorial.parachute = T("Parachute"); tutorial.hint = T("Hint");
        tutorial.BonusPointer = C<Image>(tutorial.gameObject, "BonusPointer");
        tutorial.hand = C<TutorialHand>(null, "TutorialHand", typeof(Animator));
        tutorial.hand.transitionTime = 0.5f; tutorial.hand.offset = Vector3.up;
        // Its y of 1.5 is the height the attack lesson checks for the hero.
        tutorial.hand.holdPosition = new Vector3(-3.5f, 1.5f, -0.5f);
        tutorial.hand.gameObject.SetActive(false);
        var text = C<TutorialText>(null, "TutorialText");
        text.text = C<Text>(text.gameObject, "Text");
        // The same hints are used for both languages, so the shown text does not depend on the
        // language setting.
        text.russian = text.english = Hints;
        C<TutorialMask>(null, "TutorialMask");
        C<TutorialTap>(null, "TutorialTap", typeof(SpriteRenderer));
    }

    internal static void Comics()
    {
        C<Camera>(null, "Main Camera").tag = "MainCamera";
        var comics = C<ComicsScript>(null, "Comics");
        comics.top = C<Animator>(null, "Top"); comics.bot = C<Animator>(null, "Bot"); comics.transition = C<Animator>(null, "Transition");
        comics.skip = Btn(null, "Skip", new Vector3(7, 4, 0));
        // Three parts, pages and controls, indexed together. Only part 0 starts active.
        comics.partObjs = new GameObject[3];
        comics.pages = new ComicsPage[3];
        comics.controls = new PushControl[3];
        for (int p = 0; p < 3; p++)
        {
            comics.partObjs[p] = Make("Part" + p);
            if (p > 0) comics.partObjs[p].SetActive(false);
            // Each page's last element is its button, which takes taps once fully shown.
            comics.controls[p] = Btn(comics.partObjs[p], "Next" + p, new Vector3(6, -4, 0));
            comics.controls[p].gameObject.AddComponent<ComicButton>();
            comics.pages[p] = new ComicsPage
            {
                elements = Enumerable.Range(0, 4).Select(i => C<SpriteRenderer>(comics.partObjs[p], "Frame" + i))
                    .Concat(new[] { comics.controls[p].GetComponent<SpriteRenderer>() }).ToArray()
            };
        }
        // Frame 2 of page 1 is placed at x -4. The shake test checks that it returns to exactly
        // this x.
        comics.pages[1].elements[2].transform.position = new Vector3(-4, 0, 0);
    }

    internal static MHControlScript Hero { get { return MHControlScript.Instance; } }

    /// <summary>
    /// Steps 1/30-second frames, calling frame before each step, until done holds or the time runs
    /// out. With 4 seconds that is at most about 120 frames. done is checked once more afterwards,
    /// so a condition first met on the last frame still passes. On timeout the message shows the
    /// time and the first logged exception.
    /// </summary>
    static void RunUntil(Func<bool> done, float seconds, Action frame = null)
    {
        for (float end = Time.time + seconds; !done() && Time.time < end;)
        {
            if (frame != null) frame();
            Host.RunFrame(1f / 30);
        }
        Assert.True(done(), "timed out at " + Time.time + " " + Host.Exceptions.FirstOrDefault());
    }

    static void Touch(Vector3 world, TouchPhase phase) { Host.Touch(Host.ScreenPoint(world), phase); }

    /// <summary>
    /// Kept between frames and across Fly calls so the next frame can estimate the hero's vertical
    /// speed. xUnit creates a new test object for each test, so it starts at 0.
    /// </summary>
    float lastY;
    /// <summary>A player's hand on the climb control: held while the hero would end up below the height.</summary>
    Action Fly(float height)
    {
        return () =>
        {
            float y = Hero.transform.position.y;
            // Looks ten frames ahead at the last frame's rate. Example: y 0.5 falling from 0.6
            // gives 0.5 - 1 = -0.5, which is below 0.6, so the touch is held. Rising from 0.4
            // gives 1.5, so the touch is released.
            if (y + (y - lastY) * 10 < height) Touch(Hero.upControl.transform.position, TouchPhase.Stationary);
            lastY = y;
        };
    }

    static void Throw(float hold)
    {
        Vector3 at = Hero.fireControl.transform.position;
        // Holds a stationary touch on the fire control for hold seconds, releases it, then waits
        // 1.5 seconds for the throw to play out.
        for (float end = Time.time + hold; Time.time < end;) { Touch(at, TouchPhase.Stationary); Host.RunFrame(1f / 30); }
        Touch(at, TouchPhase.Ended);
        Host.Run(1.5f);
    }

    /// <summary>The player signs in as the menu opens, then opens the intro chapter: scene 4 loads.</summary>
    static void OpenTheIntroChapter()
    {
        BootPlay(SocialTests.Menu);
        SocialTests.OpenMenu();
        // Each menu step is followed by 2.5 seconds so its animation ends before the next tap.
        Tap(NewMenuScript.Instance.controls[0].gameObject);
        Host.Run(2.5f);
        // Chapter 1 comes selected; the intro chapter is picked, then opened.
        Tap(NewMenuScript.Instance.controls[4].gameObject);
        Host.Run(2.5f);
        Tap(NewMenuScript.Instance.controls[4].gameObject);
        RunUntil(() => LoadableObjectManager.loadedLevel == 4, 2);
    }

    /// <summary>Movement: tap, mask and text show the way until the hero hits the ceiling; then five climbers passed.</summary>
    void MovementAndObstacles()
    {
        // Gives the tutorial 1.2 seconds to enter its first lesson.
        Host.Run(1.2f);
        Assert.Equal(Tutorial.TutorialState.Movement, Tutorial.state);
        Assert.True(TutorialTap.Instance.gameObject.activeSelf && TutorialMask.Instance.gameObject.activeSelf);
        Assert.Equal(Hints[0], TutorialText.Instance.text.text);
        // Holds the climb control until the lesson leaves Movement, which happens when the hero
        // reaches the ceiling.
        RunUntil(() => Tutorial.state != Tutorial.TutorialState.Movement, 4, () => Touch(Hero.upControl.transform.position, TouchPhase.Stationary));
        Assert.False(TutorialText.Instance.gameObject.activeSelf || TutorialTap.Instance.gameObject.activeSelf);
        // Keeps the hero near 0.6 so climbers pass without a hit, until the counter reaches 5.
        RunUntil(() => Tutorial.MovingTutotialState == 5, 40, Fly(0.6f));
        Assert.EndsWith("5/5", InfoPanel.Instance.text.text);
        Host.Run(0.5f); // the full bar is cleared once, a second after it filled
        Assert.Single(TimerManager.timers, t => t.OnActivation.Method.Name == "Clear");
    }

    /// <summary>
    /// Taps the world origin over two frames. This dismisses a hint that pauses the game.
    /// </summary>
    static void TapSea()
    {
        Touch(Vector3.zero, TouchPhase.Began); Host.RunFrame(1f / 30);
        Touch(Vector3.zero, TouchPhase.Ended); Host.RunFrame(1f / 30);
    }

    [Fact]
    public void NewPlayerGoesThroughTheTutorialLessonsToTheMenuAndItIsSaved()
    {
        OpenTheIntroChapter();
        // A new player gets the cut-scene first, which must reach the comics (level 3) within 12
        // seconds. Skip returns to level 4.
        RunUntil(() => LoadableObjectManager.loadedLevel == 3, 12);
        Host.Run(0.5f);
        Tap(ComicsScript.Instance.skip.gameObject);
        RunUntil(() => LoadableObjectManager.loadedLevel == 4, 2);
        // The flag is cleared, so the cut-scene does not replay.
        Assert.False(IntroLevel.first);

        MovementAndObstacles();

        // Parachute: a climber hits, the hint pauses the game until a tap, a parachute repairs.
        var lives = StarScoreDisplay.Instance;
        // Keeping the hero low at -1.6 makes a climber hit him, which brings up the parachute
        // hint.
        RunUntil(() => TutorialText.Instance.gameObject.activeSelf, 6, Fly(-1.6f));
        Assert.Equal(Hints[2], TutorialText.Instance.text.text);
        Assert.True(PauseScript.paused);
        // Waits 1.6 seconds on the paused hint before tapping it away.
        Host.Run(1.6f);
        TapSea();
        float least = lives.value;
        // Each frame calls a new Fly closure, but the shared lastY keeps the speed estimate going.
        // least records the lowest lives value seen.
        RunUntil(() => Tutorial.Instance.hand.gameObject.activeSelf, 12, () => { Fly(-1.6f)(); least = Math.Min(least, lives.value); });
        // The hit takes lives from 3 to 2, and the parachute brings them back to 3.
        Assert.Equal(2, least);
        Assert.Equal(3, lives.value);

        // Target practice: the hand holds the hero; two hits on the training barons.
        RunUntil(() => Tutorial.state == Tutorial.TutorialState.Attack, 3);
        Assert.Equal(1.5f, Hero.transform.position.y, 2);
        Assert.True(TutorialTap.Instance.gameObject.activeSelf && TutorialTap.Instance.GetComponent<SpriteRenderer>().flipX);
        // At most four throws, stopping once two hits are counted.
        for (int i = 0; i < 4 && Tutorial.TargetPracticeState < 2; i++) Throw(0.8f);
        Assert.Equal(2, Tutorial.TargetPracticeState);
        Assert.Equal(new[] { "ACHIEVEMENT_ID_PLACEHOLDER" }, Host.Achievements);

        // Shield: the barons come, the game pauses on the hint until the shield gesture.
        RunUntil(() => Tutorial.state == Tutorial.TutorialState.Shield, 5, Fly(0.6f));
        Assert.Equal(Hints[4], TutorialText.Instance.text.text);
        // Swipes two units right from the bonus control over three frames, the gesture the shield
        // hint asks for.
        Vector3 at = Hero.bonus.transform.position;
        Touch(at, TouchPhase.Began); Host.RunFrame(1f / 30);
        Touch(at + Vector3.right * 2, TouchPhase.Moved); Host.RunFrame(1f / 30);
        Touch(at + Vector3.right * 2, TouchPhase.Ended); Host.RunFrame(1f / 30);
        Assert.True(Hero.Invincible);

        RunUntil(() => LoadableObjectManager.loadedLevel == 1, 25, Fly(0.6f));
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        // Clears the flag and reloads it, so the assertion checks the saved value, not the
        // in-memory one.
        GameState.TutorialFinished = false;
        GameState.load();
        Assert.True(GameState.TutorialFinished);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void IntroCutSceneRunsToTheComicsWhosePagesTurnOnTapsAndLeadToTheTutorial()
    {
        OpenTheIntroChapter();
        // With the flag unset, the chapter opens into the cut-scene.
        Assert.True(IntroLevel.first);
        Host.Run(3);
        // After 3 seconds of the cut-scene the hero must be above -2.5.
        Assert.True(Hero.transform.position.y > -2.5f);
        RunUntil(() => IntroLevel.Instance.bookPage.gameObject.activeSelf, 4);
        RunUntil(() => LoadableObjectManager.loadedLevel == 3, 4);
        Assert.False(IntroLevel.first);

        for (int page = 0; page < 3; page++)
        {
            Assert.Equal(page, ComicsScript.state);
            var next = ComicsScript.Instance.controls[page];
            // Taps bring the frames in; the page's button takes a tap once it is fully shown.
            RunUntil(() => next.gameObject.activeInHierarchy && next.GetComponent<BoxCollider>().enabled, 8, () => Touch(Vector3.zero, Time.frameCount % 2 == 0 ? TouchPhase.Began : TouchPhase.Ended));
            Host.Run(0.1f);
            Tap(next.gameObject);
        }
        RunUntil(() => LoadableObjectManager.loadedLevel == 4, 2);
        Host.Run(1.2f);
        Assert.Equal(Tutorial.TutorialState.Movement, Tutorial.state);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ComicsSecondPageShakesAFrameAndPutsItBack()
    {
        // Set before building, so the comics open on the second page.
        ComicsScript.state = 1;
        Host.Build(Comics);
        var frame = ComicsScript.Instance.pages[1].elements[2].transform;
        RunUntil(() => ComicsScript.Instance.controls[1].GetComponent<BoxCollider>().enabled && ComicsScript.Instance.controls[1].gameObject.activeSelf, 8);
        Host.Run(1);
        Assert.Equal(-4f, frame.position.x, 3);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ParachuteLessonEndsAlsoForAHeroWhoCatchesAParachuteUnhurt()
    {
        // As the comics hand over to the tutorial.
        BootPlay(null);
        // Loads level 4 directly, as the comics do, without passing through the menu.
        CustomLoadingManager.world = -1;
        LoadableObjectManager.LoadLevel(4);
        MovementAndObstacles();
        // Flying at 0.6 keeps the hero clear of climbers, yet the parachute hint still appears.
        RunUntil(() => TutorialText.Instance.gameObject.activeSelf, 6, Fly(0.6f));
        Host.Run(1.6f);
        TapSea();
        RunUntil(() => Tutorial.Instance.hand.gameObject.activeSelf, 12, Fly(0.6f));
        // With no hit, the parachute adds a life, reaching 4, one more than the 3 the first test
        // ends with.
        Assert.Equal(4, StarScoreDisplay.Instance.value);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void PlayerWhoFinishedTheTutorialOpensTheIntroChapterStraightIntoIt()
    {
        // Set before opening, so the chapter skips the cut-scene and goes straight to the
        // tutorial.
        GameState.TutorialFinished = true;
        OpenTheIntroChapter();
        Assert.False(IntroLevel.first);
        Host.Run(1.2f);
        Assert.Equal(Tutorial.TutorialState.Movement, Tutorial.state);
        Assert.Empty(Host.Exceptions);
    }
}
