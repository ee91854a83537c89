/*
 * Keeps one persistent audio-settings object. On its first Awake it applies the saved music and
 * effects volumes to the audio controller's categories, and it then survives scene loads.
 */
using UnityEngine;

public class AudioData : MonoBehaviour
{
    private static AudioData _instance;
    public static AudioData Instance { get { return _instance; } }

    public const float MaxMusicVolume = 0.8f;
    public const float MaxEffectVolume = 1f;
    public const float MinVolume = 0.001f;

    private void Awake()
    {
        // Only the first instance registers and applies volumes. A later copy returns here and is
        // left in its scene untouched.
        if (_instance != null)
            return;

        _instance = this;
        AudioController.SetCategoryVolume("Music", Instance.GetMusicVolume());
        AudioController.SetCategoryVolume("SFX", Instance.GetSFXVolume());

        DontDestroyOnLoad(_instance.gameObject);
    }

    public float GetMusicVolume()
    {
        // Reads the key "Music". With no saved value it falls back to MaxMusicVolume, which is
        // 0.8.
        return PlayerPrefs.GetFloat("Music", MaxMusicVolume);
    }

    public float GetSFXVolume()
    {
        return PlayerPrefs.GetFloat("SFX", MaxEffectVolume);
    }
}
