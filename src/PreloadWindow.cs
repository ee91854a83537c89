/*
 * Level briefing dialog shown before a level starts. Show reads the level name and star count from
 * UIContext, the saved mission flags from the level profile, and the targets from
 * LevelMissionController, then fills the display. StartLevel moves any chosen loadout into place,
 * applies the coin change and loads the level behind the loading overlay.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using MadLevelManager;
using UnityEngine;
using UnityEngine.UI;

public class PreloadWindow : BaseUIDialogWindow
{
	[SerializeField] Text level;
	[SerializeField] ToggleSprite[] stars;

	[SerializeField] MissionUIDetail completeMission;
	[SerializeField] MissionUIDetail intelMission;
	[SerializeField] MissionUIDetail timeMission;

    public override void Show()
    {
        level.text = UITextController.Instance.GetText(UITextType.Mission) + UIContext.Get<string>("levelSelect");

        int star = UIContext.Get<int>("levelStars");
        // Exactly three toggles are set. The first star count of them are on, so 2 stars lights
        // indexes 0 and 1.
        for (int i = 0; i < 3; i++)
        {
            stars [i].isOn = i < star;
        }
        completeMission.Setup(MadLevelProfile.GetLevelBoolean(UIContext.Get<string>("levelSelect"), PlayerData.completeKey, false));
		float targetTime = LevelMissionController.GetMissionData (UIContext.Get<string>("levelSelect")).targetTime;
		// Only the minutes and seconds parts are shown. For example, 150 seconds becomes 02:30.
		System.TimeSpan t = System.TimeSpan.FromSeconds( targetTime );
		timeMission.Setup(string.Format(UITextController.Instance.GetText (UITextType.FinishMissionUnder), t.Minutes.ToString ("D2"), t.Seconds.ToString ("D2")), MadLevelProfile.GetLevelBoolean (UIContext.Get<string>("levelSelect"), PlayerData.timeLimitKey, false));

		int targetIntel = LevelMissionController.GetMissionData (UIContext.Get<string>("levelSelect")).targetIntels;
		// A level with no intel target hides that goal row entirely instead of showing it as not
		// done.
		if (targetIntel == 0) {
			intelMission.gameObject.SetActive (false);
		} else {
			intelMission.gameObject.SetActive (true);
			intelMission.Setup (MadLevelProfile.GetLevelBoolean (UIContext.Get<string>("levelSelect"), PlayerData.intelKey, false));
		}

        base.Show();
    }

    public void StartLevel()
    {
	    // A pending "weaponData" loadout is copied to "weaponItems", and "coinMinus" is added to
	    // the player's coins.
	    if (UIContext.HasKey("weaponData"))
	    {
		    UIContext.Store("weaponItems", UIContext.Get<System.Collections.Generic.List<LoadoutItem>>("weaponData"), true);
		    PlayerData.currentCoin = PlayerData.currentCoin + UIContext.Get<int>("coinMinus");
	    }

        string levelName = UIContext.Get<string>("levelSelect");

        // The level name is read into a local first, so the load callback uses the name chosen
        // now.
        UIEvent.ShowLoading(() =>
        {
            MadLevel.LoadLevelByName(levelName);
        });

	    // Removing the pending loadout means a later start without a new choice skips the copy and
	    // the coin change.
	    UIContext.Remove("weaponData");
    }
}
