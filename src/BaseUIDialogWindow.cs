using UnityEngine;

/// <summary>
/// A dialog window. It stays active so that it keeps hearing the events it listens to; Show and
/// Close make it seen and hidden through its CanvasGroup, and put it on UIController's stack and
/// take it off.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class BaseUIDialogWindow : MonoBehaviour
{
	private CanvasGroup canvasGroup;

	/// <summary>
	/// The number UIController opens and closes this window by; -1 for none.
	/// </summary>
	[SerializeField]
	[UIAtributte]
	private int windowType = -1;

	public bool isShown { get; private set; }

	void Awake()
	{
		if (windowType >= 0)
			UIController.Register(windowType, this);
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
		UIController.SetShown(this, visible);
		canvasGroup.alpha = visible ? 1f : 0f;
		canvasGroup.interactable = visible;
		canvasGroup.blocksRaycasts = visible;
	}
}
