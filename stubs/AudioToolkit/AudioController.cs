// Stand-in for ClockStone's Audio Toolkit (AudioController, AudioObject). It plays no sound: it
// records the audio items asked to play or stop, for the tests to read, and keeps the category
// volumes (1 unless set). Engine.Reset empties the records and the volumes.
using System.Collections.Generic;
using UnityEngine;

public static class AudioController
{
    static readonly Dictionary<string, float> categoryVolumes = new Dictionary<string, float>();

    /// <summary>Stub-only: every audio item asked to play (Play and PlayMusic), in order.</summary>
    public static readonly List<string> Played = new List<string>();

    /// <summary>Stub-only: every audio item asked to stop (Stop and AudioObject.Stop), in order.</summary>
    public static readonly List<string> Stopped = new List<string>();

    /// <summary>Stub-only: the last music item asked to play, or null.</summary>
    public static string Music { get; private set; }

    static AudioController() => Engine.OnReset(() => { categoryVolumes.Clear(); Played.Clear(); Stopped.Clear(); Music = null; });

    public static AudioObject Play(string audioID)
    {
        Played.Add(audioID);
        return new AudioObject(audioID);
    }

    public static void Stop(string audioID) => Stopped.Add(audioID);

    public static AudioObject PlayMusic(string audioID, float volume, float delay, float startTime)
    {
        Music = audioID;
        return Play(audioID);
    }

    public static void SetCategoryVolume(string name, float volume) => categoryVolumes[name] = volume;

    public static float GetCategoryVolume(string name) => categoryVolumes.TryGetValue(name, out float v) ? v : 1f;
}

/// <summary>One playing audio item, as returned by AudioController.Play.</summary>
public class AudioObject
{
    /// <summary>Stub-only: the audio item's name.</summary>
    public string Name { get; }

    /// <summary>Stub-only: false once Stop was called.</summary>
    public bool IsPlaying { get; private set; } = true;

    internal AudioObject(string name) { Name = name; }

    public void Stop()
    {
        if (!IsPlaying) return;
        IsPlaying = false;
        AudioController.Stopped.Add(Name);
    }
}
