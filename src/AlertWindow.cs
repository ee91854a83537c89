using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The message box behind UIEvent.ShowAlert. Its OK button (and the back button) closes it, and
/// closing runs the caller's onClose.
/// </summary>
public class AlertWindow : BaseUIDialogWindow
{
	[SerializeField] Text message;

	Action onClose;

	void OnEnable()
	{
		UIEvent.showAlertE += ShowAlert;
	}

	void OnDisable()
	{
		UIEvent.showAlertE -= ShowAlert;
	}

	void ShowAlert(string text, Action onClose)
	{
		message.text = text;
		this.onClose = onClose;
		Show();
	}

	public override void Close()
	{
		Action callBack = onClose;
		onClose = null;
		base.Close();
		if (callBack != null) callBack();
	}
}
