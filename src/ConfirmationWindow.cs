using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The yes/no question behind UIEvent.ShowConfirmation. Yes runs onYes; No (Close, also the back
/// button) runs onNo.
/// </summary>
public class ConfirmationWindow : BaseUIDialogWindow
{
	[SerializeField] Text message;

	Action onYes;
	Action onNo;

	void OnEnable()
	{
		UIEvent.showConfirmationE += ShowConfirmation;
	}

	void OnDisable()
	{
		UIEvent.showConfirmationE -= ShowConfirmation;
	}

	void ShowConfirmation(string text, Action onYes, Action onNo)
	{
		message.text = text;
		this.onYes = onYes;
		this.onNo = onNo;
		Show();
	}

	public void Yes()
	{
		Answer(onYes);
	}

	public override void Close()
	{
		Answer(onNo);
	}

	void Answer(Action answer)
	{
		onYes = onNo = null;
		base.Close();
		if (answer != null) answer();
	}
}
