using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UITests : World
{
    static void Back()
    {
        Input.SetKey(KeyCode.Escape, true);
        Engine.Step();
        Input.SetKey(KeyCode.Escape, false);
        Engine.Step();
    }

    [Fact]
    public void WindowsOpenByNumberAndTheBackButtonClosesTheTopOne()
    {
        UIController.enableBackButton = true;
        new GameObject("UIController").AddComponent<UIController>();
        var premium = UnitBuilder.Window<BaseUIDialogWindow>((int)WindowType.SHOP_PREMIUM);
        var alert = UnitBuilder.Window<AlertWindow>();
        var alertText = UnitBuilder.Part<Text>(alert, "message");
        var close = UnitBuilder.Child(premium.gameObject, "Close", Vector3.zero).AddComponent<UICloseDialogButton>();
        Engine.Wire(close, "targetWindow", (int)WindowType.SHOP_PREMIUM);
        int backs = 0, dismissed = 0;
        UIController.defaultBack = () => backs++;
        Engine.Step();

        UIController.OpenWindow((int)WindowType.SHOP_PREMIUM);
        Assert.True(premium.isShown);
        Assert.Equal(1f, premium.GetComponent<CanvasGroup>().alpha);
        close.CloseWindow();
        Assert.False(premium.isShown);
        Back();
        Assert.Equal(1, backs);

        // The alert opens over the window, also while the game is paused, and back dismisses it first.
        UIController.OpenWindow((int)WindowType.SHOP_PREMIUM);
        Time.timeScale = 0;
        UIEvent.ShowAlert("Saved", () => dismissed++);
        Assert.True(alert.isShown);
        Assert.Equal("Saved", alertText.text);
        Back();
        Assert.Equal(1, dismissed);
        Assert.False(alert.isShown);
        Assert.True(premium.isShown);
        Back();
        Assert.False(premium.isShown);
        Assert.Equal(1, backs);

        // A shown window forgotten by ClearStack stays; back runs defaultBack again.
        UIController.OpenWindow((int)WindowType.SHOP_PREMIUM);
        UIController.ClearStack();
        Back();
        Assert.True(premium.isShown);
        Assert.Equal(2, backs);

        // While a loading screen or dialog holds the screen the back button does nothing.
        UIController.enableBackButton = false;
        Back();
        UIController.enableBackButton = true;
        Assert.Equal(2, backs);
        UIController.defaultBack = null;
    }

    [Fact]
    public void TheConfirmationRunsTheAnswerGiven()
    {
        UIController.enableBackButton = true;
        new GameObject("UIController").AddComponent<UIController>();
        var confirm = UnitBuilder.Window<ConfirmationWindow>();
        var text = UnitBuilder.Part<Text>(confirm, "message");
        Engine.Step();
        string answer = null;

        UIEvent.ShowConfirmation("Watch?", () => answer = "yes", () => answer = "no");
        Assert.Equal("Watch?", text.text);
        confirm.Yes();
        Assert.Equal("yes", answer);
        Assert.False(confirm.isShown);

        UIEvent.ShowConfirmation("Watch?", () => answer = "yes", () => answer = "no");
        Back();
        Assert.Equal("no", answer);
        answer = null;
        confirm.Close();
        Assert.Null(answer);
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
        Engine.Step();
        UIContext.Store("coin", 5);
        UIContext.Store("costume", "normal");
        Assert.Equal(2, label.binds);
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
        Assert.All(Enum.GetValues<UITextType>(), type => Assert.NotEmpty(text.GetText(type)));
        PlayerPrefs.SetString("Language", "En");
        Assert.Equal("Not enough coins", text.GetText(UITextType.NotEnoughCoin));
        PlayerPrefs.SetString("Language", "Id");
        Assert.Equal("Koin tidak cukup", text.GetText(UITextType.NotEnoughCoin));
        PlayerPrefs.SetString("Language", "Fr");
        Assert.Equal("", text.GetText(UITextType.NotEnoughCoin));

        int changed = 0;
        UITextController.SingleEvent onChanged = () => changed++;
        UITextController.OnLanguageChangedE += onChanged;
        UITextController.OnLanguageChanged();
        UITextController.OnLanguageChangedE -= onChanged;
        Assert.Equal(1, changed);
    }
}
