/*
 * Quit dialog that the back button opens by default.
 */
using UnityEngine;

public class QuitWindow : BaseUIDialogWindow
{
    protected override void OnAwake()
    {
        UIController.defaultBack = () =>
        {
            Show();
        };
    }

    public void QuitGame()
    {
        // Local notifications are set up before the application quits.
        LocalNotificationController.SetupLocalNotif();

        Application.Quit();
    }
}
