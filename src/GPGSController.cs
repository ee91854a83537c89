/*
 * Persistent singleton over Unity's Social API backed by Google Play Games, covering sign-in,
 * sign-out, achievement reporting and the achievements screen. Instance falls back to
 * FindObjectOfType when Awake has not yet set it. Results are passed to callers as booleans.
 */
using System;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

public class GPGSController : MonoBehaviour {
    private static GPGSController instance;
    public static GPGSController Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType<GPGSController>();
            return instance;
        }
    }
    public static bool IsAuthenticated {
        get {
            return Social.localUser.authenticated;
        }
    }
    private void Awake(){
        if (instance == null)
            instance = this;

        if (instance == this)
        {
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            DestroyImmediate(gameObject);
        }
    }

    public void LoginGPGS(Action<bool> callBack){
        PlayGamesPlatform.Activate();
        Social.localUser.Authenticate((bool isSuccess) => {
            callBack?.Invoke(isSuccess);
        });
    }

    public void LogOutGPGS(Action<bool> callBack){        
        PlayGamesPlatform.Instance.SignOut();
        callBack?.Invoke(true);
    }

    /// <summary>
    /// Progress 100 marks the achievement fully complete; the result is not passed on.
    /// </summary>
    public void TriggerGPGS(string id){
        Social.ReportProgress(id,100,(bool success) => {            
        });
    }

    /// <summary>
    /// Adds one step to an incremental achievement.
    /// </summary>
    public void IncrementGPGS(string id){
        PlayGamesPlatform.Instance.IncrementAchievement(id,1,(bool success)=>{});
    }

    /// <summary>
    /// When signed out, this only signs in and passes on the login result without opening the UI.
    /// When signed in, it passes false and then opens the achievements UI.
    /// </summary>
    public void ShowGPGSAchievement(Action<bool> callBack){
        if(!GPGSController.IsAuthenticated){
            LoginGPGS((success)=>{
                callBack?.Invoke(success);
            });
        }else{
            callBack?.Invoke(false);
            Social.ShowAchievementsUI();
        }
    }

    public void TriggerAchievement(string id){
        Social.ReportProgress(id,100,(bool success)=>{
            Debug.Log("GPGS Trigget is: " + success);
		});
    }
}

/// <summary>
/// Serializable id and progress pair that Unity's serializer can store.
/// </summary>
[Serializable]
public class GPGSData
{
    public string id;
    public int progress;
}
