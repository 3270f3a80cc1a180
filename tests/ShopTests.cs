/*
 * Drives the menu's three shops (the garage, the Lavka and the cloakroom) by tapping their
 * controls, then checks grades, coins, saves and analytics events. Menu builds scene 1 by hand and
 * fills every field the ShopManager and CloakRoomManager pages are given. It keeps the built pages
 * in static fields, so the tests can reach them once the scene has loaded. BootToShops registers
 * that builder, boots through scene 0 until the menu is loaded, and only then sets the coin
 * balance. Buy selects an item by tapping its icon and then taps the buy button; every test ends
 * by asserting that no exception was logged.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Garage, Lavka and cloakroom: the menu's shops, run by taps on their controls.
public class ShopTests : GameTest
{
    /// <summary>
    /// Menu sets these each time it builds scene 1, so the tests read them only after BootToShops,
    /// when they point at the pages of the scene now loaded.
    /// </summary>
    static ShopManager garage, lavka;
    static CloakRoomManager room;

    /// <summary>
    /// Builds every tappable control here: a sprite, a box collider and a PushControl at z 0. Each
    /// control in the scene is placed at its own x and y, so no two of them share a position.
    /// </summary>
    static GameObject Button(GameObject parent, string name, float x, float y)
    {
        var b = Child(parent, name, typeof(SpriteRenderer), typeof(BoxCollider), typeof(PushControl));
        b.transform.position = new Vector3(x, y, 0);
        return b;
    }

    /// <summary>
    /// Makes n children named name0, name1 and so on, each with the same components. Used wherever
    /// a page expects an array of parallel objects.
    /// </summary>
    static GameObject[] Children(GameObject parent, string name, int n, params Type[] components)
    {
        return Enumerable.Range(0, n).Select(i => Child(parent, name + i, components)).ToArray();
    }

    /// <summary>
    /// Each entry is a separate Sprite instance. This lets a test tell by reference which one a
    /// renderer shows, as the price-digit check does with Array.IndexOf on Numbers.
    /// </summary>
    static Sprite[] Sprites(int n) { return Enumerable.Range(0, n).Select(i => new Sprite()).ToArray(); }

    /// <summary>A shop page: four items in a row at height y (prices per grade on their value objects), the buy button and the price under them.</summary>
    static ShopManager Shop(GameObject menu, ShopElement.Group group, float y, string[][] prices)
    {
        var page = Child(menu, group.ToString(), typeof(ShopManager));
        var sm = page.GetComponent<ShopManager>();
        sm.group = group;
        sm.environment = new[] { Child(page, "Environment") };
        sm.gradeInfo = Children(page, "Grade", 4, typeof(SpriteRenderer)).Select(g => g.GetComponent<SpriteRenderer>()).ToArray();
        // Only the Lavka page gets lock objects. The garage's array is empty rather than null.
        sm.locks = group == ShopElement.Group.Lavka ? Children(page, "Lock", 4) : new GameObject[0];
        // The buy button sits two units below the item row at x -7, and the price button is two
        // units to its right. For the garage (y 4) both are at y 2; for the Lavka (y 0) both are
        // at y -2.
        var buy = Button(page, "Buy", -7, y - 2);
        Child(buy, "Label", typeof(SpriteRenderer));
        // Index 0 is the tappable buy button. Index 1, Top, is the object the top-grade test
        // expects to see shown once the buy button is hidden.
        sm.buyButtons = new[] { buy, Child(page, "Top") };
        sm.altBuy = Button(page, "Price", -5, y - 2).GetComponent<PushControl>();
        // Each page has four items. Item i's icon is at x -7 + 2i, which runs from -7 to -1, left
        // of every cloakroom control.
        sm.elements = Enumerable.Range(0, 4).Select(i =>
        {
            var item = Child(page, "Item" + i);
            var values = Children(item, "Value", 4, typeof(TextObject));
            // prices[i][g] becomes the text of item i's value object g. The single-purchase tests
            // expect slot 0 to be the price of the first step.
            for (int g = 0; g < 4; g++) values[g].GetComponent<TextObject>().text = prices[i][g];
            var shown = new[] { Child(item, "Name" + i), Child(item, "Value"), Child(item, "Description"), Child(item, "Preview") };
            // Name, value, description and preview all start hidden. A test that finds the
            // description active therefore knows the item was selected.
            foreach (GameObject g in shown) g.SetActive(false);
            return new ShopElement
            {
                group = group, id = i,
                control = Button(item, "Icon", -7 + 2 * i, y).GetComponent<PushControl>(),
                name = shown[0], value = shown[1], values = values, description = shown[2], obj = shown[3],
            };
        }).ToArray();
        return sm;
    }

    /// <summary>Scene 1 with the shop pages: garage on top, Lavka in the middle (left), cloakroom on the right.</summary>
    static void Menu()
    {
        // Tagged MainCamera and set back at z -10, facing the controls at z 0.
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" }.transform.position = new Vector3(0, 0, -10);
        var sounds = Make("MenuSounds", typeof(MenuSounds)).GetComponent<MenuSounds>();
        sounds.sources = Children(sounds.gameObject, "Source", 4, typeof(AudioSource)).Select(g => g.GetComponent<AudioSource>()).ToArray();
        var money = Make("MoneyInfo", typeof(MoneyInfo)).GetComponent<MoneyInfo>();
        money.text = Child(money.gameObject, "Coins", typeof(Text)).GetComponent<Text>();
        money.altText = Child(money.gameObject, "AltCoins", typeof(Text)).GetComponent<Text>();
        money.words = Child(money.gameObject, "Words", typeof(Text)).GetComponent<Text>();
        money.primary = Child(money.gameObject, "Primary");
        money.secondary = Child(money.gameObject, "Secondary");
        money.texts = new[] { "Монеты", "Coins" };

        var menu = Make("Menu");
        // In the garage, items 0, 1 and 3 cost 50, 100, then 150 for their three steps. Item 2 has
        // only one price, 200, and the tests expect that single purchase to take it straight to
        // grade 3.
        string[] steps = { "50", "100", "150", "" };
        garage = Shop(menu, ShopElement.Group.Garage, 4, new[] { steps, steps, new[] { "200", "", "", "" }, steps });
        // Every Lavka item costs 40, 80, then 120. Three purchases of one item therefore spend 240
        // here, against 300 in the garage.
        string[] powers = { "40", "80", "120", "" };
        lavka = Shop(menu, ShopElement.Group.Lavka, 0, new[] { powers, powers, powers, powers });

        var page = Child(menu, "CloakRoom", typeof(CloakRoomManager));
        room = page.GetComponent<CloakRoomManager>();
        room.MessageBox = Child(page, "MessageBox", typeof(Animator)).GetComponent<Animator>();
        room.Info = Children(page, "State", 9, typeof(SpriteRenderer)).Select(g => g.GetComponent<SpriteRenderer>()).ToArray();
        // Places nine cloakroom controls in rows of five, at x = 1 + (i % 5) * 1.5 and y = 4 - (i
        // / 5) * 1.5 with integer division. Item 7, for example, lands at (4, 2.5); all nine sit
        // right of the shop icons.
        room.Controls = Enumerable.Range(0, 9).Select(i => Button(page, "Item" + i, 1 + i % 5 * 1.5f, 4 - i / 5 * 1.5f).GetComponent<PushControl>()).ToArray();
        // Russian and English state images are one shared array, so the asserts on StateImagesEn
        // hold whatever language is set.
        room.StateImagesRu = room.StateImagesEn = Sprites(3);
        room.stateSprites = Sprites(3);
        // Ten digit sprites, where index equals the digit shown. The three nums renderers spell
        // out a selected item's price with them.
        room.Numbers = Sprites(10);
        // Cloakroom prices: items 0 to 3 cost 100, items 4 to 6 cost 120, and items 7 and 8 cost
        // 300. The tests' coin totals come from these, e.g. 500 - 120 - 120 = 260.
        room.values = new[] { 100, 100, 100, 100, 120, 120, 120, 300, 300 };
        room.confirm = Button(page, "Confirm", 4, -3).GetComponent<PushControl>();
        room.cancel = Button(page, "Cancel", 6, -3).GetComponent<PushControl>();
        room.switchState = Button(page, "Switch", 2, -3).GetComponent<PushControl>();
        room.nums = Children(page, "Digit", 3, typeof(SpriteRenderer)).Select(g => g.GetComponent<SpriteRenderer>()).ToArray();
        room.pic = Child(page, "Pic", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        room.names = Children(page, "Name", 9);
        room.headers = Children(page, "Header", 9);
        room.descriptions = Children(page, "Description", 9);
        room.fade = Child(page, "Fade");
        // The hero's Animator lives on the same object as CloakroomHero, so the object is created
        // with both and hero.hero is assigned that Animator.
        var hero = Child(page, "Hero", typeof(Animator), typeof(CloakroomHero)).GetComponent<CloakroomHero>();
        hero.hero = hero.GetComponent<Animator>();
        hero.baloon = Child(hero.gameObject, "Baloon", typeof(Animator)).GetComponent<Animator>();
        // Five upgrade objects on the hero. The skin test expects CloakRoomUpgrades[0] to show
        // while item 0 is worn.
        hero.CloakRoomUpgrades = Children(hero.gameObject, "Upgrade", 5);
        hero.CloakRoomElementsController = Child(hero.gameObject, "Cloak", typeof(CloakRoomAnimation)).GetComponent<CloakRoomAnimation>();
        // Gives the animation controller an empty element array rather than null.
        hero.CloakRoomElementsController.elements = new Transform[0];
        hero.diff = 0.3f;
        hero.speedlimits = new Vector2(-1, 1);
        hero.weapon = Child(hero.gameObject, "Weapon", typeof(SpriteRenderer), typeof(CloakroomWeapon)).GetComponent<CloakroomWeapon>();
        hero.weapon.rend = hero.weapon.GetComponent<SpriteRenderer>();
        // Five weapon sprites. Once item 5 is worn, the test expects rend to show sprites[1].
        hero.weapon.sprites = Sprites(5);
        hero.weapon.rainbow = Child(hero.weapon.gameObject, "Rainbow", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        room.hero = hero;
    }

    /// <summary>Boots to the menu holding the shops, the player having the given coins.</summary>
    static void BootToShops(int coins)
    {
        // Scene 0 reuses the survival tests' boot with play objects, and scene 1 is the shop menu
        // built above.
        Host.RegisterScene(0, SurvivalTests.BootWithPlay);
        Host.RegisterScene(1, Menu);
        SceneManager.LoadScene(0);
        // Runs at most 200 frames of 1/30 s (about 6.7 s of game time) until the level loader
        // reports scene 1. The loop itself never fails, so a boot that does not finish shows up
        // only in the later asserts.
        for (int i = 0; i < 200 && LoadableObjectManager.loadedLevel != 1; i++) Host.RunFrame(1f / 30);
        // Coins are set after the menu is up, so this value stands over whatever the boot left in
        // GameState.
        GameState.coins = coins;
    }

    static void Buy(ShopManager shop, int item, int times = 1)
    {
        // The icon tap selects the item, and the buy taps that follow are all meant for it. This
        // is how the top-grade test makes three buys of item 3.
        Tap(shop.elements[item].control.gameObject);
        for (int i = 0; i < times; i++) Tap(shop.buyButtons[0]);
    }

    static float[] GarageGrades()
    {
        // The order matches garage item ids 0 to 3, so grades[i] is item i's grade; item 2's grade
        // is read from StarScoreDisplay.Grade.
        return new[] { MHControlScript.Brutan, WeaponScript.Grade, StarScoreDisplay.Grade, ParachuteManScript.Grade };
    }

    // ---- Garage ----

    [Fact]
    public void BuyingAClimbSpeedUpgradeInTheGarageRaisesItsGradeAndSpendsItsPriceSaved()
    {
        // 300 coins cover the first climb-speed step of 50, which leaves 250.
        BootToShops(300);
        Buy(garage, 0);
        Assert.Equal(1, MHControlScript.Brutan);
        Assert.Equal(250, GameState.coins);
        Assert.True(garage.elements[0].description.activeSelf);
        // The analytics event carries the amount spent, item 0's name object Name0, and the new
        // level.
        Assert.Contains("resource Sink Coins 50 Magic Name0 level 1", GameAnalyticsSDK.GameAnalytics.Events);

        // Clearing the grade and the coins before load proves that both come back from the save,
        // not from memory.
        MHControlScript.Brutan = 0;
        GameState.coins = 0;
        GameState.load();
        Assert.Equal(1, MHControlScript.Brutan);
        Assert.Equal(250, GameState.coins);
        Assert.Empty(Host.Exceptions);
    }

    /// <summary>
    /// Item 0 is covered by the Fact above. Each row gives an item, the grade expected after one
    /// buy, and that buy's price from the garage table.
    /// </summary>
    [Theory]
    [InlineData(1, 1, 50)]
    [InlineData(2, 3, 200)] // the extra life is a single step to the top
    [InlineData(3, 1, 50)]
    public void EachOtherGarageItemRaisesItsOwnGradeAndReportsThePriceSpent(int item, int grade, int price)
    {
        BootToShops(1000);
        Buy(garage, item);
        float[] grades = GarageGrades();
        // Only the bought item's grade moves; the other three must stay at 0.
        for (int i = 0; i < 4; i++) Assert.Equal(i == item ? grade : 0, grades[i]);
        Assert.Equal(grade, GameState.GarageGrades[item]);
        Assert.Equal(1000 - price, GameState.coins);
        Assert.Contains(GameAnalyticsSDK.GameAnalytics.Events, e => e.StartsWith("resource Sink Coins " + price + " "));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ShortOfCoinsTheGarageRefusesTheSale()
    {
        // 30 coins is below item 1's first price of 50.
        BootToShops(30);
        Buy(garage, 1);
        // The buy button is dimmed to half alpha. GetComponentInChildren checks the button itself
        // first, so this reads the button's own SpriteRenderer rather than its Label's.
        Assert.Equal(0.5f, garage.buyButtons[0].GetComponentInChildren<SpriteRenderer>().color.a);
        // The price button is a second way to buy, and it must refuse the sale too.
        Tap(garage.altBuy.gameObject);
        Assert.Equal(0, WeaponScript.Grade);
        Assert.Equal(30, GameState.coins);
        Assert.Empty(Host.Exceptions);
    }

    [Theory]
    [InlineData(ShopElement.Group.Garage)]
    [InlineData(ShopElement.Group.Lavka)]
    public void AtTheTopGradeNothingMoreIsSold(ShopElement.Group group)
    {
        // Three buys of item 3 reach grade 3. They cost 50 + 100 + 150 = 300 in the garage and 40
        // + 80 + 120 = 240 in the Lavka, both within 1000.
        BootToShops(1000);
        ShopManager shop = group == ShopElement.Group.Garage ? garage : lavka;
        Buy(shop, 3, 3);
        int left = GameState.coins;
        Assert.Equal(3, shop.elements[3].currentGrade);
        // At the top grade the buy button is hidden and Top is shown in its place.
        Assert.False(shop.buyButtons[0].activeSelf);
        Assert.True(shop.buyButtons[1].activeSelf);

        // Selecting again and tapping both buy controls must change neither the coins nor the
        // grade.
        Buy(shop, 3);
        Tap(shop.altBuy.gameObject);
        Assert.Equal(left, GameState.coins);
        Assert.Equal(3, group == ShopElement.Group.Garage ? ParachuteManScript.Grade : BonusInterface.Instance.elements[3].Grade);
        Assert.Empty(Host.Exceptions);
    }

    // ---- Lavka ----

    [Fact]
    public void BuyingInTheLavkaRaisesTheUnlockedPowersGradeSaved()
    {
        BootToShops(300);
        Buy(lavka, 3); // the shield opens first
        Assert.Equal(1, BonusInterface.Instance.elements[3].Grade);
        // The shield's first grade costs 40, so 300 - 40 = 260.
        Assert.Equal(260, GameState.coins);

        // Only the in-memory grade is cleared. Load must restore it and fill LavkaGrades with the
        // shield alone at grade 1.
        BonusInterface.Instance.elements[3].Grade = 0;
        GameState.load();
        Assert.Equal(1, BonusInterface.Instance.elements[3].Grade);
        Assert.Equal(new[] { 0, 0, 0, 1 }, GameState.LavkaGrades);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void APowerNotYetUnlockedStaysLockedInTheLavka()
    {
        // Set before boot so the Lavka opens with this grade. The test expects items 2 and 3 to be
        // open and items 0 and 1 to stay locked.
        BonusInterface.Grade = 2; // shield and slow time are open
        BootToShops(300);
        // Tapping a locked item neither selects it nor lets the buy button spend anything.
        Tap(lavka.elements[0].control.gameObject);
        Tap(lavka.buyButtons[0]);
        Assert.False(lavka.elements[0].description.activeSelf);
        Assert.Equal(300, GameState.coins);

        Buy(lavka, 2);
        // After item 2 is bought and selected, tapping locked item 1 leaves item 2's description
        // showing.
        Tap(lavka.elements[1].control.gameObject);
        Assert.False(lavka.elements[1].description.activeSelf);
        Assert.True(lavka.elements[2].description.activeSelf);
        // Only item 2 reaches grade 1. Item 3 is open but was never bought.
        Assert.Equal(new[] { 0, 0, 1, 0 }, BonusInterface.Instance.elements.Select(e => e.Grade));
        Assert.Equal(260, GameState.coins);
        Assert.Empty(Host.Exceptions);
    }

    // ---- Cloakroom ----

    [Fact]
    public void ChoosingBuyingAndWearingASkinInTheCloakroomIsSaved()
    {
        // 500 coins; item 0 costs 100.
        BootToShops(500);
        Tap(room.switchState.gameObject); // no item chosen yet: nothing happens
        Tap(room.Controls[0].gameObject);
        Assert.True(room.headers[0].activeSelf);
        // The digit renderers are read back as indices into Numbers, so 1, 0, 0 spells the price
        // 100.
        Assert.Equal(new[] { 1, 0, 0 }, room.nums.Select(n => Array.IndexOf(room.Numbers, n.sprite))); // its price, 100
        // The switch on an unowned, affordable item buys and wears it in one tap. The test expects
        // state 2, 100 coins spent, the hero's first upgrade shown, and state image 2 on the
        // item's info.
        Tap(room.switchState.gameObject);
        Assert.Equal(2, CloakRoomManager.States[0]);
        Assert.Equal(400, GameState.coins);
        Assert.True(room.hero.CloakRoomUpgrades[0].activeSelf);
        Assert.Same(room.StateImagesEn[2], room.Info[0].sprite);
        // Wiping the states before load proves that the worn state is read back from the save.
        CloakRoomManager.States = new int[9];
        GameState.load();
        Assert.Equal(2, CloakRoomManager.States[0]);
        Assert.Equal(400, GameState.coins);

        Tap(room.switchState.gameObject); // taken off, kept
        Assert.False(room.hero.CloakRoomUpgrades[0].activeSelf);
        // The saved state after taking the skin off is expected to be 1: owned but not worn.
        GameState.load();
        Assert.Equal(1, CloakRoomManager.States[0]);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void OnlyOneProjectileSkinIsWornAndTheWeaponWearsIt()
    {
        BootToShops(500);
        // Items 4 and 5 are both projectile skins at 120 each. Wearing 5 moves item 4 from worn
        // (2) back to owned (1).
        Tap(room.Controls[4].gameObject);
        Tap(room.switchState.gameObject);
        Tap(room.Controls[5].gameObject);
        Tap(room.switchState.gameObject);
        Assert.Equal(new[] { 1, 2 }, CloakRoomManager.States.Skip(4).Take(2));
        // With item 5 worn, the game's WeaponScript shows looks[2] and the cloakroom weapon shows
        // sprites[1].
        Assert.Same(WeaponScript.Instance.looks[2], WeaponScript.Instance.GetComponent<SpriteRenderer>().sprite);
        Assert.Same(room.hero.weapon.sprites[1], room.hero.weapon.rend.sprite);
        // 500 - 2 x 120 = 260.
        Assert.Equal(260, GameState.coins);

        Tap(room.Controls[4].gameObject); // worn again without paying
        Tap(room.switchState.gameObject);
        Assert.Equal(new[] { 2, 1 }, CloakRoomManager.States.Skip(4).Take(2));
        Assert.Equal(260, GameState.coins);
        Assert.Empty(Host.Exceptions);
    }

    /// <summary>
    /// Each row gives the item, the challenge record, the starting coins and the state expected
    /// after the switch tap. 750 is the record at which item 8 is sold, which leaves 1000 - 300 =
    /// 700 coins.
    /// </summary>
    [Theory]
    [InlineData(7, 0, 1000, 0)]   // premium item: the billing stand-in answers unpaid, nothing sets PremiumPurchase
    [InlineData(8, 749, 1000, 0)] // survival item below a record of 750
    [InlineData(8, 750, 1000, 2)]
    [InlineData(0, 0, 50, 0)]     // short of coins
    public void LockedOrUnaffordableSkinsAreNotSold(int item, int record, int coins, int state)
    {
        BootToShops(coins);
        // Set after boot, so the boot cannot overwrite it, and before the item is tapped, since
        // the switch's dimming is checked right after.
        GameState.ChallengeRecord = record;
        Tap(room.Controls[item].gameObject);
        // The switch is dimmed to 0.5 only for locked items: the premium one, or the survival one
        // below the record. When coins are merely short it stays at full alpha, and the sale is
        // refused on the tap instead.
        Assert.Equal(item == 7 || record == 749 ? 0.5f : 1f, room.switchState.GetComponent<SpriteRenderer>().color.a);
        Tap(room.switchState.gameObject);
        Assert.Equal(state, CloakRoomManager.States[item]);
        // Coins fall by 300 only in the row that buys item 8.
        Assert.Equal(state == 2 ? coins - 300 : coins, GameState.coins);
        Assert.False(GameState.PremiumPurchase);
        Assert.Empty(Host.Exceptions);
    }
}
