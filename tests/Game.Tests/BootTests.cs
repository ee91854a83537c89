/*
 * Boots the first scene and checks what the first step leaves in place: the loaded save and its
 * defaults, the loading screen triggers, service start-up, the store price and the switch to
 * Splash. The first case then changes coins, character, highest level and an unlock, saves, calls
 * Engine.Reset and boots again, so the second boot has to read those values back. The other cases
 * break the boot by removing the purchase controller, or deny the storage permission so the
 * disclaimer holds the boot until Ok is pressed and StartFramework is called.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using Fentaza.Core;
using GooglePlayGames;
using Touchten.IAP;
using Touchten.NativeNotification;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests : World
{
    /// <summary>
    /// Permission whose state each disclaimer case sets before the scene is built.
    /// </summary>
    const string Storage = "android.permission.WRITE_EXTERNAL_STORAGE";

    [Fact]
    public void BootLoadsTheSaveAndReachesSplash()
    {
        // The price is registered before Build so the purchase component can read it during the
        // boot step; it is later read back under the short key "premium".
        TTIAP.SetPrice("com.miritor.premium", "$4.99");
        var scene = FirstScene.Build();
        Engine.Step();

        Assert.False(scene.Disclaimer.gameObject.activeSelf);
        Assert.Equal(new[] { "loadingEnter", "loadingExit" }, scene.LoadingFull.GetComponent<Animator>().Triggers);
        Assert.True(TTCore.IsInitialized);
        // A fresh save has seven characters, 1000 coins, "normal" selected and "1_0" as the
        // highest level.
        Assert.Equal(7, PlayerData.GetAllCharacters.Length);
        Assert.Equal(1000, (int)PlayerData.currentCoin);
        Assert.Equal("normal", PlayerData.GetCurrentCharacter().id);
        Assert.Equal("1_0", (string)PlayerData.HighestLevel);
        Assert.False(PlayerData.premium);
        // curLevelIndex is zero-based, so a new upgrade at index 0 reads as level 1.
        Assert.Equal(1, UpgradeController.GetUpgradeData("power").curLevelIndex + 1);
        Assert.Equal(3, LevelMissionController.GetMissionData("1-1").targetIntels);
        // Unknown mission or upgrade ids return null rather than throwing.
        Assert.Null(LevelMissionController.GetMissionData("Splash"));
        Assert.Null(UpgradeController.GetUpgradeData("speed"));
        Assert.True(PlayGamesPlatform.Activated);
        Assert.Equal("$4.99", scene.IAP.GetPrice("premium"));
        Assert.Equal(1, TTNativeNotification.CancelCount);
        Assert.Equal("Splash", SceneManager.GetActiveScene().name);

        // 1000 - 300 = 700 coins is what the reloaded save must show.
        PlayerData.currentCoin -= 300;
        PlayerData.SelectCharacter("casual");
        PlayerData.SetHighestLevel("2-1");
        PlayerData.GetCharacter("classic").Buy();
        PlayerData.Save();

        Engine.Reset();
        FirstScene.Build();
        Engine.Step();
        Assert.Equal(700, (int)PlayerData.currentCoin);
        Assert.Equal("casual", PlayerData.GetCurrentCharacter().id);
        Assert.Equal("2-1", (string)PlayerData.HighestLevel);
        Assert.False(PlayerData.GetCharacter("classic").isLocked);
    }

    [Fact]
    public void AFailedBootStepIsLoggedAndKeepsTheLoadingScreenUp()
    {
        var scene = FirstScene.Build();
        // Both the component and the static instance are cleared, so the boot step hits a null
        // reference. The error is logged, the loading screen stays shown and Splash is never
        // reached.
        Object.DestroyImmediate(scene.IAP.gameObject);
        IAPController.instance = null;
        Engine.Step();

        Assert.Contains("[Error] Object reference not set to an instance of an object.", Engine.Logs);
        Assert.True(scene.LoadingFull.isShown);
        Assert.NotEqual("Splash", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void WithoutThePermissionTheDisclaimerShowsAndOkBoots()
    {
        // With the permission denied and no earlier request, the disclaimer object shows at once,
        // but its content appears only after about a second of run time.
        AndroidPermissionsManager.SetState(Storage, PermissionState.Denied);
        var scene = FirstScene.Build();
        Engine.Step();
        Assert.True(scene.Disclaimer.gameObject.activeSelf);
        Assert.False(scene.DisclaimerContent.activeSelf);
        Engine.Run(1f);
        Assert.True(scene.DisclaimerContent.activeSelf);
        Assert.False(scene.DisclaimerSettings.activeSelf);

        // Pressing Ok twice still requests the permission once. It stores 1 under "permission" and
        // hides the content.
        scene.Disclaimer.Ok();
        scene.Disclaimer.Ok();
        Assert.Single(AndroidPermissionsManager.Requested);
        Assert.Equal(1, PlayerPrefs.GetInt("permission"));
        Assert.False(scene.DisclaimerContent.activeSelf);

        // Boot goes on to Splash only when StartFramework is called.
        scene.Installer.StartFramework();
        Engine.Step();
        Assert.Equal("Splash", SceneManager.GetActiveScene().name);
    }

    [Theory]
    [InlineData(PermissionState.DeniedDontAskAgain, true)]
    [InlineData(PermissionState.Denied, false)]
    public void TheSettingsButtonShowsOnlyWhenAskedBeforeWithoutRationale(PermissionState state, bool shown)
    {
        // The pref marks an earlier request. With it set, DeniedDontAskAgain shows the settings
        // button and plain Denied hides it, and in both cases Settings opens the settings screen
        // once.
        PlayerPrefs.SetInt("permission", 1);
        AndroidPermissionsManager.SetState(Storage, state);
        var scene = FirstScene.Build();
        Engine.Step();
        Assert.Equal(shown, scene.DisclaimerSettings.activeSelf);

        scene.Disclaimer.Settings();
        Assert.Equal(1, AndroidPermissionsManager.SettingsOpened);
    }
}
