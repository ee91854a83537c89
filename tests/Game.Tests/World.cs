using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty world with its own data folder.
/// </summary>
public abstract class World : IDisposable
{
    readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    /// <summary>The alerts the game asked for (UIEvent.ShowAlert), with their close callbacks.</summary>
    protected readonly List<(string message, Action onClose)> Alerts = new List<(string, Action)>();

    protected World()
    {
        Engine.Reset();
        Engine.DataPath = dataPath;
        // As at a launch, no PlayerData of an earlier test still hears the pickups.
        foreach (var f in typeof(BasePickable).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
        // Nor does the UI context hold what an earlier test stored.
        foreach (var f in typeof(UIContext).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            f.FieldType.GetMethod("Clear").Invoke(f.GetValue(null), null);
        // Nor the upgrades an earlier test loaded, nor its premium.
        foreach (var f in typeof(UpgradeController).GetFields(BindingFlags.Static | BindingFlags.NonPublic)) f.SetValue(null, null);
        RestorePurchase.isPremiumRestored = 0;
        UIEvent.showAlertE += OnAlert;
    }

    void OnAlert(string message, Action onClose) => Alerts.Add((message, onClose));

    /// <summary>The text the game shows for a UI text id, from the first scene's UI text asset.</summary>
    protected static string Text(UITextType type) => UITextController.Instance.GetText(type);

    public void Dispose()
    {
        UIEvent.showAlertE -= OnAlert;
        Engine.Reset();
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }
}
