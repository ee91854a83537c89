using UnityEngine;

/// <summary>
/// A dialog window. It stays active so that it keeps hearing the events it listens to; Show and
/// Close make it seen and hidden through its CanvasGroup.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class BaseUIDialogWindow : MonoBehaviour
{
	private CanvasGroup canvasGroup;

	public bool isShown { get; private set; }

	void Awake()
	{
		OnAwake();
	}

	protected virtual void OnAwake()
	{
	}

	public virtual void Show()
	{
		SetVisible(true);
	}

	public virtual void Close()
	{
		SetVisible(false);
	}

	void SetVisible(bool visible)
	{
		if (canvasGroup == null)
			canvasGroup = GetComponent<CanvasGroup>();

		isShown = visible;
		canvasGroup.alpha = visible ? 1f : 0f;
		canvasGroup.interactable = visible;
		canvasGroup.blocksRaycasts = visible;
	}
}
