using System.IO;
using System.Linq;
using Facebook.Unity;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TutorialTests;

// J33 Play Games, Facebook and sharing; J35 debug tools. The menu (scene 1) holds what NewMenuScript's
// Awake and these jobs reach.
public class SocialTests : GameTest
{
    /// <summary>The main menu as scene 1: the book's pages and their controls.</summary>
    internal static void Menu()
    {
        var cam = C<Camera>(null, "Main Camera");
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        C<MenuSounds>(null, "MenuSounds").sources = Enumerable.Range(0, 4).Select(i => Make("Sound" + i, typeof(AudioSource)).GetComponent<AudioSource>()).ToArray();
        var menu = C<NewMenuScript>(null, "Menu", typeof(Animator), typeof(SpriteRenderer));
        GameObject Page(string name) { var p = Make(name, typeof(SpriteRenderer)); p.SetActive(name == "Main"); return p; }
        menu.main = Page("Main"); menu.chapt = Page("Chapters"); menu.shop = Page("Shop"); menu.garage = Page("Garage");
        menu.lavka = Page("Lavka"); menu.exit = Page("Exit"); menu.IAP = Page("IAP"); menu.CloackRoom = Page("CloakRoom");
        menu.Authors = Page("Authors"); menu.Contact = Page("Contact"); menu.LvlPreview = Page("Preview");
        menu.ChallengePreview = Page("ChallengePreview"); menu.AuthorPages = new[] { Page("Author0"), Page("Author1") };
        menu.book = Page("Book"); menu.page = Page("Page");
        menu.controls = new BaseControl[35];
        for (int i = 0; i < 35; i++) menu.controls[i] = Btn(null, "Control" + i, new Vector3(0, 20 + i, 0));
        // Play, Contact and the leaderboard on the main page; the chapters; the Contact page's controls.
        Place(menu.controls[0], menu.main, -4, 0);
        Place(menu.controls[30], menu.main, 0, 0);
        Place(menu.controls[33], menu.main, 4, 0);
        int[] chapters = { 4, 5, 8, 9 };
        for (int i = 0; i < 4; i++) Place(menu.controls[chapters[i]], menu.chapt, -5, 1.5f - i);
        menu.chapterObjs = chapters.Select(i => menu.controls[i].gameObject).ToArray();
        menu.previews = Enumerable.Range(0, 4).Select(i => Child(menu.chapt, "Preview" + i)).ToArray();
        menu.descriptions = Enumerable.Range(0, 4).Select(i => Child(menu.chapt, "Description" + i)).ToArray();
        Place(menu.controls[31], menu.Contact, -4, 0);
        Place(menu.controls[29], menu.Contact, 4, -4);
        menu.backControls = new BaseControl[0]; menu.RealMerch = new PushControl[0];
        menu.AuthorSwitch = new BaseControl[] { Btn(menu.Authors, "AuthorSwitch", new Vector3(0, 60, 0)) };
        menu.border = C<PointerScript>(menu.chapt, "Border", typeof(SpriteRenderer));
        menu.bookBackground = Make("BookBackground", typeof(Animator));
        menu.Intro = C<Animator>(null, "Opening", typeof(MainMenuActivator));
        menu.Transition = C<Animator>(null, "Transition");
        menu.newChapters = Enumerable.Range(0, 2).Select(i => new NewChapterScript { main = Page("Map" + i), levels = new PushControl[0] }).ToArray();
        foreach (var map in menu.newChapters) { map.back = Btn(map.main, "Back", new Vector3(0, 70, 0)); map.select = Btn(map.main, "Select", new Vector3(0, 72, 0)); }
        menu.World1Pics = menu.World2Pics = new GameObject[0];
        menu.ChapterEntrance = Make("ChapterEntrance");
        menu.disabledAlpha = 0.3f;

        var share = C<ShareText>(null, "ShareText", typeof(Text));
        share.text = share.GetComponent<Text>();
        share.russian = share.english = new[] { "", "", "", "Share Balloonario", "Share the Underworld" };
        C<ShareElement>(menu.Contact, "ShareElement", typeof(SpriteRenderer)).sprites = new[] { new Sprite { name = "book" }, new Sprite { name = "secret" } };
        C<FacebookForm>(menu.Contact, "FacebookForm");
        Btn(null, "GodMode", new Vector3(7, 4, 0)).gameObject.AddComponent<GodModeScript>();
        var tools = C<TestButtonsScript>(null, "TestButtons");
        tools.buttons = new[] { C<Button>(tools.gameObject, "ClearSave").gameObject, C<Button>(tools.gameObject, "UnlockAll").gameObject };
        tools.buttons[0].GetComponent<Button>().onClick.AddListener(tools.ClearSave);
        tools.buttons[1].GetComponent<Button>().onClick.AddListener(tools.UnlockAll);
    }

    static void Place(BaseControl control, GameObject page, float x, float y)
    {
        control.transform.SetParent(page.transform, false);
        control.transform.position = new Vector3(x, y, 0);
    }

