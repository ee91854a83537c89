/*
 * Flushes saved player data whenever the app loses focus, pauses or quits, so values already set
 * in prefs reach storage.
 */
using UnityEngine;

public class SaveData : MonoBehaviour
{
    void OnApplicationFocus(bool hasFocus)
    {
        if (!hasFocus)
        {
            PlayerData.Save();
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            PlayerData.Save();
        }
    }

    void OnApplicationQuit()
    {
        PlayerData.Save();
    }
}
