using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelTracker : MonoBehaviour
{

    private void OnEnable()
    {
        SceneManager.sceneLoaded += SceneManager_sceneLoaded;
    }

    private void OnDisable()
    {
        SceneManager.sceneLoaded -= SceneManager_sceneLoaded;
    }

    private void SceneManager_sceneLoaded(Scene arg0, LoadSceneMode arg1)
    {
        StartCoroutine(SendStartLevelEvent(arg0));
    }

    /// <summary>
    /// Waits a frame, then 2 seconds more for level scenes only; other scenes send nothing.
    /// </summary>
    private IEnumerator SendStartLevelEvent(Scene sceneName)
    {
        yield return new WaitForEndOfFrame();
        
            
        // The match ignores case, so "Level_3" and "LEVEL_3" both count.
        if (sceneName.name.ToLower().Contains("level_"))
        {
            yield return new WaitForSeconds(2);
            AnalyticsController.SendStartLevelEvent(sceneName.name);
        }


    }
}
