/*
 * Builds menu pieces by hand on top of the booted first scene and checks the character picker,
 * rating window, quit window, upgrade list, portrait and sound buttons, plus the splash gate. Boot
 * runs first in each test that needs profile, upgrades, store price and UI text. Helpers then
 * create objects, fill serialized fields with Engine.Wire and call Engine.Step so start-up code
 * runs before the asserts. Rows and In read generated rows and their parts by object name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using Fentaza.Analytics;
using Fentaza.Utilities;
using Spine.Unity;
using Touchten.IAP;
using Touchten.NativeNotification;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : World
{
    /// <summary>The first scene boots to Splash (profile, upgrades, store prices, UI text).</summary>
    internal static void Boot()
    {
        // The price is set before the scene is built, and the picker later shows it as the classic
        // character's price.
        TTIAP.SetPrice("com.miritor.classic", "$0.99");
        FirstScene.Build();
        Engine.Step();
    }

    /// <summary>
    /// Searches inactive children too, and throws when no component of type T has the name, because
    /// First is used.
    /// </summary>
    internal static T In<T>(Component root, string name) where T : Component =>
        root.GetComponentsInChildren<T>(true).First(c => c.name == name);

    /// <summary>A list whose rows are the given prefab, as the menu's list objects hold it.</summary>
    internal static ListGenerator List(GameObject parent, BaseElement prefab)
    {
        // The row template goes into the list's prefab field, and Generate later fills the list's
        // own children, which Rows reads.
        var list = UnitBuilder.Child(parent, "List", Vector3.zero).AddComponent<ListGenerator>();
        Engine.Wire(list, "prefab", Engine.Prefab(prefab));
        return list;
    }

    /// <summary>
    /// Only active children count, so rows the list has hidden are skipped; order is child order,
    /// so First is the top row.
    /// </summary>
    internal static IEnumerable<Transform> Rows(ListGenerator list) =>
        Enumerable.Range(0, list.transform.childCount).Select(list.transform.GetChild).Where(t => t.gameObject.activeSelf);

    static ListGenerator UpgradeList(GameObject parent)
    {
        // The parts are created under the element with the names it uses; price and max are plain
        // objects whose active state shows whether another level can be bought.
        var row = new GameObject("UpgradeElement");
        var e = row.AddComponent<UpgradeElement>();
        UnitBuilder.Part<Slider>(e, "progress");
        UnitBuilder.Part<Slider>(e, "progressMax");
        UnitBuilder.Part<Text>(e, "upgradeName");
        UnitBuilder.Part<Text>(e, "priceText");
        UnitBuilder.Part(e, "price");
        UnitBuilder.Part(e, "max");
        UnitBuilder.Part<Button>(e, "buyBtn");
        return List(parent, e);
    }

    /// <summary>
    /// Handles to the picker's parts, so asserts read them without searching.
    /// </summary>
    class Chara
    {
        public CharaUI ui;
        public Text name, desc, price;
        public GameObject buy, rate, selected;
        public ListGenerator upgrades;
    }

    static Chara CharaWindow()
    {
        var go = new GameObject("CharaWindow");
        var c = new Chara { ui = go.AddComponent<CharaUI>() };
        c.name = UnitBuilder.Part<Text>(c.ui, "nameText");
        UnitBuilder.Part<SkeletonGraphic>(c.ui, "avatar");
        c.desc = UnitBuilder.Part<Text>(c.ui, "descText");
        c.price = UnitBuilder.Part<Text>(c.ui, "priceText");
        // The three buttons start inactive, so after the step their state reflects only what the
        // picker turned on.
        c.buy = UnitBuilder.Part(c.ui, "buyBtn", false);
        c.rate = UnitBuilder.Part(c.ui, "rateBtn", false);
        c.selected = UnitBuilder.Part(c.ui, "selectedBtn", false);
        Engine.Wire(c.ui, "upgradeList", c.upgrades = UpgradeList(go));
        // One step runs the picker's start-up, which shows the currently selected character.
        Engine.Step();
        return c;
    }

    [Fact]
    public void CharacterPickerBrowsesBuysSelectsAndClosesBackToTheSelected()
    {
        Boot();
        var c = CharaWindow();
        // Before Show the picker already displays the default character as selected and not for
        // sale.
        Assert.Equal("Normal", c.name.text);
        Assert.True(c.selected.activeSelf);
        Assert.False(c.buy.activeSelf);

        c.ui.Show();
        // One step back from Normal lands on Jason, who is unlocked by rating, so the rate button
        // replaces select and the locked avatar is tinted (0.1, 0.1, 0.1).
        c.ui.ChangeChar(-1);
        Assert.Equal("Jason", c.name.text);
        Assert.Equal(Text(UITextType.jason), c.desc.text);
        Assert.True(c.rate.activeSelf);
        Assert.False(c.selected.activeSelf);
        Assert.Equal(new Color(0.1f, 0.1f, 0.1f, 1f), c.ui.avatar.color);

        c.ui.ChangeChar(-1);
        Assert.Equal("classic", c.ui.avatar.Skeleton.SkinName);
        Assert.True(c.buy.activeSelf);
        Assert.False(c.rate.activeSelf);
        Assert.Equal("$0.99", c.price.text);
        // Upgrades cannot be bought for a character that is still locked.
        Assert.False(In<Button>(Rows(c.upgrades).First(), "buyBtn").interactable);
        // Stepping forward and back again checks that the buy button follows the shown character.
        c.ui.ChangeChar(1);
        Assert.False(c.buy.activeSelf);
        c.ui.ChangeChar(-1);

        // The first Buy fails because the purchase is not yet allowed, so classic stays locked;
        // after AllowPurchase the second Buy unlocks it, hides buy and clears the tint.
        c.ui.Buy();
        Assert.True(PlayerData.GetCharacter("classic").isLocked);
        TTIAP.AllowPurchase("com.miritor.classic");
        c.ui.Buy();
        Assert.False(c.buy.activeSelf);
        Assert.Equal(Color.white, c.ui.avatar.color);
        Assert.Equal("com.deddyrage.classic", TTAnalytics.Sent.Single(e => e.name == "inAppPurchase").data["bundleID"]);

        // Select saves the choice under the costume key in the obscured prefs.
        c.ui.Select();
        Assert.True(c.selected.activeSelf);
        Assert.Equal("classic", ObscuredPrefs.GetString("costume"));
        // Two steps forward from classic reach Normal, which is shown but not selected; Close
        // returns the display to the saved selection.
        c.ui.ChangeChar(1);
        c.ui.ChangeChar(1);
        Assert.Equal("Normal", c.name.text);
        Assert.False(c.selected.activeSelf);
        c.ui.Close();
        Assert.Equal("Classic", c.name.text);
        Assert.True(c.selected.activeSelf);
    }

    [Fact]
    public void RatingUnlocksJasonAndOpensTheStoreFeedbackOpensTheMail()
    {
        Boot();
        var c = CharaWindow();
        c.ui.Show();
        c.ui.ChangeChar(-1);
        var go = new GameObject("RateUs");
        var rate = go.AddComponent<RateUs>();
        var main = UnitBuilder.Part(rate, "mainWindow");
        // Both response panels start inactive, and the main window starts active.
        GameObject yes = UnitBuilder.Part(rate, "yesResponse", false), no = UnitBuilder.Part(rate, "noResponse", false);

        // A no answer hides the main window and shows the no panel, and a later yes swaps the two
        // panels.
        rate.Response(false);
        Assert.False(main.activeSelf);
        Assert.True(no.activeSelf);
        rate.Response(true);
        Assert.True(yes.activeSelf);
        Assert.False(no.activeSelf);

        // RateAction unlocks Jason, opens the store page once and records the rating in
        // PlayerPrefs. It also refreshes the open picker, so the rate button hides and the avatar
        // loses its tint.
        rate.RateAction();
        Assert.False(PlayerData.GetCharacter("jason").isLocked);
        Assert.Equal(new[] { "http://rate.example/app" }, Application.OpenedUrls);
        Assert.Equal(1, PlayerPrefs.GetInt("RateUs", 0));
        Assert.False(c.rate.activeSelf);
        Assert.Equal(Color.white, c.ui.avatar.color);

        rate.GiveFeedback();
        Assert.Equal(1, UserSupport.EmailsOpened);
    }

    [Fact]
    public void BackOpensTheQuitWindowWhichSchedulesTheRemindersAndQuits()
    {
        Boot();
        // Back is handled by a UIController, so one exists before the quit window is built and the
        // engine steps.
        new GameObject("UIController").AddComponent<UIController>();
        var quit = UnitBuilder.Window<QuitWindow>();
        Engine.Step();
        // Back opens the quit window; QuitGame schedules exactly one reminder notification and
        // asks the application to quit.
        UnitBuilder.Back();
        Assert.True(quit.isShown);
        quit.QuitGame();
        Assert.Equal("Don't forget to play", TTNativeNotification.Scheduled.Single().Body);
        Assert.True(Application.QuitRequested);
    }

    [Fact]
    public void BuyingAnUpgradeTakesTheCoinsTheMenuShowsUpToTheLimitSavedPerCharacter()
    {
        Boot();
        SceneManager.LoadScene("MainMenu");
        var coins = new GameObject("Coins").AddComponent<Text>();
        // The binder shows the value saved under the coin key, which is 1000 after Boot once the
        // main menu has loaded and stepped.
        Engine.Wire(coins.gameObject.AddComponent<TextBinder>(), "key", "coin");
        Engine.Step();
        Assert.Equal("1000", coins.text);
        var list = UpgradeList(new GameObject("Upgrades"));
        var upgrades = new List<IUpgrade>(UpgradeController.GetAllUpgradeData());
        list.Generate(upgrades);
        // The first generated row is Health, with five levels and a next-level price of 100.
        var row = Rows(list).First();
        var element = row.GetComponent<UpgradeElement>();
        Assert.Equal("Health", In<Text>(row, "upgradeName").text);
        Assert.Equal(5, In<Slider>(row, "progressMax").value);
        Assert.Equal("100", In<Text>(row, "priceText").text);

        // One purchase takes 1000 - 100 = 900 coins, shown and saved. Progress goes to 1, the next
        // price to 200, and one upgrade event reports 100 coins used.
        element.AddProgress();
        Assert.Equal("900", coins.text);
        Assert.Equal(900, ObscuredPrefs.GetInt("coin", 0));
        Assert.Equal(1, In<Slider>(row, "progress").value);
        Assert.Equal("200", In<Text>(row, "priceText").text);
        Assert.Equal(100, TTAnalytics.Sent.Single(e => e.name == "upgrade").data["coinUsed"]);

        // With 199 coins the 200 price cannot be paid, so coins and progress stay unchanged.
        PlayerData.currentCoin = 199;
        element.AddProgress();
        Assert.Equal(199, (int)PlayerData.currentCoin);
        Assert.Equal(1, In<Slider>(row, "progress").value);

        // Five presses with 10000 coins stop at the cap of 5: 10000 - 7000 = 3000 is spent on
        // levels 2 through 5, and the last press does nothing. The row then shows the max marker
        // instead of the price.
        PlayerData.currentCoin = 10000;
        for (int i = 0; i < 5; i++) element.AddProgress();
        Assert.Equal(7000, (int)PlayerData.currentCoin);
        Assert.Equal(5, In<Slider>(row, "progress").value);
        Assert.True(In<Transform>(row, "max").gameObject.activeSelf);
        Assert.False(In<Transform>(row, "price").gameObject.activeSelf);

        // Progress is kept per character: casual shows level 0 with buying disabled, and switching
        // back to normal restores level 5.
        upgrades.ForEach(u => u.RefreshData("casual"));
        list.Generate(upgrades);
        Assert.Equal(0, In<Slider>(row, "progress").value);
        Assert.False(In<Button>(row, "buyBtn").interactable);
        upgrades.ForEach(u => u.RefreshData("normal"));
        Assert.Equal(5, upgrades[0].curProgress);
    }

    [Fact]
    public void PortraitShowsTheKeysSpriteAndFollowsItOnlyWhenTold()
    {
        Boot();
        Sprite normal = new Sprite(), casual = new Sprite();
        // The asset maps costume keys to sprites, one entry for normal and one for casual.
        var asset = ScriptableObject.CreateInstance<PortraitAsset>();
        Engine.Wire(asset, "datas", new[] { new PortraitData { key = "normal", img = normal }, new PortraitData { key = "casual", img = casual } });
        // Builds one changer that reads the costume key; follow sets whether it tracks later
        // selections.
        Image Portrait(bool follow)
        {
            var changer = new GameObject("Portrait").AddComponent<PortraitChanger>();
            var image = changer.gameObject.AddComponent<Image>();
            Engine.Wire(changer, "data", asset);
            Engine.Wire(changer, "target", image);
            Engine.Wire(changer, "key", "costume");
            Engine.Wire(changer, "autoChange", follow);
            return image;
        }
        Image following = Portrait(true), still = Portrait(false);
        Engine.Step();
        // After the first step both show the normal sprite; selecting casual changes only the one
        // with autoChange set.
        Assert.Same(normal, following.sprite);
        Assert.Same(normal, still.sprite);

        PlayerData.SelectCharacter("casual");
        Assert.Same(casual, following.sprite);
        Assert.Same(normal, still.sprite);
    }

    /// <summary>The on/off toggle that the sound button's object holds in the menu.</summary>
    class SoundToggle : MonoBehaviour, IToggle
    {
        /// <summary>
        /// Press flips isOn and passes the new value to subscribers without a null check, so it
        /// relies on AudioButton having subscribed during the step.
        /// </summary>
        Action<bool> changed;
        public bool isOn { get; set; }
        public void Subscribe(Action<bool> isActive) => changed += isActive;
        public void Press() => changed(isOn = !isOn);
    }

    [Fact]
    public void SoundButtonsTurnMusicAndEffectsOffAndOnSavedAndAudioDataAppliesThem()
    {
        // SFX is seeded at 0.001 before AudioData starts, while Music has no saved value and comes
        // up at 0.8. The toggles' start states show that 0.001 reads as off.
        PlayerPrefs.SetFloat("SFX", 0.001f);
        new GameObject("AudioData").AddComponent<AudioData>();
        Engine.Step();
        Assert.Equal(0.8f, AudioController.GetCategoryVolume("Music"));
        Assert.Equal(0.001f, AudioController.GetCategoryVolume("SFX"));

        // Each button's AudioButton is wired to its own object, which also holds the toggle it
        // listens to.
        SoundToggle Button(SoundType type)
        {
            var go = new GameObject(type.ToString());
            var button = go.AddComponent<AudioButton>();
            Engine.Wire(button, "button", go);
            Engine.Wire(button, "audType", type);
            return go.AddComponent<SoundToggle>();
        }
        SoundToggle music = Button(SoundType.Music), sfx = Button(SoundType.SFX);
        Engine.Step();
        Assert.True(music.isOn);
        Assert.False(sfx.isOn);

        // Turning music off stores 0.001 and turning effects on stores 1, in both the audio
        // controller and PlayerPrefs.
        music.Press();
        sfx.Press();
        Assert.Equal(0.001f, AudioController.GetCategoryVolume("Music"));
        Assert.Equal(0.001f, PlayerPrefs.GetFloat("Music", 0));
        Assert.Equal(1f, AudioController.GetCategoryVolume("SFX"));
        Assert.Equal(1f, PlayerPrefs.GetFloat("SFX", 0));

        // AudioInvoker plays the clip named in audioName through the audio controller.
        var invoker = new GameObject("Invoker").AddComponent<AudioInvoker>();
        Engine.Wire(invoker, "audioName", "click");
        invoker.PlayAudio();
        Assert.Equal(new[] { "click" }, AudioController.Played);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void SplashGoesToAnnouncementAtOnceForPremiumElseAfterThreeSecondsOfThePanel(bool premium)
    {
        // Writing the premium key before Boot is what makes this run take the premium path.
        if (premium) ObscuredPrefs.SetInt("premium", 0);
        Boot();
        var gate = new GameObject("PremiumController").AddComponent<PremiumController>();
        var panel = UnitBuilder.Part(gate, "premium", false);
        // A premium run leaves Splash on the first step. Otherwise the panel shows and the scene
        // changes between 2.9 and 3.1 seconds.
        Engine.Step();
        Assert.Equal(premium ? "Announcement" : "Splash", SceneManager.GetActiveScene().name);
        if (premium) return;
        Assert.True(panel.activeSelf);
        Engine.Run(2.9f);
        Assert.Equal("Splash", SceneManager.GetActiveScene().name);
        Engine.Run(0.2f);
        Assert.Equal("Announcement", SceneManager.GetActiveScene().name);
    }
}
