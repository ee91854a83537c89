/*
 * In-game pause dialog that shows the current level name, the time target and the state of three
 * mission goals. Start fills these once and makes the back button open this window. Show and Close
 * each call GameplayEventsManager.OnPause. Show calls it before the base show, and Close calls it
 * after the base close.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseWindow : BaseUIDialogWindow
{
    [SerializeField]
    private Animator anim;

	[SerializeField] Text lvlText;
	[SerializeField] Text timeMission;

	[SerializeField] MissionUIDetail complete;
	[SerializeField] MissionUIDetail intel;
	[SerializeField] MissionUIDetail timeLimit;

	private void Start()
	{
		lvlText.text = UITextController.Instance.GetText(UITextType.Mission) + MadLevelManager.MadLevel.currentLevelName;
	    // With this default, the back button opens the pause window when no other back action
	    // applies.
	    UIController.defaultBack = ShowWindow;

		int targetTime = (int)GameplayController.Instance.curMission.targetTime;
		// The target is cut to whole seconds and split into minutes and seconds. For example, 125
		// becomes 02:05.
		int seconds = targetTime % 60;
		int minutes = targetTime / 60;
		timeMission.text = string.Format(UITextController.Instance.GetText(UITextType.FinishMissionUnder), minutes.ToString("00"), seconds.ToString("00"));

		// Each goal's completed flag is read from the level profile for the current level and
		// defaults to false.
		complete.Setup (MadLevelManager.MadLevelProfile.GetLevelBoolean (MadLevelManager.MadLevel.currentLevelName, PlayerData.completeKey, false));
		intel.Setup (MadLevelManager.MadLevelProfile.GetLevelBoolean (MadLevelManager.MadLevel.currentLevelName, PlayerData.intelKey, false));
		timeLimit.Setup (MadLevelManager.MadLevelProfile.GetLevelBoolean (MadLevelManager.MadLevel.currentLevelName, PlayerData.timeLimitKey, false));
	}

    private void ShowWindow()
    {
        Show();
    }

    public override void Show()
    {
        GameplayEventsManager.OnPause();
        base.Show();
        // The show trigger is set only after the base Show has run.
        anim.SetTrigger("show");
    }

    public override void Close()
    {
        base.Close();
        GameplayEventsManager.OnPause();
    }
}
