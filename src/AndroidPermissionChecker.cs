/// <summary>
/// Asks Android, through the permission plug-in, about a runtime permission.
/// </summary>
public static class AndroidPermissionChecker
{
    public static bool CheckPermission(string permission)
    {
        return AndroidPermissionsManager.IsPermissionGranted(permission);
    }

    /// <summary>
    /// Android's answer: true after a plain denial, false when granted or never asked, and false
    /// when the user chose not to be asked again.
    /// </summary>
    public static bool ShouldShowPermissionRationale(string permission)
    {
        return AndroidPermissionsManager.ShouldShowRequestPermissionRationale(permission);
    }

    /// <summary>
    /// Opens the app's page in the phone's settings, where a permission denied for good can be
    /// granted.
    /// </summary>
    public static void GoToSettings()
    {
        AndroidPermissionsManager.OpenAppSettings();
    }
}
