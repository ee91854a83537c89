/*
 * Offers the revive options when the player dies. Boss levels get a free boss revive and premium
 * players pay coins. Others watch a rewarded ad when one is ready, or pay coins when none is.
 */
using UnityEngine;
using UnityEngine.UI;
using Solvorio.Utilities;
using CodeStage.AntiCheat.ObscuredTypes;

public class GameOverWindow : BaseUIDialogWindow {

  [SerializeField]
  GameObject coinBtn;
  [SerializeField]
  GameObject adsBtn;
  [SerializeField]
  GameObject bossBtn;
  [SerializeField]
  Text coinText;
  [SerializeField]
  int coinCost = 100;

  void OnEnable(){
    GameplayEventsManager.OnDeadE += GameplayEventsManager_OnDeadE;
    coinText.text = coinCost.ToString();

  }

  void OnDisable(){
    GameplayEventsManager.OnDeadE -= GameplayEventsManager_OnDeadE;
  }

  void GameplayEventsManager_OnDeadE ()
  {
  	bool adsReady = AdsController.isAdsReady;
    if (GameplayController.Instance.levelType == GameplayController.LevelType.Boss) {
      bossBtn.SetActive(true);
      coinBtn.SetActive(false);
      adsBtn.SetActive(false);
    }else{
      bossBtn.SetActive(false);
      if (PlayerData.premium) {
        coinBtn.SetActive(true);
        adsBtn.SetActive(false);
      }else{
        coinBtn.SetActive(!adsReady);
        adsBtn.SetActive(adsReady);
      }
    }

  	Show();
  }

  public void Revive()
  {
    // Only a true result revives and closes; false leaves the window open. The second callback
    // swaps the ad button for the coin button.
    GameplayEventsManager.ShowRewardVid((result)=>{
      if (result) {
        GameplayEventsManager.OnRevive();
        Close ();         
      } 
    },()=>{
      coinBtn.SetActive(true);
      adsBtn.SetActive(false);
      bossBtn.SetActive(false);
    });
  }

  /// <summary>
  /// Boss revives cost neither an ad nor coins.
  /// </summary>
  public void ReviveBoss(){
    coinBtn.SetActive(false);
    adsBtn.SetActive(false);
    bossBtn.SetActive(true);
    GameplayEventsManager.OnRevive();
    Close ();   
  }

  public void ReviveUseCoin () {
    // With 150 coins and a cost of 100, the revive leaves 50; below 100, only the alert shows.
    if (PlayerData.currentCoin >= coinCost) {
      PlayerData.currentCoin -= coinCost;
      GameplayEventsManager.OnRevive ();
      Close ();  
    } else {
      UIEvent.ShowAlert(UITextController.Instance.GetText(UITextType.NotEnoughCoin));
    }

  }

}