    /// <summary>The menu's opening clip ends: its animation event shows the static menu.</summary>
    internal static void OpenMenu()
    {
        NewMenuScript.Instance.Intro.gameObject.SendMessage("Transition");
        Host.Run(0.5f);
    }

    [Theory, InlineData(true), InlineData(false)]
    public void MenuSignsInToPlayGamesAndTheLeaderboardOpensOnlyWhenSignedIn(bool answer)
    {
        Host.SignInAnswer = answer;
        BootPlay(Menu);
        OpenMenu();
        Assert.Equal(answer, GameState.GooglePlayAuth);
        int shown = PlayGamesPlatform.Instance.LeaderboardsShown;
        Tap(NewMenuScript.Instance.controls[33].gameObject);
        Assert.Equal(shown + (answer ? 1 : 0), PlayGamesPlatform.Instance.LeaderboardsShown);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ContactPageSignsInToFacebookAndItsCommentFormSharesWhatIsTyped()
    {
        BootPlay(Menu);
        OpenMenu();
        Assert.True(FB.IsInitialized);
        var menu = NewMenuScript.Instance;
        Tap(menu.controls[30].gameObject);
        Host.Run(2);
        Assert.True(ShareText.Instance.text.enabled);
        Assert.Equal("Share Balloonario", ShareText.Instance.text.text);
        Tap(menu.controls[31].gameObject);
        Assert.True(FB.IsLoggedIn);

        // An empty comment is not sent and the form stays; a typed one is shared and the form closes.
        string send = GameState.LanguageId == 0 ? "Поделиться через Facebook" : "Share to Facebook";
        Host.Gui(send); Host.RunFrame(1f / 30);
        Assert.Empty(FB.Shared);
        Host.Gui(null, "Great game!"); Host.RunFrame(1f / 30);
        Host.Gui(send); Host.RunFrame(1f / 30);
        Assert.Equal(new[] { "Great game!" }, FB.Shared);
        Assert.False(menu.Contact.GetComponentInChildren<FacebookForm>().socialAskMessage);

        // Back hides the caption; after the secret level the page shows the secret's picture and text.
        Tap(menu.controls[29].gameObject);
        Assert.False(ShareText.Instance.text.enabled);
        Host.Run(2);
        GameState.SecretCompleted = true;
        Tap(menu.controls[30].gameObject);
        Assert.Equal("Share the Underworld", ShareText.Instance.text.text);
        Assert.Equal("secret", menu.Contact.GetComponentInChildren<ShareElement>().GetComponent<SpriteRenderer>().sprite.name);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ClearedLevelsShareButtonShowsTheMoustachesWon()
    {
        BootPlay(Menu);
        ShareScreen.LastCleared = 2;
        LevelClearedScript.Instance.gameObject.SetActive(true);
        Tap(LevelClearedScript.Instance.ShareResult.gameObject);
        Assert.True(ShareScreen.Instance.gameObject.activeSelf);
        Assert.Equal("moustache2", ShareScreen.Instance.moustache.sprite.name);
        Assert.Empty(Host.Exceptions);
    }

    [Theory, InlineData(1), InlineData(2)]
    public void GodModeToggleStopsDamage(int taps)
    {
        BootPlay(Menu);
        GameObject god = GameObject.Find("GodMode");
        for (int i = 0; i < taps; i++) Tap(god);
        Assert.Equal(taps == 1, GodModeScript.GodMode);
        Assert.Equal(taps == 2, god.GetComponent<SpriteRenderer>().enabled);

        // In play (the intro chapter after the tutorial), a laser touches the hero.
        CustomLoadingManager.world = -1;
        NewMenuScript.Instance.loadIntro();
        Host.Run(1);
        var laser = Make("Laser", typeof(BoxCollider2D));
        laser.tag = "Laser";
        laser.GetComponent<BoxCollider2D>().isTrigger = true;
        laser.transform.position = Hero.transform.position;
        Host.RunFrame(1f / 30);
        Assert.Equal(taps == 1 ? 3 : 2, StarScoreDisplay.Instance.value);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TestButtonsUnlockEveryLevelAndClearTheSave()
    {
        BootPlay(Menu);
        var tools = GameObject.Find("TestButtons").GetComponent<TestButtonsScript>();
        Assert.True(tools.buttons.All(b => b.activeSelf));
        tools.buttons[1].GetComponent<Button>().onClick.Invoke();

        GameState.progress = 1; GameState.coins = 0;
        foreach (EventInfo level in SpawnerScript.EventInfos[0]) level.progress = 0;
        GameState.load();
        Assert.Equal(20, GameState.progress);
        Assert.Equal(3000, GameState.coins);
        Assert.Equal(2, SpawnerScript.EventInfos[0][0].progress);
        Assert.All(SpawnerScript.EventInfos[0].Skip(1), level => Assert.Equal(3, level.progress));

        tools.buttons[0].GetComponent<Button>().onClick.Invoke();
        Assert.False(File.Exists(Application.persistentDataPath + "/saveData.dat"));
        Assert.Empty(Host.Exceptions);
    }
}
