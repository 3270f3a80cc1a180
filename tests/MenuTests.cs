using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Jobs J2-J5, J23, J24: the main menu (scene 1) from boot, through its book pages, chapters, maps and previews.
public class MenuTests : GameTest
{
    // Which page each of NewMenuScript's 35 controls sits on (25 and 26 are the maps' shop buttons).
    static readonly string[] ControlPage = {
        "main", "main", "ChallengePreview", "chapt", "chapt", "chapt", "chapt", "LvlPreview", "chapt", "chapt",
        "main", "shop", "shop", "shop", "garage", "lavka", "LvlPreview", "main", "exit", "exit",
        "IAP", "main", "ChallengePreview", "CloackRoom", "shop", "map1", "map2", "main", "Contact", "Contact",
        "main", "main", "chapt", "main", "LvlPreview" };

    static Sprite Art() { return Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), Vector2.zero); }

    /// <summary>Scene 1 as NewMenuScript finds it: the book's pages under one page object, each control a
    /// PushControl with a BoxCollider on a spot of its own, the two chapter maps, the message box, the coin
    /// panel, the sounds, the quest display, the shared sprites, and the hero's weapon (asleep in the menu).</summary>
    internal static void BuildMenu()
    {
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" }.transform.position = new Vector3(0, 0, -10);
        int slot = 0;
        Func<GameObject, string, PushControl> control = (parent, name) =>
        {
            GameObject g = Child(parent, name, typeof(SpriteRenderer), typeof(BoxCollider), typeof(PushControl));
            g.transform.position = new Vector3(-7.5f + slot % 12 * 1.3f, 4.3f - slot / 12 * 1.3f, 0);
            slot++;
            return g.GetComponent<PushControl>();
        };
        Func<GameObject, string, GameObject> page = (parent, name) =>
        {
            GameObject p = Child(parent, name, typeof(SpriteRenderer));
            p.SetActive(false);
            return p;
        };

        // The weapon lives with the hero, who sleeps it outside the game; a disabled component stands for that.
        var weapon = Make("Weapon", typeof(SpriteRenderer), typeof(AudioSource), typeof(WeaponScript)).GetComponent<WeaponScript>();
        weapon.looks = new[] { Art(), Art(), Art(), Art(), Art() };
        weapon.enabled = false;
        Make("Sprites", typeof(SpriteManager)).GetComponent<SpriteManager>().MoustacheSprites = new[] { Art(), Art(), Art(), Art() };

        var sounds = Make("MenuSounds", typeof(MenuSounds)).GetComponent<MenuSounds>();
        sounds.sources = new AudioSource[4];
        for (int i = 0; i < 4; i++) sounds.sources[i] = Child(sounds.gameObject, "Sound" + i, typeof(AudioSource)).GetComponent<AudioSource>();

        var money = Make("Money", typeof(MoneyInfo)).GetComponent<MoneyInfo>();
        money.primary = Child(money.gameObject, "primary");
        money.secondary = Child(money.gameObject, "secondary");
        money.text = Child(money.primary, "coins", typeof(Text)).GetComponent<Text>();
        money.altText = Child(money.secondary, "coins", typeof(Text)).GetComponent<Text>();
        money.words = Child(money.gameObject, "words", typeof(Text)).GetComponent<Text>();
        money.texts = new[] { "Монеты", "Coins" };

        var box = Make("MessageBox", typeof(Canvas), typeof(MessageBox)).GetComponent<MessageBox>();
        box.Animation = Enumerable.Range(0, 10).Select(i => Art()).ToArray();
        box.DefaultButton = Art();
        box.notification = Child(box.gameObject, "notification", typeof(Image));
        box.confirm = Child(box.gameObject, "confirm", typeof(Image));
        box.panels = new[] { box.notification.GetComponent<Image>(), box.confirm.GetComponent<Image>() };
        box.text = Child(box.notification, "text", typeof(Text)).GetComponent<Text>();
        box.text2 = Child(box.confirm, "text", typeof(Text)).GetComponent<Text>();
        box.OKbutton = Child(box.notification, "OK", typeof(Image), typeof(Button)).GetComponent<Button>();
        box.confirmButton = Child(box.confirm, "Confirm", typeof(Image), typeof(Button)).GetComponent<Button>();
        box.cancelButton = Child(box.confirm, "Cancel", typeof(Image), typeof(Button)).GetComponent<Button>();
        box.ConfirmImage = box.confirmButton.GetComponent<Image>();
        box.ButtonNotices = new[] { Child(box.confirmButton.gameObject, "label", typeof(Text)).GetComponent<Text>() };
        box.CancelText = Child(box.cancelButton.gameObject, "label", typeof(Text)).GetComponent<Text>();
        box.OKbutton.onClick.AddListener(box.Confirm);
        box.confirmButton.onClick.AddListener(box.Confirm);
        box.cancelButton.onClick.AddListener(box.Cancel);

        var quests = Make("QuestDisplay", typeof(MenuQuestDisplay)).GetComponent<MenuQuestDisplay>();
        quests.tasks = Enumerable.Range(0, 3).Select(i => Child(quests.gameObject, "task" + i, typeof(Text)).GetComponent<Text>()).ToArray();
        quests.LvName = Child(quests.gameObject, "name", typeof(Text)).GetComponent<Text>();
        quests.LvDesc = Child(quests.gameObject, "desc", typeof(Text)).GetComponent<Text>();
        quests.moustache = Child(quests.gameObject, "moustache", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        quests.moustacheSprites = new[] { Art(), Art(), Art(), Art() };

        var record = Make("ChallengeInfo", typeof(ChallengeInfo)).GetComponent<ChallengeInfo>();
        record.record = Child(record.gameObject, "record", typeof(Text)).GetComponent<Text>();

        var menu = Make("Menu", typeof(SpriteRenderer), typeof(Animator), typeof(Purchaser), typeof(NewMenuScript)).GetComponent<NewMenuScript>();
        menu.premium = menu.GetComponent<Purchaser>();
        menu.bookBackground = Make("BookBackground", typeof(SpriteRenderer), typeof(Animator));
        menu.Intro = Make("Intro", typeof(Animator), typeof(MainMenuActivator)).GetComponent<Animator>();
        menu.Intro.gameObject.SetActive(false);
        menu.Transition = Make("Transition", typeof(Animator)).GetComponent<Animator>();
        menu.book = Make("book", typeof(SpriteRenderer));
        menu.book.SetActive(false);
        menu.page = page(menu.book, "page");

        var pages = new Dictionary<string, GameObject>();
        foreach (string name in new[] { "main", "chapt", "shop", "garage", "lavka", "IAP", "CloackRoom", "Contact", "LvlPreview",
            "ChallengePreview", "exit", "Authors", "Authors2", "Authors3", "map1", "map2" })
            pages[name] = page(menu.page, name);
        pages["main"].SetActive(true);
        menu.main = pages["main"]; menu.chapt = pages["chapt"]; menu.shop = pages["shop"]; menu.garage = pages["garage"];
        menu.lavka = pages["lavka"]; menu.IAP = pages["IAP"]; menu.CloackRoom = pages["CloackRoom"]; menu.Contact = pages["Contact"];
        menu.LvlPreview = pages["LvlPreview"]; menu.ChallengePreview = pages["ChallengePreview"]; menu.exit = pages["exit"];
        menu.Authors = pages["Authors"];
        menu.AuthorPages = new[] { pages["Authors"], pages["Authors2"], pages["Authors3"] };

        menu.controls = new BaseControl[35];
        for (int i = 0; i < 35; i++) menu.controls[i] = control(pages[ControlPage[i]], "control " + i);
        menu.chapterObjs = new[] { 4, 5, 8, 9 }.Select(i => menu.controls[i].gameObject).ToArray();
        menu.disabledAlpha = 0.3f;
        menu.previews = Enumerable.Range(0, 4).Select(i => page(menu.chapt, "preview" + i)).ToArray();
        menu.descriptions = Enumerable.Range(0, 4).Select(i => page(menu.chapt, "description" + i)).ToArray();
        menu.border = Child(menu.chapt, "border", typeof(SpriteRenderer), typeof(PointerScript)).GetComponent<PointerScript>();
        menu.ChapterEntrance = menu.controls[32].gameObject;
        menu.World1Pics = Enumerable.Range(0, 10).Select(i => page(menu.LvlPreview, "w1-pic" + i)).ToArray();
        menu.World2Pics = Enumerable.Range(0, 10).Select(i => page(menu.LvlPreview, "w2-pic" + i)).ToArray();

        menu.newChapters = new NewChapterScript[2];
        for (int w = 0; w < 2; w++)
        {
            GameObject map = pages["map" + (w + 1)];
            var chapter = new NewChapterScript { main = map, transitionTime = 0.5f, shop = (PushControl)menu.controls[25 + w] };
            chapter.back = control(map, "map" + (w + 1) + " back");
            chapter.select = control(map, "map" + (w + 1) + " select");
            chapter.levels = Enumerable.Range(0, 10).Select(i => control(map, "map" + (w + 1) + " level " + i)).ToArray();
            chapter.lockIcons = chapter.levels.Select(l => Child(l.gameObject, "icon", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>()).ToArray();
            chapter.locks = chapter.levels.Select(l => Child(l.gameObject, "lock", typeof(SpriteRenderer))).ToArray();
            chapter.mh = Child(map, "marker", typeof(SpriteRenderer), typeof(MovingObject)).GetComponent<MovingObject>();
            chapter.mh.Offset = new Vector3(0, 0.1f, 0);
            GameObject hand = Child(map, "hand", typeof(SpriteRenderer), typeof(Animator));
            chapter.handAnim = hand.GetComponent<Animator>();
            chapter.handRend = hand.GetComponent<SpriteRenderer>();
            menu.newChapters[w] = chapter;
        }
        menu.MapEntrance = page(pages["map2"], "MapEntrance");
        menu.MapEntrance.transform.position = new Vector3(6, -4, 0);

        menu.AuthorSwitch = menu.AuthorPages.Select((p, i) => (BaseControl)control(p, "switch " + i)).ToArray();
        menu.backControls = menu.AuthorPages.Select((p, i) => (BaseControl)control(p, "back " + i)).ToArray();
        menu.RealMerch = new[] { control(pages["garage"], "merch 0"), control(pages["lavka"], "merch 1") };
    }

    // ---- helpers ----

    static NewMenuScript M { get { return NewMenuScript.Instance; } }

    static GameObject Find(string name)
    {
        GameObject g = GameObject.Find(name);
        Assert.True(g != null, name + " is not shown");
        return g;
    }

    static bool Shown(string name) { return GameObject.Find(name) != null; }

    /// <summary>Boots to the menu; the intro clip then sends its Transition event and the book opens.</summary>
    static void OpenMenu()
    {
        Boot(BuildMenu);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Host.Run(1f, 1f / 60);
        M.Intro.gameObject.SendMessage("Transition");
        Host.Run(0.5f, 1f / 60);
    }

    /// <summary>Taps a shown control, then runs frames while the page flips.</summary>
    static void Press(string name, float seconds = 1.5f)
    {
        Tap(Find(name));
        Host.Run(seconds, 1f / 60);
    }

    /// <summary>A button of the message box, clicked once its opening animation has shown it.</summary>
    static void Click(Button button)
    {
        Assert.True(button.gameObject.activeInHierarchy && button.interactable, button.name + " cannot be clicked");
        button.onClick.Invoke();
        Host.Run(0.5f, 1f / 60);
    }

    /// <summary>Writes the save a player's earlier sessions left.</summary>
    static void SaveBefore(int coins = 0, int progress = 1, int[] world1 = null, int[] world2 = null, bool tutorial = true)
    {
        var data = new GameState.SaveData
        {
            version = GameState.Version, coins = coins, progress = progress, TutorialFinished = tutorial,
            GarageGrades = new int[4], LavkaGrades = new int[4], CloakRoomState = new int[9],
            World1Quests = world1 ?? new int[10], World2Quests = world2 ?? new int[10], MusicVolume = 1, SoundVolume = 1,
        };
        using (FileStream f = File.Create(Application.persistentDataPath + "/saveData.dat")) new BinaryFormatter().Serialize(f, data);
    }

    static GameState.SaveData Saved()
    {
        using (FileStream f = File.OpenRead(Application.persistentDataPath + "/saveData.dat"))
            return (GameState.SaveData)new BinaryFormatter().Deserialize(f);
    }

    // ---- J2 main-menu navigation ----

    [Theory]
    [InlineData("control 10", "shop", "control 11")]
    [InlineData("control 1", "ChallengePreview", "control 22")]
    [InlineData("control 27", "Authors", "back 0")]
    [InlineData("control 30", "Contact", "control 28")]
    [InlineData("control 21", "IAP", "control 20")]
    [InlineData("control 17", "exit", "control 19")]
    [InlineData("control 0", "chapt", "control 3")]
    public void MenuControlsOpenTheirPageAndBackReturns(string open, string target, string back)
    {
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
        Press("switch 0");
        Press("switch 1");
        Assert.True(Shown("Authors3") && Shown("notification"));
        Assert.True(Saved().AuthorRewardGiven);
        Click(MessageBox.Instance.OKbutton);
        Assert.Equal(100, GameState.coins);
        Assert.Equal(100, Saved().coins);
        Assert.True(M.controls[0].Active && M.backControls[2].Active);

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
        Host.Key(KeyCode.Escape, down: true);
        Host.Run(1.5f, 1f / 60);
        Assert.True(Shown("exit") && !Shown("main") && !Shown("control 17"));
        Press("control 19");
        Assert.True(Shown("main") && Shown("control 17"));
        Press("control 17");
        Press("control 18");
        Assert.True(Application.quitRequested);
        Assert.Empty(Host.Exceptions);
    }

    // ---- J3 chapter selection ----

    [Fact]
    public void PlayPointsAtTheCurrentChapterAndASecondTapOpensItsMap()
    {
        SaveBefore(progress: 13);
        OpenMenu();
        Assert.Equal(2, M.openedChapters);
        Assert.Equal(new[] { 10, 3 }, M.newChapters.Select(c => c.opened));
        Press("control 0");
        Assert.True(Shown("chapt") && Shown("preview2") && !Shown("preview1"));
        Press("control 8");
        Assert.True(Shown("map2") && !Shown("chapt"));
        Assert.Equal(1, CustomLoadingManager.world);
        NewChapterScript map = M.newChapters[1];
        Assert.Equal(new[] { true, true, true, false }, map.levels.Take(4).Select(l => l.Active));
        Assert.Equal(new[] { false, false, false, true }, map.locks.Take(4).Select(l => l.activeSelf));
        Assert.Empty(Host.Exceptions);
    }

    [Theory]
    [InlineData("control 4", 4, "")]
    [InlineData("control 5", 1, "map1")]
    [InlineData("control 9", 1, "ChallengePreview")]
    public void EachChapterStartsWhereItLeads(string chapter, int scene, string page)
    {
        SaveBefore(progress: 13);
        OpenMenu();
        Press("control 0");
        Press(chapter);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.False(page != "" && Shown(page));
        Press(chapter);
        Assert.Equal(scene, SceneManager.GetActiveScene().buildIndex);
        if (scene == 4) Assert.Equal(-1, CustomLoadingManager.world);
        else Assert.True(Shown(page));
        Assert.Equal(page == "ChallengePreview", GameState.challenge);
    }

    [Fact]
    public void LockedChaptersCannotBeTappedAndTheFirstGameAsksAboutTheTutorial()
    {
        SaveBefore(progress: 4, tutorial: false);
        OpenMenu();
        Press("control 0");
        Press("control 8");
        Assert.False(Shown("preview2"));
        Press("control 5");
        Assert.True(Shown("notification"));
        Assert.False(Shown("map1"));
        Assert.True(Saved().TutorialFinished);
        Click(MessageBox.Instance.OKbutton);
        Press("control 5");
        Assert.True(Shown("map1"));
        Assert.Equal(0, CustomLoadingManager.world);
        Assert.Empty(Host.Exceptions);
    }

    // ---- J4 world map ----

    static void OpenMap(int chapterControl)
    {
        OpenMenu();
        Press("control 0");
        Press("control " + chapterControl);
    }

    [Fact]
    public void WorldTwoPastItsFirstLevelIsPaidForOnceWithTwoFreeDoubleGames()
    {
        SaveBefore(coins: 250, progress: 13, world1: Enumerable.Repeat(3, 10).ToArray(), world2: new[] { 3, 1, 0, 0, 0, 0, 0, 0, 0, 0 });
        OpenMap(8);
        Sprite[] moustaches = SpriteManager.Instance.MoustacheSprites;
        NewChapterScript map = M.newChapters[1];
        Assert.Equal(new[] { moustaches[3], moustaches[1], moustaches[0], null }, map.lockIcons.Take(4).Select(r => r.sprite));

        Press("map2 level 1");
        Press("map2 level 1");
        Assert.True(Shown("confirm") && !Shown("LvlPreview"));
        Assert.Equal(2, GameState.DoubleCoins);
        Assert.True(Saved().FreeSurvivalGiven);
        Click(MessageBox.Instance.confirmButton);
        Assert.Equal(50, GameState.coins);
        Assert.True(GameState.World2Unlocked);
        Assert.Equal(50, Saved().coins);
        Assert.True(Saved().World2Unlocked);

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
        Assert.False(MessageBox.Instance.confirmButton.interactable);
        Assert.False(M.newChapters[1].levels[0].Active);
        Click(MessageBox.Instance.cancelButton);
        Assert.True(M.newChapters[1].levels[0].Active);
        Press("map2 level 1");
        Click(MessageBox.Instance.cancelButton);
        Assert.Equal(150, GameState.coins);
        Assert.Equal(2, GameState.DoubleCoins);
        Assert.False(GameState.World2Unlocked);
        Assert.False(Shown("LvlPreview"));

        Press("map2 level 0");
        Press("map2 level 0");
        Assert.True(Shown("LvlPreview"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TheMapLeadsToItsShopAndPreviewAndEachComesBackToIt()
    {
        SaveBefore(progress: 13);
        OpenMap(8);
        Press("control 26");
        Assert.True(Shown("shop") && !Shown("map2"));
        Press("control 11");
        Assert.True(Shown("map2") && !Shown("shop"));
        Press("map2 level 0");
        Press("map2 level 0");
        Assert.True(Shown("LvlPreview") && Shown("w2-pic0"));
        Press("control 16");
        Assert.True(Shown("map2") && !Shown("LvlPreview"));
        Press("map2 back");
        Assert.True(Shown("chapt") && !Shown("map2"));
        Assert.Empty(Host.Exceptions);
    }

    // ---- J5 level preview and start ----

    [Fact]
    public void PreviewShowsTheLevelsQuestsAndStartLoadsTheGameAtThatLevel()
    {
        SaveBefore(progress: 4, world1: new[] { 3, 3, 2, 0, 0, 0, 0, 0, 0, 0 });
        OpenMap(5);
        EventInfo info = SpawnerScript.EventInfos[0][2];
        info.quests = new[]
        {
            new Quest { main = true, target = 10, messages = new[] { "Пролети 10 км", "Fly 10 km" } },
            new Quest { target = 5, messages = new[] { "Сбей 5 птиц", "Down 5 birds" } },
        };
        Press("map1 level 2");
        Press("map1 level 2", 2.5f);
        Assert.True(Shown("LvlPreview") && Shown("w1-pic2"));
        MenuQuestDisplay display = MenuQuestDisplay.Instance;
        Assert.Equal(info.quests.Select(q => q.messages[GameState.LanguageId]), display.tasks.Take(2).Select(t => t.text));
        Assert.Equal(info.LevelName, display.LvName.text);
        Assert.Same(display.moustacheSprites[2], display.moustache.sprite);
        Assert.Equal(1f, display.moustache.color.a, 2);
        Assert.Empty(Host.Exceptions);

        Press("control 7");
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(0, CustomLoadingManager.world);
        Assert.Equal(2, CustomLoadingManager.level);
    }

    // ---- J23 premium level unlock ----

    static void OpenPreview(int[] world1)
    {
        SaveBefore(coins: 10, progress: 3, world1: world1);
        OpenMap(5);
        Press("map1 level 2");
        Assert.True(Shown("LvlPreview"));
    }

    [Fact]
    public void UnpaidLevelUnlockChangesNothingAndGivesTheControlsBack()
    {
        OpenPreview(new[] { 3, 1, 0, 0, 0, 0, 0, 0, 0, 0 });
        Press("control 34");
        Assert.Equal(0, SpawnerScript.EventInfos[0][2].progress);
        Assert.Equal(10, GameState.coins);
        Assert.Equal(3, GameState.progress);
        Assert.True(M.controls[7].Active && M.controls[34].Active);
        Assert.Empty(Host.Exceptions);
    }

    [Theory]
    [InlineData(0, 75, 4)]
    [InlineData(2, 30, 3)]
    public void PaidLevelUnlockGivesThreeMoustachesAndTheCoinsLeft(int before, int gain, int progress)
    {
        int[] world1 = { 3, 1, before, 0, 0, 0, 0, 0, 0, 0 };
        OpenPreview(world1);
        Billing.AppStore.AnswerPaid(true);
        Press("control 34");
        Assert.Equal(3, SpawnerScript.EventInfos[0][2].progress);
        Assert.Equal(10 + gain, GameState.coins);
        Assert.Equal(progress, GameState.progress);
        Assert.Equal(progress, M.newChapters[0].opened);
        Assert.False(M.controls[34].GetComponent<Collider>().enabled);
        Assert.Same(MenuQuestDisplay.Instance.moustacheSprites[3], MenuQuestDisplay.Instance.moustache.sprite);
        Assert.Equal(3, Saved().World1Quests[2]);
        Assert.Equal(10 + gain, Saved().coins);
        Assert.True(M.controls[7].Active);
        Assert.Empty(Host.Exceptions);
    }

    // ---- J24 secret level ----

    static readonly int[] Gold = Enumerable.Repeat(3, 10).ToArray();

    [Fact]
    public void AllGoldOpensTheSecretChapterWhoseEntranceLoadsIt()
    {
        SaveBefore(progress: 20, world1: Gold, world2: Gold);
        OpenMenu();
        Press("control 0");
        Assert.Empty(Host.Exceptions);
        Press("control 32");
        Assert.Equal(2, CustomLoadingManager.world);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void OneLevelShortOfGoldKeepsTheEntranceShut()
    {
        int[] almost = (int[])Gold.Clone();
        almost[9] = 2;
        SaveBefore(progress: 20, world1: Gold, world2: almost);
        OpenMenu();
        Press("control 0");
        Assert.False(Shown("control 32"));
        Assert.Empty(Host.Exceptions);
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
        M.gameObject.SendMessage("ShowMap", 1);
        Assert.True(Shown("map2") && Shown("MapEntrance"));
        Assert.Empty(Host.Exceptions);
        Host.Run(1.1f, 1f / 60);
        Assert.False(LevelClearedScript.LaunchSecret);
        Assert.Equal(2, CustomLoadingManager.world);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
    }
}
