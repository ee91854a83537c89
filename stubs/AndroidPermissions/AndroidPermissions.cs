// Stand-in for the Android permission plug-ins (AndroidPermissionsManager with
// AndroidPermissionCallback, and UniAndroidPermission) and for the phone's permission state, which
// the plug-ins read: every permission is granted unless a test says not.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum PermissionState { Granted, Denied, DeniedDontAskAgain }

public static class AndroidPermissionsManager
{
    static readonly Dictionary<string, PermissionState> states = new Dictionary<string, PermissionState>();
    /// <summary>What the user is asked to answer to the next request; granting by default.</summary>
    static readonly Dictionary<string, bool> answers = new Dictionary<string, bool>();
    public static int SettingsOpened { get; private set; }
    public static readonly List<string> Requested = new List<string>();

    static AndroidPermissionsManager() => Engine.OnReset(() => { states.Clear(); answers.Clear(); Requested.Clear(); SettingsOpened = 0; });

    /// <summary>Stub-only: the phone's state for a permission, and how the user answers a request.</summary>
    public static void SetState(string permission, PermissionState state, bool grantOnRequest = true)
    {
        states[permission] = state;
        answers[permission] = grantOnRequest;
    }

    public static PermissionState GetState(string permission) => states.TryGetValue(permission, out var s) ? s : PermissionState.Granted;
    public static bool IsPermissionGranted(string permission) => GetState(permission) == PermissionState.Granted;

    /// <summary>Android's rationale flag: true after a plain denial, false when granted, never asked,
    /// or denied with "don't ask again".</summary>
    public static bool ShouldShowRequestPermissionRationale(string permission) => GetState(permission) == PermissionState.Denied;

    public static void OpenAppSettings() => SettingsOpened++;

    public static void RequestPermission(string[] permissions, AndroidPermissionCallback callback)
    {
        foreach (var p in permissions)
        {
            Requested.Add(p);
            if (GetState(p) != PermissionState.DeniedDontAskAgain && (!answers.TryGetValue(p, out bool grant) || grant))
                states[p] = PermissionState.Granted;
            else if (GetState(p) != PermissionState.DeniedDontAskAgain)
                states[p] = PermissionState.Denied;
            if (GetState(p) == PermissionState.Granted) callback.OnGranted(p); else callback.OnDenied(p);
        }
    }
}

public class AndroidPermissionCallback
{
    readonly Action<string> onGranted, onDenied;
    public AndroidPermissionCallback(Action<string> onGrantedCallback, Action<string> onDeniedCallback)
    {
        onGranted = onGrantedCallback;
        onDenied = onDeniedCallback;
    }
    public void OnGranted(string permission) => onGranted?.Invoke(permission);
    public void OnDenied(string permission) => onDenied?.Invoke(permission);
}

public enum AndroidPermission { WRITE_EXTERNAL_STORAGE, READ_EXTERNAL_STORAGE, CAMERA }

public static class UniAndroidPermission
{
    static string Name(AndroidPermission p) => "android.permission." + p;

    public static void RequestPremission(AndroidPermission permission, Action onPermit = null, Action notPermit = null) =>
        AndroidPermissionsManager.RequestPermission(new[] { Name(permission) },
            new AndroidPermissionCallback(_ => onPermit?.Invoke(), _ => notPermit?.Invoke()));
}
