/*
 * Keeps the in-level HUD in step with gameplay. It shows one intel icon per target intel, lights
 * an icon when the intel value changes, swaps the icons for the boss bar and toggles the go
 * reminder.
 */
using UnityEngine;
using UnityEngine.UI;
using Solvorio.Gameplay;

public class HUDManager : MonoBehaviour {

  [SerializeField]
  IntelIcon[] intels;

  [SerializeField]
  GameObject bossBar;

  [SerializeField]
  GameObject goReminder;

  void Start(){
    for (int i = 0; i < intels.Length; i++) {
      // With a target of 2 and 3 icons, icons 0 and 1 show and icon 2 hides.
      if (i < GameplayController.Instance.curMission.targetIntels) {
        intels[i].gameObject.SetActive(true);
      }else{
        intels[i].gameObject.SetActive(false);
      }
    }

  }

  void OnEnable(){
    GameplayEventsManager.OnBossE += ShowBossUI;
    GameplayEventsManager.OnShowGoReminderE += ShowGoReminder;
    GameplayEventsManager.OnHideGoReminderE += HideGoReminder;
    UIContext.Register ("intel", OnChange);
  }

  void OnDisable(){
    GameplayEventsManager.OnBossE -= ShowBossUI;
    GameplayEventsManager.OnShowGoReminderE -= ShowGoReminder;
    GameplayEventsManager.OnHideGoReminderE -= HideGoReminder;
    UIContext.UnRegister ("intel", OnChange);
  }

  void OnChange(object value){
    int index = (int)value;
    // The intel value is a 1-based count, so 3 lights intels[2]; it must lie between 1 and the
    // icon count.
    index -= 1;
    intels [index].Toggle (true);
  }

  void ShowBossUI()
  {
    bossBar.SetActive(true);
    for (int i = 0; i < intels.Length; i++) {
      intels[i].gameObject.SetActive(false);
    }
  }

  void ShowGoReminder(){
    goReminder.SetActive(true);
  }

  void HideGoReminder(){
    goReminder.SetActive(false);
  }

}
