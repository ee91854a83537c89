using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A two-state button drawn with one of two sprites (a star, a sound switch). A tap flips it and
/// tells the subscribers.
/// </summary>
public class ToggleSprite : MonoBehaviour, IToggle
{
	[SerializeField] Image image;
	[SerializeField] Sprite onSprite;
	[SerializeField] Sprite offSprite;

	bool on;
	Action<bool> onChange;

	public bool isOn
	{
		get { return on; }
		set
		{
			on = value;
			image.sprite = value ? onSprite : offSprite;
		}
	}

	public void Subscribe(Action<bool> isActive)
	{
		onChange += isActive;
	}

	/// <summary>
	/// The button's click.
	/// </summary>
	public void Toggle()
	{
		isOn = !isOn;
		if (onChange != null) onChange(isOn);
	}
}
