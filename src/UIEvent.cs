using System;

/// <summary>
/// Static relay for the overlay windows: callers ask for a loading screen or an alert, and the
/// window that listens to the matching event shows it. With no listener nothing happens.
/// </summary>
public static class UIEvent
{
    public static event Action<Action> startLoadingE;
    public static event Action<Action> finishLoadingE;
    public static event Action<Action> startSimpleLoadingE;
    public static event Action<Action> finishSimpleLoadingE;
    public static event Action<string, Action> showAlertE;
    public static event Action<string, Action, Action> showConfirmationE;

    /// <summary>
    /// The callback runs once the full loading screen has come in.
    /// </summary>
    public static void ShowLoading(Action callBack = null)
    {
        if (startLoadingE != null) startLoadingE(callBack);
    }

    /// <summary>
    /// The callback runs once the full loading screen has gone out.
    /// </summary>
    public static void CloseLoading(Action callBack = null)
    {
        if (finishLoadingE != null) finishLoadingE(callBack);
    }

    public static void ShowSimpleLoading(Action callBack = null)
    {
        if (startSimpleLoadingE != null) startSimpleLoadingE(callBack);
    }

    public static void CloseSimpleLoading(Action callBack = null)
    {
        if (finishSimpleLoadingE != null) finishSimpleLoadingE(callBack);
    }

    /// <summary>
    /// onClose runs when the player dismisses the alert.
    /// </summary>
    public static void ShowAlert(string message, Action onClose = null)
    {
        if (showAlertE != null) showAlertE(message, onClose);
    }

    public static void ShowConfirmation(string message, Action onYes, Action onNo)
    {
        if (showConfirmationE != null) showConfirmationE(message, onYes, onNo);
    }
}
