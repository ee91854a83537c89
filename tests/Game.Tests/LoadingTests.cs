/*
 * Drives the full-screen and simple loading overlays through their show and close calls and sends
 * by hand the animation events their animators would raise. The full overlay's show callback waits
 * for its enter event, and its close callback waits for its exit event. The back button is off
 * while the overlay is shown.
 */
using System;
using UnityEngine;
using Xunit;

public class LoadingTests : World
{
    [Fact]
    public void LoadingScreensShowAndCallBackOnTheirAnimationEvents()
    {
        AndroidPermissionsManager.SetState("android.permission.WRITE_EXTERNAL_STORAGE", PermissionState.Denied);
        var scene = FirstScene.Build();
        Engine.Step();
        int shown = 0, closed = 0;

        UIEvent.ShowLoading(() => shown++);
        Assert.True(scene.LoadingFull.isShown);
        Assert.False(UIController.enableBackButton);
        Assert.Equal(0, shown);
        scene.LoadingFull.SendMessage("StartLoadingFinish");
        // Sending the enter event a second time leaves the count at one, so the show callback runs
        // only once.
        scene.LoadingFull.SendMessage("StartLoadingFinish");
        Assert.Equal(1, shown);

        UIEvent.CloseLoading(() => closed++);
        Assert.True(UIController.enableBackButton);
        scene.LoadingFull.SendMessage("ExitLoadingFinish");
        Assert.Equal(1, closed);
        Assert.False(scene.LoadingFull.GetComponent<Animator>().enabled);
        Assert.Equal(new[] { "loadingEnter", "loadingExit" }, scene.LoadingFull.GetComponent<Animator>().Triggers);

        // Showing the simple overlay leaves the full one hidden, and closing it takes no callback.
        UIEvent.ShowSimpleLoading(() => shown++);
        Assert.True(scene.LoadingSimple.isShown);
        Assert.False(scene.LoadingFull.isShown);
        scene.LoadingSimple.SendMessage("StartLoadingFinish");
        Assert.Equal(2, shown);
        UIEvent.CloseSimpleLoading();
        Assert.False(scene.LoadingSimple.isShown);
    }
}
