/*
 * Shows the level-complete result. The finish event pauses time, plays the clear music and
 * switches the window to its success state. It then saves and lights the earned stars, unlocks the
 * next level, fires achievements and calls Show, which fills in mission, intel, time and coin
 * text. adsCounter is static, so it keeps counting end screens across scene reloads. Once it
 * passes 1, moving on or retrying plays an interstitial first for non-premium players and resets
 * the counter.
 */
using Solvorio.Gameplay;
using MadLevelManager;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;

public class EndWindow : BaseUIDialogWindow {

  [SerializeField]
  GameObject[] stars;

  [SerializeField]
  GameObject success;

  [SerializeField]
  GameObject failed;

  [SerializeField]
  GameObject quitBtn;

  [SerializeField]
  GameObject nextBtn;

  [SerializeField]
  GameObject rewardBtn;

  [SerializeField]
  Text resultTime;

  [SerializeField]
  Text intel;

  [SerializeField]
  Text enemy;

  [SerializeField]
  Text coins;

  [SerializeField]
  Text missionText;

  [SerializeField]
  GameObject mission;

  [SerializeField]
  AnalyticsEventSender analytic;

  [SerializeField]
  Animator anim;

  bool canNext;

  static int adsCounter;

  protected override void OnAwake () {
    analytic.SendStartData ();
      
    for (int i = 0; i < stars.Length; i++) {
        stars [i].SetActive (false);
    }
  }

  void OnEnable () {
    GameplayEventsManager.OnSetActiveFinishE += GameplayEventsManager_OnSetActiveFinishE;
  }

  void OnDisable () {
    GameplayEventsManager.OnSetActiveFinishE -= GameplayEventsManager_OnSetActiveFinishE;
  }

  private void GameplayEventsManager_OnSetActiveFinishE (bool isOn) {
    canNext = true;
    // Time stays frozen until LoadNext or Retry sets it back to 1 before loading, since the scale
    // would otherwise carry into the next scene.
    Time.timeScale = 0;
      
    AudioController.PlayMusic ("stageClear", 1f, 0f, 0f);

    analytic.endResult = EndLevelResult.END_WIN;
    success.SetActive (true);    
    failed.SetActive (false);
    nextBtn.SetActive(true);
    rewardBtn.SetActive (true);
    quitBtn.SetActive (false);

    
    
    // Stars are lit left to right by how many were earned, not by which ones, so stars needs at
    // least as many entries as true values.
    int starCounter = 0;
      
    foreach (var item in GameplayController.Instance.getStars) {
      if (item.Value) {
	MadLevelManager.MadLevelProfile.SetLevelBoolean (MadLevel.currentLevelName, item.Key, true);
	stars [starCounter].SetActive (true);
	starCounter++;
      }
    }

    if (MadLevel.HasNext ()) {
      
	string nextLevel = MadLevel.GetNextLevelName ();
       
	if (nextLevel == "1-1") {


	  GPGSController.Instance.TriggerAchievement ("YOUR_ACHIEVEMENT_ID_FIRST_MISSION");


	}
      
	if (MadLevelProfile.IsLocked (nextLevel)) {
	  MadLevelProfile.SetLocked (nextLevel, false);

	  IMission mission = LevelMissionController.GetMissionData (nextLevel);

	  // A freshly unlocked level with a positive unlock time starts a wait for non-premium players
	  // and clears canNext.
	  if (mission.unlockTime > 0 && !PlayerData.premium) {
	    PlayerData.SetupWaitTime (mission.unlockTime);
	    canNext = false;
	  }

	}


    }

    if (MadLevel.currentLevelName == "boss 1" && Player.Instance.IsMaxHealth ()) {
      Debug.LogError ("MASUK!");
      GPGSController.Instance.TriggerAchievement ("YOUR_ACHIEVEMENT_ID_KEEP_EVERYONE_ALIVE");
    }
      
    if (MadLevel.currentGroupName == "chapter2") {
      GPGSController.Instance.TriggerAchievement ("YOUR_ACHIEVEMENT_ID_BOUNTY_HUNTER");
    }
      
    int starCount = new MadLevelQuery ().OfLevelType (MadLevel.Type.Level).SelectProperty ("intel", "timeLimit", "complete").CountEnabled ();		
	
      
    int targetStarCount = new MadLevelQuery ().OfLevelType (MadLevel.Type.Level).CountLevels ();

    // Three per level is the target, so with 10 levels the enabled-property count must reach 30.
    targetStarCount *= 3;
	
    if (starCount == targetStarCount) {
      GPGSController.Instance.TriggerAchievement ("YOUR_ACHIEVEMENT_ID_ALL_INTEL");
    }

    Show ();
  }

  public override void Show () {
    UIController.ClearStack ();

    adsCounter++;
    // The rate prompt opens at most once, on a show where the counter is above 1 and the key is
    // not yet stored.
    if (!PlayerPrefs.HasKey ("RateUs") && adsCounter > 1) {
      UIController.OpenWindow (96);
      PlayerPrefs.SetInt ("RateUs", 1);
    }

    missionText.text = UITextController.Instance.GetText (UITextType.Mission) + MadLevel.currentLevelName;
    intel.text = GameplayController.Instance.getIntels.ToString () + "/" + GameplayController.Instance.curMission.targetIntels;
    resultTime.text = GameplayController.Instance.totalTime;
    coins.text = GameplayController.Instance.coins.ToString ();
	
    base.Show ();	

    anim.SetTrigger ("show");
    analytic.SendEndData ();	
  }

  public void NextLevel () {
    // With the counter at 1, as on the first end screen since the last ad, the next level loads at
    // once.
    if (adsCounter > 1) {
      
      if (PlayerData.premium) {
	LoadNext ();
      } else {
	ShowAds (() => {
	  LoadNext ();
	});
      }
    } else {
      LoadNext ();
    }
  }

  void LoadNext () {
    Time.timeScale = 1;		
    SceneManager.LoadScene (2);
  }

  public void Retry () {
    // Premium players skip the interstitial here too.
    if (adsCounter > 1 && !PlayerData.premium) {
      ShowAds (() => {
	Time.timeScale = 1;
	MadLevel.ReloadCurrent ();
      });
    } else {
      Time.timeScale = 1;		
      MadLevel.ReloadCurrent ();
    }   
  }

  public void ShowAds (System.Action callBack) {
    GameplayEventsManager.ShowInterstitial (obj => {
      if (callBack != null)
	callBack ();
    });
	
    // The counter resets as soon as the ad is requested, without waiting for its callback.
    adsCounter = 0;	
  }

}
