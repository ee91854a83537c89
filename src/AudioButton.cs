/*
 * Drives an on/off sound toggle for the music or effects category. On Awake it reads the saved
 * volume from PlayerPrefs under the SoundType name, defaulting to the category maximum, and
 * applies it to the AudioController category. It then shows the toggle as on only when that volume
 * equals the maximum. Each later toggle change sets the category to its minimum or maximum and
 * saves the result.
 */
using UnityEngine;

public class AudioButton : MonoBehaviour
{
    [SerializeField]
    private GameObject button;

    [SerializeField]
    private SoundType audType;

    IToggle btn;

    void Awake()
    {
        btn = button.GetComponent<IToggle>();

		if (audType == SoundType.Music)
		{
			float volume = PlayerPrefs.GetFloat (audType.ToString (), AudioData.MaxMusicVolume);

			AudioController.SetCategoryVolume ("Music", volume);

			// The toggle is on only at exactly full volume, so any other saved value shows it as
			// off.
			btn.isOn = volume == AudioData.MaxMusicVolume;
		} 
		else if (audType == SoundType.SFX)
		{
			float volume = PlayerPrefs.GetFloat (audType.ToString (), AudioData.MaxEffectVolume);

			AudioController.SetCategoryVolume ("SFX", volume);

			btn.isOn = volume == AudioData.MaxEffectVolume;
		}

        // Subscribing after setting isOn keeps that initial assignment from reaching ToggleSound
        // through this subscription.
        btn.Subscribe(ToggleSound);
    }

    void ToggleSound(bool isActive)
    {
		if (audType == SoundType.Music)
		{
			AudioController.SetCategoryVolume ("Music", !isActive ? AudioData.MinVolume : AudioData.MaxMusicVolume);
			// The saved value is read back from AudioController, so the next Awake restores
			// whatever the controller holds.
			PlayerPrefs.SetFloat(audType.ToString(), AudioController.GetCategoryVolume("Music"));
		}
		else if (audType == SoundType.SFX)
		{
			AudioController.SetCategoryVolume ("SFX", !isActive ? AudioData.MinVolume : AudioData.MaxEffectVolume);
			PlayerPrefs.SetFloat(audType.ToString(), AudioController.GetCategoryVolume("SFX"));
		}
    }
}
