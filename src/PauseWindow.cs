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
	    // While this window exists, the back button opens the pause window.
	    UIController.defaultBack = ShowWindow;

		// The cast to int drops any fractional seconds of the target time.
		int m = (int)GameplayController.Instance.curMission.targetTime;
		int s = m % 60;
		int h = m / 60;
		timeMission.text = string.Format(UITextController.Instance.GetText(UITextType.FinishMissionUnder), h.ToString("00"), s.ToString("00"));

		// Each mission flag reads from the level profile and counts as not achieved if it was
		// never stored.
		complete.Setup (MadLevelManager.MadLevelProfile.GetLevelBoolean (MadLevelManager.MadLevel.currentLevelName, "complete", false));
		intel.Setup (MadLevelManager.MadLevelProfile.GetLevelBoolean (MadLevelManager.MadLevel.currentLevelName, "intel", false));
		timeLimit.Setup (MadLevelManager.MadLevelProfile.GetLevelBoolean (MadLevelManager.MadLevel.currentLevelName, "timeLimit", false));
	}

    private void ShowWindow()
    {
        Show();
    }

    public override void Show()
    {
        // OnPause is called on both show and close, so every Show must be matched by a Close.
        GameplayEventsManager.OnPause();
        base.Show();
        anim.SetTrigger("show");
    }

    public override void Close()
    {
        base.Close();
        GameplayEventsManager.OnPause();
    }
}
