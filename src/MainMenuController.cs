using System;

/// <summary>
/// Tells the main menu's elements to redraw after a purchase changed what the player owns.
/// </summary>
public class MainMenuController
{
    public static event Action OnRefreshUIE;

    public static void OnRefreshUI()
    {
        if (OnRefreshUIE != null) OnRefreshUIE();
    }
}
