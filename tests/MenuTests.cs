/*
 * Walks the main menu scene from boot through its pages, chapters, maps and level previews,
 * tapping controls by GameObject name. BuildMenu lays out the scene, and SaveBefore writes a save
 * file with BinaryFormatter before boot. Saved reads that file back to check what the menu stored.
 * OpenMenu, OpenMap and OpenPreview chain together to reach deeper pages, while Press and Click
 * step frames after each input so that page flips and message-box animations finish before the
 * asserts. Shown tests visibility with GameObject.Find, which only sees active objects, so a page
 * counts as shown only while it and all its parents are active.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The main menu (scene 1) from boot, through its pages, chapters, maps and previews.
public class MenuTests : GameTest
{
    // The page each of NewMenuScript's 35 controls sits on (25 and 26 are the maps' shop buttons).
    static readonly string[] ControlPage = {
        "main", "main", "ChallengePreview", "chapt", "chapt", "chapt", "chapt", "LvlPreview", "chapt", "chapt",
        "main", "shop", "shop", "shop", "garage", "lavka", "LvlPreview", "main", "exit", "exit",
        "IAP", "main", "ChallengePreview", "CloackRoom", "shop", "map1", "map2", "main", "Contact", "Contact",
        "main", "main", "chapt", "main", "LvlPreview" };

    /// <summary>
    /// Each call makes a separate 100×100 sprite, which lets Assert.Same tell one sprite slot from
    /// another.
    /// </summary>
    static Sprite Art() { return Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), Vector2.zero); }
    static Sprite[] Arts(int n) { return Enumerable.Range(0, n).Select(i => Art()).ToArray(); }
    /// <summary>
    /// Makes a child named name carrying the extra types followed by T, and returns its T
    /// component.
    /// </summary>
    static T Add<T>(GameObject parent, string name, params Type[] more) where T : Component
    {
        return Child(parent, name, more.Concat(new[] { typeof(T) }).ToArray()).GetComponent<T>();
    }

    // Scene 1 as NewMenuScript finds it: pages under the book's page, each control a PushControl with a BoxCollider
    // on a spot of its own, the two maps, message box, coin panel, sounds, quest display, sprites, the hero's weapon.
    internal static void BuildMenu()
    {
        // Set back to z = -10 so that the controls at z 0 lie in front of the camera that Tap goes
        // through.
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" }.transform.position = new Vector3(0, 0, -10);
        // Controls are laid out 12 to a row, 1.3 apart, from (-7.5, 4.3). For example, slot 13
        // gives x = -7.5 + 1.3 = -6.2 and y = 4.3 - 1.3 = 3.0.
        int slot = 0;
        Func<GameObject, string, PushControl> control = (parent, name) =>
        {
            var c = Add<PushControl>(parent, name, typeof(SpriteRenderer), typeof(BoxCollider));
            c.transform.position = new Vector3(-7.5f + slot % 12 * 1.3f, 4.3f - slot++ / 12 * 1.3f, 0);
            return c;
        };
        // Every page starts inactive; the test turns "main" on after all pages exist.
        Func<GameObject, string, GameObject> page = (parent, name) => { var p = Child(parent, name, typeof(SpriteRenderer)); p.SetActive(false); return p; };

        // The hero keeps his weapon asleep outside the game: a disabled component stands for that.
        var weapon = Make("Weapon", typeof(SpriteRenderer), typeof(AudioSource), typeof(WeaponScript)).GetComponent<WeaponScript>();
        weapon.looks = Arts(5);
        weapon.enabled = false;
        Make("Sprites", typeof(SpriteManager)).GetComponent<SpriteManager>().MoustacheSprites = Arts(4);
        var sounds = Make("MenuSounds", typeof(MenuSounds)).GetComponent<MenuSounds>();
        sounds.sources = Enumerable.Range(0, 4).Select(i => Add<AudioSource>(sounds.gameObject, "Sound" + i)).ToArray();

        var money = Make("Money", typeof(MoneyInfo)).GetComponent<MoneyInfo>();
        // Each assignment inside the call sets the panel field first, so the coin Text ends up as
        // that panel's child.
        money.text = Add<Text>(money.primary = Child(money.gameObject, "primary"), "coins");
        money.altText = Add<Text>(money.secondary = Child(money.gameObject, "secondary"), "coins");
        money.words = Add<Text>(money.gameObject, "words");
        money.texts = new[] { "ru", "en" };

        var box = Make("MessageBox", typeof(Canvas), typeof(MessageBox)).GetComponent<MessageBox>();
        box.Animation = Arts(10);
        // Panel 0 is the notification and panel 1 the confirm box, and each gets its own text.
        box.panels = new[] { Add<Image>(box.gameObject, "notification"), Add<Image>(box.gameObject, "confirm") };
        box.text = Add<Text>(box.notification = box.panels[0].gameObject, "text");
        box.text2 = Add<Text>(box.confirm = box.panels[1].gameObject, "text");
        box.OKbutton = Add<Button>(box.notification, "OK", typeof(Image));
        box.confirmButton = Add<Button>(box.confirm, "Confirm", typeof(Image));
        box.cancelButton = Add<Button>(box.confirm, "Cancel", typeof(Image));
        box.ConfirmImage = box.confirmButton.GetComponent<Image>();
        box.ButtonNotices = new[] { Add<Text>(box.confirmButton.gameObject, "label") };
        box.CancelText = Add<Text>(box.cancelButton.gameObject, "label");
        // These listeners are what Click's onClick.Invoke reaches. OK and Confirm both call
        // Confirm, and Cancel calls Cancel.
        box.OKbutton.onClick.AddListener(box.Confirm);
        box.confirmButton.onClick.AddListener(box.Confirm);
        box.cancelButton.onClick.AddListener(box.Cancel);

        var quests = Make("QuestDisplay", typeof(MenuQuestDisplay)).GetComponent<MenuQuestDisplay>();
        quests.tasks = Enumerable.Range(0, 3).Select(i => Add<Text>(quests.gameObject, "task" + i)).ToArray();
        quests.LvName = Add<Text>(quests.gameObject, "name");
        quests.moustache = Add<SpriteRenderer>(quests.gameObject, "moustache");
        quests.moustacheSprites = Arts(4);
        var record = Make("ChallengeInfo", typeof(ChallengeInfo)).GetComponent<ChallengeInfo>();
        record.record = Add<Text>(record.gameObject, "record");

        var menu = Make("Menu", typeof(SpriteRenderer), typeof(Animator), typeof(Purchaser), typeof(NewMenuScript)).GetComponent<NewMenuScript>();
        menu.premium = menu.GetComponent<Purchaser>();
        menu.bookBackground = Make("BookBackground", typeof(SpriteRenderer), typeof(Animator));
        menu.Intro = Make("Intro", typeof(Animator), typeof(MainMenuActivator)).GetComponent<Animator>();
        menu.Intro.gameObject.SetActive(false);
        menu.Transition = Make("Transition", typeof(Animator)).GetComponent<Animator>();
        menu.book = Make("book", typeof(SpriteRenderer));
        menu.book.SetActive(false);
        menu.page = page(menu.book, "page");

        // All sixteen pages hang under the book's page, so the book's state also decides whether
        // any of them is shown.
        var pages = new Dictionary<string, GameObject>();
        foreach (string name in new[] { "main", "chapt", "shop", "garage", "lavka", "IAP", "CloackRoom", "Contact", "LvlPreview",
            "ChallengePreview", "exit", "Authors", "Authors2", "Authors3", "map1", "map2" })
            pages[name] = page(menu.page, name);
        pages["main"].SetActive(true);
        // Reflection fills each public GameObject field of NewMenuScript whose name matches a page
        // key, such as main, chapt or LvlPreview. A page name must therefore match its field name
        // exactly to be assigned.
        foreach (var f in typeof(NewMenuScript).GetFields().Where(f => f.FieldType == typeof(GameObject) && pages.ContainsKey(f.Name)))
            f.SetValue(menu, pages[f.Name]);
        menu.AuthorPages = new[] { pages["Authors"], pages["Authors2"], pages["Authors3"] };

        // Control i goes on the page ControlPage[i] names and is called "control i", the name
        // Press looks up.
        menu.controls = Enumerable.Range(0, 35).Select(i => (BaseControl)control(pages[ControlPage[i]], "control " + i)).ToArray();
        menu.chapterObjs = new[] { 4, 5, 8, 9 }.Select(i => menu.controls[i].gameObject).ToArray();
        menu.previews = Enumerable.Range(0, 4).Select(i => page(menu.chapt, "preview" + i)).ToArray();
        menu.descriptions = Enumerable.Range(0, 4).Select(i => page(menu.chapt, "description" + i)).ToArray();
        menu.border = Add<PointerScript>(menu.chapt, "border", typeof(SpriteRenderer));
        // The chapter entrance is control 32 itself, so Shown("control 32") tells whether the
        // secret chapter is open.
        menu.ChapterEntrance = menu.controls[32].gameObject;
        menu.World1Pics = Enumerable.Range(0, 10).Select(i => page(menu.LvlPreview, "w1-pic" + i)).ToArray();
        menu.World2Pics = Enumerable.Range(0, 10).Select(i => page(menu.LvlPreview, "w2-pic" + i)).ToArray();

        menu.newChapters = new NewChapterScript[2];
        // World w's map is "map1" or "map2". Its shop is control 25 + w, and it gets a back, a
        // select and ten level controls named after the map, with an icon and a lock under each
        // level.
        for (int w = 0; w < 2; w++)
        {
            GameObject map = pages["map" + (w + 1)];
            var chapter = new NewChapterScript { main = map, transitionTime = 0.5f, shop = (PushControl)menu.controls[25 + w] };
            chapter.back = control(map, map.name + " back");
            chapter.select = control(map, map.name + " select");
            chapter.levels = Enumerable.Range(0, 10).Select(i => control(map, map.name + " level " + i)).ToArray();
            chapter.lockIcons = chapter.levels.Select(l => Add<SpriteRenderer>(l.gameObject, "icon")).ToArray();
            chapter.locks = chapter.levels.Select(l => Child(l.gameObject, "lock", typeof(SpriteRenderer))).ToArray();
            chapter.mh = Add<MovingObject>(map, "marker", typeof(SpriteRenderer));
            chapter.handAnim = Add<Animator>(map, "hand", typeof(SpriteRenderer));
            chapter.handRend = chapter.handAnim.GetComponent<SpriteRenderer>();
            menu.newChapters[w] = chapter;
        }
        // The entrance sits on map2, so it can only show while that map is active.
        menu.MapEntrance = page(pages["map2"], "MapEntrance");
        // Each author page gets a switch and a back control, named by page index: "switch 0" to
        // "switch 2" and "back 0" to "back 2".
        menu.AuthorSwitch = menu.AuthorPages.Select((p, i) => (BaseControl)control(p, "switch " + i)).ToArray();
        menu.backControls = menu.AuthorPages.Select((p, i) => (BaseControl)control(p, "back " + i)).ToArray();
        menu.RealMerch = new[] { control(pages["garage"], "merch 0"), control(pages["lavka"], "merch 1") };
    }

    static NewMenuScript M { get { return NewMenuScript.Instance; } }
    /// <summary>
    /// GameObject.Find returns only active objects, so a false result also covers an object that
    /// exists but is hidden.
    /// </summary>
    static bool Shown(string name) { return GameObject.Find(name) != null; }
    /// <summary>
    /// Three moustaches on each of ten levels; tests that change it clone it first, because the
    /// array is shared.
    /// </summary>
    static readonly int[] Gold = Enumerable.Repeat(3, 10).ToArray();

    // Boots to the menu; the intro clip sends its Transition event and the book opens.
    static void OpenMenu()
    {
        // The first second at 60 fps boots into the menu; then the Transition event is sent to the
        // intro as its clip would, and half a second opens the book.
        Boot(BuildMenu);
        Host.Run(1f, 1f / 60);
        M.Intro.gameObject.SendMessage("Transition");
        Host.Run(0.5f, 1f / 60);
    }

    /// <summary>
    /// Control 0 opens the chapters, then the chapter control opens its map: 5 leads to map1 and 8
    /// to map2 in the tests below.
    /// </summary>
    static void OpenMap(int chapterControl)
    {
        OpenMenu();
        Press("control 0");
        Press("control " + chapterControl);
    }

    // Taps a shown control, then runs frames while the page flips.
    static void Press(string name, float seconds = 1.5f)
    {
        // The assert fails with the name if the control is hidden, since GameObject.Find sees only
        // active objects.
        GameObject g = GameObject.Find(name);
        Assert.True(g != null, name + " is not shown");
        Tap(g);
        Host.Run(seconds, 1f / 60);
    }

    // A message box button, clicked once the box's opening animation shows it.
    static void Click(Button button)
    {
        // The button must be shown and interactable, as a real click would need; then half a
        // second lets the box close.
        Assert.True(button.gameObject.activeInHierarchy && button.interactable, button.name + " cannot be clicked");
        button.onClick.Invoke();
        Host.Run(0.5f, 1f / 60);
    }

    // The save that the player's earlier sessions left.
    static void SaveBefore(int coins = 0, int progress = 1, int[] world1 = null, int[] world2 = null, bool tutorial = true)
    {
        // The array lengths of 4, 4, 9 and 10 per world are what these tests give the save. By
        // default the save has no coins, progress 1, no moustaches and the tutorial finished.
        var data = new GameState.SaveData
        {
            version = GameState.Version, coins = coins, progress = progress, TutorialFinished = tutorial,
            GarageGrades = new int[4], LavkaGrades = new int[4], CloakRoomState = new int[9],
            World1Quests = world1 ?? new int[10], World2Quests = world2 ?? new int[10], MusicVolume = 1, SoundVolume = 1,
        };
        // Written to the same path that Saved reads, so the menu's writes during a test can be
        // checked against it.
        using (FileStream f = File.Create(Application.persistentDataPath + "/saveData.dat")) new BinaryFormatter().Serialize(f, data);
    }

    static GameState.SaveData Saved()
    {
        using (FileStream f = File.OpenRead(Application.persistentDataPath + "/saveData.dat"))
            return (GameState.SaveData)new BinaryFormatter().Deserialize(f);
    }

    // Each page through GoToMenu and back.
    [Theory]
    [InlineData("control 10", "shop", "control 11")]
    [InlineData("control 1", "ChallengePreview", "control 22")]
    [InlineData("control 27", "Authors", "back 0")]
    [InlineData("control 30", "Contact", "control 28")]
    [InlineData("control 21", "IAP", "control 20")]
    [InlineData("control 0", "chapt", "control 3")]
    public void MenuControlsOpenTheirPageAndBackReturns(string open, string target, string back)
    {
        // A control on the main page opens the target page and hides main, and the target's own
        // back control restores main.
        OpenMenu();
        Press(open);
        Assert.True(Shown(target) && !Shown("main"));
        Press(back);
        Assert.True(Shown("main") && !Shown(target));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void AuthorsLastPageGivesItsHundredCoinsOnce()
    {
        OpenMenu();
        Press("control 27");
        // Two switches lead to the third author page, where the reward notice appears. The reward
        // flag is already saved while the notice is still open.
        Press("switch 0");
        Press("switch 1");
        Assert.True(Shown("Authors3") && Shown("notification"));
        Assert.True(Saved().AuthorRewardGiven);
        Click(MessageBox.Instance.OKbutton);
        // Closing the notice leaves 100 coins both in memory and in the save, and gives the
        // controls back.
        Assert.True(GameState.coins == 100 && Saved().coins == 100);
        Assert.True(M.controls[0].Active && M.backControls[2].Active);

        // A second round reaches the third page again with no notice and no further coins, because
        // the saved flag stops the reward.
        Press("switch 2");
        Press("switch 0");
        Press("switch 1");
        Assert.True(Shown("Authors3") && !Shown("notification"));
        Assert.Equal(100, GameState.coins);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void EscapeOrPowerLeadToExitWhichQuits()
    {
        OpenMenu();
        // The Escape key opens the exit page, hiding main and with it control 17.
        Host.Key(KeyCode.Escape, down: true);
        Host.Run(1.5f, 1f / 60);
        Assert.True(Shown("exit") && !Shown("main") && !Shown("control 17"));
        // Control 19 goes back to main without quitting; control 17 on main opens the exit page
        // again, and control 18 quits.
        Press("control 19");
        Assert.True(Shown("main") && Shown("control 17") && !Application.quitRequested);
        Press("control 17");
        Press("control 18");
        Assert.True(Application.quitRequested);
        Assert.Empty(Host.Exceptions);
    }

    // Chapters open as the progress says; play points at the current one, a second tap opens it.
    [Fact]
    public void PlayPointsAtTheCurrentChapterAndASecondTapOpensItsMap()
    {
        // Progress 13 opens two chapters, split as 10 levels in world 1 and 3 in world 2, as the
        // asserted counts show.
        SaveBefore(progress: 13);
        OpenMenu();
        Assert.Equal(2, M.openedChapters);
        Assert.Equal(new[] { 10, 3 }, M.newChapters.Select(c => c.opened));
        Press("control 0");
        // Play shows the chapters with the preview of the current chapter; tapping it a second
        // time opens map2 and sets world 1.
        Assert.True(Shown("chapt") && Shown("preview2") && !Shown("preview1"));
        Press("control 8");
        Assert.True(Shown("map2") && !Shown("chapt") && CustomLoadingManager.world == 1);
        // With three levels open in world 2, the first three levels are active and unlocked, and
        // the fourth is inactive with its lock shown.
        Assert.Equal(new[] { true, true, true, false }, M.newChapters[1].levels.Take(4).Select(l => l.Active));
        Assert.Equal(new[] { false, false, false, true }, M.newChapters[1].locks.Take(4).Select(l => l.activeSelf));
        Assert.Empty(Host.Exceptions);
    }

    [Theory]
    [InlineData("control 4", 4, "")]
    [InlineData("control 9", 1, "ChallengePreview")]
    public void TheTutorialAndSurvivalChaptersStartOnTheSecondTap(string chapter, int scene, string page)
    {
        SaveBefore(progress: 13);
        OpenMenu();
        Press("control 0");
        Press(chapter);
        // The first tap only selects the chapter, so the menu stays in scene 1 on the chapters
        // page.
        Assert.True(Shown("chapt") && SceneManager.GetActiveScene().buildIndex == 1);
        Press(chapter);
        // The tutorial chapter, control 4, loads scene 4 with world -1. The survival chapter,
        // control 9, stays in scene 1 on its preview and sets GameState.challenge.
        Assert.Equal(scene, SceneManager.GetActiveScene().buildIndex);
        if (scene == 4) Assert.Equal(-1, CustomLoadingManager.world);
        else Assert.True(Shown(page) && GameState.challenge);
    }

    [Fact]
    public void LockedChaptersCannotBeTappedAndTheFirstGameAsksAboutTheTutorial()
    {
        SaveBefore(progress: 4, tutorial: false);
        OpenMenu();
        Press("control 0");
        // At progress 4 the second world is locked, so tapping it leaves its preview hidden.
        Press("control 8");
        Assert.False(Shown("preview2"));
        Press("control 5");
        // With the tutorial unfinished, the first chapter tap shows a notice instead of the map,
        // and the save already marks the tutorial finished.
        Assert.True(Shown("notification") && !Shown("map1"));
        Assert.True(Saved().TutorialFinished);
        Click(MessageBox.Instance.OKbutton);
        // After the notice is closed, the same tap opens map1 and sets world 0.
        Press("control 5");
        Assert.True(Shown("map1") && CustomLoadingManager.world == 0);
        Assert.Empty(Host.Exceptions);
    }

    // The map shows each level's moustaches; world 2 past its first level costs 200 coins.
    [Fact]
    public void WorldTwoPastItsFirstLevelIsPaidForOnceWithTwoFreeDoubleGames()
    {
        SaveBefore(coins: 450, progress: 13, world1: Gold, world2: new[] { 3, 1, 0, 0, 0, 0, 0, 0, 0, 0 });
        OpenMap(8);
        Sprite[] moustaches = SpriteManager.Instance.MoustacheSprites;
        // The icons follow world 2's saved counts 3, 1 and 0, while the fourth level, beyond
        // progress, has no sprite.
        Assert.Equal(new[] { moustaches[3], moustaches[1], moustaches[0], null }, M.newChapters[1].lockIcons.Take(4).Select(r => r.sprite));

        Press("map2 level 1");
        // Level 1 of world 2 asks for confirmation instead of opening the preview. Asking has
        // already given two double-coin games and saved that they were given.
        Press("map2 level 1");
        Assert.True(Shown("confirm") && !Shown("LvlPreview"));
        Assert.Equal(2, GameState.DoubleCoins);
        Assert.True(Saved().FreeSurvivalGiven);
        // Two confirms in a row take the 200 coins only once: 450 - 200 = 250, both in memory and
        // in the save.
        MessageBox.Instance.confirmButton.onClick.Invoke(); // a double tap pays once
        Click(MessageBox.Instance.confirmButton);
        Assert.True(GameState.coins == 250 && GameState.World2Unlocked);
        Assert.True(Saved().coins == 250 && Saved().World2Unlocked);

        // Once world 2 is paid for, one tap on level 1 opens its preview.
        Press("map2 level 1");
        Assert.True(Shown("LvlPreview"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void WorldTwoRefusesThePlayerShortOfCoinsAndGivesTheDoubleGamesOnlyOnce()
    {
        SaveBefore(coins: 150, progress: 13);
        OpenMap(8);
        Press("map2 level 1");
        Press("map2 level 1");
        // With 150 of the 200 coins, Confirm cannot be pressed, and the map's level controls are
        // inactive until the box is cancelled.
        Assert.False(MessageBox.Instance.confirmButton.interactable);
        Assert.False(M.newChapters[1].levels[0].Active);
        Click(MessageBox.Instance.cancelButton);
        Assert.True(M.newChapters[1].levels[0].Active);
        // Asking a second time and cancelling leaves the coins at 150 and the double games at 2,
        // not 4, and world 2 stays locked.
        Press("map2 level 1");
        Click(MessageBox.Instance.cancelButton);
        Assert.True(GameState.coins == 150 && GameState.DoubleCoins == 2);
        Assert.False(GameState.World2Unlocked || Shown("LvlPreview"));

        // The first level is free; the preview, and the map's shop, come back to the map, and the map to the chapters.
        Press("map2 level 0");
        Press("map2 level 0");
        Assert.True(Shown("LvlPreview") && Shown("w2-pic0"));
        // Control 16 is the preview's back; control 26 is map2's shop, whose back, control 11,
        // returns to map2 because that is where the shop was opened from.
        Press("control 16");
        Assert.True(Shown("map2") && !Shown("LvlPreview"));
        Press("control 26");
        Assert.True(Shown("shop") && !Shown("map2"));
        Press("control 11");
        Assert.True(Shown("map2") && !Shown("shop"));
        Press("map2 back");
        Assert.True(Shown("chapt") && !Shown("map2"));
        Assert.Empty(Host.Exceptions);
    }

    // The preview types the level's quests; start loads the game at that level.
    [Fact]
    public void PreviewShowsTheLevelsQuestsAndStartLoadsTheGameAtThatLevel()
    {
        SaveBefore(progress: 4, world1: new[] { 3, 3, 2, 0, 0, 0, 0, 0, 0, 0 });
        OpenMap(5);
        // The quests of world 0, level 2 are replaced before the preview opens, so the display can
        // only show them if it reads them when the level is chosen.
        EventInfo info = SpawnerScript.EventInfos[0][2];
        info.quests = new[]
        {
            new Quest { main = true, target = 10, messages = new[] { "ru 10", "Fly 10 km" } },
            new Quest { target = 5, messages = new[] { "ru 5", "Down 5 birds" } },
        };
        Press("map1 level 2");
        // The longer run on the second tap gives the preview time to type its quests out in full.
        Press("map1 level 2", 2.5f);
        Assert.True(Shown("LvlPreview") && Shown("w1-pic2"));
        MenuQuestDisplay display = MenuQuestDisplay.Instance;
        Assert.Equal(info.quests.Select(q => q.messages[GameState.LanguageId]), display.tasks.Take(2).Select(t => t.text));
        Assert.Equal(info.LevelName, display.LvName.text);
        // Level 2 has two moustaches saved, so the display shows sprite 2 at full alpha.
        Assert.Same(display.moustacheSprites[2], display.moustache.sprite);
        Assert.Equal(1f, display.moustache.color.a, 2);
        Assert.Empty(Host.Exceptions);

        // Control 7, the preview's start, loads scene 2 with world 0 and level 2.
        Press("control 7");
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.True(CustomLoadingManager.world == 0 && CustomLoadingManager.level == 2);
    }

    // The preview's level unlock (control 34) through the billing stand-in.
    static void OpenPreview(int level)
    {
        // With progress 3, level 2 is the latest open level and one tap opens its preview; any
        // other level needs a first tap to select it.
        SaveBefore(coins: 10, progress: 3, world1: new[] { 3, 2, 0, 0, 0, 0, 0, 0, 0, 0 });
        OpenMap(5);
        if (level != 2) Press("map1 level " + level);
        Press("map1 level " + level);
        Assert.True(Shown("LvlPreview"));
    }

    [Fact]
    public void UnpaidLevelUnlockChangesNothingAndGivesTheControlsBack()
    {
        OpenPreview(2);
        Press("control 34");
        // Progress 0 for the level and unchanged coins and progress show the unpaid answer touched
        // nothing.
        Assert.Equal(0, SpawnerScript.EventInfos[0][2].progress);
        Assert.True(GameState.coins == 10 && GameState.progress == 3);
        Assert.True(M.controls[7].Active && M.controls[34].Active);
        Assert.Empty(Host.Exceptions);
    }

    [Theory]
    [InlineData(2, 75, 4)]
    [InlineData(1, 30, 3)]
    public void PaidLevelUnlockGivesThreeMoustachesAndTheCoinsLeft(int level, int gain, int progress)
    {
        // Level 2 has no moustaches, so all three pay 20 + 25 + 30 = 75 and progress goes from 3
        // to 4. Level 1 already has two, so only the third's 30 is paid and progress stays at 3.
        OpenPreview(level);
        Billing.AppStore.AnswerPaid(true);
        Press("control 34");
        Assert.Equal(3, SpawnerScript.EventInfos[0][level].progress);
        Assert.Equal(new[] { 10 + gain, progress, progress }, new[] { GameState.coins, GameState.progress, M.newChapters[0].opened });
        // The unlock's collider is off, the display shows the three-moustache sprite, and the save
        // holds both the new count and the coins.
        Assert.False(M.controls[34].GetComponent<Collider>().enabled);
        Assert.Same(MenuQuestDisplay.Instance.moustacheSprites[3], MenuQuestDisplay.Instance.moustache.sprite);
        Assert.True(Saved().World1Quests[level] == 3 && Saved().coins == 10 + gain);
        Assert.True(M.controls[7].Active);
        Assert.Empty(Host.Exceptions);
    }

    // All gold opens the secret chapter; its entrance, or the map's glide back from a game, loads it.
    [Theory]
    [InlineData(3, true)]
    [InlineData(2, false)]
    public void AllGoldOpensTheSecretChapterWhoseEntranceLoadsIt(int last, bool open)
    {
        // Cloned so that changing the last level leaves the shared Gold array intact for other
        // tests.
        int[] world2 = (int[])Gold.Clone();
        world2[9] = last;
        SaveBefore(progress: 20, world1: Gold, world2: world2);
        OpenMenu();
        Press("control 0");
        // The entrance shows only when every level of both worlds has three moustaches; one level
        // at 2 keeps it hidden.
        Assert.Equal(open, Shown("control 32"));
        Assert.Empty(Host.Exceptions);
        if (!open) return;
        // Tapping the entrance loads scene 2 with world 2, the secret chapter.
        Press("control 32");
        Assert.True(CustomLoadingManager.world == 2 && SceneManager.GetActiveScene().buildIndex == 2);
    }

    [Fact]
    public void BackFromTheLastGoldLevelTheMapGlidesToTheSecretEntranceAndLoadsIt()
    {
        SaveBefore(progress: 20, world1: Gold, world2: Gold);
        // As LevelClearedScript.BackToSecret leaves it.
        LevelClearedScript.LaunchSecret = true;
        NewMenuScript.JumpToMap = true;
        CustomLoadingManager.world = 1;
        Boot(BuildMenu);
        Host.RunFrame(1f / 60);
        // ShowMap with 1 opens map2 with its entrance shown.
        M.gameObject.SendMessage("ShowMap", 1);
        Assert.True(Shown("map2") && Shown("MapEntrance"));
        Assert.Empty(Host.Exceptions);
        // After about a second the menu clears LaunchSecret, hides the entrance and loads scene 2
        // with world 2.
        Host.Run(1.1f, 1f / 60);
        Assert.False(LevelClearedScript.LaunchSecret || Shown("MapEntrance"));
        Assert.True(CustomLoadingManager.world == 2 && SceneManager.GetActiveScene().buildIndex == 2);
    }
}
