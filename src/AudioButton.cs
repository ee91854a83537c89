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
			// Defaults are 0.8 for music and 1 for sound effects.
			float val = PlayerPrefs.GetFloat (audType.ToString (), 0.8f);

			AudioController.SetCategoryVolume ("Music", val);

			// The toggle shows on only when the stored volume equals the full level exactly.
			btn.isOn = val == 0.8f;
		} 
		else if (audType == SoundType.SFX)
		{
			float val2 = PlayerPrefs.GetFloat (audType.ToString (), 1);

			AudioController.SetCategoryVolume ("SFX", val2);

			btn.isOn = val2 == 1f;
		}

        btn.Subscribe(ToggleSound);
    }

    void ToggleSound(bool isActive)
    {
		if (audType == SoundType.Music)
		{
			// Off is stored as 0.001, not 0. On the next start it differs from the full level, so
			// the toggle reads as off.
			AudioController.SetCategoryVolume ("Music", !isActive ? 0.001f : 0.8f);
			PlayerPrefs.SetFloat(audType.ToString(), AudioController.GetCategoryVolume("Music"));
		}
		else if (audType == SoundType.SFX)
		{
			AudioController.SetCategoryVolume ("SFX", !isActive ? 0.001f : 1);
			PlayerPrefs.SetFloat(audType.ToString(), AudioController.GetCategoryVolume("SFX"));
		}
    }
}
