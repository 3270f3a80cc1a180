/*
 * Tests for the game's boot, save and load, language choice, music and sound volumes, and
 * analytics. Most tests boot through scene registrations with the host and then drive the game's
 * static and singleton state directly. The save file on disk is the one thing that lasts across a
 * Relaunch, which clears the world and restores the game's static fields before booting again.
 * Write and Read use their own BinaryFormatter on that file, so a test can plant a file for the
 * game to load or inspect what the game saved. The volume assertions read the mixer's exposed
 * parameters through Mixer. The analytics assertions read the recorded hit and event lists.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Boot, save and load, language, music and sound, and analytics.
public class BootSaveTests : GameTest
{
    /// <summary>
    /// The save path. Both the game and the Write and Read helpers use it, so the file a test
    /// plants is the file that boot loads.
    /// </summary>
    static string SaveFile { get { return Application.persistentDataPath + "/saveData.dat"; } }

    static GoogleAnalyticsV3 Google { get { return AnalyticsManager.Instance.googleAnalytics; } }

    /// <summary>
    /// Serializes any graph, not only SaveData, so a test can plant an old version or foreign
    /// types. File.Create truncates an existing save.
    /// </summary>
    static void Write(object graph) { using (var f = File.Create(SaveFile)) new BinaryFormatter().Serialize(f, graph); }

    /// <summary>
    /// The cast throws if the file holds another root type. The helper is used only on files the
    /// game itself wrote.
    /// </summary>
    static GameState.SaveData Read() { using (var f = File.OpenRead(SaveFile)) return (GameState.SaveData)new BinaryFormatter().Deserialize(f); }

    // Quits and starts the game again: the world and the game's static fields are gone, the save stays.
    static void Relaunch(Action boot)
    {
        // The order matters. Clearing the host first drops every live object. RestoreStatics then
        // resets the statics those objects filled, so the boot sees only what the save file gives
        // it.
        Host.Clear();
        // GetMethod returns null if GameTest has no non-public static RestoreStatics, and then
        // Invoke throws a NullReferenceException.
        typeof(GameTest).GetMethod("RestoreStatics", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        boot();
    }

    // Scene 1's coin display (MoneyInfo, kept across scenes): AddCoins refreshes it.
    static void Menu()
    {
        GameObject g = Make("Money", typeof(MoneyInfo));
        MoneyInfo money = g.GetComponent<MoneyInfo>();
        money.text = Child(g, "Coins", typeof(Text)).GetComponent<Text>();
        money.altText = Child(g, "AltCoins", typeof(Text)).GetComponent<Text>();
        money.words = Child(g, "Words", typeof(Text)).GetComponent<Text>();
        money.primary = Child(g, "Primary");
        money.secondary = Child(g, "Secondary");
        // Indexed by LanguageId: 0 is Russian and 1 is English, as TextsPickTheLanguagesEntry
        // checks on the words text.
        money.texts = new[] { "монеты", "coins" };
    }

    /// <summary>
    /// Every test that uses this expects loadedLevel to be 1 afterwards, meaning the menu has
    /// opened.
    /// </summary>
    static void MenuBoot() { Boot(Menu); }

    // The boot scene with the music and the pause panel, persistent objects that the example leaves out.
    static void MusicBoot()
    {
        Host.RegisterScene(0, () =>
        {
            BootScene.Build();
            Make("ScreenInfo", typeof(ScreenInfo));
            // One empty sprite slot per level, sized by GameState.size, so code indexing the
            // islands by level stays in range.
            Make("Sprites", typeof(SpriteManager)).GetComponent<SpriteManager>().World1Islands = new Sprite[GameState.size];
            MusicScript m = Make("Music", typeof(AudioSource), typeof(MusicScript)).GetComponent<MusicScript>();
            m.mixer = new AudioMixer();
            m.standard = new AudioMixerSnapshot();
            m.effected = new AudioMixerSnapshot();
            // The clip names let tests tell tracks apart: "menu", the "w1" prefix for world 1, and
            // "w2" for world 2. Boss, win and lose clips are unnamed, so tests compare them by
            // reference.
            m.menu = new AudioClip { name = "menu" };
            m.InGame = new[] { new AudioClip { name = "w1a" }, new AudioClip { name = "w1b" } };
            m.InGame2 = new[] { new AudioClip { name = "w2" } };
            m.BossMusic = new[] { new AudioClip(), new AudioClip() };
            m.win = new AudioClip();
            m.lose = new AudioClip();

            PauseScript p = Make("Pause", typeof(Animator), typeof(PauseScript)).GetComponent<PauseScript>();
            p.elements = new[] { Child(p.gameObject, "Back"), Child(p.gameObject, "Title") };
            p.ChallengeElements = new GameObject[0];
            p.picture = Child(p.gameObject, "Island", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            p.AltContinue = Toggle(p.gameObject, "Continue", -1.5f);
            p.SwitchMusic = Toggle(p.gameObject, "MusicToggle", -0.5f);
            p.SwitchSound = Toggle(p.gameObject, "SoundToggle", 0.5f);
            p.StandardElements = new[] { p.SwitchMusic.gameObject, p.SwitchSound.gameObject };
            // Index 0 is the off sprite and index 1 the on sprite. The pause tests read these
            // names back from the toggles' renderers.
            p.music = new[] { new Sprite { name = "music off" }, new Sprite { name = "music on" } };
            p.sound = new[] { new Sprite { name = "sound off" }, new Sprite { name = "sound on" } };
        });
        Host.RegisterScene(1, Menu);
        Host.RegisterScene(2, () => Make("Main Camera", typeof(Camera)).tag = "MainCamera");
        SceneManager.LoadScene(0);
        // Runs 60 fps frames until the menu is loaded, with a cap of 400 frames (about 6.7 s). The
        // menu opens after 3 s, about 180 frames, as
        // FirstLaunchCreatesTheSaveAndTheMenuOpensThreeSecondsLater shows.
        for (int i = 0; i < 400 && LoadableObjectManager.loadedLevel != 1; i++) Host.RunFrame(1f / 60);
    }

    static PushControl Toggle(GameObject panel, string name, float y)
    {
        GameObject g = Child(panel, name, typeof(SpriteRenderer), typeof(BoxCollider), typeof(PushControl));
        g.transform.localPosition = new Vector3(0, y, 0);
        // The colliders are 0.4 high and the toggles sit 1 apart (at -1.5, -0.5 and 0.5), which
        // leaves a 0.6 gap, so a tap on one toggle cannot reach its neighbour.
        g.GetComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.1f);
        return g.GetComponent<PushControl>();
    }

    // The game's start as it reaches the music and the pause panel (the rest of a game's start is
    // the gameplay jobs'), then the pause button's call of the panel.
    static void OpenPause()
    {
        // World 0 and level 0 are the first world's first level.
        CustomLoadingManager.world = 0;
        CustomLoadingManager.level = 0;
        // Set before the scene loads, so code that checks loadedLevel sees the game scene rather
        // than the menu.
        LoadableObjectManager.loadedLevel = 2;
        SceneManager.LoadScene(2);
        // Both OnGameStart calls come before call. Music must switch to a game track, and the
        // panel must set itself up before it opens, since opening it pauses and mutes sound.
        MusicScript.Instance.OnGameStart();
        PauseScript.Instance.OnGameStart();
        PauseScript.Instance.call();
    }

    static float Mixer(string name)
    {
        float value;
        // Fails the test if the mixer has no exposed parameter by that name, rather than returning
        // a default of 0.
        Assert.True(MusicScript.Instance.mixer.GetFloat(name, out value));
        return value;
    }

    [Fact]
    public void FirstLaunchCreatesTheSaveAndTheMenuOpensThreeSecondsLater()
    {
        Host.RegisterScene(0, BootScene.Build);
        SceneManager.LoadScene(0);

        // The message lists the host's exceptions, because a failed boot usually shows up first as
        // a missing save file.
        Assert.True(File.Exists(SaveFile), string.Join("\n", Host.Exceptions));
        Assert.Equal("session start", Google.Hits[0]);
        Assert.StartsWith("event Global FirstLaunch ", Google.Hits[1]);
        // With no save, both volumes start at full, and the first save stores those defaults.
        Assert.Equal((1f, 1f), (MusicScript.MusicVolume, MusicScript.SoundVolume));
        Assert.Equal((1f, 1f), (Read().MusicVolume, Read().SoundVolume));
        // At 2.9 s the boot scene is still active. After 0.2 s more, 3.1 s in total, the menu is
        // active, which brackets the 3 s delay.
        Host.Run(2.9f);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Host.Run(0.2f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(1, LoadableObjectManager.loadedLevel);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ALaterLaunchReadsTheSave()
    {
        MenuBoot();
        GameState.AddCoins(120);
        Host.Clear();
        // Zeroing coins after the clear ensures the 120 checked below can only come from the save
        // file, not from a leftover static.
        GameState.coins = 0;

        MenuBoot();

        Assert.Equal(1, LoadableObjectManager.loadedLevel);
        Assert.Equal(120, GameState.coins);
        // A launch that reads an existing save does not log FirstLaunch again.
        Assert.DoesNotContain(Google.Hits, h => h.Contains("FirstLaunch"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void WhatSaveWritesComesBackThroughLoadInTheLiveObjects()
    {
        MenuBoot();
        Relaunch(MenuBoot);  // a save that was read once holds the extra-data dictionary
        // Every saved field is set to a value other than its default, so a field the save or the
        // load drops shows up as a mismatch.
        GameState.coins = 345; GameState.progress = 14; GameState.IngameTime = 77.5f; GameState.DoubleCoins = 2; GameState.ChallengeRecord = 900;
        MHControlScript.Brutan = 2; WeaponScript.Grade = 1; StarScoreDisplay.Grade = 3; ParachuteManScript.Grade = 4;
        for (int i = 0; i < 4; i++) BonusInterface.Instance.elements[i].Grade = 3 - i;
        BonusInterface.Grade = 3;
        for (int i = 0; i < GameState.size; i++)
        {
            SpawnerScript.Instance.World1[i].GetComponent<EventInfo>().progress = i % 4;
            SpawnerScript.Instance.World2[i].GetComponent<EventInfo>().progress = (i + 1) % 4;
        }
        CloakRoomManager.States = new[] { 1, 0, 2, 1, 0, 0, 2, 1, 3 };
        GameState.TutorialFinished = GameState.World2Unlocked = GameState.SecretCompleted = true;
        GameState.AuthorRewardGiven = GameState.FreeSurvivalGiven = GameState.SecretInfo = true;
        GameState.LastAdWatched = "ad"; GameState.AdCount = 3;
        MusicScript.MusicVolume = 0.25f; MusicScript.SoundVolume = 0f;
        // AddCoins is what triggers the save. 345 plus 5 gives the 350 expected after the
        // relaunch.
        GameState.AddCoins(5);

        Relaunch(MenuBoot);

        Assert.Equal((350, 14, 77.5f, 2, 900), (GameState.coins, GameState.progress, GameState.IngameTime, GameState.DoubleCoins, GameState.ChallengeRecord));
        // The garage grades are saved in the order Brutan, weapon, stars, parachute, so {2, 1, 3,
        // 4} mirrors the assignments above.
        Assert.Equal(new[] { 2, 1, 3, 4 }, GameState.GarageGrades);
        Assert.Equal(new[] { 2, 1, 3, 4 }, new[] { MHControlScript.Brutan, WeaponScript.Grade, (int)StarScoreDisplay.Grade, ParachuteManScript.Grade });
        // The Lavka grades come from the four bonus elements, set to 3 - i, which gives {3, 2, 1,
        // 0}.
        Assert.Equal(new[] { 3, 2, 1, 0 }, GameState.LavkaGrades);
        Assert.Equal(new[] { 3, 2, 1, 0 }, BonusInterface.Instance.elements.Select(e => e.Grade));
        Assert.Equal(3, BonusInterface.Grade);
        // World 1 levels got i % 4, so the progress reads 0, 1, 2, 3, 0, 1, … across the ten
        // levels, and world 2 is shifted by one.
        Assert.Equal(Enumerable.Range(0, 10).Select(i => i % 4), SpawnerScript.Instance.World1.Select(p => p.GetComponent<EventInfo>().progress));
        Assert.Equal(Enumerable.Range(0, 10).Select(i => (i + 1) % 4), SpawnerScript.Instance.World2.Select(p => p.GetComponent<EventInfo>().progress));
        Assert.Equal(new[] { 1, 0, 2, 1, 0, 0, 2, 1, 3 }, CloakRoomManager.States);
        Assert.True(GameState.TutorialFinished && GameState.World2Unlocked && GameState.SecretCompleted);
        Assert.True(GameState.AuthorRewardGiven && GameState.FreeSurvivalGiven && GameState.SecretInfo);
        // Flags never set must stay false after the round trip. This checks that the load does not
        // turn on fields it did not read.
        Assert.False(GameState.NoAds || GameState.PremiumPurchase || GameState.PdfUnlocked);
        Assert.Equal(("ad", 3, 0.25f, 0f), (GameState.LastAdWatched, GameState.AdCount, MusicScript.MusicVolume, MusicScript.SoundVolume));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ASaveOfAnotherVersionIsDeletedAndTheGameStartsOver()
    {
        // "beta" differs from the "final" version that the game writes (checked below), so boot
        // treats the file as foreign.
        Write(new GameState.SaveData { version = "beta", coins = 999, progress = 12, World2Unlocked = true });

        MenuBoot();

        // The values are reset to a new game's defaults: no coins, progress 1, world 2 locked.
        Assert.Equal((0, 1, false), (GameState.coins, GameState.progress, GameState.World2Unlocked));
        Assert.Contains(Google.Hits, h => h.StartsWith("event Global FirstLaunch "));
        GameState.SaveData file = Read();
        // The file is replaced by a fresh "final" save, not merged with the old one.
        Assert.Equal(("final", 0, 1), (file.version, file.coins, file.progress));
        Assert.Empty(Host.Exceptions);
    }

    /// <summary>
    /// Derives from SaveData, so the cast in a load would succeed, but its type is not on the
    /// binder's list and it is refused while being deserialized.
    /// </summary>
    [Serializable]
    public class Forged : GameState.SaveData { }

    // The binder takes the game's types and plain System ones; anything else in the file is refused,
    // and the file is let go, so the next save replaces it.
    [Fact]
    public void AFileNamingATypeOutsideTheBindersListIsRefused()
    {
        foreach (object graph in new object[] { new Forged { version = "final", coins = 999 }, new System.Collections.ArrayList { 999 } })
        {
            Write(graph);
            // A direct load throws and leaves the statics alone: coins stay 0 for both graphs.
            Assert.Throws<SerializationException>(() => GameState.load());
            Assert.Equal(0, GameState.coins);
        }

        // Boots with the last planted file, the ArrayList one, still in place.
        MenuBoot();

        // Boot records exactly one SerializationException and still reaches the menu.
        Assert.IsType<SerializationException>(Assert.Single(Host.Exceptions));
        Assert.Equal(0, GameState.coins);
        Assert.Equal(1, LoadableObjectManager.loadedLevel);
        GameState.AddCoins(7);
        // The next save overwrites the refused file with one the test's own formatter can read
        // back.
        Assert.Equal(7, Read().coins);
    }

    [Fact]
    public void TheLanguageIdFollowsTheSystemLanguage()
    {
        // Russian UI cultures get 0, and every other culture gets 1.
        Assert.Equal(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ru" ? 0 : 1, GameState.LanguageId);
        // GameState's static constructor runs once a process; a fresh load of the game's assembly
        // runs it again, under the system language set here.
        CultureInfo culture = CultureInfo.CurrentUICulture;
        try
        {
            foreach (var pair in new[] { Tuple.Create("ru-RU", 0), Tuple.Create("en-US", 1), Tuple.Create("de-DE", 1) })
            {
                CultureInfo.CurrentUICulture = new CultureInfo(pair.Item1);
                // A collectible context named after the culture. Loading the game's assembly into
                // it gives a separate GameState type, whose static constructor then runs under the
                // culture just set.
                var context = new AssemblyLoadContext(pair.Item1, true);
                Type fresh = context.LoadFromAssemblyPath(typeof(GameState).Assembly.Location).GetType("GameState");
                // de-DE gives 1 like en-US, so any non-Russian language falls back to the English
                // entry.
                Assert.Equal(pair.Item2, fresh.GetField("LanguageId").GetValue(null));
                // Unloaded each round, so each culture gets its own fresh load.
                context.Unload();
            }
        }
        finally { CultureInfo.CurrentUICulture = culture; }
    }

    [Theory]
    [InlineData(0, "монеты", "Уровень 3", "ru")]
    [InlineData(1, "coins", "Level 3", "en")]
    public void TextsPickTheLanguagesEntry(int language, string coins, string level, string sprite)
    {
        // Set before Build, so the components read the chosen language when they start.
        GameState.LanguageId = language;
        var sprites = new[] { new Sprite { name = "ru" }, new Sprite { name = "en" } };
        LanguageSprite label = Build(() =>
        {
            Menu();
            LanguageSprite l = Make("Label", typeof(SpriteRenderer), typeof(LanguageSprite)).GetComponent<LanguageSprite>();
            l.localizations = sprites;
            return l;
        });
        EventInfo info = Make("w1-l3", typeof(EventInfo)).GetComponent<EventInfo>();
        info.world = 1;
        info.level = 3;
        info.LevelNames = new[] { "Уровень 3", "Level 3" };

        Assert.Equal(coins, MoneyInfo.Instance.words.text);
        Assert.Equal(sprite, label.GetComponent<SpriteRenderer>().sprite.name);
        // LevelName picks LevelNames by LanguageId, in the same order as MoneyInfo's texts.
        Assert.Equal(level, info.LevelName);
        Assert.Equal("Уровень 1-3\n" + level, info.FormLevel());
    }

    [Fact]
    public void ThePauseTogglesSetTheVolumesAndTheNextSaveKeepsThem()
    {
        MusicBoot();
        // At volume 1, music sits at 0 dB and sound at -8 dB.
        Assert.Equal(0f, Mixer("MusicVolume"));
        Assert.Equal(-8f, Mixer("SoundVolume"), 3);
        AudioSource source = MusicScript.Instance.GetComponent<AudioSource>();
        Assert.Equal("menu", source.clip.name);
        Assert.True(source.isPlaying);

        OpenPause();  // in world 1, level 1
        Assert.StartsWith("w1", source.clip.name);
        // Opening the pause mutes sound to -80 dB while the stored volume is kept.
        Assert.Equal(-80f, Mixer("SoundVolume"));
        PushControl musicToggle = PauseScript.Instance.SwitchMusic, soundToggle = PauseScript.Instance.SwitchSound;
        Assert.Equal("music on", musicToggle.GetComponent<SpriteRenderer>().sprite.name);

        Tap(musicToggle.gameObject);
        Tap(soundToggle.gameObject);

        // Each toggle drops its volume to 0, and music at 0 maps to -80 dB.
        Assert.Equal((0f, 0f, -80f), (MusicScript.MusicVolume, MusicScript.SoundVolume, Mixer("MusicVolume")));
        Assert.Equal("music off", musicToggle.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("sound off", soundToggle.GetComponent<SpriteRenderer>().sprite.name);
        // AddCoins saves, and that save stores the toggled volumes.
        GameState.AddCoins(10);
        Assert.Empty(Host.Exceptions);

        Relaunch(MusicBoot);

        Assert.Equal((0f, 0f), (MusicScript.MusicVolume, MusicScript.SoundVolume));
        // After the relaunch, sound also reads -80, because its stored volume is 0 and not because
        // of a pause.
        Assert.Equal((-80f, -80f), (Mixer("MusicVolume"), Mixer("SoundVolume")));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void VolumesMapToTheMixerAndThePauseMutesSoundsUntilResume()
    {
        MusicScript m = Build(() => Make("Music", typeof(AudioSource), typeof(MusicScript)).GetComponent<MusicScript>());
        m.mixer = new AudioMixer();
        m.standard = new AudioMixerSnapshot();
        m.effected = new AudioMixerSnapshot();

        // The asserted values fit -40 + 40v dB for music (0.5 gives -20, 0.6 gives -16, 1 gives 0)
        // and -40 + 32v for sound (0.5 gives -24, 1 gives -8), with a volume of 0 at -80.
        m.SetMusicVolume(0.5f);
        Assert.Equal(-20f, Mixer("MusicVolume"), 3);
        m.SetMusicVolume(0f);
        Assert.Equal(-80f, Mixer("MusicVolume"));
        m.SetSoundVolume(0.5f);
        Assert.Equal(-24f, Mixer("SoundVolume"), 3);
        // Pausing switches to the effected snapshot and mutes sound in the mixer without touching
        // SoundVolume, which stays 0.5.
        m.OnGamePaused(true);
        Assert.Equal(-80f, Mixer("SoundVolume"));
        Assert.Equal(0.5f, MusicScript.SoundVolume);
        Assert.Same(m.effected, AudioMixerSnapshot.current);
        m.OnGamePaused(false);
        Assert.Equal(-24f, Mixer("SoundVolume"), 3);
        Assert.Same(m.standard, AudioMixerSnapshot.current);
        // A change made while paused reaches the mixer on resume.
        m.OnGamePaused(true);
        // While paused, the new volume is stored but not applied. Resuming applies it: 1 gives -8
        // dB.
        m.PauseSoundChange(1f);
        Assert.Equal(-80f, Mixer("SoundVolume"));
        m.OnGamePaused(false);
        Assert.Equal(-8f, Mixer("SoundVolume"), 3);
    }

    [Fact]
    public void TheTogglesRestoreTheVolumeTheyMutedOrFullVolume()
    {
        MusicBoot();
        MusicScript.Instance.SetMusicVolume(0.6f);
        // A sound volume of 0 before the pause opens makes the sound toggle show off.
        MusicScript.Instance.PauseSoundChange(0f);
        OpenPause();
        GameObject musicToggle = PauseScript.Instance.SwitchMusic.gameObject, soundToggle = PauseScript.Instance.SwitchSound.gameObject;
        Assert.Equal("sound off", soundToggle.GetComponent<SpriteRenderer>().sprite.name);

        Tap(musicToggle);
        Assert.Equal(0f, MusicScript.MusicVolume);
        Tap(musicToggle);
        // The music toggle restores the 0.6 it muted, not full volume.
        Assert.Equal(0.6f, MusicScript.MusicVolume);
        Assert.Equal(-16f, Mixer("MusicVolume"), 3);
        Tap(soundToggle);
        // Sound was 0 before any toggle muted it, so the toggle turns it on at full volume, 1.
        Assert.Equal(1f, MusicScript.SoundVolume);
        Assert.Equal("sound on", soundToggle.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void GameMusicRotatesEvery90SecondsAndBossLevelsPlayTheBossTrack()
    {
        MusicBoot();
        MusicScript m = MusicScript.Instance;
        AudioSource source = m.GetComponent<AudioSource>();
        CustomLoadingManager.world = 0;
        CustomLoadingManager.level = 3;
        m.OnGameStart();
        string first = source.clip.name;
        Assert.StartsWith("w1", first);
        // 89 s is just short of the 90 s rotation. The next 1.5 s crosses it.
        Host.Run(89f, 0.5f);
        Assert.Equal(first, source.clip.name);
        Host.Run(1.5f, 0.5f);
        Assert.NotEqual(first, source.clip.name);
        // With only w1a and w1b in the world 1 list, the new track is the other world 1 clip.
        Assert.StartsWith("w1", source.clip.name);

        CustomLoadingManager.level = 9;
        // Level 9 is a boss level, and in world 0 it plays BossMusic[0].
        m.OnGameStart();
        Assert.Same(m.BossMusic[0], source.clip);
        m.OnLevelCleared();
        Assert.Same(m.win, source.clip);
        // The win clip stays past 90 s.
        Host.Run(91f, 0.5f);
        Assert.Same(m.win, source.clip);  // only game music rotates
        CustomLoadingManager.world = 2;  // the secret level has no boss track
        m.OnGameStart();
        // World 2 plays the InGame2 clip even at level 9.
        Assert.Equal("w2", source.clip.name);
        Assert.Empty(Host.Exceptions);
    }

    // The Lavka page of the menu, inactive until the player opens it.
    static GameObject LavkaPage()
    {
        GameObject page = Make("Lavka");
        // Kept inactive so that activating it later, in
        // BootAndAShopVisitReachBothAnalyticsServices, is the visit that gets logged.
        page.SetActive(false);
        ShopManager shop = page.AddComponent<ShopManager>();
        shop.group = ShopElement.Group.Lavka;
        // Four Lavka items with ids 0 to 3, each with its own tappable control and a matching lock
        // object.
        shop.elements = Enumerable.Range(0, 4).Select(i => new ShopElement
        {
            id = i,
            group = ShopElement.Group.Lavka,
            control = Child(page, "Item" + i, typeof(BoxCollider), typeof(PushControl)).GetComponent<PushControl>(),
        }).ToArray();
        shop.locks = Enumerable.Range(0, 4).Select(i => Child(page, "Lock" + i)).ToArray();
        shop.environment = new GameObject[0];
        shop.gradeInfo = new SpriteRenderer[0];
        shop.buyButtons = new[] { Child(page, "Buy", typeof(SpriteRenderer), typeof(BoxCollider), typeof(PushControl)) };
        shop.altBuy = Child(page, "AltBuy", typeof(BoxCollider), typeof(PushControl)).GetComponent<PushControl>();
        return page;
    }

    [Fact]
    public void BootAndAShopVisitReachBothAnalyticsServices()
    {
        GameObject lavka = null;
        Boot(() => { Menu(); lavka = LavkaPage(); });
        Assert.Equal("session start", Google.Hits[0]);
        Assert.StartsWith("event Global FirstLaunch ", Google.Hits[1]);
        Assert.Empty(GameAnalyticsSDK.GameAnalytics.Events);  // the menu's load is no level start

        // Activating the page is the shop visit: it sends one design event and one Google hit.
        lavka.SetActive(true);

        Assert.Equal(new[] { "design Global:ShopVisited 1" }, GameAnalyticsSDK.GameAnalytics.Events);
        // The hit carries a time-and-date label and the value 0.
        Assert.Matches(@"^event Global ShopVisited \d\d:\d\d \d\d \S+, \d{4} 0$", Google.Hits[2]);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void EventIdsAsTheManagersCommentsGiveThem()
    {
        Boot();
        AnalyticsManager a = AnalyticsManager.Instance;
        var ga = GameAnalyticsSDK.GameAnalytics.Events;
        // Clears boot's hits so only the calls below are counted.
        Google.Hits.Clear();

        a.ProgressionLevelEvent(LevelStatus.Start, 2, 3, 0);
        a.ProgressionLevelEvent(LevelStatus.Fail, 1, 10, 2);
        a.ProgressionLevelEvent(LevelStatus.Complete, 0, 1, 0);  // world 0 (the tutorial) is not reported
        a.LevelCompletedProgress(5);
        a.DeathEvent("Water", 12.5f);
        a.CustomLevelRestarted();
        a.GarageVisited();
        a.PurchaseEvent(150, ShopElement.Group.Lavka, "Shield", 2);
        a.PurchaseEvent(40, ShopElement.Group.Potions, "Potion", 1);
        a.CoinGainEvent(30, "1", 4);
        a.TutorialLessonPassed(1, 3f);

        // Eleven calls give ten events, because the world 0 completion is dropped. Lavka purchases
        // are typed Magic and potions Boost. The coin gain with an empty second argument leaves a
        // double space.
        Assert.Equal(new[]
        {
            "progression Start level/world2/level3 0",
            "progression Fail level/world1/level10 2",
            "design Gameplay:LevelCleared:Level5 0",
            "design Gameplay:Death:Water " + 12.5f,
            "design LevelRestart 1",
            "design Global:GarageVisited 1",
            "resource Sink Coins 150 Magic Shield level 2",
            "resource Sink Coins 40 Boost Potion level 1",
            "resource Source Coins 30 1  level 4",
            "design Tutorial:Lesson1 3",
        }, ga);
        Assert.Equal("event Gameplay LevelCleared 5 0", Google.Hits[0]);
        Assert.Equal("event Gameplay Death Water 12", Google.Hits[1]);  // halves round to even
        Assert.StartsWith("event Global GarageVisited ", Google.Hits[2]);
        // Only the level-cleared, death and garage calls reach Google. The rest go only to
        // GameAnalytics.
        Assert.Equal(3, Google.Hits.Count);
    }
}
