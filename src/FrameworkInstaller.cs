/*
 * Startup entry point. If the storage write permission is missing, Start shows the disclaimer;
 * otherwise it calls StartFramework directly. StartFramework chains the core SDK, player data,
 * Play Games and IAP setup with a query expression, so each step subscribes only after the one
 * before it has emitted. When all steps complete, it closes the loading UI, cancels local
 * notifications, initializes analytics and loads the Splash scene. An error in any step is only
 * logged, and those completion steps do not run.
 */
using System;
using Solvorio.Data;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Fentaza.Core;
using Fentaza.Data;
using UniRx;
using UnityEngine.SceneManagement;
using Fentaza.Notification;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class FrameworkInstaller : MonoBehaviour {
	[SerializeField] DisclaimerController disclaimerController;

	private void Start () {
		if(!AndroidPermissionChecker.CheckPermission("android.permission.WRITE_EXTERNAL_STORAGE")){
			disclaimerController.Show();
		}else{
            StartFramework();
		}
	}
	
	public void StartFramework(){
        disclaimerController.gameObject.SetActive(false);
        UIEvent.ShowLoading();

        (from fr in InitFramework()
         from pd in InitPlayerData()
         from gs in InitGPGS()
         from ic in InitIAP()
         select ic)
            .Subscribe(
                obj=>{},
                err=>Debug.LogError(err.Message),
                ()=>{
                    UIEvent.CloseLoading();
                    LocalNotificationController.CancelNotification();
                    // Has to come after InitPlayerData, because the session event reads PlayerData
                    // and UpgradeController.
                    AnalyticsController.Initialize();
                    SceneManager.LoadScene("Splash");
                });
    }

    IObservable<Unit> InitFramework(){
        return Observable.Create<Unit>(
            (observer) => {
                // Emits and completes inside the init callback whatever success or error it
                // reports, so the chain waits only for the callback to arrive.
                TTCore.Init((success, error) => {
                    observer.OnNext(Unit.Default);
                    observer.OnCompleted();
                });
                return Disposable.Empty;
            });
    }

    IObservable<Unit> InitPlayerData(){
        return Observable.Create<Unit>(
            (observer) => {
                // The constructors are called only for their side effects; the instances are not
                // kept here.
                new PlayerData();
                new UpgradeController();
                new LevelMissionController();                
                observer.OnNext(Unit.Default);
                observer.OnCompleted();
                return Disposable.Empty;
            });
    }

    IObservable<Unit> InitZapr(){
        return Observable.Create<Unit>(
            (observer) => {
                observer.OnNext(Unit.Default);
                observer.OnCompleted();
                return Disposable.Empty;
            });
    }

    IObservable<Unit> InitIAP(){
        return Observable.Create<Unit>(
            (observer) => {
                // Needs IAPController.instance to exist already in the scene.
                IAPController.instance.UpdatePriceList();
                observer.OnNext(Unit.Default);
                observer.OnCompleted();
                return Disposable.Empty;
            });
    }

    IObservable<Unit> InitGPGS(){
        return Observable.Create<Unit>(
            (observer) => {
                PlayGamesClientConfiguration config;
                if(GameServiceCloudSaveSetings.EnableCloudSave){
                    config = new PlayGamesClientConfiguration.Builder().Build();
                }else{
                    config = new PlayGamesClientConfiguration.Builder().Build();
                }
                // The configuration must be installed before Activate makes Play Games the Social
                // platform.
                PlayGamesPlatform.InitializeInstance(config);
                PlayGamesPlatform.DebugLogEnabled = true;
                PlayGamesPlatform.Activate();
                observer.OnNext(Unit.Default);
                observer.OnCompleted();
                return Disposable.Empty;
            });
    }
}
