/*
 * Sends a start-level analytics event for each loaded scene whose name contains 'level_', ignoring
 * case.
 */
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

    private void SceneManager_sceneLoaded(Scene scene, LoadSceneMode mode)
    {
        StartCoroutine(SendStartLevelEvent(scene));
    }

    private IEnumerator SendStartLevelEvent(Scene scene)
    {
        // Waits to the end of the frame, plus two seconds for level scenes; deactivating this
        // object stops the pending coroutine.
        yield return new WaitForEndOfFrame();
        
            
        if (scene.name.ToLower().Contains("level_"))
        {
            yield return new WaitForSeconds(2);
            AnalyticsController.SendStartLevelEvent(scene.name);
        }


    }
}
