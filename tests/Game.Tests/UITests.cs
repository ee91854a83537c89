/*
 * Covers the window stack and back button, binders that rebind on context changes, and localized
 * UI text. UIController's flags are static, so the window test sets enableBackButton at its start
 * and clears defaultBack at its end.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UITests : World
{
    [Fact]
    public void WindowsOpenByNumberAndTheBackButtonClosesTheTopOne()
    {
        UIController.enableBackButton = true;
        new GameObject("UIController").AddComponent<UIController>();
        var premium = UnitBuilder.Window<BaseUIDialogWindow>((int)WindowType.SHOP_PREMIUM);
        var alert = UnitBuilder.Window<AlertWindow>();
        var alertText = UnitBuilder.Part<Text>(alert, "message");
        var confirm = UnitBuilder.Window<ConfirmationWindow>();
        UnitBuilder.Part<Text>(confirm, "message");
        var close = premium.gameObject.AddComponent<UICloseDialogButton>();
        Engine.Wire(close, "targetWindow", (int)WindowType.SHOP_PREMIUM);
        int backs = 0, dismissed = 0;
        string answer = null;
        // defaultBack runs when back finds no open window; backs counts those calls.
        UIController.defaultBack = () => backs++;
        Engine.Step();

        UIController.OpenWindow((int)WindowType.SHOP_PREMIUM);
        Assert.Equal(1f, premium.GetComponent<CanvasGroup>().alpha);
        close.CloseWindow();
        Assert.False(premium.isShown);
        // The close button has already shut the window, so this back falls through to the default.
        UnitBuilder.Back();
        Assert.Equal(1, backs);

        // The alert opens over the window, also while the game is paused, and back dismisses it first.
        UIController.OpenWindow((int)WindowType.SHOP_PREMIUM);
        Time.timeScale = 0;
        UIEvent.ShowAlert("Saved", () => dismissed++);
        Assert.Equal("Saved", alertText.text);
        UnitBuilder.Back();
        Assert.Equal((1, false, true), (dismissed, alert.isShown, premium.isShown));
        UIEvent.ShowConfirmation("Sure?", () => answer = "yes", () => answer = "no");
        // Yes answers the first confirmation. Back on the reopened one counts as No and closes it.
        confirm.Yes();
        UIEvent.ShowConfirmation("Sure?", () => answer = "yes", () => answer = "no");
        Assert.Equal("yes", answer);
        UnitBuilder.Back();
        Assert.Equal(("no", false), (answer, confirm.isShown));

        // A window forgotten by ClearStack stays on back, and nothing answers back while it is disabled.
        UIController.ClearStack();
        UnitBuilder.Back();
        // The premium window is still shown, yet back reaches the default handler, raising backs
        // to 2.
        Assert.Equal((true, 2), (premium.isShown, backs));
        UIController.enableBackButton = false;
        UnitBuilder.Back();
        UIController.enableBackButton = true;
        UIController.defaultBack = null;
        Assert.Equal(2, backs);
    }

    class CoinLabel : UIBinder
    {
        public int binds;
        public override void Bind() => binds++;
    }

    [Fact]
    public void ABinderRebindsOnEachChangeOfItsKeyWhileEnabled()
    {
        var label = new GameObject("Coins").AddComponent<CoinLabel>();
        Engine.Wire(label, "key", "coin");
        // The first Step lets the binder register its key. Storing the other key and the change
        // made while inactive add no bind, leaving 2 in all.
        Engine.Step();
        UIContext.Store("coin", 5);
        UIContext.Store("costume", "normal");
        label.gameObject.SetActive(false);
        UIContext.Store("coin", 6);
        Assert.Equal(2, label.binds);
    }

    [Fact]
    public void UITextAnswersInTheLanguageChosen()
    {
        FirstScene.Build();
        Engine.Step();
        var text = UITextController.Instance;
        // Every text type has a non-empty entry for the default language.
        Assert.All(Enum.GetValues<UITextType>(), type => Assert.NotEmpty(text.GetText(type)));
        PlayerPrefs.SetString("Language", "En");
        Assert.Equal("Not enough coins", text.GetText(UITextType.NotEnoughCoin));
        string shown = null;
        UITextController.OnLanguageChangedE += () => shown = text.GetText(UITextType.NotEnoughCoin);
        PlayerPrefs.SetString("Language", "Id");
        UITextController.OnLanguageChanged();
        Assert.Equal("Koin tidak cukup", shown);
        PlayerPrefs.SetString("Language", "Fr");
        // An unknown language code yields an empty string.
        Assert.Equal("", text.GetText(UITextType.NotEnoughCoin));
    }
}
