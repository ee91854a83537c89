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

	/// <summary>
	/// Without storage permission the disclaimer is shown first, and StartFramework is expected to
	/// be called from it.
	/// </summary>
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
                    // Runs only on completion; if any step errors the loading screen stays up and
                    // Splash never loads.
                    UIEvent.CloseLoading();
                    LocalNotificationController.CancelNotification();
                    AnalyticsController.Initialize();
                    SceneManager.LoadScene("Splash");
                });
    }

    IObservable<Unit> InitFramework(){
        return Observable.Create<Unit>(
            (arg) => {
                // Completes only when the SDK init callback fires; if it never fires, startup
                // stalls.
                TTCore.Init((arg1, arg2) => {
                    arg.OnNext(Unit.Default);
                    arg.OnCompleted();
                });
                return Disposable.Empty;
            });
    }

    IObservable<Unit> InitPlayerData(){
        return Observable.Create<Unit>(
            (arg) => {
                // The constructors are called only for their side effects; the instances are
                // discarded.
                PlayerData pdata = new PlayerData();
                UpgradeController upcontroller = new UpgradeController();
                LevelMissionController missionC = new LevelMissionController();                
                arg.OnNext(Unit.Default);
                arg.OnCompleted();
                return Disposable.Empty;
            });
    }

    IObservable<Unit> InitZapr(){
        return Observable.Create<Unit>(
            (arg) => {
                arg.OnNext(Unit.Default);
                arg.OnCompleted();
                return Disposable.Empty;
            });
    }

    IObservable<Unit> InitIAP(){
        return Observable.Create<Unit>(
            (arg) => {
                IAPController.instance.UpdatePriceList();
                arg.OnNext(Unit.Default);
                arg.OnCompleted();
                return Disposable.Empty;
            });
    }

    IObservable<Unit> InitGPGS(){
        return Observable.Create<Unit>(
            (arg) => {
                PlayGamesClientConfiguration config;
                // Both branches build the same default configuration.
                if(GameServiceCloudSaveSetings.EnableCloudSave){
                    config = new PlayGamesClientConfiguration.Builder().Build();
                }else{
                    config = new PlayGamesClientConfiguration.Builder().Build();
                }
                PlayGamesPlatform.InitializeInstance(config);
                PlayGamesPlatform.DebugLogEnabled = true;
                PlayGamesPlatform.Activate();
                arg.OnNext(Unit.Default);
                arg.OnCompleted();
                return Disposable.Empty;
            });
    }
}
